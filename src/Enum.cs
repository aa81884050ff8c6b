namespace BridaBex
{
	/// <summary>
	/// 操作符数据类型
	/// 包含操作符类型：等于、大于等
	/// </summary>
	public enum DataAndFieldRelation
	{
		/// <summary>
		/// 等于
		/// </summary>
		Equal,
		/// <summary>
		/// 大于
		/// </summary>
		GreaterThan,
		/// <summary>
		/// 小于
		/// </summary>
		LessThan,
		/// <summary>
		/// 大于等于
		/// </summary>
		GreaterThanOrEqual,
		/// <summary>
		/// 小于等于
		/// </summary>
		LessThanOrEqual,
		/// <summary>
		/// 模糊
		/// </summary>
		Like,
		/// <summary>
		/// 不等于
		/// </summary>
		UnEqual
	}

	/// <summary>
	/// 多选框的数据类型，表T多选框"是"和数据库"数值"的关系
	/// 包含多选框类型： 选中为1，或选中为1并且不选中为0
	/// </summary>
	public enum CheckBoxQueryValues
	{
        /// <summary>
        /// 选中为1,不选中为0
        /// </summary>
        XZ_1_BXZ_0,
		/// <summary>
		/// 选中为1,不选中不限
		/// </summary>
		XZ_1_BXZ_01,
		/// <summary>
		/// 选中为0,不选中不限
		/// </summary>
		XZ_0_BXZ_O1,
		/// <summary>
		/// 选中为0,不选中为1
		/// </summary>
		XZ_0_BXZ_1,
		/// <summary>
		/// 选中不限,不选中为0
		/// </summary>
		XZ_01_BXZ_0,
        /// <summary>
        /// 选中不限,不选中为1
        /// </summary>
        XZ_O1_BXZ_1,
	}

	/// <summary>
	/// 下拉列表框的数据类型
	/// 包含下拉列表类型： 包含""值,显示的值和选中的值
	/// </summary>
	public enum DropDownListTypes
	{
		/// <summary>
		/// 选中的项为显示的文本字符串
		/// </summary>
		Text,
		/// <summary>
		/// 选中的项为选项中的"value的值"所对应的值
		/// </summary>
		Value,
        /// <summary>
        /// 选中的项为 "value的值,显示的文本字符串" 所对应的值
        /// </summary>
        TextAndValue
	}

	/// <summary>
	/// 表中的字段数据类型类型
	/// 包含类型名称：字符型、短时间型、长时间型等
	/// </summary>
	public enum DataFieldTypes
	{
		/// <summary>
		/// 字符型
		/// </summary>
		StringType,
		/// <summary>
		/// 短时间型
		/// </summary>
		ShortTimeType,
		/// <summary>
		/// 长时间型
		/// </summary>
		LongTimeType,
		/// <summary>
		/// 日期型
		/// </summary>
		DateType,
		/// <summary>
		/// 日期时间型
		/// </summary>
		DateTimeType,
        /// <summary>
		/// 布尔型
		/// </summary>
		BooleanType,
		/// <summary>
		/// 整型
		/// </summary>
		IntegerType,
		/// <summary>
		/// 浮点型
		/// </summary>
		DoubleType
	}
}
