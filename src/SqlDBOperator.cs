/*
 * SQL Server version of DBOperator that runs raw SQL text over one SqlConnection shared by every
 * call. Outside a transaction, ExeSqlForInt opens and closes the connection around each command,
 * and adapter fills let SqlDataAdapter open and close it. BeginTrans opens the connection and sets
 * a flag that makes every later command join the transaction until CommitTrans or RollbackTrans
 * clears the flag and closes the connection. Query failures are written to the log table through
 * AddToDBLog, then rethrown wrapped in a generic exception with the original as InnerException.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

namespace BridaBex
{
	/// <summary>
	/// SqlDBOperator 数据库操作类SQLServer版
	/// </summary>
	internal class SqlDBOperator : DBOperator
	{
		/// <summary>
		/// True only between BeginTrans and CommitTrans or RollbackTrans; each command checks it to
		/// decide whether to attach m_Trans.
		/// </summary>
		private bool m_bTrans;					//事务处理模式变量
		private SqlConnection m_Connection;		//连接对象
		private SqlTransaction m_Trans;			//事务处理对象

		public SqlDBOperator(string strConnection)
		{
			m_bTrans = false;

			// Creating the connection does not open it; Open, BeginTrans or an adapter fill does
			// that later.
			m_Connection = new SqlConnection (strConnection);
		}
			
		#region 公用方法

		/// <summary>
		/// 向数据集中添加表
		/// </summary>
		/// <param name="argHashTable">表对应的Sql语句Hashtable</param>
		/// <returns>一个已经添加了表的数据集</returns>
		public override DataSet AddTableToDataSet(Hashtable argHashTable)
		{
			string m_AddedSql = string.Empty;
			string m_AddedTable = string.Empty;
			DataSet m_TheDataSet = new DataSet ();
            
			// Entries with a blank key or blank SQL are skipped. Hashtable order is not defined,
			// so tables are filled in no fixed order.
			foreach (DictionaryEntry myEntry in argHashTable)
			{
				if ((myEntry.Key.ToString().Trim() == "") || (myEntry.Value.ToString().Trim() == ""))
				{
					continue;
				}
				m_AddedTable = myEntry.Key.ToString();
				m_AddedSql = myEntry.Value.ToString();
				AddTableToDataSet (m_AddedSql, m_AddedTable, m_TheDataSet);
			}
			return(m_TheDataSet);
		}

		/// <summary>
		/// 向数据集中添加表
		/// </summary>
		/// <param name="argHashTable">表对应的Sql语句Hashtable</param>
		/// <param name="argDataSet">一个数据集</param>
		public override void AddTableToDataSet(Hashtable argHashTable, DataSet argDataSet)
		{
			string m_AddedSql = string.Empty;
			string m_AddedTable = string.Empty;

			foreach (DictionaryEntry myEntry in argHashTable)
			{
				if ((myEntry.Key.ToString().Trim() == "") || (myEntry.Value.ToString().Trim() == ""))
				{
					continue;
				}
				m_AddedTable = myEntry.Key.ToString();
				m_AddedSql = myEntry.Value.ToString();
				AddTableToDataSet (m_AddedSql, m_AddedTable, argDataSet);
			}
		}

		/// <summary>
		/// 向数据集中添加数据
		/// </summary>
		/// <param name="argSql">Sql语句</param>
		/// <param name="argDataTable">数据表</param>
		/// <param name="argDataSet">数据集</param>
		public override void AddTableToDataSet(string argSql, string argDataTable, DataSet argDataSet)
		{
			SqlDataAdapter m_SqlDataAdapter = new SqlDataAdapter(argSql, m_Connection);
			if (m_bTrans)
			{
				m_SqlDataAdapter.SelectCommand.Transaction = m_Trans;
			}
			// Fill opens and closes a closed connection on its own and reuses the open one inside
			// a transaction. If argDataTable already exists in the set, the rows are added to that
			// table.
			m_SqlDataAdapter.Fill(argDataSet, argDataTable);
		}
		
		/// <summary>
		/// 事务处理开始
		/// </summary>
		public override void BeginTrans()
		{
			Open ();
			// The transaction is bound to m_Connection, which is why every command here is built
			// on that same connection.
			m_Trans = m_Connection.BeginTransaction();
			m_bTrans = true;
		}

		/// <summary>
		/// 关闭与Web数据库的连接
		/// </summary>
		public override void Close()
		{
			// Only the Open state triggers Close, so calling this on a closed connection does
			// nothing.
			if (m_Connection.State.ToString().ToUpper() == "OPEN")
			{
				m_Connection.Close();
			}
		}

		/// <summary>
		/// 事务处理的组合
		/// </summary>
		public override void CommitTrans()
		{
			// Must follow BeginTrans. The flag is cleared before Close so that later commands
			// manage the connection themselves again.
			m_Trans.Commit();
			m_bTrans = false;
            Close();
		}

		/// <summary>
		/// 执行SQL语句 
		/// </summary>
		/// <param name="argSql"></param>
		public override void ExeSql(string argSql)
		{
			this.ExeSqlForInt (argSql);
		}

		/// <summary>
		/// 执行SQL语句 
		/// </summary>
		/// <param name="argSql"></param>
		/// <returns>执行结果</returns>
        public override bool ExeSqlForBool(string argSql)
        {
            int Num = ExeSqlForInt(argSql);
            // Zero affected rows gives false. ExecuteNonQuery returns -1 for statements such as
            // SELECT, which also gives false.
            if (Num < 1)
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// 执行SQL语句 
		/// </summary>
		/// <param name="argSql"></param>
		/// <returns>执行结果的数据集</returns>
		private DataSet ExeSqlForDataSet(string argSql)
		{
			// Fill without a table name creates a table called "Table", and ExeSqlForString reads
			// it as Tables[0].
			try
			{
				DataSet returnDs= new DataSet();

				SqlDataAdapter myDataAdapter= new SqlDataAdapter(argSql, m_Connection);
				if (m_bTrans)
				{
					myDataAdapter.SelectCommand.Transaction = m_Trans;
				}
				myDataAdapter.Fill(returnDs);
				return returnDs;
			}
			catch(Exception ms)
			{
                // Only the stack trace, not the message, is logged; callers still get the original
                // exception as InnerException.
                this.AddToDBLog(argSql, ms.StackTrace, "SQL错误","");
				throw new Exception("操作数据库失败。",ms);
			}
		}

		/// <summary>
		/// 执行SQL语句 
		/// </summary>
		/// <param name="argSql"></param>
		/// <param name="argDataTable"></param>
		/// <returns>执行结果的数据集</returns>
		public override DataSet ExeSqlForDataSet(string argSql, string argDataTable)
		{
			try
			{
				DataSet returnDs= new DataSet();

				SqlDataAdapter myDataAdapter= new SqlDataAdapter(argSql, m_Connection);
				if (m_bTrans)
				{
					myDataAdapter.SelectCommand.Transaction = m_Trans;
				}
				myDataAdapter.Fill(returnDs, argDataTable);
				return returnDs;
			}
			catch(Exception ms)
			{
                this.AddToDBLog(argSql, ms.StackTrace, "SQL错误","");
                throw new Exception("操作数据库失败。",ms);
			}
		}

		/// <summary>
		/// 执行SQL语句 
		/// </summary>
		/// <param name="argSql"></param>
		/// <returns>执行结果</returns>
		public override int ExeSqlForInt(string argSql)
		{
			try 
			{
				SqlCommand myCommand = new SqlCommand(argSql, m_Connection);
				// Inside a transaction the connection is already open from BeginTrans and must
				// stay open, so it is neither opened nor closed here.
				if (m_bTrans)
				{
					myCommand.Transaction = m_Trans;
					return myCommand.ExecuteNonQuery();
				}
                // If ExecuteNonQuery throws, the Close below is skipped. AddToDBLog in the catch
                // closes the connection, because no transaction is active on this path.
                this.Open();
				int result = myCommand.ExecuteNonQuery();
                this.Close();
				return result;
			}
			catch(Exception ms)
			{
                this.AddToDBLog(argSql, ms.StackTrace, "SQL错误","");
                throw new Exception("操作数据库失败。",ms);
			}
		}
		
		/// <summary>
		/// 执行SQL语句 
		/// </summary>
		/// <param name="argSql"></param>
		/// <returns>执行结果</returns>
		public override string ExeSqlForString(string argSql)
		{
			DataSet ds = this.ExeSqlForDataSet(argSql);
			// Only the first cell of the first row is returned. No rows gives an empty string, and
			// a database NULL also gives an empty string because DBNull.ToString is empty.
			if ( ds.Tables[0].Rows.Count <= 0)
			{
				return string.Empty;
			}
				 
			return ds.Tables[0].Rows[0][0].ToString();
		}

		/// <summary>
		/// 开启数据库连接
		/// </summary>
		public override void Open()
		{
			// The connection is opened only when it is not already open, so nested calls within a
			// transaction leave it as it is.
			if (m_Connection.State.ToString().ToUpper() != "OPEN")
			{
				m_Connection.Open();
			}
		}

		/// <summary>
		/// 事务处理的恢复
		/// </summary>
		public override void RollbackTrans()
		{
			// Must follow BeginTrans. It discards every command made since then, including log
			// rows that AddToDBLog wrote inside the transaction.
			m_Trans.Rollback();
			m_bTrans = false;	
			Close();
		}

		/// <summary>
		/// 将数据集更新到数据库
		/// </summary>
		/// <param name="argHashTable">数据集的table名和SQL语句Hashtable</param>
		/// <param name="argDataSet">数据集</param>
		public override void Update (Hashtable argHashTable, DataSet argDataSet)
		{
			string m_AddedSql = string.Empty;
			string m_AddedTable = string.Empty;

			foreach (DictionaryEntry myEntry in argHashTable)
			{
				// Same skip rule as AddTableToDataSet: pairs with a blank table name or blank SQL
				// are ignored.
				if ((myEntry.Key.ToString().Trim() == "") || (myEntry.Value.ToString().Trim() == ""))
				{
					continue;
				}
				m_AddedTable = myEntry.Key.ToString();
				m_AddedSql = myEntry.Value.ToString();
				Update (m_AddedSql, m_AddedTable, argDataSet);
			}
		}
		/// <summary>
		/// 将数据集更新到数据库
		/// </summary>
		/// <param name="argSql">SQL语句</param>
		/// <param name="argDataTable">数据集中 DataTable的名字</param>
		/// <param name="argDataSet">数据集</param>
		public override void Update (string argSql, string argDataTable, DataSet argDataSet)
		{
			try 
			{
				SqlDataAdapter m_SqlDataAdapter = new SqlDataAdapter(argSql, m_Connection);
				if (m_bTrans)
				{
					m_SqlDataAdapter.SelectCommand.Transaction = m_Trans;
				}
				// Creating the builder registers it with the adapter, which then generates INSERT,
				// UPDATE and DELETE commands from the select text. argSql must therefore select
				// from a single table that has a primary key or unique column.
				SqlCommandBuilder myCommand = new SqlCommandBuilder (m_SqlDataAdapter);
				// Only rows whose RowState shows a change are written, and the adapter accepts the
				// changes on each row it updates.
				m_SqlDataAdapter.Update(argDataSet, argDataTable);
			}
			catch(Exception ms)
			{
                this.AddToDBLog(argSql, ms.StackTrace, "SQL错误","");
				throw new Exception("操作数据库失败。",ms);
			}
		}
        
        /// <summary>
		/// 执行SQL语句，分页获取数据集
		/// </summary>
		/// <param name="argSql">SQL语句</param>
		/// <param name="argDataTable">数据集中 DataTable的名字</param>
		/// <param name="startindex">数据读取开始位置</param>
		/// <param name="pagesize">每页大小</param>

		public override DataSet ExeSqlForDataSet_Ad (string argSql, string argDataTable,int startindex,int pagesize)
		{
			try
			{
				DataSet returnDs= new DataSet();

				SqlDataAdapter myDataAdapter= new SqlDataAdapter(argSql,m_Connection);
				if (m_bTrans)
				{
					myDataAdapter.SelectCommand.Transaction = m_Trans;
				}
				// The page is cut on the client. With startindex 20 and pagesize 10 the first 20
				// rows are skipped and the next 10 (the 21st to the 30th) go into argDataTable,
				// but the skipped rows are still read from the server.
				myDataAdapter.Fill(returnDs, startindex, pagesize, argDataTable);
				return returnDs;
                
			}
			catch(Exception ms)
			{
                this.AddToDBLog(argSql, ms.StackTrace, "SQL错误","");
                throw new Exception("操作数据库失败。",ms);
			}
		}


		#endregion

		#region 公用属性

		/// <summary>
		/// 获取数据库连接对象（参入DBOperator时）
		/// </summary>
		public override IDbConnection Connection
        {
			get
			{
				return m_Connection;
			}
		}

         
		#endregion
        #region 错误写入LOG文件  
        /// <summary>
        /// 将SQl语句错误写入LOG文件，方便排错
        /// </summary>
        /// <param name="sSQL">出错的SQL语句</param>  
        /// <param name="sErrorMsg">错误信息</param>  
        /// <param name="sErrType">错误类型</param>
        /// <param name="sPage">出错的页面</param>  
        public override void AddToDBLog(string sSQL, string sErrorMsg,string sErrType,string sPage)
        {
            // Straight quotes are turned into a typographic left quote before the values are
            // passed as parameters. sSQL, sErrorMsg and sPage must not be null, since Replace is
            // called on them.
            sSQL = sSQL.Replace("'", "‘");
            sErrorMsg = sErrorMsg.Replace("'", "‘");
            sPage = sPage.Replace("'", "‘");

            string strSql = "insert into [log]([SQL], [ErrMsg],[ErrType], [Page]) Values(@SQL,@ErrMsg,@ErrType,@Page)";

            // Any failure while logging is swallowed, so the caller sees the original database
            // error rather than one raised by logging.
            try { 
                SqlCommand m_Command = new SqlCommand(strSql, m_Connection);
                // Inside a transaction the log insert joins it, so a later RollbackTrans also
                // removes the log row.
                if (m_bTrans)
                {
                    m_Command.Transaction = m_Trans;
                }
                m_Command.Parameters.AddWithValue("@SQL", sSQL);
                m_Command.Parameters.AddWithValue("@ErrMsg", sErrorMsg);
                // Only the error type is null-checked; a null becomes an empty string.
                m_Command.Parameters.AddWithValue("@ErrType", sErrType ?? string.Empty);
                m_Command.Parameters.AddWithValue("@Page", sPage);
                this.Open();
                m_Command.ExecuteNonQuery();
            }
            catch { 
            }
            // Outside a transaction the connection is closed whether the insert worked or not.
            // This also closes a connection left open by a failed ExeSqlForInt.
            if (!m_bTrans)
            {
                this.Close();
            }
        }
        #endregion
	}
}
