/*
 * Static helpers for ASP.NET Web Forms pages that copy values between a container's child controls
 * and database rows, build SQL filter fragments from control values, fill drop-down lists and
 * format text for display. Many helpers depend on a control ID convention: the text before the
 * first underscore, upper-cased by DrawControlUseType, names a behaviour, and the text after it,
 * from DrawColumnName, names a database column. Controls are matched by their exact runtime type
 * name ("TextBox", "DropDownList", "CheckBox"), so subclasses with other names are skipped.
 * Database work goes through DBOperator objects, and connection strings are read from appSettings.
 */
using System;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;

namespace BridaBex
{
	/// <summary>
	/// 常用公用函数库
	/// </summary>
	public class SparkFunction2
	{
		/// <summary>
		/// All members are static; the instance constructor does nothing.
		/// </summary>
		public SparkFunction2()
		{
		}

		/// <summary>
		/// 根据conn绑定SkySword.Web.UI.PowerDataGrid
		/// </summary>
		/// <param name="connString">ConnectionString</param>
		/// <param name="queryString">查询字符串</param>
		/// <param name="myPowerDataGrid">PowerDataGrid</param>
		public static void BindPowerDataGrid(string connString,string queryString,SkySword.Web.UI.PowerDataGrid myPowerDataGrid)
		{
			myPowerDataGrid.ConnectionString=connString;
			// The connection kind is derived from the connection string itself, so both properties
			// must change together when the string changes.
			myPowerDataGrid.TypeOfConnection=GetConntionType(connString);
			myPowerDataGrid.QueryCommand=queryString;
			// Resetting to page 0 before binding makes the new query show from its first page
			// instead of the page last viewed.
			myPowerDataGrid.CurrentPageIndex=0;
			myPowerDataGrid.DataBind();
		}

		/// <summary>
		/// 检测控件内有文本框或下拉列表需要输入数据但没有输入，返回空JS 或返回JS语句
		/// </summary>
		/// <param name="parentControl"></param>
		/// <returns></returns>
		public static string CheckNull(System.Web.UI.Control parentControl)
		{
			// Returns an empty string when every required field is filled. Otherwise it returns a
			// script block that alerts about the first empty field found, searching depth-first.
			string outStr=string.Empty;
			string controlType=string.Empty;
			for(int i=0;i<parentControl.Controls.Count;i++)
			{
				// Only IDs whose prefix upper-cases to NONULLTEXTBOX or NONULLDROPDOWNLIST are
				// checked. For example, ID "NoNullTextBox_Title" yields "NONULLTEXTBOX".
				controlType=DrawControlUseType(parentControl.Controls[i].ID);
				if(controlType.Equals("NONULLTEXTBOX"))
				{
					// A control carrying the NONULLTEXTBOX prefix must really be a TextBox, or
					// this cast throws InvalidCastException.
					if(((TextBox)parentControl.Controls[i]).Text.Trim().Length==0)
					{
						// The TextBox ToolTip serves as the field label in the alert text.
						outStr="<script language=javascript>alert('"+((TextBox)parentControl.Controls[i]).ToolTip+"不能为空!')</script>";
						break;
					}
				}
				else if(controlType.Equals("NONULLDROPDOWNLIST"))
				{
					DropDownList tempDropDownList=(DropDownList)parentControl.Controls[i];
					if(tempDropDownList.SelectedValue.Trim().Length<=0)
					{
						// For drop-down lists the CssClass, not a tooltip, supplies the label
						// shown in the alert.
						outStr="<script language=javascript>alert('"+tempDropDownList.CssClass+"不能为空!')</script>";
						break;
					}

				}
				// Children are searched even when the control itself passed. outStr is still empty
				// here, because a non-empty value would already have ended the loop.
				if(parentControl.Controls[i].HasControls())
				{
					outStr=CheckNull(parentControl.Controls[i]);
					// Stop at the first failure found inside a subtree, so only one alert is
					// produced.
					if(outStr.Length>0)
						break;
				}
			}
			
			return outStr;
		}

		/// <summary>
		/// 如果是空对象或是空字串返回空正式，否则原字串返回
		/// </summary>
		/// <param name="inputString">输入字串</param>
		/// <returns>输出字串</returns>
		public static string CheckNullToEmpty(object inputString)
		{
			// null and "" both come back as string.Empty; any other string is returned as is.
			if(inputString==null)
				return  string.Empty;
			// Input that is not a string, such as DBNull.Value, is not null and makes this cast
			// throw.
			string checkString=(string)inputString;
			if(checkString.Length==0)
				return  string.Empty;

 
			return checkString;
		}

		/// <summary>
		/// 用于检查系统是否是开发状态，如果是则初始化Session,否则赋值
		/// </summary>
		/// <param name="sessionObject">系统Session对象</param>
		/// <param name="responseObject">系统Response对象</param>
		/// <returns></returns>
		public static string CheckSessionForUserName(System.Web.SessionState.HttpSessionState sessionObject,System.Web.HttpResponse responseObject)
		{  
		    // A missing DevelopMode key gives an empty string and leaves development mode off.
		    string tempDevelopMode=CheckNullToEmpty(System.Configuration.ConfigurationSettings.AppSettings["DevelopMode"]);    
			bool developMode=false;
			// bool.Parse accepts only "true" or "false" in any letter case; any other setting
			// throws FormatException.
			if (tempDevelopMode!=string.Empty)
				developMode=bool.Parse(tempDevelopMode);

			if (developMode) 
			{  
				// In development mode every call overwrites the session with the ADMIN identity.
				sessionObject["strShowUserName"]="ADMIN";
				sessionObject["LoginName"]="ADMIN";
				sessionObject["LoginType"]="网站用户";
			}
			else 
			{
				// Outside development mode an existing login is kept, and GUEST is filled in only
				// when nobody is logged in yet.
				if (sessionObject["LoginName"]==null) 
				{
					sessionObject["LoginName"]="GUEST";
					sessionObject["LoginType"]="网站用户";
				}
			}
			// Both branches leave LoginName non-null, so ToString is safe to call here.
			return sessionObject["LoginName"].ToString();
		}

		/// <summary>
		/// 生成一个DataSet
		/// </summary>
		/// <param name="SqlCode">SQL语句</param>
		/// <param name="localDB">数据库操作对象</param>
		/// <returns></returns>
		public static ICollection CreateDataSource(string SqlCode,DBOperator localDB)
		{   
			// Formatting with "{0}" returns SqlCode unchanged, except that null becomes an empty
			// string.
			string SqlCommand=string.Format("{0}",SqlCode);
			DataSet localDataSet=new DataSet();
			// The empty DataSet created above is replaced by the one the operator returns.
			localDataSet=localDB.ExeSqlForDataSet(SqlCommand,"table");
            // The returned set must hold at least one table. The DataView of the first table is
            // the ICollection handed to data-bound controls.
            return localDataSet.Tables[0].DefaultView;
		}
		/// <summary>
		/// Runs the same query as CreateDataSource but returns the whole DataSet instead of a view
		/// of its first table.
		/// </summary>
		public static DataSet CreateDataSource2(string SqlCode,DBOperator localDB)
		{   
			string SqlCommand=string.Format("{0}",SqlCode);
			DataSet localDataSet=new DataSet();
			localDataSet=localDB.ExeSqlForDataSet(SqlCommand,"table");
            return localDataSet;
		}

		/// <summary>
		/// 生成一个DataSet,需要先设置数据库连接串的Key值
		/// </summary>
		/// <param name="SqlCode">SQL语句</param>
		/// <param name="ConnKey">数据库连接串的Key值</param>
		/// <returns></returns>
		public static ICollection CreateDataSource(string SqlCode, string ConnKey)
		{   
			// Resolves the connection string through the appSettings key, then opens a DBOperator
			// that this method owns and closes after the query.
			DBOperator localDB = DBOperatorFactory.GetDBOperator(GetConnectionStringByKey(ConnKey));
			localDB.Open();

			string SqlCommand=string.Format("{0}",SqlCode);
			DataSet localDataSet=new DataSet();
			localDataSet=localDB.ExeSqlForDataSet(SqlCommand,"table");

			localDB.Close();

            // The view is read from the in-memory DataSet after Close has been called.
            return localDataSet.Tables[0].DefaultView;
		}


		/// <summary>
		/// 返回连接字符串
		/// </summary>
		/// <param name="connectionString"></param>
		/// <returns>明文</returns>
		public static string DecodeConnectionString(string connectionString)
		{
            // The argument comes back unchanged; no transformation is applied.
            return connectionString;
		}

		/// <summary>
		/// 通过EntityDocument中的Controls集合，处理出现的首位"_"没有关系
		/// </summary>
		/// <param name="tempName"></param>
		/// <returns></returns>
		private static string DrawColumnName(string tempName)
		{
			// null or empty IDs map to no column.
			if (tempName == null || tempName == "")
				return string.Empty ;
			else
			{
				// Keeps everything after the first underscore. "BeginDateTextBox_CreateDate" gives
				// "CreateDate" and "a_b_c" gives "b_c", while an ID without an underscore is used
				// whole as the column name.
				int strStartIndex=tempName.IndexOf("_",0);
				if (strStartIndex > -1)
					return tempName.Substring(strStartIndex+1,tempName.Length-strStartIndex-1); 
				return tempName;
			}
		}
		
		/// <summary>
		/// 通过EntityDocument中的Controls集合的首位"_"前的字母定义控件的行为类型
		/// </summary>
		/// <param name="controlID"></param>
		/// <returns></returns>
		private static string DrawControlUseType(string controlID)
		{
			string tempStr;
			if(controlID==null || controlID=="")
				tempStr= string.Empty;
			else
			{
				// Keeps the part before the first underscore: "txt_Name" gives "TXT". An ID
				// without an underscore gives an empty type, so such controls get the default
				// behaviour.
				int strStartIndex=controlID.IndexOf("_",0);
				if (strStartIndex > -1)
					tempStr= controlID.Substring(0,strStartIndex); 
				else
					tempStr= string.Empty;
			}
			return tempStr.ToUpper();
		}
		/// <summary>
		/// 格式化字符串
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string FormatString(string str)
		{
			// The replacements run only when the text contains no '<'. Text that already holds
			// markup is returned untouched.
			if(str.IndexOf("<") < 0)
			{
				str = str.Replace("<","&lt;");
				str = str.Replace(">","&gt;");
				// Newlines become <br> so line breaks survive HTML rendering.
				str = str.Replace("\n","<br>");
				// This runs before the " 0:00:00" removal below; otherwise that removal would
				// leave a bare "1900-1-1" behind.
				str = str.Replace("1900-1-1 0:00:00","");

				// Longer zero runs are removed first. "12.000000" becomes "12", but removing
				// ".0000" first would leave "1200".
				str = str.Replace(".000000","");
				str = str.Replace(".00000","");
				str = str.Replace(".0000","");
				// Midnight times vanish first, then whole hours are shortened: "x 0:00:00" becomes
				// "x", and "x 10:00:00" becomes "x 10:00".
				str = str.Replace(" 0:00:00","");
				str = str.Replace(":00:00",":00");
			}		
			return str;
		}

		/// <summary>
		/// 取的ConnectionString
		/// </summary>
		/// <param name="keyStr"></param>
		/// <returns></returns>
		public static string GetConnectionStringByKey(string keyStr)
		{
			// Connection strings live in appSettings, not in the connectionStrings section. A
			// missing key returns null.
			return ConfigurationSettings.AppSettings[keyStr];
		}

		/// <summary>
		/// 用连接串返回连接类型SQL和OLEDB
		/// </summary>
		/// <param name="connStr"></param>
		/// <returns></returns>
		private static string  GetConntionType(string connStr)
		{
			// Any string containing "provider=", in any letter case, is treated as OLEDB;
			// everything else is treated as SQL. A null argument throws.
			if(connStr.ToLower().IndexOf("provider=")<0)
				return("SQL");
			else
				return("OLEDB");
		}

		/// <summary>
		/// 取得资讯类别的中文名称
		/// </summary>
		/// <param name="infotype"></param>
		/// <returns></returns>
		public static string GetInfoTypeName(string infotype)
		{
			string strName;
    
			// Always queries the database named by the ConnCMS key and closes the operator before
			// returning.
			DBOperator localDB = DBOperatorFactory.GetDBOperator(SparkFunction2.GetConnectionStringByKey("ConnCMS"));
			localDB.Open(); 
    
			// null becomes empty and single quotes are doubled so the value stays inside the SQL
			// literal; for example, O'X is sent as 'O''X'.
			string SqlCommand="select typename from d_infotype where infotype='"+(infotype ?? "").Replace("'","''")+"' ";
			DataSet localDataSet= new DataSet();
			localDataSet=localDB.ExeSqlForDataSet(SqlCommand,"typename");

			// Takes the first column of the first matching row, or an empty string when nothing
			// matches.
			if(localDataSet.Tables[0].Rows.Count>0)
				strName=localDataSet.Tables[0].Rows[0][0].ToString();
			else
				strName="";
			localDB.Close();

			return strName;
		}

		/// <summary>
		/// 比较控件EntityDocument中的Controls集合，返回一个检索子句
		/// </summary>
		/// <param name="parentControl"></param>
		/// <returns></returns>
		public static string GetSearchClause(System.Web.UI.Control parentControl)
		{   
			// Every fragment starts with " and ", so the caller must append the result after an
			// existing WHERE condition. Only direct children are examined; nested containers are
			// not searched.
			string searchClause="";
			for(int i=0;i<parentControl.Controls.Count;i++)
			{   
				string fieldName,controlType;

				// For example, TextBox "txt_Title" containing "abc" produces " and Title like
				// '%abc%'".
				fieldName=DrawColumnName(parentControl.Controls[i].ID); 
				controlType=DrawControlUseType(parentControl.Controls[i].ID); 

				if(parentControl.Controls[i].GetType().Name=="TextBox")
				{ 
					TextBox curTextBox=(TextBox)parentControl.Controls[i];
					if (curTextBox.Text.Length>0)
					{
						string valueStr = string.Empty; 
						switch (controlType)
						{
							// A BEGINDATETEXTBOX prefix sets a lower bound and ENDDATETEXTBOX an
							// upper bound, compared as quoted strings.
							case "BEGINDATETEXTBOX":
								searchClause=searchClause+" and "+fieldName+" >= '"+curTextBox.Text.Trim().Replace("'","''")+"'";
								break;
							case "ENDDATETEXTBOX":
								searchClause=searchClause+" and "+fieldName+" <= '"+curTextBox.Text.Trim().Replace("'","''")+"'";
								break;
							default:
								// In LIKE searches apostrophes are swapped for the full-width ‘
								// character instead of being doubled, so the text searched for
								// contains that character.
								valueStr = curTextBox.Text.Replace("'", "‘" );
								searchClause=searchClause+" and "+fieldName+" like '%"+valueStr.Trim()+"%'";
								break;
						}
					}
				}
				else if (parentControl.Controls[i].GetType().Name=="DropDownList")
				{
					DropDownList curDropDownList=(DropDownList)parentControl.Controls[i];
					// An empty selection adds no condition.
					if(curDropDownList.SelectedValue.Length>0)
						searchClause=searchClause+" and "+fieldName+" = '"+curDropDownList.SelectedValue.Trim().Replace("'","''")+"'";
				}
				else if (parentControl.Controls[i].GetType().Name=="CheckBox")
				{
					CheckBox curCheckBox=(CheckBox)parentControl.Controls[i];
					// A CheckBox always adds a condition, so an unchecked box filters for 0 rather
					// than being ignored.
					if (curCheckBox.Checked) 
						searchClause=searchClause+" and "+fieldName+" = 1";
					else
						searchClause=searchClause+" and "+fieldName+" = 0";
				}
			}
			return searchClause;
		}

		
		/// <summary>
		/// 根据表中的字段和该字段的范围的2个控件输出检索子句
		/// </summary>
		/// <param name="BeginDate"></param>
		/// <returns></returns>
		public static string GetSearchClause(string FieldName, TextBox BeginDate,TextBox EndDate)
		{
			string searchClause="";

			// Both boxes filled gives a range, only the end gives an upper bound, and neither
			// gives an empty clause.
			if(BeginDate.Text.Length>0)
				searchClause=searchClause+" and "+FieldName+" >=  '"+BeginDate.Text.Replace("'","''")+"'";
			if(EndDate.Text.Length>0)
				return searchClause+" and "+FieldName+" <=  '"+EndDate.Text.Replace("'","''")+"'";
			else if(BeginDate.Text.Length==0)
				return searchClause;
			else
			{
				// With only a begin date, the current time becomes the upper bound.
				DateTime curDate=System.DateTime.Now;
				// Concatenating the DateTime writes it in the current culture's default format.
				return searchClause+" and "+FieldName+" <= '"+curDate+"'";
			}
		}
 
		/// <summary>
		///  返回指定文本框的值
		/// </summary>
		/// <param name="ds">数据表</param>
		/// <param name="parentControl">控件数组</param>
		public static void LoadChildControlValuesFromDS(System.Web.UI.Control parentControl, DataSet ds)
		{
			// Returns when the parent is null or the first table has no rows. Only row 0 is read.
			if ((parentControl==null)||(ds.Tables[0].Rows.Count<=0)) return;

			for(int i=0;i<parentControl.Controls.Count;i++)
			{   
				string fieldName=DrawColumnName(parentControl.Controls[i].ID); 
				// Controls whose ID yields no column name are skipped, and so are their children,
				// because the recursion below sits inside this check.
				if ((fieldName!=null)&&(fieldName!="")) 
				{
					if (ds.Tables[0].Columns.Contains(fieldName))
					{
						int columnIndex=ds.Tables[0].Columns.IndexOf(fieldName);

						if (parentControl.Controls[i].GetType().Name=="DropDownList")
						{
							DropDownList everyDropDownList=(DropDownList)parentControl.Controls[i];
							string fieldValue=ds.Tables[0].Rows[0][columnIndex].ToString();
							// The stored value is matched against item text first, then item
							// value. If neither matches, it is added as a new item and selected.
							if (everyDropDownList.Items.FindByText(fieldValue)!=null) 
								everyDropDownList.SelectedValue=everyDropDownList.Items.FindByText(fieldValue).Value;
							else if (everyDropDownList.Items.FindByValue(fieldValue)!=null)
								everyDropDownList.SelectedValue=fieldValue;
							else 
							{
								everyDropDownList.Items.Add(new ListItem(fieldValue,fieldValue));
								everyDropDownList.SelectedValue=fieldValue;   
							}
						}
						else if (parentControl.Controls[i].GetType().Name=="TextBox")
						{
							TextBox everyTextBox=(TextBox)parentControl.Controls[i];
							// TextBoxes with CssClass "date" show only yyyy-MM-dd. An empty value
							// leaves their current text as it is.
							if (everyTextBox.CssClass=="date") 
							{   
								if (ds.Tables[0].Rows[0][columnIndex].ToString()!="") 
								{
									// DateTime.Parse uses the current culture and throws when the
									// value cannot be read as a date.
									DateTime time=System.DateTime.Parse(ds.Tables[0].Rows[0][columnIndex].ToString());
									everyTextBox.Text=time.ToString("yyyy-MM-dd");
								}
							}
							else  
								everyTextBox.Text=ds.Tables[0].Rows[0][columnIndex].ToString();
						}
						else if (parentControl.Controls[i].GetType().Name=="CheckBox")
						{
							CheckBox everyCheckBox=(CheckBox)parentControl.Controls[i];
								// The value must read as True or False for bool.Parse; other text
								// throws FormatException.
								if(ds.Tables[0].Rows[0][columnIndex].ToString()!="")
									everyCheckBox.Checked=bool.Parse(ds.Tables[0].Rows[0][columnIndex].ToString());
						}
					}

					// Descends into nested containers so fields inside panels are filled too.
					if (parentControl.Controls[i].HasControls())
						LoadChildControlValuesFromDS(parentControl.Controls[i], ds);
				}
			}
		}

		/// <summary>
		/// 把ArrayList设为下拉列表的数据源
		/// </summary>
		/// <param name="dropDownList"></param>
		/// <param name="arrayList"></param>
		public static void LoadDropDownListItemFromArrayList(DropDownList dropDownList, ArrayList arrayList)
		{ 
			// Only the data source is set; the caller must call DataBind afterwards.
			dropDownList.DataSource=arrayList;
		}

		/// <summary>
		/// 用DataSet填充一个下拉列表,第一列为Text,第二列为Value
		/// 如果只有一列则Text与Value相同
		/// </summary>
		/// <param name="dropDownList"></param>
		/// <param name="ds"></param>
		public static void LoadDropDownListItemFromDS(DropDownList dropDownList,DataSet ds)
		{
			string textFieldName;
			string valueFieldName;

			// The first column supplies the text and the second the value. A single-column table
			// uses its one column for both.
			textFieldName=ds.Tables[0].Columns[0].ColumnName;
			if (ds.Tables[0].Columns.Count>1)
				valueFieldName=ds.Tables[0].Columns[1].ColumnName;
			else 
				valueFieldName=textFieldName;
			dropDownList.DataSource=ds.Tables[0];
			dropDownList.DataTextField=textFieldName;
			dropDownList.DataValueField=valueFieldName;
			dropDownList.DataBind();
			// The blank first item is inserted after DataBind, because binding replaces the item
			// list.
			dropDownList.Items.Insert(0, new ListItem("", "")); 
		}

		/// <summary>
		/// 用Hashtable填充一个下拉列表
		/// </summary>
		/// <param name="dropDownList"></param>
		/// <param name="hashtable"></param>
		public static void LoadDropDownListItemFromHashtable(DropDownList dropDownList,Hashtable hashtable)
		{ 
			// Hashtable keys become item text and values become item values. Hashtable enumeration
			// order is unspecified, so item order is not guaranteed.
			dropDownList.DataSource = hashtable; 
			dropDownList.DataTextField = "key"; 
			dropDownList.DataValueField = "value";
			dropDownList.DataBind();
			dropDownList.Items.Insert(0, new ListItem("", "")); 
			// Starts with the blank item selected.
			dropDownList.SelectedIndex=0;
		}

		public static void LoadDropDownListItems(System.Web.UI.Control parentControl,DBOperator argDB)
		{  
			DataSet localDataSet=new DataSet();

			for(int i=0;i<parentControl.Controls.Count;i++)
			{  
				// Only direct children are filled. A DropDownList takes part when DataMember names
				// a table and DataTextField names a column.
				if (parentControl.Controls[i].GetType().Name=="DropDownList")
				{
					DropDownList curDropDownList=(DropDownList)parentControl.Controls[i];
					if (curDropDownList.DataMember!=""&&curDropDownList.DataTextField!="")
					{ 
						// For example, DataMember "t" with fields "n" and "v" gives "SELECT n, v
						// FROM t".
						string SqlCommand="SELECT "+curDropDownList.DataTextField;
						if (curDropDownList.DataValueField!="")
							SqlCommand=SqlCommand+", "+curDropDownList.DataValueField;
						SqlCommand=SqlCommand+" FROM "+curDropDownList.DataMember;
						// Every list adds its table to the same DataSet under its DataMember name,
						// and that name is used below to find the rows.
						argDB.AddTableToDataSet(SqlCommand,curDropDownList.DataMember,localDataSet);
							
						// Existing items are replaced by a blank first item followed by the query
						// rows.
						curDropDownList.Items.Clear();
						curDropDownList.Items.Add(new ListItem("",""));
						foreach (DataRow myRow in localDataSet.Tables[curDropDownList.DataMember].Rows) 
							if (curDropDownList.DataValueField!="")
								curDropDownList.Items.Add(new ListItem(myRow[0].ToString(),myRow[1].ToString())); 
							else
								curDropDownList.Items.Add(new ListItem(myRow[0].ToString(),myRow[0].ToString())); 
					}
				}
			}
		}
		
		/// <summary>
		/// 填充DropDownList
		/// </summary>
		/// <param name="sql"></param>
		/// <param name="DDlist"></param>
		/// <param name="localDB"></param>
		public static void LoadDropDownListItems(string sql,DropDownList DDlist,DBOperator localDB)
		{  
			// Exactly two columns give text and value. Any other count uses the first column for
			// both, ignoring any extra columns.
			DataSet localDataSet=localDB.ExeSqlForDataSet(sql,"Data");
			int iColumns=localDataSet.Tables[0].Columns.Count;
			foreach (DataRow myRow in localDataSet.Tables["Data"].Rows) 
				if(iColumns==2)
					DDlist.Items.Add(new ListItem(myRow[0].ToString(),myRow[1].ToString())); 
				else
					DDlist.Items.Add(new ListItem(myRow[0].ToString(),myRow[0].ToString())); 
			// Existing items are kept; the query rows are appended and a blank item is inserted at
			// the top.
			DDlist.Items.Insert(0, new ListItem("", ""));
		}

		/// <summary>
		/// 入口参数为NULL或Empty返回Empty否则原字符串返回
		/// </summary>
		/// <param name="inputString"></param>
		/// <returns></returns>
		public static string   NullStringToEmpty(object inputString)
		{
			// Behaves the same as CheckNullToEmpty, and non-string input throws on the cast.
			if(inputString==null)
				return  string.Empty;
			string checkString=(string)inputString;
			if(checkString.Length==0)
				return  string.Empty;
			else
				return checkString;
		}

		/// <summary>
		/// 把NULL值赋给控件
		/// </summary>
		/// <param name="parentControl"></param>
		public static void PutNullToControls(System.Web.UI.Control parentControl)
		{
			if (parentControl==null) return;
	
			// Only direct children are cleared; nested containers are not visited.
			for(int i=0;i<parentControl.Controls.Count;i++)
			{   
				if (parentControl.Controls[i].GetType().Name=="TextBox")
				{
					TextBox tempText=(TextBox)parentControl.Controls[i];
					tempText.Text=string.Empty;
				}
				else if (parentControl.Controls[i].GetType().Name=="DropDownList")
				{
					DropDownList cmbText=(DropDownList)parentControl.Controls[i];
					// -1 clears the selection rather than picking a specific item.
					cmbText.SelectedIndex=-1;
				}
				else if (parentControl.Controls[i].GetType().Name=="CheckBox")
				{
					CheckBox tempText=(CheckBox)parentControl.Controls[i];
					tempText.Checked=false;
				}
			}
		}

		/// <summary>
		///  返回指定文本框的值
		/// </summary>
		/// <param name="ds">数据表</param>
		/// <param name="parentControl">控件数组</param>
		public static  void  PutValuesToControls(DataSet ds, System.Web.UI.Control parentControl)
		{

			// Uses the same mapping rules as LoadChildControlValuesFromDS, but takes its arguments
			// in the opposite order and does not recurse into nested containers.
			if ((parentControl==null)||(ds.Tables[0].Rows.Count==0)) return;

			for(int i=0; i<parentControl.Controls.Count; i++)
			{   
				string fieldName;

				fieldName=DrawColumnName(parentControl.Controls[i].ID); 
				if ((fieldName!=null)&&(fieldName!="") 
					&&ds.Tables[0].Columns.Contains(fieldName))
			    {
					int columnIndex=ds.Tables[0].Columns.IndexOf(fieldName);

					if (parentControl.Controls[i].GetType().Name=="DropDownList")
					{
						DropDownList everyDropDownList=(DropDownList)parentControl.Controls[i];
						string fieldValue=ds.Tables[0].Rows[0][columnIndex].ToString();
						if (everyDropDownList.Items.FindByText(fieldValue)!=null) 
							everyDropDownList.SelectedValue=everyDropDownList.Items.FindByText(fieldValue).Value;
						else if (everyDropDownList.Items.FindByValue(fieldValue)!=null)
							everyDropDownList.SelectedValue=fieldValue;
						else 
						{
							everyDropDownList.Items.Add(new ListItem(fieldValue,fieldValue));
							everyDropDownList.SelectedValue=fieldValue;
						}
					}
					else if (parentControl.Controls[i].GetType().Name=="TextBox")
					{
						TextBox everyTextBox=(TextBox)parentControl.Controls[i];
						if (everyTextBox.CssClass=="date") 
						{   
							if (ds.Tables[0].Rows[0][columnIndex].ToString()!="") 
							{
								DateTime time=System.DateTime.Parse(ds.Tables[0].Rows[0][columnIndex].ToString());
								everyTextBox.Text=time.ToString("yyyy-MM-dd");
							}
						}
						else  
							everyTextBox.Text=ds.Tables[0].Rows[0][columnIndex].ToString();
					}
					else if (parentControl.Controls[i].GetType().Name=="CheckBox")
					{
						CheckBox everyCheckBox=(CheckBox)parentControl.Controls[i];
						if(ds.Tables[0].Rows[0][columnIndex].ToString()!="")
							everyCheckBox.Checked=bool.Parse(ds.Tables[0].Rows[0][columnIndex].ToString());
					}
				}
			}
		}

		/// <summary>
		/// 根据控件生成一个DataRow
		/// </summary>
		///  <param name="parentControl">输入控件</param>
		/// <param name="dr">输出DataRow</param>
		public static void SaveChildControlValuesToDR(System.Web.UI.Control parentControl,DataRow dr)
		{
			// Reverses PutValuesToControls: each control's value is written into the column named
			// by its ID suffix, recursing through all containers.
			string tempStr=string.Empty;
			for(int i=0;i<parentControl.Controls.Count;i++)
			{   
				string tempColumnName=DrawColumnName(parentControl.Controls[i].ID);
				if (dr.Table.Columns.Contains(tempColumnName) )
				{
					int columnIndex=dr.Table.Columns.IndexOf(tempColumnName);

					// TextBox text, the DropDownList SelectedValue, or "true"/"false" for a
					// CheckBox is taken as the value.
					if (parentControl.Controls[i].GetType().Name=="TextBox")
						tempStr=((TextBox)parentControl.Controls[i]).Text;
					else if (parentControl.Controls[i].GetType().Name=="DropDownList")
						tempStr=((DropDownList)parentControl.Controls[i]).SelectedValue;
					else if (parentControl.Controls[i].GetType().Name=="CheckBox") 
					{
						if (((CheckBox)parentControl.Controls[i]).Checked) 
							tempStr="true";
						else
							tempStr="false";
					}
					else
						tempStr=null;
					// An empty string is stored as DBNull, so clearing a field clears the column.
					// Other strings are converted by the DataColumn to its type, and the
					// assignment throws if conversion fails.
					if (tempStr=="") 
						dr[columnIndex]=DBNull.Value;
					else if (tempStr!=null)
						dr[columnIndex]=tempStr;
				}
						
				// Recursion runs for every container, whether or not its own ID maps to a column.
				if (parentControl.Controls[i].HasControls())
					SaveChildControlValuesToDR(parentControl.Controls[i],dr);
			}
		}

		/// <summary>
		/// 设置录入页面的所有控件的ReadOnly属性
		/// </summary>
		/// <param name="parentControl">控件</param>
		/// <param name="isReadOnly">true-只读，不可删除；false-可录入</param>
		public static void SetChildControlsReadOnlyPropertyAndBorderStyle(Control parentControl,bool isReadOnly)
		{  
			if(parentControl!=null)
			{  
				 // Only direct children are switched here; nested containers go to
				 // SetControlEnable.
				 foreach(System.Web.UI.Control control in parentControl.Controls)
				 {
					switch(control.GetType().Name)
					{ 
						case("TextBox"):
							TextBox textBoxItem=(TextBox)control;
							// TextBoxes become ReadOnly rather than disabled, while the other
							// types listed are disabled.
							textBoxItem.ReadOnly=isReadOnly;
							break;
						case("DropDownList"):
							DropDownList dropDownListItem=(DropDownList)control;
							dropDownListItem.Enabled=!isReadOnly;
							break;
						case("CheckBox"):
							CheckBox checkBoxItem=(CheckBox)control;
							checkBoxItem.Enabled=!isReadOnly;
							break;
						case("LinkButton"):
							LinkButton linkButtonItem=(LinkButton)control;
							linkButtonItem.Enabled=!isReadOnly;
							break;
						case("HtmlInputFile"):
							HtmlInputFile fileItem=(HtmlInputFile)control;
							fileItem.Disabled=isReadOnly;
							break;
						default:
							break;

					}
					// Nested containers are handled with the inverted flag through
					// SetControlEnable. There, TextBoxes are disabled instead of made read-only,
					// and LinkButtons and file inputs are not changed.
					if(control.HasControls())
						SetControlEnable(control,!isReadOnly);
				 }
			} 

		}

		/// <summary>
		/// 设置录入页面的所有控件的Enable属性
		/// </summary>
		/// <param name="parentControl">控件</param>
		/// <param name="boolEnable">true-可录入；false-不可录入</param>
		public static void SetControlEnable(System.Web.UI.Control parentControl,bool boolEnable)
		{
			if (parentControl!=null) 
			{
                    
				// Sets Enabled on every TextBox, DropDownList and CheckBox at any depth below the
				// parent.
				for(int i=0;i<parentControl.Controls.Count;i++)
				{
					if (parentControl.Controls[i].GetType().Name=="TextBox")
					{
						TextBox tempText=(TextBox)parentControl.Controls[i];
						tempText.Enabled=boolEnable;
					}
					if (parentControl.Controls[i].GetType().Name=="DropDownList")
					{
						DropDownList tempText=(DropDownList)parentControl.Controls[i];
						tempText.Enabled=boolEnable;
					}
					if (parentControl.Controls[i].GetType().Name=="CheckBox")
					{
						CheckBox tempText=(CheckBox)parentControl.Controls[i];
						tempText.Enabled=boolEnable;
					}

					if (parentControl.Controls[i].HasControls())
						SetControlEnable(parentControl.Controls[i],boolEnable);
				}
			}
		}

		/// <summary>
		/// 设置Web控件列表行的属性及绑定一段客户端JavaScript脚步
		/// </summary>
		/// <param name="e">DataGrid行详细信息</param>
		public static void SetItemAttribute(System.Web.UI.WebControls.DataGridItemEventArgs e,int delBtnIndex)
		{ 
			// Only data rows are changed; header, footer and other row types are skipped.
			if ((e.Item.ItemType==ListItemType.Item)||(e.Item.ItemType==ListItemType.AlternatingItem))
			{  
				// The cell at delBtnIndex must hold a LinkButton as its first control, or this
				// cast throws.
				LinkButton deleteB=(LinkButton)e.Item.Cells[delBtnIndex].Controls[0];
				// If the user cancels the dialog, confirm returns false and the click's postback
				// is stopped.
				deleteB.Attributes.Add("onclick", "javascript:return confirm('确定删除吗?');");  
				e.Item.Attributes.Add("onmouseover","this.style.backgroundColor='#F8F8F8'");
				// Both row types restore the same white background when the pointer leaves.
				if (e.Item.ItemType==ListItemType.Item)
					e.Item.Attributes.Add("onmouseout","this.style.backgroundColor='#FFFFFF'");
				if (e.Item.ItemType==ListItemType.AlternatingItem)
					e.Item.Attributes.Add("onmouseout","this.style.backgroundColor='#FFFFFF'");
			}
		}

        /// <summary>
        /// 截取长字符串
        /// </summary>
        /// <param name="str">原始字符串</param>
        /// <param name="titlenum">要截取的长度</param>
        /// <returns>处理完的字符串</returns>
		public static string SubTitle(string str,int titlenum)
		{
			// Keeps titlenum-1 characters and adds "...": "abcdef" with 4 gives "abc...". When
			// truncation happens, titlenum must be at least 1 or Substring throws.
			if (str.Length>titlenum)   
			{
				str=str.Substring(0,titlenum-1);    
				str=str+"...";
			}   
			return str;
		}

		/// <summary>
		/// 仅针对map的转换
		/// </summary>
		/// <param name="sIn"></param>
		/// <returns></returns>
		public static string Utf8Decode(string sIn)
		{
			// Expects decimal byte values separated by '+' or a space, as Utf8Encode produces:
			// "65+66" gives "AB". Accepting spaces means input whose '+' signs became spaces
			// during URL decoding still parses.
			if (sIn==null) return string.Empty;
			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
			char[] split = {'+',' '};
			string[] parts=null;
			parts=sIn.Split(split);
			int length=parts.GetLength(0);
			byte[] result = new byte[length];
			for(int i=0; i<length; i++)
			{
				// Each part must be a decimal number from 0 to 255, or byte.Parse throws.
				result[i]=byte.Parse(parts[i]);
			}
			return encoding.GetString(result);
		}

		/// <summary>
		/// 仅针对map的转换
		/// </summary>
		/// <param name="sIn"></param>
		/// <returns></returns>
		public static string Utf8Encode(string sIn)
		{
			// An empty string returns early, which also keeps bytes[length-1] below from reading
			// index -1.
			if (sIn==null || sIn.Length==0) return string.Empty;
			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
			byte[] bytes = encoding.GetBytes(sIn);
			int length=bytes.GetLength(0);
			string result="";
			// Every byte but the last is followed by '+', and the last is appended alone: "AB"
			// gives "65+66".
			for(int i=0; i<length-1; i++)
			{
				result=result+bytes[i]+"+";
			}
			return result+bytes[length-1];
		}

		/// <summary>
		/// 生成DataSet,适用于分页
		/// </summary>
		/// <param name="SqlCode">SQL语句</param>
		/// <param name="localDB">数据库操作对象</param>
		/// <returns></returns>
		public static DataSet CreateDataSource_Ds(string SqlCode, DBOperator localDB,int StartIndex,int PageSize)
		{   
			string SqlCommand=string.Format("{0}",SqlCode);
			DataSet localDataSet = new DataSet();
			// The start index and page size are passed to ExeSqlForDataSet_Ad, which does the
			// paging.
			localDataSet=localDB.ExeSqlForDataSet_Ad(SqlCommand,"table",StartIndex,PageSize);
            return localDataSet;
		}

		/// <summary>
		/// Same as CreateDataSource2: the SQL text is passed through and the full DataSet returned.
		/// </summary>
		public static DataSet CreateDataSource_Ds2(string SqlCode,DBOperator localDB)
		{   
			string SqlCommand=string.Format("{0}",SqlCode);
			DataSet localDataSet=new DataSet();
			localDataSet=localDB.ExeSqlForDataSet(SqlCommand,"table");
            return localDataSet;
		}

		/// <summary>
		/// 日期的格式化
		/// </summary>
		/// <param name="objDate"></param>
		/// <returns></returns>
		public static string FormatToDate(object objDate)
		{
			// null, and values whose ToString is empty such as DBNull, give the placeholder
			// "1900-01-01".
			if( objDate == null || objDate.ToString() == "" )
				return "1900-01-01";
			// Parses with the current culture, which throws on unreadable text, and returns only
			// the date part.
			return DateTime.Parse(objDate.ToString()).ToString("yyyy-MM-dd");
		}
	}
}
