/*
 * Drives the library's query, check, save and show helpers through panels of data-bound controls
 * and checks the exact strings and values they produce. Controls are often nested in an inner
 * panel to show that each helper walks into child controls. The tests share one fixture row and
 * build controls through small helpers.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using BridaBex;
using Xunit;

// The data-bound controls through UIQuery, UIDataCheck, UIDataSave and UIDataShow.
public class DataControlTests
{
	/// <summary>
	/// Names each box field + "名", the name the check messages quote, as in "“Age名”数据格式错误！".
	/// </summary>
	static DBTextBox Text(Panel form, string field, string text)
	{
		DBTextBox box = new DBTextBox();
		box.DataFieldName = field;
		box.ChineseFieldName = field + "名";
		box.Text = text;
		form.Controls.Add(box);
		return box;
	}

	/// <summary>
	/// The strings are taken in text, value pairs, so ("Shanghai", "021") is one item.
	/// </summary>
	static DBDropDownList List(Panel form, string field, DropDownListTypes type, params string[] textValue)
	{
		DBDropDownList list = new DBDropDownList();
		list.DataFieldName = field;
		list.ChineseFieldName = field + "名";
		list.DDListType = type;
		for (int i = 0; i < textValue.Length; i += 2)
			list.Items.Add(new ListItem(textValue[i], textValue[i + 1]));
		form.Controls.Add(list);
		return list;
	}

	/// <summary>
	/// A one-row "person" table whose Active column is typed bool, so saving a check box stores
	/// false or true rather than text.
	/// </summary>
	static DataSet Row()
	{
		DataTable table = new DataTable("person");
		table.Columns.Add("Name");
		table.Columns.Add("Born");
		table.Columns.Add("City");
		table.Columns.Add("Active", typeof(bool));
		table.Rows.Add("Ann", "2024-03-05 00:00:00", "021", true);
		DataSet ds = new DataSet();
		ds.Tables.Add(table);
		return ds;
	}

	[Fact]
	public void SearchClauseFromEachRelationAndControl()
	{
		Panel form = new Panel();
		Panel inner = new Panel();
		form.Controls.Add(inner);
		// One text box per relation; each value " [x']" comes out trimmed, with the brackets and
		// quote replaced by full-width forms, e.g. f0 = '【x‘】'.
		foreach (DataAndFieldRelation relation in Enum.GetValues(typeof(DataAndFieldRelation)))
			Text(inner, "f" + (int)relation, " [x']").QueryCondition = relation;
		// A blank text box and the list whose selected value is empty add no clause.
		Text(form, "blank", " ");
		List(form, "byText", DropDownListTypes.Text, "Shanghai", "021");
		List(form, "byValue", DropDownListTypes.Value, "Shanghai", "021");
		List(form, "none", DropDownListTypes.Value, "", "");
		DBCheckBox check = new DBCheckBox();
		check.DataFieldName = "ok";
		form.Controls.Add(check);

		// Relation 5 wraps the value in %…% for like; the unchecked box with no QueryValue adds
		// "ok = 0".
		Assert.Equal(" and f0 = '【x‘】' and f1 > '【x‘】' and f2 < '【x‘】' and f3 >= '【x‘】' and f4 <= '【x‘】'"
			+ " and f5 like '%【x‘】%' and f6 <> '【x‘】' and byText = 'Shanghai' and byValue = '021' and ok = 0",
			UIQuery.GetSearchClause(form));
	}

	[Theory]
	[InlineData(CheckBoxQueryValues.XZ_1_BXZ_0, " and ok = 1", " and ok = 0")]
	[InlineData(CheckBoxQueryValues.XZ_1_BXZ_01, " and ok = 1", "")]
	[InlineData(CheckBoxQueryValues.XZ_0_BXZ_O1, " and ok = 0", "")]
	[InlineData(CheckBoxQueryValues.XZ_0_BXZ_1, " and ok = 0", " and ok = 1")]
	[InlineData(CheckBoxQueryValues.XZ_01_BXZ_0, "", " and ok = 0")]
	[InlineData(CheckBoxQueryValues.XZ_O1_BXZ_1, "", " and ok = 1")]
	public void CheckBoxQueryValuesForBothStates(CheckBoxQueryValues values, string whenChecked, string whenNot)
	{
		Panel form = new Panel();
		DBCheckBox check = new DBCheckBox();
		check.DataFieldName = "ok";
		check.QueryValue = values;
		form.Controls.Add(check);
		// Unchecked first, then checked, so each case checks both clauses against the same box.
		Assert.Equal(whenNot, UIQuery.GetSearchClause(form));
		check.Checked = true;
		Assert.Equal(whenChecked, UIQuery.GetSearchClause(form));
	}

	[Fact]
	public void CheckDataOnControlRefusesBadTypeLengthAndEmpty()
	{
		Panel form = new Panel();
		DBTextBox age = Text(form, "Age", " 4x ");
		age.DataFieldType = DataFieldTypes.IntegerType;
		// " 4x " is not an integer, so the check stops with a format error.
		Assert.Equal("“Age名”数据格式错误！", UIDataCheck.CheckDataOnControl(form));

		age.Text = " 42 ";
		DBTextBox code = Text(form, "Code", "abcd");
		code.DataFieldSize = 3;
		Assert.Equal("“Code名”超过了最大字符长度！", UIDataCheck.CheckDataOnControl(form));
		// The trimmed "42" is written back into the box even though this check failed later, on
		// Code.
		Assert.Equal("42", age.Text);

		// "a<b" passes; a raw angle bracket is not refused.
		code.Text = "a<b";
		DBTextBox name = Text(form, "Name", "");
		Assert.Equal("", UIDataCheck.CheckDataOnControl(form));
		name.CanBeNull = false;
		Assert.Equal("“Name名”不能为空！", UIDataCheck.CheckDataOnControl(form));
		name.Text = "O'[x]&lt;";
		Assert.Equal("", UIDataCheck.CheckDataOnControl(form));
		// The entity &lt; is decoded to "<", and the quote and brackets are replaced, as in the
		// search clause.
		Assert.Equal("O‘【x】<", name.Text);

		DBTextBox when = Text(form, "When", "2024-3-5 9:30");
		when.DataFieldType = DataFieldTypes.DateTimeType;
		Assert.Equal("", UIDataCheck.CheckDataOnControl(form));
		// A date-time box is rewritten in full form: "2024-3-5 9:30" becomes "2024-03-05
		// 09:30:00".
		Assert.Equal("2024-03-05 09:30:00", when.Text);
	}

	[Theory]
	[InlineData(DropDownListTypes.Text)]
	[InlineData(DropDownListTypes.Value)]
	public void CheckDataOnControlRefusesAnEmptyListOnlyWhenItCannotBeNull(DropDownListTypes type)
	{
		Panel form = new Panel();
		DBDropDownList city = List(form, "City", type, "", "", "Beijing", "010");
		Assert.Equal("", UIDataCheck.CheckDataOnControl(form));
		city.CanBeNull = false;
		Assert.Equal("“City名”不能为空！", UIDataCheck.CheckDataOnControl(form));
		city.SelectedIndex = 1;
		Assert.Equal("", UIDataCheck.CheckDataOnControl(form));
		city.Items.Clear();
		// A list with no items counts as empty, the same as a blank choice.
		Assert.Equal("“City名”不能为空！", UIDataCheck.CheckDataOnControl(form));
	}

	[Fact]
	public void SaveControlValueToDataSetByFieldAndByTable()
	{
		DataSet ds = Row();
		Panel form = new Panel();
		Panel inner = new Panel();
		form.Controls.Add(inner);
		DBTextBox name = Text(inner, "Name", "Bob");
		DBTextBox born = Text(form, "Born", "");
		DBDropDownList city = List(form, "City", DropDownListTypes.Value, "Beijing", "010");
		DBCheckBox active = new DBCheckBox();
		active.DataFieldName = "Active";
		form.Controls.Add(active);

		UIDataSave.SaveControlValueToDataSet(form, ds, false);
		DataRow row = ds.Tables[0].Rows[0];
		// Blank Born becomes DBNull, the list gives its value "010" and the unchecked box gives
		// false.
		Assert.Equal(new object[] { "Bob", DBNull.Value, "010", false }, row.ItemArray);
		city.Items.Clear();
		UIDataSave.SaveControlValueToDataSet(form, ds, false);
		// Clearing the list's items saves DBNull.
		Assert.Equal(DBNull.Value, row["City"]);

		name.Text = "Cid";
		name.TableName = "person";
		born.TableName = "other";
		born.Text = "2024-01-01";
		// With true, only controls whose TableName matches the table are saved; Born names
		// "other", so it stays DBNull.
		UIDataSave.SaveControlValueToDataSet(form, ds, true);
		Assert.Equal("Cid", row["Name"]);
		Assert.Equal(DBNull.Value, row["Born"]);
	}

	[Fact]
	public void LoadControlValueFromDataSetFormatsAndSelects()
	{
		Panel form = new Panel();
		DBTextBox name = Text(form, "Name", "kept");
		DBTextBox born = Text(form, "Born", "");
		born.DataFieldType = DataFieldTypes.DateType;
		DBDropDownList byValue = List(form, "City", DropDownListTypes.Value, "Beijing", "010", "Shanghai", "021");
		DBDropDownList byText = List(form, "Name", DropDownListTypes.Text, "Bob", "1");
		DBCheckBox active = new DBCheckBox();
		active.DataFieldName = "Active";
		active.DataFieldType = DataFieldTypes.BooleanType;
		form.Controls.Add(active);

		// With false, the box that already holds "kept" is not overwritten, while the empty date
		// box is filled with the date part only.
		UIDataShow.LoadControlValueFromDataSet(form, Row(), false, false);
		Assert.Equal("kept", name.Text);
		Assert.Equal("2024-03-05", born.Text);
		// The list keeps its first item, "010", because the fill step skipped it.
		Assert.Equal("010", byValue.SelectedValue);

		UIDataShow.LoadControlValueFromDataSet(form, Row(), false, true);
		Assert.Equal("Ann", name.Text);
		Assert.Equal("021", byValue.SelectedValue);
		// The text-type list selects by item text, so "Ann" is matched against the texts rather
		// than the values.
		Assert.Equal("Ann", byText.SelectedItem.Text);
		Assert.True(active.Checked);
		DataSet empty = Row();
		empty.Tables[0].Rows.Clear();
		name.Text = "";
		// A table with no rows raises no error, and the emptied box stays empty.
		UIDataShow.LoadControlValueFromDataSet(form, empty, false, true);
		Assert.Equal("", name.Text);
	}

	[Fact]
	public void SetControlsReadOnlyPropertyReachesNestedControls()
	{
		Panel form = new Panel();
		Panel inner = new Panel();
		form.Controls.Add(inner);
		DBTextBox name = Text(inner, "Name", "");
		DBDropDownList city = List(form, "City", DropDownListTypes.Value);
		DBCheckBox active = new DBCheckBox();
		LinkButton link = new LinkButton();
		HtmlInputFile file = new HtmlInputFile();
		form.Controls.Add(active);
		form.Controls.Add(link);
		form.Controls.Add(file);

		// Text boxes get ReadOnly, the file input gets Disabled, and lists, check boxes and links
		// get Enabled = false.
		UIDataShow.SetControlsReadOnlyProperty(form, true);
		Assert.True(name.ReadOnly && file.Disabled);
		Assert.False(city.Enabled || active.Enabled || link.Enabled);
		UIDataShow.SetControlsReadOnlyProperty(form, false);
		Assert.True(city.Enabled && active.Enabled && link.Enabled && !name.ReadOnly && !file.Disabled);
	}

	[Fact]
	public void DropDownListBandDataFromItemsAndDataSet()
	{
		DBDropDownList fromItems = new DBDropDownList();
		// True puts a blank item first, giving "", "a", "b".
		UIDataShow.DropDownListBandData(fromItems, true, new[] { "a", "b" });
		Assert.Equal(new[] { "", "a", "b" }, fromItems.Items.Cast<ListItem>().Select(i => i.Value));

		DataTable pairs = new DataTable();
		pairs.Columns.Add("t");
		pairs.Columns.Add("v");
		pairs.Rows.Add("Beijing", "010");
		DataSet ds = new DataSet();
		ds.Tables.Add(pairs);
		DBDropDownList fromPairs = new DBDropDownList();
		// With two columns, the first gives the text and the second gives the value.
		UIDataShow.DropDownListBandData(fromPairs, false, ds);
		Assert.Equal("Beijing:010", fromPairs.Items[0].Text + ":" + fromPairs.Items[0].Value);

		pairs.Columns.Add("extra");
		DBDropDownList fromWide = new DBDropDownList();
		// With a third column, both text and value come from the first column, so
		// "Beijing:Beijing" follows the blank item.
		UIDataShow.DropDownListBandData(fromWide, true, ds);
		Assert.Equal(new[] { ":", "Beijing:Beijing" }, fromWide.Items.Cast<ListItem>().Select(i => i.Text + ":" + i.Value));
	}
}
