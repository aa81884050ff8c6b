/*
 * Copies values from a page's data controls into the first row of a DataSet, the reverse of
 * UIDataShow's loading. The public method walks the control tree and dispatches by runtime type
 * name to one overload per control kind. Each overload picks either the control's named table or
 * Tables[0] and calls SaveDataValue. The target table must already have a row, since only Rows[0]
 * is written.
 */
using System;
using System.Data;
using System.Web.UI;

namespace BridaBex
{
	[Serializable]
	public class UIDataSave
	{
		public UIDataSave()
		{
		}
		private static void SaveControlValueToDataSet(DBCheckBox argCheckBox, DataSet argDataSet, bool argUseTableName)
		{
			if (argCheckBox != null && argDataSet != null)
			{
				if (argUseTableName)
				{
					// Stores "True" or "False" from Checked.
					SaveDataValue(argCheckBox.Checked.ToString(),argCheckBox.TableName,argCheckBox.DataFieldName,argDataSet);
				}
				else
				{
					SaveDataValue(argCheckBox.Checked.ToString(),argCheckBox.DataFieldName,argDataSet);
				}
			}
		}
		/// <summary>
		/// Text mode saves the selected item's text and Value mode its value.
		/// </summary>
		private static void SaveControlValueToDataSet(DBDropDownList argDropDownList, DataSet argDataSet, bool argUseTableName)
		{
			if (argDropDownList != null && argDataSet != null)
			{
				// With no selected item the empty default is written, which becomes DBNull.
				string strTemp = string.Empty;
				if (argDropDownList.SelectedItem != null)
				{
					switch (argDropDownList.DDListType)
					{
						case (DropDownListTypes.Text):
						{
							strTemp = argDropDownList.SelectedItem.Text;
							break;
						}
						case (DropDownListTypes.Value):
						{
							strTemp = argDropDownList.SelectedItem.Value;
							break;
						}
					}
				}
				if (argUseTableName)
				{
					SaveDataValue(strTemp,argDropDownList.TableName,argDropDownList.DataFieldName,argDataSet);
				}
				else
				{
					SaveDataValue(strTemp,argDropDownList.DataFieldName,argDataSet);
				}
			}
		}
		private static void SaveControlValueToDataSet(DBTextBox argTextBox, DataSet argDataSet, bool argUseTableName)
		{
			if (argTextBox != null && argDataSet != null)
			{
				if (argUseTableName)
				{
					SaveDataValue(argTextBox.Text,argTextBox.TableName,argTextBox.DataFieldName,argDataSet);
				}
				else
				{
					SaveDataValue(argTextBox.Text,argTextBox.DataFieldName,argDataSet);
				}
			}
		}
		/// <summary>
		/// argUseTableName true routes each control to its TableName; false writes every control
		/// into Tables[0].
		/// </summary>
		public static void SaveControlValueToDataSet(Control argParentControl, DataSet argDataSet, bool argUseTableName)
		{
			if (argParentControl != null && argDataSet != null)
			{
				foreach (Control controlTemp in argParentControl.Controls)
				{
					string strControlTypeName;
					if ((strControlTypeName=controlTemp.GetType().Name) != null)
					{
						if (strControlTypeName == "DBTextBox")
						{
							DBTextBox dbTextBoxTemp = (DBTextBox)controlTemp;
							SaveControlValueToDataSet(dbTextBoxTemp,argDataSet,argUseTableName);
						}
						else if (strControlTypeName == "DBDropDownList")
						{
							DBDropDownList dbDDListTemp = (DBDropDownList)controlTemp;
							SaveControlValueToDataSet(dbDDListTemp,argDataSet,argUseTableName);
						}
						else if (strControlTypeName == "DBCheckBox")
						{
							DBCheckBox dbCheckBoxTemp = (DBCheckBox)controlTemp;
							SaveControlValueToDataSet(dbCheckBoxTemp,argDataSet,argUseTableName);
						}
						// Recursion covers nested containers, and a matched control's own children
						// are visited too.
						if (controlTemp.HasControls())
						{
							SaveControlValueToDataSet(controlTemp,argDataSet,argUseTableName);
						}
					}
				}
			}
		}
		private static void SaveDataValue(string argText, string argFieldName, DataSet argDataSet)
		{
			// Blank field names and fields that are not columns of Tables[0] are skipped without
			// error; Tables[0] itself must exist.
			if ((argFieldName != null && argDataSet != null && argFieldName.Trim().Length > 0)
				&& argDataSet.Tables[0].Columns.Contains(argFieldName))
			{
				// Empty or null text is stored as DBNull rather than as an empty string.
				if (argText == null || argText == "")
				{
					argDataSet.Tables[0].Rows[0][argFieldName] = System.DBNull.Value;
				}
				else
				{
					argDataSet.Tables[0].Rows[0][argFieldName] = argText;
				}
			}
		}
		private static void SaveDataValue(string argText, string argTableName, string argFieldName, DataSet argDataSet)
		{
			// Writes only when both the table and the column exist by name; otherwise nothing
			// changes.
			if ((argTableName != null && argFieldName != null && argDataSet != null
				&& argTableName.Trim().Length > 0  && argFieldName.Trim().Length > 0
				&& argDataSet.Tables.Contains(argTableName) 
				&& argDataSet.Tables[argTableName].Columns.Contains(argFieldName)))
			{
				if (argText == null || argText == "")
				{
					argDataSet.Tables[argTableName].Rows[0][argFieldName] = System.DBNull.Value;
				}
				else
				{
					argDataSet.Tables[argTableName].Rows[0][argFieldName] = argText;
				}
			}
		}
	}
}
