using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BridaBex
{
	/// <summary>
    /// DBOperator 数据库操作类抽象基类
	/// </summary>
	public abstract class DBOperator
	{
        /// <summary>
        /// This is the base contract for data access. In the SQL Server implementation, BeginTrans
        /// opens the connection and every later call joins the transaction. This lasts until
        /// CommitTrans or RollbackTrans, which both close the connection. Outside a transaction,
        /// ExeSqlForInt opens and closes the connection per call.
        /// </summary>
        public DBOperator(){}

		/// <summary>
		/// 向数据集中添加表
		/// </summary>
		/// <param name="argHashTable">表对应的Sql语句Hashtable</param>
		/// <returns>一个已经添加了表的数据集</returns>
		public abstract DataSet AddTableToDataSet(Hashtable argHashTable);

		/// <summary>
		/// 向数据集中添加表
		/// </summary>
		/// <param name="argHashTable">表对应的Sql语句Hashtable</param>
		/// <param name="argDataSet">一个数据集</param>
		public abstract void AddTableToDataSet(Hashtable argHashTable, DataSet argDataSet);

		/// <summary>
		/// 向数据集中添加数据
		/// </summary>
		/// <param name="argSql">Sql语句</param>
		/// <param name="argDataTable">数据表</param>
		/// <param name="argDataSet">数据集</param>
		public abstract void AddTableToDataSet(string argSql, string argDataTable, DataSet argDataSet);
		
		/// <summary>
		/// 事务处理开始
		/// </summary>
		public abstract void BeginTrans();

		/// <summary>
		/// 关闭与Web数据库的连接
		/// </summary>
		public abstract void Close();

		/// <summary>
		/// 事务处理的组合
		/// </summary>
		public abstract void CommitTrans();

		/// <summary>
		/// 执行SQL语句 
		/// </summary>
		/// <param name="argSql"></param>
		public abstract void ExeSql(string argSql);

		/// <summary>
		/// 执行SQL语句 
		/// </summary>
		/// <param name="argSql"></param>
		/// <returns>执行结果</returns>
        public abstract bool ExeSqlForBool(string argSql);

		/// <summary>
		/// 执行SQL语句 
		/// </summary>
		/// <param name="argSql"></param>
		/// <param name="argDataTable"></param>
		/// <returns>执行结果的数据集</returns>
		public abstract DataSet ExeSqlForDataSet(string argSql, string argDataTable);

		/// <summary>
		/// 执行SQL语句 
		/// </summary>
		/// <param name="argSql"></param>
		/// <returns>执行结果</returns>
		public abstract int ExeSqlForInt(string argSql);
		
		/// <summary>
		/// 执行SQL语句 
		/// </summary>
		/// <param name="argSql"></param>
		/// <returns>执行结果</returns>
		public abstract string ExeSqlForString(string argSql);

		/// <summary>
		/// 开启数据库连接
		/// </summary>
		public abstract void Open();

		/// <summary>
		/// 事务处理的恢复
		/// </summary>
		public abstract void RollbackTrans();

		/// <summary>
		/// 将数据集更新到数据库
		/// </summary>
		/// <param name="argHashTable">数据集的table名和SQL语句Hashtable</param>
		/// <param name="argDataSet">数据集</param>
		public abstract void Update (Hashtable argHashTable, DataSet argDataSet);
		/// <summary>
		/// 将数据集更新到数据库
		/// </summary>
		/// <param name="argSql">SQL语句</param>
		/// <param name="argDataTable">数据集中 DataTable的名字</param>
		/// <param name="argDataSet">数据集</param>
		public abstract void Update (string argSql, string argDataTable, DataSet argDataSet);
        
		/// <summary>
		/// 执行SQL语句，分页获取数据集
		/// </summary>
		/// <param name="argSql">SQL语句</param>
		/// <param name="argDataTable">数据集中 DataTable的名字</param>
		/// <param name="startindex">数据获取起始位置</param>
		/// <param name="pagesize">每页显示行数</param>

		public abstract DataSet ExeSqlForDataSet_Ad (string argSql, string argDataTable,int startindex,int pagesize);



		/// <summary>
		/// 获取数据库连接对象
		/// </summary>
		public abstract IDbConnection Connection {get;}
        
        
        
        #region 错误写入LOG文件  
        /// <summary>
        /// 将SQl语句错误写入LOG文件，方便排错
        /// </summary>
        /// <param name="sSQL">出错的SQL语句</param>  
        /// <param name="sErrorMsg">错误信息</param>  
        /// <param name="sErrType">错误类型</param>
        /// <param name="sPage">出错的页面</param>  
        public abstract void AddToDBLog(string sSQL, string sErrorMsg,string sErrType,string sPage);
        #endregion

	}
}
