/*
 * Runs DBOperator and the binding helpers against a live database and checks what they return.
 * Each test first builds its own small table through People: query and statement results,
 * transactions, DataSet updates, error logging, drop-down loading and grid binding. Every operator
 * is made from the one connection string held in Conn, so a freshly made operator sees what
 * another committed, which the transaction test relies on. Table names differ per test so no two
 * tests share rows. The [log] and d_infotype tables are used here without being created.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using BridaBex;
using SkySword.Web.UI;
using Xunit;

// Through the SQL Server stand-in that tests/run.sh starts; ConnCMS points at it.
public class DatabaseTests
{
	/// <summary>
	/// Read once when the class is first used; every operator and helper call below goes through
	/// this one string.
	/// </summary>
	static readonly string Conn = BLFunction2.GetConnectionStringByKey("ConnCMS");

	// Each test gets its own table of three people.
	static DBOperator People(string table)
	{
		DBOperator db = DBOperatorFactory.GetDBOperator(Conn);
		// The bit column comes back as bool and datetime as DateTime, which the ItemArray checks
		// below depend on.
		db.ExeSql("create table " + table + " (id int not null primary key, name nvarchar(50), born datetime, city nvarchar(20), active bit)");
		// Ann has every column filled, Bob lacks born, and Cid lacks born and city, so the null
		// cases and the ids 1 to 3 drive the counts and paging checks.
		db.ExeSql("insert into " + table + " values (1, 'Ann', '2024-03-05 00:00:00', '010', 1), (2, 'Bob', null, '021', 0), (3, 'Cid', null, null, 0)");
		return db;
	}

	[Fact]
	public void QueriesFillDataSets()
	{
		DBOperator db = People("q_people");
		// The second argument names the filled table, which is then looked up by that name.
		DataSet ds = db.ExeSqlForDataSet("select * from q_people order by id", "people");
		Assert.Equal(3, ds.Tables["people"].Rows.Count);
		DataRow ann = ds.Tables["people"].Rows[0];
		// The time part of '2024-03-05 00:00:00' is midnight, so it equals new DateTime(2024, 3,
		// 5).
		Assert.Equal(new object[] { 1, "Ann", new DateTime(2024, 3, 5), "010", true }, ann.ItemArray);

		// AddTableToDataSet takes each key as a table name and each value as its query, filling
		// all of them into one DataSet.
		Hashtable tables = new Hashtable();
		tables["names"] = "select name from q_people";
		tables["cities"] = "select distinct city from q_people where city is not null";
		DataSet both = db.AddTableToDataSet(tables);
		Assert.Equal(3, both.Tables["names"].Rows.Count);
		// Only the cities 010 and 021 are not null, so the distinct query yields 2 rows; Cid's
		// null city is left out.
		Assert.Equal(2, both.Tables["cities"].Rows.Count);

		Assert.Equal("Bob", db.ExeSqlForString("select name from q_people where id = 2"));
		// A query with no row gives an empty string rather than null or an exception.
		Assert.Equal("", db.ExeSqlForString("select name from q_people where id = 9"));
		// The arguments 1 and 2 act as a zero-based start and a row count: Ann is skipped, and Bob
		// and Cid are taken.
		Assert.Equal(new[] { "Bob", "Cid" }, db.ExeSqlForDataSet_Ad("select name from q_people order by id", "page", 1, 2)
			.Tables["page"].Rows.Cast<DataRow>().Select(r => r[0]));

		// BLFunction2 reuses the given operator, while SparkFunction2 is given the key name and
		// connects by it itself; both return all three rows.
		Assert.Equal(3, BLFunction2.CreateDataSource("select * from q_people", db).Count);
		Assert.Equal(3, SparkFunction2.CreateDataSource("select * from q_people", "ConnCMS").Count);
		// The result starts at Cid, the third row by id, which fits 2 being a zero-based start; 5
		// is more rows than remain.
		Assert.Equal("Cid", BLFunction2.CreateDataSource_Ds("select name from q_people order by id", db, 2, 5).Tables[0].Rows[0][0]);
	}

	[Fact]
	public void StatementsReturnTheirCounts()
	{
		DBOperator db = People("c_people");
		// ExeSqlForInt returns the number of affected rows: ids 2 and 3 match id > 1.
		Assert.Equal(2, db.ExeSqlForInt("update c_people set active = 1 where id > 1"));
		Assert.True(db.ExeSqlForBool("delete from c_people where id = 3"));
		// Repeating the delete affects no row, so the result turns false instead of throwing.
		Assert.False(db.ExeSqlForBool("delete from c_people where id = 3"));
		db.ExeSql("delete from c_people");
		// Even a count comes back as text, here "0".
		Assert.Equal("0", db.ExeSqlForString("select count(*) from c_people"));
	}

	[Fact]
	public void TransactionsCommitOrRollBack()
	{
		DBOperator db = People("t_people");
		db.BeginTrans();
		db.ExeSql("delete from t_people where id = 1");
		// Inside the open transaction, a read on the same operator already sees the uncommitted
		// delete.
		Assert.Equal("2", db.ExeSqlForString("select count(*) from t_people"));
		db.RollbackTrans();
		Assert.Equal("3", db.ExeSqlForString("select count(*) from t_people"));

		db.BeginTrans();
		db.ExeSql("delete from t_people where id = 1");
		db.CommitTrans();
		// A separately made operator still counts 2, so the commit reached the database and not
		// only this operator's session.
		Assert.Equal("2", DBOperatorFactory.GetDBOperator(Conn).ExeSqlForString("select count(*) from t_people"));
	}

	[Fact]
	public void UpdateSavesChangedAndNewRows()
	{
		DBOperator db = People("u_people");
		string sql = "select * from u_people where id = 2";
		DataSet ds = db.ExeSqlForDataSet(sql, "person");
		Panel form = new Panel();
		DBTextBox name = new DBTextBox();
		name.DataFieldName = "name";
		name.Text = "Bea";
		DBCheckBox active = new DBCheckBox();
		active.DataFieldName = "active";
		active.Checked = true;
		form.Controls.Add(name);
		form.Controls.Add(active);
		// Each control's value goes into the column named by its DataFieldName in the row already
		// loaded; born and city have no control and keep their values.
		UIDataSave.SaveControlValueToDataSet(form, ds, false);
		// Update is given the same select and table name that filled the DataSet.
		db.Update(sql, "person", ds);
		Assert.Equal(new object[] { 2, "Bea", DBNull.Value, "021", true },
			db.ExeSqlForDataSet(sql, "person").Tables[0].Rows[0].ItemArray);

		// Where 1 = 0 returns no rows but the full column set, so NewRow has every column of the
		// table.
		DataSet empty = db.ExeSqlForDataSet("select * from u_people where 1 = 0", "person");
		DataRow row = empty.Tables[0].NewRow();
		Panel page = new Panel();
		// These IDs carry TXT_ before the column name and the check box carries CHK_; city has no
		// control.
		foreach (string id in new[] { "TXT_id", "TXT_name", "TXT_born" })
			page.Controls.Add(new TextBox { ID = id });
		((TextBox)page.Controls[0]).Text = "4";
		((TextBox)page.Controls[1]).Text = "Dan";
		((TextBox)page.Controls[2]).Text = "2024-06-01";
		page.Controls.Add(new CheckBox { ID = "CHK_active", Checked = true });
		// The row is filled before it is added, and Update then saves it as a new row.
		BLFunction2.SaveChildControlValuesToDR(page, row);
		empty.Tables[0].Rows.Add(row);
		db.Update("select * from u_people where 1 = 0", "person", empty);
		// The texts "4" and "2024-06-01" are stored as int 4 and a DateTime, and city, with no
		// control, stays DBNull.
		Assert.Equal(new object[] { 4, "Dan", new DateTime(2024, 6, 1), DBNull.Value, true },
			db.ExeSqlForDataSet("select * from u_people where id = 4", "p").Tables[0].Rows[0].ItemArray);
	}

	[Fact]
	public void AFailingStatementThrowsAndIsLogged()
	{
		DBOperator db = DBOperatorFactory.GetDBOperator(Conn);
		// Assert.Throws<Exception> requires exactly Exception, not a subclass, with the fixed
		// message checked next.
		Exception e = Assert.Throws<Exception>(() => db.ExeSql("delete from no_such_table where name = 'x'"));
		Assert.Equal("操作数据库失败。", e.Message);
		// The failed statement is logged with its single quotes stored as ‘, so the query matches
		// that form and the ErrType label.
		Assert.Equal("1", db.ExeSqlForString("select count(*) from [log] where [SQL] = 'delete from no_such_table where name = ‘x‘' and ErrType = 'SQL错误'"));

		DBOperator closed = DBOperatorFactory.GetDBOperator(Conn);
		// A fresh operator that has run nothing yet fails the same way on ExeSqlForDataSet.
		Assert.Equal("操作数据库失败。", Assert.Throws<Exception>(() => closed.ExeSqlForDataSet("select * from no_such_view", "t")).Message);
		// That second failure is logged too, found here by the view name inside the logged SQL.
		Assert.Equal("1", db.ExeSqlForString("select count(*) from [log] where [SQL] like '%no_such_view%'"));
	}

	[Fact]
	public void InfoTypeNamesComeFromConnCMS()
	{
		// GetInfoTypeName is given only the code and reads through ConnCMS on its own.
		DBOperatorFactory.GetDBOperator(Conn).ExeSql("insert into d_infotype values ('7', 'News')");
		Assert.Equal("News", BLFunction2.GetInfoTypeName("7"));
		Assert.Equal("News", SparkFunction2.GetInfoTypeName("7"));
		// An input shaped like a widened where clause matches no row and yields an empty string.
		Assert.Equal("", BLFunction2.GetInfoTypeName("x' or '1'='1"));
	}

	[Fact]
	public void DropDownListsLoadFromTheDatabase()
	{
		DBOperator db = People("d_people");
		Panel form = new Panel();
		DropDownList byMember = new DropDownList { DataMember = "d_people", DataTextField = "name", DataValueField = "id" };
		DropDownList textOnly = new DropDownList { DataMember = "d_people", DataTextField = "name" };
		form.Controls.Add(byMember);
		// Each DropDownList in the form is filled from the table named by its DataMember, using
		// DataTextField and DataValueField, after a leading empty item.
		BLFunction2.LoadDropDownListItems(form, db);
		Assert.Equal(new[] { ":", "Ann:1", "Bob:2", "Cid:3" }, byMember.Items.Cast<ListItem>().Select(i => i.Text + ":" + i.Value));
		// Emptying the form makes the second call reach only textOnly.
		form.Controls.Clear();
		form.Controls.Add(textOnly);
		BLFunction2.LoadDropDownListItems(form, db);
		// With no DataValueField set, each value repeats the text.
		Assert.Equal(new[] { ":", "Ann:Ann", "Bob:Bob", "Cid:Cid" }, textOnly.Items.Cast<ListItem>().Select(i => i.Text + ":" + i.Value));

		DropDownList bySql = new DropDownList();
		// In the SQL form the first column becomes the text and the second the value, as "Ann:1"
		// shows.
		BLFunction2.LoadDropDownListItems("select name, id from d_people where id < 3", bySql, db);
		Assert.Equal(new[] { ":", "Ann:1", "Bob:2" }, bySql.Items.Cast<ListItem>().Select(i => i.Text + ":" + i.Value));
	}

	[Fact]
	public void PowerDataGridsBindTheQuery()
	{
		// Only the table is needed; the grid helpers open their own connection from Conn.
		People("g_people");
		PowerDataGrid grid = new PowerDataGrid();
		BLFunction2.BindPowerDataGrid(Conn, "select * from g_people", grid);
		Assert.Equal(3, grid.Items.Count);

		PowerDataGrid paged = new PowerDataGrid { AllowPaging = true, PageSize = 2, CurrentPageIndex = 2 };
		UIDataShow.BindDataGridWithCurrentPage(Conn, "select * from g_people", paged);
		// Three rows at PageSize 2 make pages 0 and 1, so the requested index 2 is pulled back to
		// 1.
		Assert.Equal(1, paged.CurrentPageIndex);
		// That last page holds the single remaining row, Cid.
		Assert.Equal(1, paged.Items.Count);
	}
}
