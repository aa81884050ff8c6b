namespace BridaBex
{
	/// <summary>
	/// DBOperatorFactory 数据库操作类工厂
	/// </summary>
	public class DBOperatorFactory
	{
		public DBOperatorFactory()
		{
		}

		/// <summary>
		/// 根据连接字符串获取数据库操作对象
		/// </summary>
		/// <param name="strConnection">数据库连接字符串</param>
		/// <returns>SQLServer版的数据库操作对象</returns>
		public static DBOperator GetDBOperator(string strConnection)
		{
			return new SqlDBOperator(strConnection);
		}
	}
}
