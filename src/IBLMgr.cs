namespace BridaBex
{
	/// <summary>
	/// 表字段基本信息的定义接口
	/// </summary>
	public interface IDataTable
	{
		/// <summary>
		/// 表名
		/// </summary>
		string TableName
		{
			get;
			set;
		}
		/// <summary>
		/// 字段名
		/// </summary>
		string DataFieldName
		{
			get;
			set;
		}
		/// <summary>
		/// 字段全汉字的简写字符串
		/// </summary>
		string ChineseFieldName
		{
			get;
			set;
		}
		/// <summary>
		/// 字段的类型
		/// </summary>
		DataFieldTypes DataFieldType
		{
			get;
			set;
		}

		/// <summary>
		/// 字段的长度，DataFieldType字符型时使用
		/// </summary>
		int DataFieldSize
		{
			get;
			set;
		}
	}

	/// <summary>
	/// 页面下拉列表操作的定义接口
	/// </summary>
	public interface IDBDropDownListMember
	{
		/// <summary>
		/// 下拉框的数据类型 
		/// </summary>
		DropDownListTypes DDListType
		{
			// In UIQuery only Text and Value produce a condition. TextAndValue leaves the data
			// empty and adds nothing.
			set;
			get;
		}

		/// <summary>
		/// 填充下拉列表框的数据集ID
		/// </summary>
		string LoadDataID
		{
			get;
			set;
		}
	}

	/// <summary>
	/// 页面多选框操作的定义接口
	/// </summary>
	public interface IDBCheckBoxMember
	{
		/// <summary>
		///  获取或者设置多选框控件的类型
		/// </summary>
		CheckBoxQueryValues QueryValue
		{
			// Decides whether the checked or unchecked state adds " = 1", " = 0" or no condition.
			get;
			set;
		}
	}

	/// <summary>
	/// 查询数据的定义接口
	/// </summary>
	public interface IDataSearch
	{
		/// <summary>
		/// 操作符，获取或设置数据字段和查询内容的关系
		/// </summary>
		DataAndFieldRelation QueryCondition
		{
			// UIQuery quotes the value as a string literal for every operator. Like wraps it as
			// '%value%'.
			get;
			set;
		}
	}

	/// <summary>
	/// 数据为空判断的接口
	/// </summary>
	public interface ICheckNull
	{
		/// <summary>
		/// 获取或设置数据是否可以为空
		/// </summary>
		bool CanBeNull
		{
			get;
			set;
		}
	}

}
