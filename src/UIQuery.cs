/*
 * Builds the condition part of a SQL WHERE clause from page controls. The public
 * GetSearchClause(Control) walks the control tree depth-first, picks out DBTextBox, DBDropDownList
 * and DBCheckBox by type name, and passes each to an overload that reads its field name, value and
 * query setting. Those overloads feed two builders: one turns a checkbox state and a
 * CheckBoxQueryValues into = 0 or = 1 tests, and the other turns text and a DataAndFieldRelation
 * into a quoted comparison. Every fragment starts with " and ", so the result must follow an
 * existing condition.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace BridaBex
{
	/// <summary>
	/// UIQuery 页面组成部件条件查询子句
	/// </summary>
	public class UIQuery
	{
		public UIQuery()
		{
		}

		#region 数据转换

		/// <summary>
		/// 数据转换
		/// </summary>
		/// <param name="argData">待转换内容</param>
		/// <returns>已转换内容</returns>
		private static string DealData(string argData)
		{
			// The two DataFormat calls run before Trim, so surrounding whitespace is removed last.
			argData = DataFormat.FormatSpecialChar(argData);
			argData = DataFormat.FormatWebToString(argData);
			argData = argData.Trim();
			return (argData);
		}

		/// <summary>
		/// 字段名转换
		/// </summary>
		/// <param name="argFieldName">字段名</param>
		/// <returns>已转换的字段名</returns>
		private static string DealFieldName (string argFieldName)
		{
			// Returns the name unchanged, so the field name goes into the SQL exactly as set on
			// the control.
			return(argFieldName);
		}

		#endregion

		#region 查询子句拼接
		
		/// <summary>
		/// 多选框查询语句的组合
		/// </summary>
		/// <param name="argDBCheckBox">多选框控件</param>
		/// <returns>组合后的子句，不完整</returns>
		private static string GetSearchClause (DBCheckBox argDBCheckBox)
		{
			//声明并初始化子句字符串
			string m_SearchClause = string.Empty;

			if (argDBCheckBox != null)
			{
				bool m_CheckData;
				string m_FieldName;
				CheckBoxQueryValues m_QueryC;

				m_CheckData = argDBCheckBox.Checked;
				m_FieldName = argDBCheckBox.DataFieldName;
				m_QueryC = argDBCheckBox.QueryValue;
				// A null field name gives no clause; an empty or whitespace name is dropped by the
				// length test below.
				if (m_FieldName == null)
				{
					return(m_SearchClause);
				}
				if (m_FieldName.Trim().Length > 0)
				{
					m_SearchClause += GetSearchClause (m_CheckData, m_FieldName, m_QueryC);
				}
			}
			return(m_SearchClause);
		}
        
		/// <summary>
		/// 下拉列表查询语句的组合
		/// </summary>
		/// <param name="argDBDropDownList">下拉列表控件</param>
		/// <returns>组合后的子句，不完整</returns>
		private static string GetSearchClause (DBDropDownList argDBDropDownList)
		{
			//声明并初始化子句字符串
			string m_SearchClause = string.Empty;

			if (argDBDropDownList != null && argDBDropDownList.SelectedItem != null)
			{
				string m_Data;
				string m_FieldName;
				DataAndFieldRelation m_QueryC;

				m_Data = string.Empty;
				m_FieldName = argDBDropDownList.DataFieldName;
				m_QueryC = argDBDropDownList.QueryCondition;

				// For TextAndValue m_Data stays empty, and the length test below then adds no
				// clause.
				switch (argDBDropDownList.DDListType)
				{
					case DropDownListTypes.Text :
						m_Data = argDBDropDownList.SelectedItem.Text;
						break;
					case DropDownListTypes.Value :
						m_Data = argDBDropDownList.SelectedItem.Value;
						break;
					default :break;
				}
				if ((m_FieldName == null) || (m_Data == null))
				{
					return(m_SearchClause);
				}
				// A blank selection, such as an empty first item, adds no condition for that
				// field.
				if ((m_FieldName.Trim().Length > 0) && (m_Data.Trim().Length > 0))
				{
					m_SearchClause += GetSearchClause (m_Data, m_FieldName, m_QueryC);
				}
			}
			return(m_SearchClause);
		}

		/// <summary>
		/// 数据查询文本框查询语句的组合
		/// </summary>
		/// <param name="argDBTextBox">页面上一数据查询文本框控件</param>
		/// <returns>组合后的子句，不完整</returns>
		private static string GetSearchClause (DBTextBox argDBTextBox)
		{
			string m_SearchClause = string.Empty;

			if (argDBTextBox != null)
			{
				string m_Data;
				string m_FieldName;
				DataAndFieldRelation m_QueryC;

				m_Data = argDBTextBox.Text;
				m_FieldName = argDBTextBox.DataFieldName;
				m_QueryC = argDBTextBox.QueryCondition;

				if ((m_FieldName == null) || (m_Data == null))
				{
					return(m_SearchClause);
				}
				// An empty or whitespace text box adds no condition, so a search field left
				// unfilled does not restrict that column.
				if ((m_FieldName.Trim().Length > 0) && (m_Data.Trim().Length > 0))
				{
					m_SearchClause += GetSearchClause (m_Data, m_FieldName, m_QueryC);
				}
			}
			return(m_SearchClause);
		}

		/// <summary>
		///  根据页面控件值获取查询子句
		/// </summary>
		/// <param name="argParentControl">父控件</param>
		/// <returns>查询子句</returns>
		public static string GetSearchClause (Control argParentControl)
		{
			string m_SearchClause = string.Empty;
			if (argParentControl != null)
			{
				for (int i = 0; i < argParentControl.Controls.Count; ++i)
				{
					string m_ControlType;

					// Matching uses the exact runtime type name, so a subclass of these controls
					// with another name is not treated as one, though its children are still
					// visited.
					if (argParentControl.Controls[i].GetType().Name != null)
					{
						m_ControlType = argParentControl.Controls[i].GetType().Name;

						if (m_ControlType == "DBTextBox")
						{
							DBTextBox m_DBTextBox = (DBTextBox)argParentControl.Controls[i];
							m_SearchClause += GetSearchClause (m_DBTextBox);
						}
						else
						{
							if (m_ControlType == "DBDropDownList")
							{
								DBDropDownList m_DDData = (DBDropDownList)argParentControl.Controls[i];
								m_SearchClause += GetSearchClause (m_DDData);
							}
							else
							{
								if (m_ControlType == "DBCheckBox")
								{
									DBCheckBox m_DBCheckBox = (DBCheckBox)argParentControl.Controls[i];
									m_SearchClause += GetSearchClause (m_DBCheckBox);
								}
							}
						}
					}

					// Children are searched after the control itself, so fragments appear in
					// depth-first order. A panel holding a text box contributes the text box's
					// clause after the clauses of the panel's earlier siblings.
					if (argParentControl.Controls[i].HasControls())
					{
						m_SearchClause += GetSearchClause (argParentControl.Controls[i]);
					}
				}
			}
			return(m_SearchClause);
		}

		/// <summary>
		/// 根据多选框语句特征获取查询子句
		/// </summary>
		/// <param name="argData">控件值</param>
		/// <param name="argFieldName">数据字段名</param>
		/// <param name="argCheckBoxType">多选框的数据类型(表T关系)</param>
		/// <returns>不完整的查询子句</returns>
		private static string GetSearchClause (bool argData, string argFieldName, CheckBoxQueryValues argCheckBoxType)
		{
			// No field name means no clause, whatever the checkbox state.
			if ((argFieldName == null) || (argFieldName.Trim().Length <= 0))
			{
				return(string.Empty);
			}
			string m_QueryStr = string.Empty;
			argFieldName = DealFieldName(argFieldName);
			
			// Each case maps checked and unchecked either to a test or to no filter. For example,
			// XZ_1_BXZ_01 on a field named IsOpen gives " and IsOpen = 1" when checked and an
			// empty string, meaning no filter, when unchecked.
			switch (argCheckBoxType)
			{
                case CheckBoxQueryValues.XZ_1_BXZ_0:
                    if (argData)
                    {
                        return m_QueryStr + " and " + argFieldName + " = 1";
                    }
                    else
                    {
                        return m_QueryStr + " and " + argFieldName + " = 0";
                    }
                case CheckBoxQueryValues.XZ_1_BXZ_01:
                    if (argData)
                    {
                        return m_QueryStr + " and " + argFieldName + " = 1";
                    }
                    else
                    {
                        return m_QueryStr;
                    }
                case CheckBoxQueryValues.XZ_0_BXZ_O1:
                    if (argData)
                    {
                        return m_QueryStr + " and " + argFieldName + " = 0";
                    }
                    else
                    {
                        return m_QueryStr;
                    }
                case CheckBoxQueryValues.XZ_0_BXZ_1:
                    if (argData)
                    {
                        return m_QueryStr + " and " + argFieldName + " = 0";
                    }
                    else
                    {
                        return m_QueryStr + " and " + argFieldName + " = 1";
                    }
                case CheckBoxQueryValues.XZ_01_BXZ_0:
                    if (argData)
                    {
                        return m_QueryStr;
                    }
                    else
                    {
                        return m_QueryStr + " and " + argFieldName + " = 0";
                    }
                // This case returns early when checked. When unchecked it adds the = 1 test and
                // leaves through break to the final return, giving the same results as the direct
                // returns in the other cases.
                case CheckBoxQueryValues.XZ_O1_BXZ_1:
                    if (argData)
                    {
                        return m_QueryStr;
                    }

                    if (!argData)
                    {
                        m_QueryStr = m_QueryStr + " and " + argFieldName + " = 1";
                    }
                    break;
                default:
                    return m_QueryStr;
			}
			return m_QueryStr;
		}

		/// <summary>
		/// 根据运算符、数据、数据字段名，获取查询子句
		/// </summary>
		/// <param name="argData">查询条件数据值根</param>
		/// <param name="argFieldName">被查询的数据字段名</param>
		/// <param name="QueryC">数据字段名与数据的关系</param>
		/// <returns>不完整的查询子句</returns>
		private static string GetSearchClause (string argData, string argFieldName, DataAndFieldRelation QueryC)
		{
			if ((argFieldName == null) || (argData == null) 
				|| (argFieldName.Trim().Length <= 0) || (argData.Trim().Length <= 0))
			{
				return(string.Empty);
			}
			string m_QueryStr = string.Empty;
			argFieldName = DealFieldName(argFieldName);
			// Only the value passes through DealData; the field name is inserted as given.
			argData = DealData(argData);
			
			// The value is always quoted as a string literal. For example, GreaterThan with field
			// Age and value 30 gives " and Age > '30'", and Like with value ab gives " and Age
			// like '%ab%'".
			switch (QueryC)
			{
				case DataAndFieldRelation.Equal :
					return m_QueryStr + " and " + argFieldName + " = '" + argData + "'" ;
				case DataAndFieldRelation.GreaterThan :
					return m_QueryStr + " and " + argFieldName + " > '" + argData + "'" ;
				case DataAndFieldRelation.LessThan :
					return m_QueryStr + " and " + argFieldName + " < '" + argData + "'" ;
				case DataAndFieldRelation.GreaterThanOrEqual :
					return m_QueryStr + " and " + argFieldName + " >= '" + argData + "'" ;
				case DataAndFieldRelation.LessThanOrEqual :
					return m_QueryStr + " and " + argFieldName + " <= '" + argData + "'" ;
				case DataAndFieldRelation.Like :
					return m_QueryStr + " and " + argFieldName + " like '%" + argData + "%'" ;
				case DataAndFieldRelation.UnEqual :
					return m_QueryStr + " and " + argFieldName + " <> '" + argData + "'" ;
				default :
					return m_QueryStr;
			}
		}

		#endregion
		
	}
}
