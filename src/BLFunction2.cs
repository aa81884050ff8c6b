/*
 * Static helpers for ASP.NET WebForms pages that move values between server controls and database
 * rows, build SQL filter fragments from form input, and fill drop-down lists. Most of them rely on
 * a control ID convention of PREFIX_Column: the text before the first underscore picks a
 * behaviour, such as required-field or date-range checks, and the text after it names a data
 * column. The control walkers loop over a parent's Controls and match children by exact runtime
 * type name, so subclasses of TextBox, DropDownList or CheckBox are not matched; some walkers
 * recurse into nested containers and some only visit direct children. Database work goes through
 * DBOperator instances from DBOperatorFactory, with connection strings read by key from
 * appSettings.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SkySword.Web.UI;
using System.Configuration;
namespace BridaBex
{
	/// <summary>
	/// BLFunction 的摘要说明。
	/// 基于Control的操作方法
	/// 
	/// </summary>
	public class BLFunction2
	{
		/// <summary>
		/// Every member is static, so an instance is never needed to use these helpers.
		/// </summary>
		public BLFunction2()
		{}

		/// <summary>
		/// 绑定PowerDataGrid数据显示控件
		/// </summary>
		/// <param name="connString">数据库连接字符串</param>
		/// <param name="queryString">查询字符串</param>
		/// <param name="myPowerDataGrid">PowerDataGrid数据显示控件</param>
		public static void BindPowerDataGrid(string connString,string queryString,PowerDataGrid myPowerDataGrid)
		{ 
			// The connection type is derived from the string itself, so a string containing
			// "provider=" makes the grid use OLEDB and any other string makes it use SQL.
			myPowerDataGrid.ConnectionString  = connString ;
			myPowerDataGrid.TypeOfConnection  = GetConntionType( connString );
			myPowerDataGrid.QueryCommand      = queryString ;
			// Resetting to the first page before DataBind means a new query never opens on a page
			// index left over from an earlier result that may have fewer pages.
			myPowerDataGrid.CurrentPageIndex  = 0 ; //显示第一页
			myPowerDataGrid.DataBind();
		}		
		/// <summary>
		/// 检查控件集合中的控件是否为空
		/// 核查的原则为:如果控件的规划格式为ID_XXX则该控件是有效控件
		/// 
		/// 1、核查TextBox类型
		/// 2、核查dropDownList类型
		/// </summary>
		/// <param name="parentControl">父控件</param>
		/// <returns></returns>
		public static string CheckNull(System.Web.UI.Control parentControl)
		{
			// Holds either an empty string (all required fields filled) or a script block for the
			// first empty field found; the search stops at that first hit, including inside nested
			// containers.
			string errorString = string.Empty;
			string controlType = String.Empty;
			for (int i = 0; i < parentControl.Controls.Count; i ++ )
			{
				// Only the ID prefix decides the check, so a control with ID "NoNullTextBox_Title"
				// counts as required because its prefix upper-cases to NONULLTEXTBOX; the cast
				// that follows assumes such a control really is a TextBox.
				controlType = DrawControlUseType(parentControl.Controls[i].ID);
                if (controlType.Equals("NONULLTEXTBOX"))
                {
                    // Text is trimmed first, so a field holding only spaces also counts as empty;
                    // the ToolTip supplies the field's display name in the alert.
                    if (parentControl.Controls[i] != null && ((System.Web.UI.WebControls.TextBox)parentControl.Controls[i]).Text.Trim().Length <= 0)
                    {
                        errorString = "<script language=javascript>alert('" + ((System.Web.UI.WebControls.TextBox)parentControl.Controls[i]).ToolTip + "不能为空!')</script>";
                        break;
                    }
                }
                else if (controlType.Equals("NONULLDROPDOWNLIST"))
                {
                    System.Web.UI.WebControls.DropDownList tempDropDownList = (System.Web.UI.WebControls.DropDownList)parentControl.Controls[i];
                    if (tempDropDownList != null && tempDropDownList.SelectedValue.Trim().Length <= 0)
                    {
                        // For drop-down lists the CssClass, not the ToolTip, is shown as the field
                        // name, and an unselected list (empty SelectedValue) fails the check.
                        errorString = "<script language=javascript>alert('" + tempDropDownList.CssClass + "不能为空!')</script>";
                        break;
                    }
                }
				// Recursing here lets required fields inside panels or other containers be
				// checked; a non-empty result from a child ends the whole walk.
				if (parentControl.Controls[i].HasControls())
				{
					errorString = CheckNull(parentControl.Controls[i]);
					if (errorString.Length > 0)
					{
						break;
					}
				}
			}

			return errorString;
		}
		/// <summary>
		/// 空对象转换为空字符串
		/// </summary>
		/// <param name="inputString"></param>
		/// <returns></returns>
		public static string CheckNullToEmpty(object inputString)
		{
			if (inputString == null)
			{
				return System.String.Empty;
			}
			// Any object that is not a string makes this cast throw InvalidCastException, so only
			// null or string values should be passed.
			string tempString = (string) inputString;
			if (tempString.Length == 0)
			{
				return System.String.Empty;
			}
			return tempString;
		}
        /// <summary>
        /// 检查Session是否存在，如果不存在则有2种情形,因为和登录界面藕在一起
        /// 1、产品开发上通过设置默认的系统用户登录设置session
        /// 2、没有登录的需要登录
        /// </summary>
        /// <param name="sessionObject">Session对象</param>
        /// <param name="responseObject">response对象</param>
        /// <returns></returns>
        public static string CheckSessionForUserName(HttpSessionState sessionObject, HttpResponse responseObject)
        {
            //1 首先进入开发模式检查
            string devModle = CheckNullToEmpty(System.Configuration.ConfigurationSettings.AppSettings["DevelopMode"]);
            // DevelopMode is optional: when the setting is missing or empty the method behaves as
            // in normal mode; when present it must parse as "true" or "false" (case-insensitive),
            // otherwise bool.Parse throws FormatException.
            bool enableDevModle = false;
            if (!devModle.Equals(string.Empty))
            {
                enableDevModle = bool.Parse(devModle);
            }
            if (enableDevModle)
            {
                // In development mode the session is overwritten on every call, so any real login
                // stored earlier is replaced by ADMIN.
                sessionObject["strShowUserName"] = "ADMIN";
                sessionObject["LoginName"] = "ADMIN";
                sessionObject["LoginType"] = "网站用户";
            }
            else
            {
                // Outside development mode an existing LoginName is kept unchanged; only a session
                // with no LoginName is filled in as GUEST, so the return value below is never read
                // from a null entry.
                if (sessionObject["LoginName"] == null)
                {
                    sessionObject["LoginName"] = "GUEST";
                    sessionObject["LoginType"] = "网站用户";
                }
            }
            return sessionObject["LoginName"].ToString();
        }

		/// <summary>
		/// 重载，创建DataSet
		/// </summary>
		/// <param name="SqlCode"></param>
		/// <param name="localDB"></param>
		/// <returns></returns>
		public static System.Collections.ICollection CreateDataSource(string SqlCode,DBOperator localDB)
		{
			// Formatting with "{0}" returns the SQL text unchanged, except that a null argument
			// becomes an empty string.
			string sqlSentence = string.Format("{0}",SqlCode);
			System.Data.DataSet ds = new System.Data.DataSet();

			ds = localDB.ExeSqlForDataSet(sqlSentence,"table");

			// Only the first table of the result is exposed, through its DefaultView, which is
			// what lets the return value be bound as an ICollection.
			return ds.Tables[0].DefaultView;
		}

        /// <summary>
        /// 重载，创建DataSet
        /// </summary>
        /// <param name="SqlCode"></param>
        /// <param name="localDB"></param>
        /// <returns></returns>
        public static System.Data.DataSet CreateDataSource2(string SqlCode, DBOperator localDB)
        {
            string sqlSentence = string.Format("{0}", SqlCode);
            System.Data.DataSet ds = new System.Data.DataSet();
            // Unlike the overload above, the whole DataSet is returned, so the caller can reach
            // every table and its rows directly.
            ds = localDB.ExeSqlForDataSet(sqlSentence, "table");
            return ds;
        }
		/// <summary>
		/// 重载，创建DataSet
		/// 使用配置文件里的连接字符串
		/// </summary>
		/// <param name="SqlCode"></param>
		/// <param name="ConnKey"></param>
		/// <returns></returns>
		public static System.Collections.ICollection CreateDataSource(string SqlCode,string ConnKey)
		{
			//实例化数据库对象
			DBOperator localDB = DBOperatorFactory.GetDBOperator(BLFunction2.GetConnectionStringByKey(ConnKey));
			// This overload owns its DBOperator: it builds one from the appSettings key, opens it,
			// runs the query and closes it before returning the view.
			localDB.Open();
			string sqlSentence = string.Format("{0}",SqlCode);
			System.Data.DataSet ds = new System.Data.DataSet();

			ds = localDB.ExeSqlForDataSet(sqlSentence,"table");
			localDB.Close();
			return ds.Tables[0].DefaultView;
		}

		/// <summary>
		/// 返回连接字符串
		/// </summary>
		/// <param name="connectionString"></param>
		/// <returns></returns>
		public static string DecodeConnectionString(string connectionString)
		{
			// Returns the input unchanged; callers get the same connection string they passed in.
			return connectionString;
		}

		/// <summary>
		///  从控件的ID里面拆分出字段名字
		/// </summary>
		/// <param name="tempName"></param>
		/// <returns></returns>
		private static string DrawColumnName(string tempName)
		{
			// Null or empty IDs give an empty column name, which callers treat as "no data column
			// for this control".
			if (tempName == null || tempName == "")
			{
				return string.Empty;
			}
			// Only the first underscore splits the ID: "txt_Title" gives "Title", and "a_b_c"
			// gives "b_c"; an ID without any underscore is returned whole.
			int index = tempName.IndexOf("_",0);
			if ( index > -1)
			{
				return tempName.Substring(index  + 1, tempName.Length - index - 1) ;
			}
			return  tempName;
		}
		/// <summary>
		/// Returns the upper-cased text before the first underscore, e.g.
		/// "BeginDateTextBox_PubDate" gives "BEGINDATETEXTBOX"; IDs without an underscore, null or
		/// empty give an empty string, so they never match a special prefix.
		/// </summary>
		private static string DrawControlUseType(string  controlID)
		{
			string drawValue;
			if (controlID == null || controlID == "")
			{
				drawValue = String.Empty;
			}
			else
			{
				int index = controlID.IndexOf("_",0);
				if ( index > -1)
				{
					drawValue = controlID.Substring(0, index) ;
				}
				else
				{
					drawValue =  String.Empty;
				}
			}

			return drawValue.ToUpper();
		}
		/// <summary>
		/// 格式化字符串
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string FormatString(string str)
		{
			// The whole replacement chain runs only when the text contains no "<"; any text that
			// already has a "<" is returned exactly as given.
			if (str.IndexOf("<") < 0)
			{			
				str = str.Replace("<","&lt;");
				str = str.Replace(">","&gt;");
				// Line breaks become <br> tags, and the following replacements strip placeholder
				// or zero time and fraction parts from date and number text, so "12.0000" becomes
				// "12" and a value with " 0:00:00" loses that time part.
				str = str.Replace("\n","<br>");
				str = str.Replace("1900-1-1 0:00:00","");
				str = str.Replace(".000000","");
				str = str.Replace(".00000","");
				str = str.Replace(".0000","");
				str = str.Replace(" 0:00:00","");
				// Runs last, after " 0:00:00" has been removed, so it only shortens times that
				// remain, e.g. "8:00:00" becomes "8:00".
				str = str.Replace(":00:00",":00");
			}
			return str;
		}

		/// <summary>
		/// 通过Key从配置文件里面读取对应的字符串
		/// </summary>
		/// <param name="keyStr"></param>
		/// <returns></returns>
		public static string GetConnectionStringByKey(string keyStr)
		{
			string connectionString;
			// Returns null when the key is not present in appSettings, and callers pass that
			// straight on to DBOperatorFactory.
			connectionString = System.Configuration.ConfigurationSettings.AppSettings[keyStr];	
			return connectionString;

		}

		/// <summary>
		/// 通过连接字符串判断数据库连接类型(OLEDB或者SQL[默认])
		/// </summary>
		/// <param name="connStr">连接字符串</param>
		/// <returns>连接字串返回类型[OLEDB][SQL]</returns>
		private static string GetConntionType(string connStr)
		{
			// The check is case-insensitive because the string is lowered first, so "Provider=..."
			// and "PROVIDER=..." both select OLEDB.
			if (connStr.ToLower().IndexOf("provider=")<0)
			{
				return "SQL";
			}
			return "OLEDB";
		}
		/// <summary>
		/// 通过d_infotype里的代码得到信息类型的名称
		/// </summary>
		/// <param name="infotype">信息类型代码</param>
		/// <returns></returns>
		public static string GetInfoTypeName(string infotype)
		{
			string infotypeName;
			// Always uses the connection string stored under the ConnCMS key, and opens and closes
			// its own DBOperator for the lookup.
			DBOperator localDB = DBOperatorFactory.GetDBOperator(GetConnectionStringByKey("ConnCMS"));
			localDB.Open();
			// Single quotes in the code are doubled inside the SQL literal, and a null code is
			// searched as an empty string.
			string selectSqlInfotype = "select typename from d_infotype where infotype='" + (infotype == null ? "" : infotype.Replace("'", "''")) + "' ";
			System.Data.DataSet ds = new System.Data.DataSet();
			ds = localDB.ExeSqlForDataSet(selectSqlInfotype,"typename");
			// Returns the first column of the first matching row, or an empty string when the code
			// has no match.
			if (ds.Tables[0].Rows.Count>0)
			{
				infotypeName = ds.Tables[0].Rows[0][0].ToString();
			}
			else
			{
				infotypeName = "";
			}
			localDB.Close();
			return infotypeName ;
		}


		/// <summary>
		///  根据页面提交的查询规则生成查询条件
		///  1 初始化查询条件
		///  2 核查TextBox类型
		///  3 核查dropDownList类型
		///  4 核查CheckBox类型
		/// </summary>
		/// <param name="parentControl"></param>
		/// <returns></returns>
		public static string GetSearchClause(System.Web.UI.Control parentControl)
		{
			// Every condition is added with a leading " and ", so the caller must append the
			// result to a WHERE clause that already has at least one condition; no matching
			// control input yields an empty string.
			string sSearchClause = "";
			// Only direct children are examined; controls nested inside containers do not add
			// conditions.
			for (int i =0;i<parentControl.Controls.Count;i++)
			{
				string tempName = DrawColumnName(parentControl.Controls[i].ID);
				string controlType = DrawControlUseType(parentControl.Controls[i].ID);

				// TextBoxes with empty Text add nothing; for non-empty text the ID prefix picks
				// the comparison, e.g. ID "txt_Title" with text "abc" gives " and Title like
				// '%abc%'".
				if (parentControl.Controls[i].GetType().Name == "TextBox")
				{
					if (((System.Web.UI.WebControls.TextBox)parentControl.Controls[i]).Text.Length > 0)
					{
					  switch (controlType)
					  {
						// A BEGINDATETEXTBOX prefix gives a lower bound (>=) and an ENDDATETEXTBOX
						// prefix an upper bound (<=) on the column named after the underscore,
						// with single quotes doubled.
						case "BEGINDATETEXTBOX" :
							sSearchClause = sSearchClause + " and " + tempName + " >= '" + ((System.Web.UI.WebControls.TextBox)parentControl.Controls[i]).Text.Trim().Replace("'","''") + "'";
						    break;
						case "ENDDATETEXTBOX":
							sSearchClause = sSearchClause + " and " + tempName + " <= '" + ((System.Web.UI.WebControls.TextBox)parentControl.Controls[i]).Text.Trim().Replace("'","''") + "'";
						    break;
						default:
							// In the LIKE branch single quotes are replaced with the ‘ character
							// rather than doubled, so text containing an apostrophe is searched
							// with that character in its place.
							string tempString = ((System.Web.UI.WebControls.TextBox)parentControl.Controls[i]).Text.Replace("'","‘");
							sSearchClause = sSearchClause + " and " + tempName + " like '%" + tempString.Trim() + "%'";
						    break;				
					  }				
					}				
				}
				else if (parentControl.Controls[i].GetType().Name == "DropDownList")
				{
					System.Web.UI.WebControls.DropDownList ddl = (System.Web.UI.WebControls.DropDownList)parentControl.Controls[i];
					// An unselected list (empty SelectedValue) adds no condition, so a blank first
					// item acts as "any value".
					if (ddl.SelectedValue.Length > 0)
					{					 
						sSearchClause = sSearchClause + " and " + tempName + " = '" + ddl.SelectedValue.Trim().Replace("'","''") + "'";				
					}
				}
				else if (parentControl.Controls[i].GetType().Name == "CheckBox")
				{
					System.Web.UI.WebControls.CheckBox chx = (System.Web.UI.WebControls.CheckBox)parentControl.Controls[i];
					// A CheckBox always adds a condition, so an unchecked box filters for 0 rather
					// than leaving the column unfiltered.
					if (chx.Checked == true)
					{
						sSearchClause = sSearchClause + " and " + tempName + " = 1"  ;
					}
					else
					{
						sSearchClause = sSearchClause + " and " + tempName + " = 0"  ;
					}
				}
			 
			}

			return sSearchClause;
		}

		/// <summary>
		/// 重载，提供具体的字段名字
		/// 
		/// </summary>
		/// <param name="FieldName">字段</param>
		/// <param name="BeginDate">起始时间的TextBox</param>
		/// <param name="EndDate">终止时间的TextBox</param>
		/// <returns></returns>
		public static string GetSearchClause(string FieldName,System.Web.UI.WebControls.TextBox BeginDate,System.Web.UI.WebControls.TextBox EndDate)
		{
			string sSearchClause = "";
			// Each bound is added only when its TextBox has text, with single quotes doubled.
			if (BeginDate.Text.Length > 0)
			{					 
				sSearchClause = sSearchClause + " and " + FieldName + " >=  '" + BeginDate.Text.Replace("'","''") + "'"; 
			}
			if (EndDate.Text.Length > 0)
			{					 
				sSearchClause = sSearchClause + " and " + FieldName + " <=  '" + EndDate.Text.Replace("'","''") + "'"; 
			}
			else if (BeginDate.Text.Length == 0)
			{
				return sSearchClause;
			}
			else
			{
				// With only a start date given, the current time is used as the upper bound,
				// written through DateTime's default ToString, so its text format follows the
				// server's culture.
				System.DateTime todayTemp = System.DateTime.Now;
				sSearchClause = sSearchClause + " and " + FieldName + " <= '" + todayTemp + "'"; 			 
			}

			return sSearchClause;
		}


		/// <summary>
		/// 根据DataSet的值加载子控件的值
		/// </summary>
		/// <param name="parentControl"></param>
		/// <param name="ds"></param>
		public static void LoadChildControlValuesFromDS(System.Web.UI.Control parentControl, DataSet ds)
		{
			// Nothing happens when the first table has no rows; otherwise only row 0 supplies
			// values.
			if (parentControl != null && ds.Tables[0].Rows.Count > 0)
			{			
				for (int i =0;i<parentControl.Controls.Count;i++)
				{
					string tempName = DrawColumnName(parentControl.Controls[i].ID);
					// Controls whose ID yields an empty column name are skipped along with their
					// children, because the recursion below sits inside this check.
					if (tempName != null && tempName != "")
					{
						if (ds.Tables[0].Columns.Contains(tempName))
						{
							int temp = ds.Tables[0].Columns.IndexOf(tempName);
							if (parentControl.Controls[i].GetType().Name == "DropDownList")
							{
								System.Web.UI.WebControls.DropDownList ddl = (System.Web.UI.WebControls.DropDownList)parentControl.Controls[i];
								string selectedValue = ds.Tables[0].Rows[0][temp].ToString();
								// A value matching an item's text selects that item's value;
								// failing that, a matching item value is selected; otherwise the
								// value is added as a new item so it can still be shown as
								// selected.
								if (ddl.Items.FindByText(selectedValue) != null)
								{
									ddl.SelectedValue = ddl.Items.FindByText(selectedValue).Value;
								}
								else if (ddl.Items.FindByValue(selectedValue) != null)
								{
									ddl.SelectedValue = selectedValue;
								}
								else
								{
									ddl.Items.Add(new ListItem(selectedValue,selectedValue));
									ddl.SelectedValue = selectedValue;
								}
							}
							else if (parentControl.Controls[i].GetType().Name == "TextBox")
							{
								System.Web.UI.WebControls.TextBox txb = (System.Web.UI.WebControls.TextBox)parentControl.Controls[i];							
								// TextBoxes with CssClass "date" show the stored value as
								// yyyy-MM-dd, and an empty value leaves their current text
								// unchanged; the stored text must parse as a date, or
								// DateTime.Parse throws.
								if (txb.CssClass == "date")
								{
									if (ds.Tables[0].Rows[0][temp].ToString() != "")
									{
										System.DateTime tempDate = System.DateTime.Parse(ds.Tables[0].Rows[0][temp].ToString());
										txb.Text = tempDate.ToString("yyyy-MM-dd");
									}
								}
								else
								{
									txb.Text = ds.Tables[0].Rows[0][temp].ToString() ;
								}
							}
							else if (parentControl.Controls[i].GetType().Name == "CheckBox")
							{
								System.Web.UI.WebControls.CheckBox checkBox = (System.Web.UI.WebControls.CheckBox)parentControl.Controls[i];
								if (ds.Tables[0].Rows[0][temp].ToString() != "")
								{
									// The column text must be "True" or "False" in any case, or
									// bool.Parse throws; an empty value leaves the box as it was.
									checkBox.Checked = bool.Parse(ds.Tables[0].Rows[0][temp].ToString()) ;
								}
							}
						}
						// The recursion passes the same DataSet, so nested containers are filled
						// from the same first row.
						if (parentControl.Controls[i].HasControls())
						{
							LoadChildControlValuesFromDS(parentControl.Controls[i],ds);
						}
					}
				}
			}
		}
		public static void LoadDropDownListItemFromArrayList(System.Web.UI.WebControls.DropDownList dropDownList,System.Collections.ArrayList arrayList)
		{
			// Only the data source is set; the list shows these items only after the caller calls
			// DataBind.
			dropDownList.DataSource = arrayList;
		}
		public static void LoadDropDownListItemFromDS(System.Web.UI.WebControls.DropDownList dropDownList, DataSet ds)
		{	   
			// The first column supplies each item's text and the second its value; with a single
			// column, that column serves as both.
			string firstFieldValue  = ds.Tables[0].Columns[0].ColumnName;
			string secondFieldValue;
			if (ds.Tables[0].Columns.Count > 1)
			{
				secondFieldValue = ds.Tables[0].Columns[1].ColumnName;
			}
			else
			{
				secondFieldValue = firstFieldValue;
			}	
			dropDownList.DataSource = ds.Tables[0];
			dropDownList.DataTextField = firstFieldValue;
			dropDownList.DataValueField = secondFieldValue;
			dropDownList.DataBind();
			// A blank item is inserted at index 0 after binding, so the list starts with an empty
			// choice that the search and required-field helpers treat as "no selection".
			dropDownList.Items.Insert(0,new ListItem("",""));
		}
		public static void LoadDropDownListItemFromHashtable(System.Web.UI.WebControls.DropDownList dropDownList,System.Collections.Hashtable hashtable)
		{	   
			// Binding a Hashtable produces one item per entry, text from the key and value from
			// the value; Hashtable order is not defined, so item order can differ from insertion
			// order.
			dropDownList.DataSource = hashtable;
			dropDownList.DataTextField = "key";
			dropDownList.DataValueField = "value";
			dropDownList.DataBind();	
			dropDownList.Items.Insert(0,new ListItem("",""));
			dropDownList.SelectedIndex = 0;
		}
		/// <summary>
		/// 根据类型来配置对统一父类型下的所有子类型值
		/// 注意：
		/// 1、DropDownList绑定时是依据DateMember、DateTextField、DateValueField的值绑定的，一定先初始化这3个属性
		/// 2、目前只支持1个参数的配置
		/// </summary>
		/// <param name="parentControl"></param>
		/// <param name="argDB"></param>
		public static void LoadDropDownListItems(System.Web.UI.Control parentControl, DBOperator argDB)
		{		   
			System.Data.DataSet ds = new DataSet();
			for (int i =0;i<parentControl.Controls.Count;i++)
			{
				if (parentControl.Controls[i].GetType().Name == "DropDownList")
				{
					System.Web.UI.WebControls.DropDownList ddl = (System.Web.UI.WebControls.DropDownList)parentControl.Controls[i];
					// Only lists that already have DataMember (used as the table name) and
					// DataTextField (used as the column name) set are filled; DataValueField is
					// optional.
					if (ddl.DataMember != "" && ddl.DataTextField != "")
					{
						// For DataTextField "Name", DataValueField "Id" and DataMember "Dept" the
						// query is "SELECT Name, Id FROM Dept", and the rows are read back from
						// the table named after DataMember.
						string exeString = "SELECT " + ddl.DataTextField;
						if (ddl.DataValueField != "")
						{
							exeString = exeString + ", " + ddl.DataValueField;
						}
						exeString = exeString + " FROM " + ddl.DataMember;				
						argDB.AddTableToDataSet(exeString,ddl.DataMember,ds);
						// Existing items are cleared and an empty item added first, so every
						// filled list starts with a blank choice.
						ddl.Items.Clear();
						ddl.Items.Add(new ListItem("",""));
						foreach (System.Data.DataRow dr in ds.Tables[ddl.DataMember].Rows)
						{
							if (ddl.DataValueField != "")
							{
								ddl.Items.Add(new ListItem(dr[0].ToString(),dr[1].ToString()));
							}
							else
							ddl.Items.Add(new ListItem(dr[0].ToString(),dr[0].ToString()));
						}
					}
				}			
			}
		}
		/// <summary>
		/// 依据具体SQL语句来加载DropDownList
		/// SQL语句加载只提供2个参数配置
		/// 1、只有1个字段时该字段同时作为Text值和Value值
		/// 2、含有2个字段时第1个为Text值，第2个为Value值
		/// </summary>
		/// <param name="sql"></param>
		/// <param name="DDlist"></param>
		/// <param name="localDB"></param>
		public static void LoadDropDownListItems(string sql,System.Web.UI.WebControls.DropDownList DDlist, DBOperator localDB)
		{
			// Items are appended without clearing the list first, so calling this twice on one
			// list duplicates its entries.
			DataSet ds = localDB.ExeSqlForDataSet(sql,"Data");
			//计算字段个数
			int colLength = ds.Tables[0].Columns.Count;
			foreach (System.Data.DataRow dr in ds.Tables["Data"].Rows)
			{
				// Exactly two columns give text from the first and value from the second; any
				// other count uses the first column for both.
				if (colLength == 2)
				{
					DDlist.Items.Add(new ListItem(dr[0].ToString(),dr[1].ToString()));
				}
				else
					DDlist.Items.Add(new ListItem(dr[0].ToString(),dr[0].ToString()));
			}
			// The empty item is inserted only after the loop, so it ends up at index 0 ahead of
			// the loaded rows.
			DDlist.Items.Insert(0,new ListItem("",""));
		}
		/// <summary>
		/// 空对象转换为空字符串
		/// </summary>
		/// <param name="inputString"></param>
		/// <returns></returns>
		public static string NullStringToEmpty(object inputString)
		{
			if (inputString == null)
			{
				return System.String.Empty;
			}
			// Like CheckNullToEmpty, this returns null or empty input as an empty string and
			// throws InvalidCastException for objects that are not strings.
			string tempString = (string) inputString;
			if (tempString.Length == 0)
			{
				return System.String.Empty;
			}
			return tempString;
		}
		/// <summary>
		/// 初始化控件的值
		/// </summary>
		/// <param name="parentControl"></param>
		public static void PutNullToControls(System.Web.UI.Control parentControl)
		{
			if (parentControl != null)
			{
				// Only direct children are reset; controls inside nested containers keep their
				// values.
				for (int i = 0; i < parentControl.Controls.Count; i ++ )
				{
					if (parentControl.Controls[i].GetType().Name == "TextBox")
					{
						((System.Web.UI.WebControls.TextBox)(parentControl.Controls[i])).Text = String.Empty;
					}
					else if (parentControl.Controls[i].GetType().Name == "DropDownList")
					{
						((System.Web.UI.WebControls.DropDownList)(parentControl.Controls[i])).SelectedIndex = -1;
					}
					else if (parentControl.Controls[i].GetType().Name == "CheckBox")
					{
						((System.Web.UI.WebControls.CheckBox)(parentControl.Controls[i])).Checked = false;
					}
				}
			}
		}

		/// <summary>
		/// 根据DS中的值设置控件
		/// 控件需要有相关的属性信息
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="parentControl"></param>
		public static void PutValuesToControls(System.Data.DataSet ds, System.Web.UI.Control parentControl)
		{
			// Same matching rules as LoadChildControlValuesFromDS, but with no recursion, so only
			// direct children of parentControl receive values from row 0.
			if (parentControl != null && ds.Tables[0].Rows.Count > 0)
			{
				for (int i = 0; i < parentControl.Controls.Count; i++)
				{
					string tempName = DrawColumnName(parentControl.Controls[i].ID);
					if (tempName != null && tempName != "")
					{
						if (ds.Tables[0].Columns.Contains(tempName))
						{
							int temp = ds.Tables[0].Columns.IndexOf(tempName);
							if (parentControl.Controls[i].GetType().Name == "DropDownList")
							{
								System.Web.UI.WebControls.DropDownList ddl = (System.Web.UI.WebControls.DropDownList)parentControl.Controls[i];
								string selectedValue = ds.Tables[0].Rows[0][temp].ToString();

								if (ddl.Items.FindByText(selectedValue) != null)
								{
									ddl.SelectedValue = ddl.Items.FindByText(selectedValue).Value;
								}
								else if (ddl.Items.FindByValue(selectedValue) != null)
								{
									ddl.SelectedValue = selectedValue;
								}
								else
								{
									ddl.Items.Add(new ListItem(selectedValue,selectedValue));
									ddl.SelectedValue = selectedValue;
								}
							}
							else if (parentControl.Controls[i].GetType().Name == "TextBox")
							{
								System.Web.UI.WebControls.TextBox txb = (System.Web.UI.WebControls.TextBox)parentControl.Controls[i];							
								if (txb.CssClass == "date")
								{
									if (ds.Tables[0].Rows[0][temp].ToString() != "")
									{
										System.DateTime tempDate = System.DateTime.Parse(ds.Tables[0].Rows[0][temp].ToString());
										txb.Text = tempDate.ToString("yyyy-MM-dd");
									}
								}
								else
								{
									txb.Text = ds.Tables[0].Rows[0][temp].ToString() ;
								}
							}
							else if (parentControl.Controls[i].GetType().Name == "CheckBox")
							{
								System.Web.UI.WebControls.CheckBox checkBox = (System.Web.UI.WebControls.CheckBox)parentControl.Controls[i];
								if (ds.Tables[0].Rows[0][temp].ToString() != "")
								{
									checkBox.Checked = bool.Parse(ds.Tables[0].Rows[0][temp].ToString()) ;
								}
							}

						}
					}
				}
			}		
		}

		/// <summary>
		/// 把子标签值存储到DataRow里面(控件ID \ DataTable中的字段)
		/// </summary>
		/// <param name="parentControl"></param>
		/// <param name="dr"></param>
		public static void SaveChildControlValuesToDR( System.Web.UI.Control parentControl, DataRow dr )
		{
			string UpdateValue = string.Empty;
			for(int i = 0; i < parentControl.Controls.Count; i++)
			{
				string tempName = DrawColumnName(parentControl.Controls[i].ID);
				// Columns are matched by the name after the underscore; controls whose name has no
				// matching column in the row's table are not written, but their children are still
				// visited below.
				if (dr.Table.Columns.Contains(tempName))
				{
					int temp = dr.Table.Columns.IndexOf(tempName);
					if (parentControl.Controls[i].GetType().Name == "TextBox")
					{
						UpdateValue = ((System.Web.UI.WebControls.TextBox)(parentControl.Controls[i])).Text;
					}
					else if(parentControl.Controls[i].GetType().Name == "DropDownList")
					{
						UpdateValue = ((System.Web.UI.WebControls.DropDownList)(parentControl.Controls[i])).SelectedValue;
					}
					else if(parentControl.Controls[i].GetType().Name == "CheckBox")
					{
						if (((System.Web.UI.WebControls.CheckBox)(parentControl.Controls[i])).Checked == false)
						{
							// CheckBox state is stored as the strings "true" or "false", which the
							// DataRow converts to the column's type.
							UpdateValue = "false";
						}
						else
						{
							UpdateValue = "true";
						}
					}
					else
					{
						// Other control types set null, which leaves the column untouched, while
						// an empty string from a TextBox or DropDownList is stored as DBNull.
						UpdateValue = null;
					}
					if (UpdateValue == "")
					{
						dr[temp] = System.DBNull.Value;					
					}
					else if (UpdateValue != null)
					{				
						dr[temp] = UpdateValue;
					}
				}
				// The recursion uses the same row, so fields inside nested containers are saved
				// into it too.
				if (parentControl.Controls[i].HasControls())
				{
					SaveChildControlValuesToDR(parentControl.Controls[i],dr);
				}	
			}
		}	

		/// <summary>
		/// 设置只读属性值不同时，对应控件类型的灰度设置
		/// </summary>
		/// <param name="parentControl"></param>
		/// <param name="isReadOnly">是否只读</param>
		public static void SetChildControlsReadOnlyPropertyAndBorderStyle(System.Web.UI.Control parentControl, bool isReadOnly)
		{			
			if (parentControl != null)
			{
				foreach (System.Web.UI.Control subControl in parentControl.Controls)
				{
					// Matching is by exact type name; TextBoxes become read-only but stay enabled,
					// while lists, check boxes, link buttons and file inputs are disabled.
					switch (subControl.GetType().Name)
					{						 
						case "TextBox":
							((System.Web.UI.WebControls.TextBox)(subControl)).ReadOnly = isReadOnly;
							break;
						case "DropDownList":
							((System.Web.UI.WebControls.DropDownList)(subControl)).Enabled = (!isReadOnly) ;							
							break;
						case "CheckBox":
							((System.Web.UI.WebControls.CheckBox)(subControl)).Enabled = (!isReadOnly) ;
							break;
						case "LinkButton":
							((System.Web.UI.WebControls.LinkButton)(subControl)).Enabled = (!isReadOnly) ;
							break;
						case "HtmlInputFile":
                            ((System.Web.UI.HtmlControls.HtmlInputFile)(subControl)).Disabled = isReadOnly;
							break;
						default:
							break;
					}
					if (subControl.HasControls())
					{
						// Controls nested deeper are passed to SetControlEnable with the inverted
						// flag, so their TextBoxes are disabled through Enabled instead of
						// ReadOnly, and link buttons or file inputs at that depth are left
						// unchanged.
						SetControlEnable(subControl,!isReadOnly);
					}
				}
			}
		}

		/// <summary>
		/// 设置控件是否可用
		/// </summary>
		/// <param name="parentControl">控件</param>
		/// <param name="boolEnable">是否可用</param>
		public static void SetControlEnable(System.Web.UI.Control parentControl, bool boolEnable)
		{
			if (parentControl != null)
			{
				// Walks the whole subtree, setting Enabled on every TextBox, DropDownList and
				// CheckBox at any depth.
				for (int i = 0; i < parentControl.Controls.Count; i ++ )
				{
					if (parentControl.Controls[i].GetType().Name == "TextBox")
					{
						System.Web.UI.WebControls.TextBox txb = (System.Web.UI.WebControls.TextBox)(parentControl.Controls[i]);
						txb.Enabled = boolEnable ;						
					}
					if (parentControl.Controls[i].GetType().Name == "DropDownList")

					{
						System.Web.UI.WebControls.DropDownList ddl = (System.Web.UI.WebControls.DropDownList)(parentControl.Controls[i]);
						ddl.Enabled = boolEnable;					 
					}
					if (parentControl.Controls[i].GetType().Name == "CheckBox")
					{
						System.Web.UI.WebControls.CheckBox chx = (System.Web.UI.WebControls.CheckBox)(parentControl.Controls[i]);
						chx.Enabled = boolEnable;					
					}
					if (parentControl.Controls[i].HasControls())
					{
						SetControlEnable(parentControl.Controls[i],boolEnable);
					}
				}
			}
		}

		
		/// <summary>
		/// 设置"删除"的提示
		/// </summary>
		/// <param name="e">数值</param>
		/// <param name="delBtnIndex">删除的序列号</param>
		public static void SetItemAttribute(System.Web.UI.WebControls.DataGridItemEventArgs e,int delBtnIndex)
		{
			// Only data rows are changed; header, footer and pager rows are skipped.
			if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item || e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem)
			{
				// The first control in the cell at delBtnIndex must be a LinkButton, or this cast
				// throws; its onclick returns the confirm result, so choosing Cancel stops the
				// postback.
				System.Web.UI.WebControls.LinkButton lnkDel = (System.Web.UI.WebControls.LinkButton)e.Item.Cells[delBtnIndex].Controls[0];
				lnkDel.Attributes.Add("onclick","javascript:return confirm('确定删除吗?');");
				e.Item.Attributes.Add("onmouseover","this.style.backgroundColor='#F8F8F8'");
				if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item)
				{
					e.Item.Attributes.Add("onmouseout","this.style.backgroundColor='#FFFFFF'");
				}
				if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem)
				{
					e.Item.Attributes.Add("onmouseout","this.style.backgroundColor='#FFFFFF'");
				}
			}
		}
		
		/// <summary>
		/// 截取字符串
		/// </summary>
		/// <param name="str"></param>
		/// <param name="titlenum"></param>
		/// <returns></returns>
		public static string SubTitle(string str,int titlenum)
		{
			// Text longer than titlenum is cut to titlenum - 1 characters plus "...", e.g.
			// "abcdef" with titlenum 4 becomes "abc...".
			if (str.Length > titlenum)
			{
				str = str.Substring(0,titlenum -1 );
				str = str + "...";
			}
			return str;
		}
		/// <summary>
		/// 解码
		/// </summary>
		/// <param name="sIn"></param>
		/// <returns></returns>
		public static string Utf8Decode(string sIn)
		{
			if (sIn == null || sIn.Length == 0)
			{
				return string.Empty;
			}
			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding() ; 
			// Accepts byte numbers joined by either '+' or space, the format Utf8Encode produces,
			// e.g. "195+169" or "195 169" decode to é; any part that is not a number from 0 to 255
			// makes byte.Parse throw.
			char[] separators = {'+', ' '} ; 
			string[] parts = null ; 
			parts = sIn.Split(separators) ;
			int length = parts.GetLength(0) ; 
			byte[] bytes = new byte[length] ; 
			
			for (int i = 0 ; i < length ; i ++) 	
				bytes[i] = byte.Parse(parts[i]) ; 
			return encoding.GetString(bytes) ;
		}

		/// <summary>
		/// 编码
		/// </summary>
		/// <param name="sIn"></param>
		/// <returns></returns>
		public static string Utf8Encode(string sIn)
		{
			if (sIn == null || sIn.Length == 0)
			{
				return string.Empty;
			}
			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding() ;   
			
			// Each UTF-8 byte is written as its decimal value with '+' between bytes and none
			// after the last, e.g. "A" gives "65" and é gives "195+169".
			byte[] bytes = encoding.GetBytes(sIn) ; 
			int length = bytes.GetLength(0) ; 
			string re = "" ; 
			for (int i = 0 ; i < length - 1 ; i ++) 
				re += bytes[i] + "+" ; 
			return re + bytes[length - 1]  ; 		 
		}

        #region DrawNumberOfPage

        public static System.Data.DataSet CreateDataSource_Ds(string SqlCode, DBOperator localDB, int StartIndex, int PageSize)
        {
            string sqlSentence = string.Format("{0}", SqlCode);
            System.Data.DataSet ds = new System.Data.DataSet();

            // StartIndex and PageSize go to ExeSqlForDataSet_Ad, so the window of rows returned
            // depends on that method.
            ds = localDB.ExeSqlForDataSet_Ad(sqlSentence, "table", StartIndex, PageSize);

            return ds;
        }

        public static System.Data.DataSet CreateDataSource_Ds2(string SqlCode, DBOperator localDB)
        {
            string sqlSentence = string.Format("{0}", SqlCode);
            System.Data.DataSet ds = new System.Data.DataSet();
            // Behaves the same as CreateDataSource2: the SQL runs unchanged and the full DataSet
            // is returned.
            ds = localDB.ExeSqlForDataSet(sqlSentence, "table");
            return ds;
        }

        public static string FormatToDate(object objDate)
        {
            // A null or empty value gives the fixed text "1900-01-01"; any other value must parse
            // as a date, and it is returned as yyyy-MM-dd.
            if (objDate == null || objDate.ToString() == "")
                return "1900-01-01";
            return DateTime.Parse(objDate.ToString()).ToString("yyyy-MM-dd");
        }

        #endregion   
	}
}
