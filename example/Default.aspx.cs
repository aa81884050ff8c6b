/*
 * Shows one person record in an editable panel, a searchable grid of people and a file upload.
 * Page_Load checks the query string, the session user and the menu on every request, but fills the
 * lists, the panel and the grid only on the first load. Save and search each rebind the grid
 * through the same base select.
 */
using System;
using System.Data;
using System.Web.UI;
using BridaBex;

public partial class DefaultPage : Page
{
	/// <summary>
	/// Fixed to a single row, so the panel always shows and saves the person with id 1.
	/// </summary>
	const string PersonSql = "select * from person where id = 1";
	/// <summary>
	/// The always-true condition lets GetSearchClause's clauses, each starting with " and ", be
	/// appended directly.
	/// </summary>
	const string SearchSql = "select id, name, city from person where 1 = 1";
	/// <summary>
	/// The empty first entry gives each city list a blank choice.
	/// </summary>
	static readonly string[] Cities = { "", "010", "021" };

	string Conn
	{
		get { return BLFunction2.GetConnectionStringByKey("ConnExample"); }
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		// One unsafe value in any query-string key sends the request to the safe page and skips
		// the rest of the load.
		foreach (string key in Request.QueryString.AllKeys)
		{
			if (!DataFormat.CheckSafeRequest(Request.QueryString[key]))
			{
				DataFormat.GotoSafePage(this);
				return;
			}
		}
		UserName.Text = BLFunction2.CheckSessionForUserName(Session, Response);
		CreateMenu();
		// On a postback the lists and panel are left alone, so rebinding does not overwrite what
		// the user entered.
		if (!IsPostBack)
		{
			UIDataShow.DropDownListBandData(City, false, Cities);
			UIDataShow.DropDownListBandData(SearchCity, false, Cities);
			DBOperator db = DBOperatorFactory.GetDBOperator(Conn);
			UIDataShow.LoadControlValueFromDataSet(PersonPanel, db.ExeSqlForDataSet(PersonSql, "person"), false, true);
			UIDataShow.BindDataGridWithZeroPage(Conn, SearchSql, PersonGrid);
		}
	}

	void CreateMenu()
	{
		FuncPane pane = new FuncPane();
		MenuHolder.Controls.Add(pane);
		string[][] sections = {
			new[] { "人员管理", "人员列表", "新增人员" },
			new[] { "信息发布", BLFunction2.GetInfoTypeName("1"), "公告" },
			new[] { "系统设置", "修改密码", "退出" } };
		for (int i = 0; i < sections.Length; i++)
		{
			FuncPaneNode section = new FuncPaneNode();
			section.ID = "section" + i;
			section.Text = sections[i][0];
			for (int j = 1; j < sections[i].Length; j++)
			{
				FuncPaneNode item = new FuncPaneNode();
				item.ID = section.ID + "item" + j;
				item.Text = sections[i][j];
				item.NavigateUrl = "Default.aspx?section=" + i + "&item=" + j;
				item.ImageUrl = "SiteImages/item.gif";
				section.Add(item);
			}
			pane.Add(section);
		}
		pane.CreatePane();
	}

	protected void SaveButton_Click(object sender, EventArgs e)
	{
		string error = UIDataCheck.CheckDataOnControl(PersonPanel);
		if (error != string.Empty)
		{
			SaveMessage.Text = error;
			return;
		}
		DBOperator db = DBOperatorFactory.GetDBOperator(Conn);
		// The row is read again and overwritten with the panel's values, then written back with
		// the same select so the update targets that row.
		DataSet ds = db.ExeSqlForDataSet(PersonSql, "person");
		UIDataSave.SaveControlValueToDataSet(PersonPanel, ds, false);
		db.Update(PersonSql, "person", ds);
		SaveMessage.Text = "已保存";
		UIDataShow.BindDataGridWithZeroPage(Conn, SearchSql, PersonGrid);
	}

	protected void SearchButton_Click(object sender, EventArgs e)
	{
		UIDataShow.BindDataGridWithZeroPage(Conn, SearchSql + UIQuery.GetSearchClause(SearchPanel), PersonGrid);
	}

	protected void UploadButton_Click(object sender, EventArgs e)
	{
		UpLoadFile upload = new UpLoadFile("uploads/", string.Empty, 0, new byte[0]);
		// The extension list is the set of file types the upload accepts; a non-empty string from
		// either step is shown as the error.
		string error = upload.UpFile(UploadInput, "<.txt><.gif><.jpg>", 10);
		if (error == string.Empty)
		{
			error = upload.WriteFileToServerHDD();
		}
		if (error != string.Empty)
		{
			UploadMessage.Text = error;
			return;
		}
		UploadLink.Text = upload.FileName;
		UploadLink.NavigateUrl = upload.GetDownFileURL();
	}
}
