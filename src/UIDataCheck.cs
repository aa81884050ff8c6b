/*
 * Validates a page's data controls and reports the first problem as a message. CheckDataOnControl
 * walks the control tree depth-first. For each DBTextBox it first rewrites the text (trim,
 * character substitution, web decoding, then type normalization), then checks type, length and
 * required-ness in that order. A DBDropDownList gets only the required check, and the first
 * non-empty message stops the walk.
 */
using System;
using System.Data;
using System.Web.UI;

namespace BridaBex
{
	[Serializable]
	public class UIDataCheck
	{
		public UIDataCheck()
		{
		}

		/// <summary>
		/// True when any table has at least one row; a DataSet with no tables, or only empty ones,
		/// gives false.
		/// </summary>
		public static bool bHaveData(DataSet argDataSet)
		{
			foreach (DataTable dtblTemp in argDataSet.Tables)
			{
				if (dtblTemp.Rows.Count > 0)
				{
					return true;
				}
			}
			return false;
		} 

        private static string CheckDataLengthOnControl(DBTextBox argDBTextBox)
        {
            string strError = string.Empty;
            // A DataFieldSize of 0 means no limit; with size 10, an 11-character text fails. The
            // length measured is the already rewritten text.
            if (!(argDBTextBox.DataFieldSize == 0 || argDBTextBox.DataFieldSize >= argDBTextBox.Text.Length))
            {
                strError = "“"+argDBTextBox.ChineseFieldName+"”超过了最大字符长度！";
            }
            return strError;
        }
		public static string CheckDataOnControl(Control argParentControl)
		{
			string strError = string.Empty;
			if (argParentControl != null)
			{
				for (int index=0; index < argParentControl.Controls.Count; index++)
				{
					string strControlTypeName;
					if ((strControlTypeName=argParentControl.Controls[index].GetType().Name) != null)
					{
						// Matching uses the exact runtime type name, so a subclass with another
						// name is not checked.
						if (strControlTypeName == "DBTextBox")
						{
							DBTextBox dbTextBoxTemp = (DBTextBox)argParentControl.Controls[index];
							DealSpecialString(dbTextBoxTemp);
							strError = CheckDataTypeOnControl(dbTextBoxTemp);
							if (strError.Trim() != string.Empty)
							{
								return strError;
							}
                            strError = CheckDataLengthOnControl(dbTextBoxTemp);
                            if (strError.Trim() != string.Empty)
                            {
                                return strError;
                            }
							strError = CheckIsNotNullOrEmptyDataOnControl(dbTextBoxTemp);
							if (strError.Trim() != string.Empty)
							{
								return strError;
							}
						}
						else if (strControlTypeName == "DBDropDownList")
						{
							DBDropDownList dbDDListTemp = (DBDropDownList)argParentControl.Controls[index];
							strError = CheckIsNotNullOrEmptyDataOnControl(dbDDListTemp);
							if (strError.Trim() != string.Empty)
							{
								return strError;
							}
						}
						// Children are searched even below a matched control, once that control's
						// own checks pass.
						if (argParentControl.Controls[index].HasControls())
						{
							strError = CheckDataOnControl(argParentControl.Controls[index]);
							if (strError.Trim() != string.Empty)
							{
								return strError;
							}
						}
					}
				}
			}
			return strError;
		}
		private static string CheckDataTypeOnControl(DBTextBox argDBTextBox)
		{
			string strError = string.Empty;
			if (argDBTextBox.Text.Length > 0)
			{
				// The text is replaced by its normalized form, so "1.50" in a double field becomes
				// "1.5"; text that fails to parse is cleared to "" and reported. Empty text skips
				// this and is left to the required check.
				argDBTextBox.Text = DataFormat.FormatDataValue(argDBTextBox.DataFieldType,argDBTextBox.Text);
				if (argDBTextBox.Text == string.Empty)
				{
					strError = "“"+argDBTextBox.ChineseFieldName+"”数据格式错误！";
				}
			}
			return strError;
		}
		private static string CheckIsNotNullOrEmptyDataOnControl(DBDropDownList argDBDropDownList)
		{
			string strError = string.Empty;
			switch (argDBDropDownList.DDListType)
			{
				// Text mode tests the selected item's text and Value mode its value; any other
				// DDListType produces no error.
				case (DropDownListTypes.Text):
				{
					if (!argDBDropDownList.CanBeNull && (argDBDropDownList.SelectedItem == null || argDBDropDownList.SelectedItem.Text.Trim().Length <= 0))
					{
						strError = "“"+argDBDropDownList.ChineseFieldName+"”不能为空！";
					}
					break;
				}
				case (DropDownListTypes.Value):
				{
					if (!argDBDropDownList.CanBeNull && (argDBDropDownList.SelectedItem == null || argDBDropDownList.SelectedItem.Value.Trim().Length <= 0))
					{
						strError = "“"+argDBDropDownList.ChineseFieldName+"”不能为空！";
					}
					break;
				}
			}
			return strError;
		}
		private static string CheckIsNotNullOrEmptyDataOnControl(DBTextBox argDBTextBox)
		{
			string strError = string.Empty;
			// Runs after trimming, so a whitespace-only entry counts as empty.
			if (!argDBTextBox.CanBeNull && argDBTextBox.Text.Length <= 0)
			{
				strError = "“"+argDBTextBox.ChineseFieldName+"”不能为空！";
			}
			return strError;
		}
		private static void DealSpecialString(DBTextBox argDBTextBox)
		{
			argDBTextBox.Text = argDBTextBox.Text.Trim();
			argDBTextBox.Text = DataFormat.FormatSpecialChar(argDBTextBox.Text);
			argDBTextBox.Text = DataFormat.FormatWebToString(argDBTextBox.Text);
		}
	}
}
