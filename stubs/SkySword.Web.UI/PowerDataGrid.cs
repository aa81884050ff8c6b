// Stand-in for the SkySword.Web.UI PowerDataGrid, a third-party grid that no registry serves.
// It carries only the members the library calls: the connection, its type and the query, and a
// DataBind that runs the query and binds the table through the DataGrid's own DataBind. Mono's
// DataGrid does not refuse a CurrentPageIndex past the last page as .NET's does, so it refuses it here.
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;

namespace SkySword.Web.UI
{
	public class PowerDataGrid : DataGrid
	{
		private string m_ConnectionString;
		private string m_TypeOfConnection;
		private string m_QueryCommand;

		public string ConnectionString
		{
			get { return m_ConnectionString; }
			set { m_ConnectionString = value; }
		}

		public string TypeOfConnection
		{
			get { return m_TypeOfConnection; }
			set { m_TypeOfConnection = value; }
		}

		public string QueryCommand
		{
			get { return m_QueryCommand; }
			set { m_QueryCommand = value; }
		}

		public override void DataBind()
		{
			DataTable table = new DataTable();
			if (m_TypeOfConnection == "SQL")
			{
				new SqlDataAdapter(m_QueryCommand, m_ConnectionString).Fill(table);
			}
			else
			{
				new OleDbDataAdapter(m_QueryCommand, m_ConnectionString).Fill(table);
			}
			DataSource = table;
			if (AllowPaging && !AllowCustomPaging && CurrentPageIndex > 0 && CurrentPageIndex * PageSize >= table.Rows.Count)
			{
				throw new HttpException("Invalid CurrentPageIndex value. It must be >= 0 and < the PageCount.");
			}
			base.DataBind();
		}
	}
}
