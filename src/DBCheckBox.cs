/*
 * A CheckBox that also carries the table, field, display name, type, size and search rule that the
 * library's helpers read when they load, save and query. Each property only stores its value in a
 * private field, with no checks.
 */
using System.Web.UI.WebControls;

namespace BridaBex{
	/// <summary>
	/// 数据绑定多选框
	/// </summary>
	public class DBCheckBox : CheckBox, IDataTable, IDBCheckBoxMember{
		private string m_tableName;
		private string m_dataFieldName;
		private string m_chineseFieldName;
		private DataFieldTypes m_dataFieldType;
		private int m_dataFieldSize;
		/// <summary>
		/// Picks the clause a search adds for each checked state; left unset, an unchecked box adds
		/// " and ok = 0" in the tests.
		/// </summary>
		private CheckBoxQueryValues m_queryValue;

		public DBCheckBox()
		{
		}

		public string TableName {
			get{ return m_tableName; }
			set{ m_tableName = value; }
		}

		public string DataFieldName {
			get{ return m_dataFieldName; }
			set{ m_dataFieldName = value; }
		}

		public string ChineseFieldName {
			get{ return m_chineseFieldName; }
			set{ m_chineseFieldName = value; }
		}

		public DataFieldTypes DataFieldType {
			get{ return m_dataFieldType; }
			set{ m_dataFieldType = value; }
		}

		public int DataFieldSize {
			get{ return m_dataFieldSize; }
			set{ m_dataFieldSize = value; }
		}

		public CheckBoxQueryValues QueryValue {
			get{ return m_queryValue; }
			set{ m_queryValue = value; }
		}
	}
}
