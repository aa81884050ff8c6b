/*
 * Fills page controls from data. It binds PowerDataGrid instances to a connection string and
 * query, fills DBDropDownList items, and loads the first row of a DataSet into DB controls found
 * by walking the control tree. Loaded values pass through DataFormat.FormatDataValue, and
 * argOverrideText decides whether existing input is kept. Loading mirrors UIDataSave with the same
 * TableName and DataFieldName pairing, and SetControlsReadOnlyProperty walks the same tree to lock
 * or unlock editing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web.UI;
using System.Web.UI.WebControls;

using SkySword.Web.UI;

namespace BridaBex
{
	[Serializable]
	public class UIDataShow
	{
		public UIDataShow()
		{
		}
		/// <summary>
		/// If the first DataBind throws, the page index steps back by one (staying at 0 when
		/// already 0) and binding is retried once; a second failure propagates. From page 3 the
		/// retry uses page 2.
		/// </summary>
		public static void BindDataGridWithCurrentPage(string argStrConn, string argStrQuery,PowerDataGrid argDataGrid)
		{
			argDataGrid.ConnectionString = argStrConn;
			argDataGrid.TypeOfConnection = GetConntionType(argStrConn);
			argDataGrid.QueryCommand = argStrQuery;
			try
			{
				argDataGrid.DataBind();
			}
			catch
			{
				int iCurrentPageIndex=argDataGrid.CurrentPageIndex;
				if (argDataGrid.CurrentPageIndex !=0)
				{
					iCurrentPageIndex--;
				}
				argDataGrid.CurrentPageIndex = iCurrentPageIndex;
				argDataGrid.DataBind();
			}
		}
		public static void BindDataGridWithZeroPage(string argStrConn, string argStrQuery, PowerDataGrid argDataGrid)
		{
			argDataGrid.ConnectionString = argStrConn;
			argDataGrid.TypeOfConnection = GetConntionType(argStrConn);
			argDataGrid.QueryCommand = argStrQuery;
			// Always resets to the first page before binding.
			argDataGrid.CurrentPageIndex = 0;
			argDataGrid.DataBind();
		}
		/// <summary>
		/// Each entry is both text and value; the blank item is inserted at index 0 after the
		/// others, so it lists first.
		/// </summary>
		public static void DropDownListBandData(DBDropDownList argDropDownList, bool argSpaceItem, string[] argItems)
		{
			if (argDropDownList != null)
			{
				foreach (string strItemTemp in argItems)
				{
					argDropDownList.Items.Add(new ListItem(strItemTemp,strItemTemp));
				}
				if (argSpaceItem)
				{
					argDropDownList.Items.Insert(0, new ListItem("",""));
				}
			}
		}
		public static void DropDownListBandData(DBDropDownList argDropDownList, bool argSpaceItem, DataSet argDataSet)
		{
			// With exactly two columns, column 0 is the text and column 1 the value; with any
			// other count, column 0 supplies both. argDropDownList must be non-null.
			int iColumnCount = argDataSet.Tables[0].Columns.Count;
			foreach (DataRow drTemp in argDataSet.Tables[0].Rows)
			{
				if (iColumnCount == 2)
				{
					argDropDownList.Items.Add(new ListItem(drTemp[0].ToString(),drTemp[1].ToString()));
				}
				else
				argDropDownList.Items.Add(new ListItem(drTemp[0].ToString(),drTemp[0].ToString()));
			}
			if (argSpaceItem)
			{
				argDropDownList.Items.Insert(0, new ListItem("",""));
			}
		}
		/// <summary>
		/// A connection string containing "provider=" in any case is treated as OLEDB, anything
		/// else as SQL.
		/// </summary>
		private static string GetConntionType(string argStrConn)
		{
			if (argStrConn.Trim().ToLower().IndexOf("provider=") < 0)
			{
				return "SQL";
			}
			else
				return "OLEDB";
		}
		/// <summary>
		/// Reads Rows[0] of Tables[0], so that table needs a row; a missing column gives "", and a
		/// DBNull value also becomes "" through ToString.
		/// </summary>
		private static string GetDataValue(string argFieldName,DataSet argDataSet)
		{
			if ((argFieldName == null || argDataSet == null || argFieldName.Trim().Length <= 0))
			{
				return string.Empty;
			}
			string strValue= string.Empty;
			if (argDataSet.Tables[0].Columns.Contains(argFieldName))
			{
				strValue = argDataSet.Tables[0].Rows[0][argFieldName].ToString();
			}
			return strValue;
		}
		/// <summary>
		/// Same lookup against the named table; a missing table or column gives "".
		/// </summary>
		private static string GetDataValue(string argTableName,string argFieldName,DataSet argDataSet)
		{
			if ((argTableName == null || argFieldName == null || argDataSet == null
				||argTableName.Trim().Length <= 0 || argFieldName.Trim().Length <= 0))
			{
				return string.Empty;
			}
			string strValue = string.Empty;
			if (argDataSet.Tables.Contains(argTableName) 
				&& argDataSet.Tables[argTableName].Columns.Contains(argFieldName))
			{
				strValue = argDataSet.Tables[argTableName].Rows[0][argFieldName].ToString();
			}
			return strValue;
		}
		private static void LoadControlValueFromDataSet(DBCheckBox argCheckBox, DataSet argDataSet, 
			bool argUseTableName, bool argOverrideText)
		{
			// Runs only when argOverrideText is true. An empty normalized value means unchecked,
			// while non-empty text that is not boolean makes Convert.ToBoolean throw.
			if (argCheckBox != null && argDataSet != null && argOverrideText)
			{
				string strTemp = string.Empty;
				if (argUseTableName)
				{
					strTemp = GetDataValue(argCheckBox.TableName,argCheckBox.DataFieldName,argDataSet);
				}
				else
				{
					strTemp = GetDataValue(argCheckBox.DataFieldName,argDataSet);
				}
				strTemp = DataFormat.FormatDataValue(argCheckBox.DataFieldType,strTemp);
				if (strTemp == string.Empty)
				{
					strTemp = false.ToString();
				}
				argCheckBox.Checked = Convert.ToBoolean(strTemp);
			}
		}
		private static void LoadControlValueFromDataSet(DBDropDownList argDropDownList, DataSet argDataSet, bool argUseTableName,
			bool argOverrideText)
		{
			if (argDropDownList != null)
			{
				if (argDataSet == null)
				{
					return;
				}
				// Without override, a list that already has a selection is left alone.
				if (!(argOverrideText || argDropDownList.SelectedIndex == -1))
				{
					return;
				}
				string strTemp = string.Empty;
				if (argUseTableName)
				{
					strTemp = GetDataValue(argDropDownList.TableName,argDropDownList.DataFieldName,argDataSet);
				}
				else
				{
					strTemp = GetDataValue(argDropDownList.DataFieldName,argDataSet);
				}
				switch (argDropDownList.DDListType)
				{
					case (DropDownListTypes.Text):
					{
						// A value with no matching item is appended as a new item and selected; an
						// empty value with no match leaves the selection unchanged.
						if (argDropDownList.Items.FindByText(strTemp) == null)
						{
							if (strTemp != string.Empty)
							{
								// Clearing SelectedIndex first keeps only one item marked
								// Selected.
								argDropDownList.SelectedIndex = -1;
								argDropDownList.Items.Add(new ListItem(strTemp,strTemp));
								argDropDownList.Items.FindByText(strTemp).Selected = true;
							}
						}
						else
						{
							argDropDownList.SelectedIndex = -1;
							argDropDownList.Items.FindByText(strTemp).Selected = true;
						}
						break;
					}
					case (DropDownListTypes.Value):
					{
						if (argDropDownList.Items.FindByValue(strTemp) == null)
						{
							if (strTemp != string.Empty)
							{
								argDropDownList.SelectedIndex = -1;
								argDropDownList.Items.Add(new ListItem(strTemp,strTemp));
								argDropDownList.Items.FindByValue(strTemp).Selected = true;
							}
						}
						else
						{
							argDropDownList.SelectedIndex = -1;
							argDropDownList.Items.FindByValue(strTemp).Selected = true;
						}
						break;
					}
				}
			}
		}
		private static void LoadControlValueFromDataSet(DBTextBox argTextBox, DataSet argDataSet, bool argUseTableName,
			bool argOverrideText)
		{
			// Without override, only empty text boxes are filled. The value is normalized by field
			// type, so a DateType field shows yyyy-MM-dd and a failed parse leaves the box empty.
			if (argTextBox != null && argDataSet != null && (argOverrideText || argTextBox.Text.Length == 0))
			{
				string strTemp = string.Empty;
				if (argUseTableName)
				{
					strTemp = GetDataValue(argTextBox.TableName,argTextBox.DataFieldName,argDataSet);
				}
				else
				{
					strTemp = GetDataValue(argTextBox.DataFieldName,argDataSet);
				}
				strTemp = DataFormat.FormatDataValue(argTextBox.DataFieldType,strTemp);
				argTextBox.Text = strTemp;
			}
		}
		public static void LoadControlValueFromDataSet(Control argParentControl, DataSet argDataSet, 
			bool argUseTableName, bool argOverrideText)
		{
			// bHaveData only needs some table to have rows; the table actually read must still
			// have a row.
			if (argParentControl != null && argDataSet != null && UIDataCheck.bHaveData(argDataSet))
			{
				foreach (Control controlTemp in argParentControl.Controls)
				{
					string strControlTypeName;
					if ((strControlTypeName=controlTemp.GetType().Name) != null)
					{
						if (strControlTypeName == "DBTextBox")
						{
							DBTextBox dbTextBoxTemp = (DBTextBox)controlTemp;
							LoadControlValueFromDataSet(dbTextBoxTemp,argDataSet,argUseTableName,argOverrideText);
						}
						else if (strControlTypeName == "DBDropDownList")
						{
							DBDropDownList dbDDListTemp = (DBDropDownList)controlTemp;
							LoadControlValueFromDataSet(dbDDListTemp,argDataSet,argUseTableName,argOverrideText);
						}
						else if (strControlTypeName == "DBCheckBox")
						{
							DBCheckBox dbCheckBoxTemp = (DBCheckBox)controlTemp;
							LoadControlValueFromDataSet(dbCheckBoxTemp,argDataSet,argUseTableName,argOverrideText);
						}
						if (controlTemp.HasControls())
						{
							LoadControlValueFromDataSet(controlTemp,argDataSet,argUseTableName,argOverrideText);
						}
					}
				}
			}
		}
		/// <summary>
		/// Text boxes become ReadOnly; drop-down lists, check boxes and link buttons are disabled;
		/// file inputs get Disabled; child controls are walked recursively.
		/// </summary>
		public static void SetControlsReadOnlyProperty(Control argParentControl, bool isReadOnly)
		{
			if (argParentControl != null)
			{
				foreach (Control controlTemp in argParentControl.Controls)
				{
					string strControlTypeName;
					if ((strControlTypeName=controlTemp.GetType().Name) != null)
					{
						if (strControlTypeName == "DBTextBox")
						{
							DBTextBox dbTextBoxTemp = (DBTextBox)controlTemp;
							dbTextBoxTemp.ReadOnly = isReadOnly;
						}
						else if (strControlTypeName == "DBDropDownList")
						{
							DBDropDownList dbDDListTemp = (DBDropDownList)controlTemp;
							dbDDListTemp.Enabled = !(isReadOnly);
						}
						else if (strControlTypeName == "DBCheckBox")
						{
							DBCheckBox dbCheckBoxTemp = (DBCheckBox)controlTemp;
							dbCheckBoxTemp.Enabled = !(isReadOnly);
						}
						else if (strControlTypeName == "LinkButton")
						{
							LinkButton linkControl = (LinkButton)controlTemp;
							linkControl.Enabled = !(isReadOnly);
						}
                        else if (strControlTypeName == "HtmlInputFile")
                        {
                            System.Web.UI.HtmlControls.HtmlInputFile fileControl = (System.Web.UI.HtmlControls.HtmlInputFile)controlTemp;
                            fileControl.Disabled = (isReadOnly);
                        }
						if (controlTemp.HasControls())
						{
							SetControlsReadOnlyProperty(controlTemp,isReadOnly);
						}
					}
				}
			}
		}
	}
}
