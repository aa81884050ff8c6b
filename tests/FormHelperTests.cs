/*
 * Exercises the static form helpers on web controls built in memory, with no page or database.
 * Each theory's Type argument runs the same checks on BLFunction2 and on SparkFunction2. Call
 * picks the public method by name and by argument types, so overloads such as the two
 * GetSearchClause forms are told apart. Control IDs are an upper-case prefix, an underscore and a
 * column name; the helpers are expected to map the part after the underscore to a column and the
 * prefix to how the value is read or written. OneRow supplies the record most tests load from.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using BridaBex;
using SkySword.Web.UI;
using Xunit;

// BLFunction2 and SparkFunction2 are twins: every test runs through both.
public class FormHelperTests
{
	public static object Call(Type type, string name, params object[] args)
	{
		// A null argument fits any parameter; Single throws when no public method, or more than
		// one, fits the name and argument count, and Invoke with a null target means only static
		// methods work.
		return type.GetMethods().Single(m => m.Name == name && m.GetParameters().Length == args.Length
			&& m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok))
			.Invoke(null, args);
	}

	static T Add<T>(Control parent, T child, string id) where T : Control
	{
		// The ID is set before the control is added, so the helpers find the prefixed ID in the
		// tree.
		child.ID = id;
		parent.Controls.Add(child);
		return child;
	}

	static DataSet OneRow()
	{
		DataTable table = new DataTable("t");
		table.Columns.Add("Name");
		// Born is a text column holding a date-time string, so date formatting is checked on text;
		// only Active is typed, as bool.
		table.Columns.Add("Born");
		table.Columns.Add("Kind");
		table.Columns.Add("Active", typeof(bool));
		table.Rows.Add("Ann", "2024-03-05 00:00:00", "b", true);
		DataSet ds = new DataSet();
		ds.Tables.Add(table);
		return ds;
	}

	[Theory]
	[InlineData(typeof(BLFunction2))]
	[InlineData(typeof(SparkFunction2))]
	public void BindPowerDataGridTellsOleDbByItsProvider(Type fn)
	{
		PowerDataGrid grid = new PowerDataGrid();
		// Connecting to "none" fails, so any exception is accepted; the point is that
		// TypeOfConnection is set before that failure.
		Assert.ThrowsAny<Exception>(() => Call(fn, "BindPowerDataGrid", "Provider=SQLOLEDB;Data Source=none", "select 1", grid));
		// A connection string with Provider= is expected to mark the grid as OLEDB.
		Assert.Equal("OLEDB", grid.TypeOfConnection);
	}

	[Theory]
	[InlineData(typeof(BLFunction2))]
	[InlineData(typeof(SparkFunction2))]
	public void CheckNullAlertsForTheFirstEmptyRequiredControl(Type fn)
	{
		Panel form = new Panel();
		Panel inner = Add(form, new Panel(), "inner");
		// The text box sits in a nested panel, so CheckNull must search below the top level.
		TextBox name = Add(inner, new TextBox(), "NONULLTEXTBOX_Name");
		name.ToolTip = "姓名";
		DropDownList kind = Add(form, new DropDownList(), "NONULLDROPDOWNLIST_Kind");
		kind.CssClass = "类别";
		kind.Items.Add(new ListItem("", ""));
		kind.Items.Add(new ListItem("A", "a"));

		// A text box's label comes from its ToolTip, and the first empty required control in tree
		// order is reported.
		Assert.Equal("<script language=javascript>alert('姓名不能为空!')</script>", Call(fn, "CheckNull", form));
		name.Text = "Ann";
		// A drop-down's label comes from CssClass, and selecting its empty first item counts as
		// empty.
		Assert.Equal("<script language=javascript>alert('类别不能为空!')</script>", Call(fn, "CheckNull", form));
		kind.SelectedIndex = 1;
		// Once nothing is empty, the result is an empty string.
		Assert.Equal("", Call(fn, "CheckNull", form));
	}

	[Theory]
	[InlineData(typeof(BLFunction2))]
	[InlineData(typeof(SparkFunction2))]
	public void GetSearchClauseFollowsTheIdPrefix(Type fn)
	{
		Panel form = new Panel();
		Add(form, new TextBox(), "BEGINDATETEXTBOX_Born").Text = "2024-01-01";
		Add(form, new TextBox(), "ENDDATETEXTBOX_Born").Text = "2024-12-31";
		Add(form, new TextBox(), "TEXTBOX_Name").Text = " O'Neil ";
		Add(form, new TextBox(), "TEXTBOX_Empty");
		DropDownList kind = Add(form, new DropDownList(), "DDL_Kind");
		kind.Items.Add(new ListItem("B", "b"));
		Add(form, new CheckBox(), "CHK_Active");

		// Each prefix gives one fragment in control order: BEGINDATE as >=, ENDDATE as <=, TEXTBOX
		// as a trimmed like with ' turned into ‘, DDL as equality, and an unchecked CHK as 0. The
		// empty text box adds nothing.
		Assert.Equal(" and Born >= '2024-01-01' and Born <= '2024-12-31' and Name like '%O‘Neil%' and Kind = 'b' and Active = 0",
			Call(fn, "GetSearchClause", form));
	}

	[Theory]
	[InlineData(typeof(BLFunction2))]
	[InlineData(typeof(SparkFunction2))]
	public void GetSearchClauseForADateRange(Type fn)
	{
		TextBox begin = new TextBox(), end = new TextBox();
		// With neither date set, no clause is produced.
		Assert.Equal("", Call(fn, "GetSearchClause", "d", begin, end));
		end.Text = "2024-12-31";
		// With only an end date there is a single <= bound, written with two spaces before the
		// quote.
		Assert.Equal(" and d <=  '2024-12-31'", Call(fn, "GetSearchClause", "d", begin, end));
		begin.Text = "2024-01-01";
		end.Text = "";
		string open = (string)Call(fn, "GetSearchClause", "d", begin, end);
		Assert.StartsWith(" and d >=  '2024-01-01' and d <= '", open);
		// With only a begin date, today is the upper bound: splitting on quotes gives " and d >=
		// ", the begin date, " and d <= ", then that date at index 3.
		Assert.Equal(DateTime.Now.Date, DateTime.Parse(open.Split('\'')[3]).Date);
	}

	[Theory]
	[InlineData(typeof(BLFunction2), "LoadChildControlValuesFromDS")]
	[InlineData(typeof(SparkFunction2), "LoadChildControlValuesFromDS")]
	[InlineData(typeof(BLFunction2), "PutValuesToControls")]
	[InlineData(typeof(SparkFunction2), "PutValuesToControls")]
	public void ControlsAreFilledFromTheFirstRow(Type fn, string method)
	{
		Panel form = new Panel();
		TextBox name = Add(form, new TextBox(), "TXT_Name");
		TextBox born = Add(form, new TextBox(), "TXT_Born");
		born.CssClass = "date";
		DropDownList kind = Add(form, new DropDownList(), "DDL_Kind");
		kind.Items.Add(new ListItem("a", "a"));
		CheckBox active = Add(form, new CheckBox(), "CHK_Active");
		DropDownList byValue = Add(form, new DropDownList(), "DDV_Kind");
		byValue.Items.Add(new ListItem("Bee", "b"));
		DropDownList byText = Add(form, new DropDownList(), "DDT_Kind");
		byText.Items.Add(new ListItem("x", "1"));
		byText.Items.Add(new ListItem("b", "2"));

		// PutValuesToControls takes the DataSet first and the form second, the reverse of the
		// other method.
		if (method == "PutValuesToControls")
			Call(fn, method, OneRow(), form);
		else
			Call(fn, method, form, OneRow());

		Assert.Equal("Ann", name.Text);
		// CssClass "date" makes the time part of "2024-03-05 00:00:00" drop away.
		Assert.Equal("2024-03-05", born.Text);
		Assert.Equal("b", kind.SelectedValue);
		// "b" was not in the list, so it was added and selected, raising the count to 2.
		Assert.Equal(2, kind.Items.Count);
		Assert.True(active.Checked);
		// DDV selects by value, matching the existing item "b" without adding one.
		Assert.Equal("b:1", byValue.SelectedValue + ":" + byValue.Items.Count);
		// DDT selects by text: "b" is the text of the item whose value is "2", and no item is
		// added.
		Assert.Equal("2:2", byText.SelectedValue + ":" + byText.Items.Count);
	}

	[Theory]
	[InlineData(typeof(BLFunction2))]
	[InlineData(typeof(SparkFunction2))]
	public void LoadChildControlValuesReachesNestedPanels(Type fn)
	{
		Panel form = new Panel();
		TextBox name = Add(Add(form, new Panel(), "box"), new TextBox(), "TXT_Name");
		Call(fn, "LoadChildControlValuesFromDS", form, OneRow());
		Assert.Equal("Ann", name.Text);
	}

	[Theory]
	[InlineData(typeof(BLFunction2))]
	[InlineData(typeof(SparkFunction2))]
	public void SaveChildControlValuesWritesTheRowAndNullsEmptyValues(Type fn)
	{
		DataSet ds = OneRow();
		Panel form = new Panel();
		Add(Add(form, new Panel(), "box"), new TextBox(), "TXT_Name").Text = "Bob";
		Add(form, new TextBox(), "TXT_Born");
		DropDownList kind = Add(form, new DropDownList(), "DDL_Kind");
		kind.Items.Add(new ListItem("C", "c"));
		Add(form, new CheckBox(), "CHK_Active");

		Call(fn, "SaveChildControlValuesToDR", form, ds.Tables[0].Rows[0]);

		DataRow row = ds.Tables[0].Rows[0];
		Assert.Equal("Bob", row["Name"]);
		// An empty text box is stored as DBNull rather than "".
		Assert.Equal(DBNull.Value, row["Born"]);
		Assert.Equal("c", row["Kind"]);
		// An unchecked CHK box writes false into the bool column.
		Assert.Equal(false, row["Active"]);
	}

	[Theory]
	[InlineData(typeof(BLFunction2))]
	[InlineData(typeof(SparkFunction2))]
	public void PutNullToControlsClearsEachControl(Type fn)
	{
		Panel form = new Panel();
		TextBox name = Add(form, new TextBox(), "TXT_Name");
		name.Text = "Ann";
		DropDownList kind = Add(form, new DropDownList(), "DDL_Kind");
		kind.Items.Add(new ListItem("a"));
		kind.Items.Add(new ListItem("b"));
		kind.SelectedIndex = 1;
		CheckBox active = Add(form, new CheckBox(), "CHK_Active");
		active.Checked = true;

		Call(fn, "PutNullToControls", form);

		Assert.Equal("", name.Text);
		// Clearing selects index 0 rather than removing items.
		Assert.Equal(0, kind.SelectedIndex);
		Assert.False(active.Checked);
	}

	[Theory]
	[InlineData(typeof(BLFunction2))]
	[InlineData(typeof(SparkFunction2))]
	public void ReadOnlyAndEnableSettings(Type fn)
	{
		Panel form = new Panel();
		TextBox name = Add(form, new TextBox(), "TXT_Name");
		DropDownList kind = Add(form, new DropDownList(), "DDL_Kind");
		CheckBox active = Add(form, new CheckBox(), "CHK_Active");
		LinkButton link = Add(form, new LinkButton(), "LNK_Go");
		HtmlInputFile file = Add(form, new HtmlInputFile(), "FILE_Doc");
		TextBox nested = Add(Add(form, new Panel(), "box"), new TextBox(), "TXT_Nested");

		Call(fn, "SetChildControlsReadOnlyPropertyAndBorderStyle", form, true);
		// A text box inside a nested panel ends up disabled, while the top-level one is made
		// ReadOnly instead.
		Assert.False(nested.Enabled);
		Assert.True(name.ReadOnly);
		Assert.False(kind.Enabled);
		Assert.False(active.Enabled);
		Assert.False(link.Enabled);
		// HtmlInputFile has no Enabled, so its Disabled flag is set.
		Assert.True(file.Disabled);

		Call(fn, "SetControlEnable", form, false);
		Assert.False(name.Enabled);
		Call(fn, "SetControlEnable", form, true);
		// SetControlEnable(true) re-enables every kind it disabled.
		Assert.True(name.Enabled && kind.Enabled && active.Enabled);
	}

	[Theory]
	[InlineData(typeof(BLFunction2))]
	[InlineData(typeof(SparkFunction2))]
	public void DropDownListsLoadWithALeadingEmptyItem(Type fn)
	{
		DropDownList fromDs = new DropDownList();
		DataTable table = new DataTable();
		table.Columns.Add("text");
		table.Columns.Add("value");
		table.Rows.Add("Beijing", "010");
		DataSet ds = new DataSet();
		ds.Tables.Add(table);
		Call(fn, "LoadDropDownListItemFromDS", fromDs, ds);
		// An empty item comes first, then each row with column 0 as text and column 1 as value.
		Assert.Equal(new[] { ":", "Beijing:010" }, fromDs.Items.Cast<ListItem>().Select(i => i.Text + ":" + i.Value));

		DropDownList fromHash = new DropDownList();
		Hashtable hash = new Hashtable();
		hash["Shanghai"] = "021";
		Call(fn, "LoadDropDownListItemFromHashtable", fromHash, hash);
		// A Hashtable entry gives its key as text and its value as value.
		Assert.Equal(new[] { ":", "Shanghai:021" }, fromHash.Items.Cast<ListItem>().Select(i => i.Text + ":" + i.Value));
		// The selection stays on the leading empty item.
		Assert.Equal(0, fromHash.SelectedIndex);
	}

	[Theory]
	[InlineData(typeof(BLFunction2))]
	[InlineData(typeof(SparkFunction2))]
	public void SetItemAttributeAsksBeforeDeleting(Type fn)
	{
		DataGridItem item = new DataGridItem(0, 0, ListItemType.AlternatingItem);
		item.Cells.Add(new TableCell());
		item.Cells.Add(new TableCell());
		LinkButton del = new LinkButton();
		item.Cells[1].Controls.Add(del);

		// The 1 names the cell whose LinkButton receives the delete confirmation.
		Call(fn, "SetItemAttribute", new DataGridItemEventArgs(item), 1);

		Assert.Equal("javascript:return confirm('确定删除吗?');", del.Attributes["onclick"]);
		Assert.Equal("this.style.backgroundColor='#F8F8F8'", item.Attributes["onmouseover"]);
		Assert.Equal("this.style.backgroundColor='#FFFFFF'", item.Attributes["onmouseout"]);

		DataGridItem header = new DataGridItem(0, 0, ListItemType.Header);
		Call(fn, "SetItemAttribute", new DataGridItemEventArgs(header), 1);
		// Header items get no hover colours.
		Assert.Null(header.Attributes["onmouseover"]);
	}

	[Theory]
	[InlineData(typeof(BLFunction2))]
	[InlineData(typeof(SparkFunction2))]
	public void StringHelpers(Type fn)
	{
		// A text longer than 4 is cut to its first 3 characters plus "...", while "abc" fits and
		// is returned whole.
		Assert.Equal("abc...", Call(fn, "SubTitle", "abcdefgh", 4));
		Assert.Equal("abc", Call(fn, "SubTitle", "abc", 4));
		// Each UTF-8 byte is written in decimal, joined with '+': 中 is the bytes 228, 184, 173,
		// and 'a' is 97.
		Assert.Equal("228+184+173+97", Call(fn, "Utf8Encode", "中a"));
		Assert.Equal("中a", Call(fn, "Utf8Decode", "228+184+173+97"));
		Assert.Equal("", Call(fn, "Utf8Encode", ""));
		string longText = new string('中', 40);
		// Forty copies of 中 make 120 bytes, which round-trip intact.
		Assert.Equal(longText, Call(fn, "Utf8Decode", Call(fn, "Utf8Encode", longText)));
		// The time part is dropped and the month and day are padded to two digits.
		Assert.Equal("2024-03-05", Call(fn, "FormatToDate", "2024-3-5 10:00"));
		// An empty input gives the fixed date 1900-01-01 rather than "".
		Assert.Equal("1900-01-01", Call(fn, "FormatToDate", ""));
		// '>' becomes &gt;, a newline becomes <br>, and the seconds of "12:00:00" are dropped.
		Assert.Equal("a &gt;b<br>12:00", Call(fn, "FormatString", "a >b\n12:00:00"));
		// Only the seconds are removed; the date is not padded here.
		Assert.Equal("2024-3-1 10:00", Call(fn, "FormatString", "2024-3-1 10:00:00"));
		// Text already shaped like a tag passes unchanged.
		Assert.Equal("<b> x</b>", Call(fn, "FormatString", "<b> x</b>"));
	}
}
