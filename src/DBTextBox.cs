/*
 * A TextBox that carries the table, field, display name, type, size, search relation and null rule
 * that the library's helpers read. Each property only stores its value in a private field, with no
 * checks.
 */
using System.Web.UI.WebControls;

namespace BridaBex{
	/// <summary>
	/// 数据绑定文本框
	/// </summary>
	public class DBTextBox : TextBox, IDataTable, IDataSearch, ICheckNull{
		private string m_tableName;
		private string m_dataFieldName;
		private string m_chineseFieldName;
		private DataFieldTypes m_dataFieldType;
		/// <summary>
		/// UIDataCheck refuses text longer than this (size 3 against "abcd" fails in the tests).
		/// </summary>
		private int m_dataFieldSize;
		private DataAndFieldRelation m_queryCondition;
		/// <summary>
		/// True by default; only when false does UIDataCheck refuse an empty box.
		/// </summary>
		private bool m_canBeNull = true;

		public DBTextBox()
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

		public DataAndFieldRelation QueryCondition {
			get{ return m_queryCondition; }
			set{ m_queryCondition = value; }
		}

		public bool CanBeNull {
			get{ return m_canBeNull; }
			set{ m_canBeNull = value; }
		}
	}
}
