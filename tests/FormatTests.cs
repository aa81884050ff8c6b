/*
 * Table-driven checks of DataFormat's value normalising, password rule, request screening and text
 * conversions, and of the two hash helpers, each against a fixed expected output.
 */
using System;
using BridaBex;
using Xunit;

// DataFormat and Algorithm; App.config sets PasswordMinLength 6 and EasyPassword "123456,password".
public class FormatTests
{
	[Theory]
	[InlineData(DataFieldTypes.StringType, " a b ", " a b ")]
	[InlineData(DataFieldTypes.ShortTimeType, "9:5", "09:05")]
	[InlineData(DataFieldTypes.ShortTimeType, "", "")]
	[InlineData(DataFieldTypes.LongTimeType, "9:05:07", "09:05:07")]
	[InlineData(DataFieldTypes.LongTimeType, "25:00", "")]
	[InlineData(DataFieldTypes.DateType, "2024-3-5", "2024-03-05")]
	[InlineData(DataFieldTypes.DateType, "2024-13-01", "")]
	[InlineData(DataFieldTypes.DateTimeType, "2024-03-15 10:30:00", "2024-03-15 10:30:00")]
	[InlineData(DataFieldTypes.DateTimeType, "2024-03-05 10:30:00", "2024-03-05 10:30:00")]
	[InlineData(DataFieldTypes.DateTimeType, "2024-03-15", "")]
	[InlineData(DataFieldTypes.BooleanType, "true", "True")]
	[InlineData(DataFieldTypes.BooleanType, "yes", "")]
	[InlineData(DataFieldTypes.IntegerType, "42", "42")]
	[InlineData(DataFieldTypes.IntegerType, "4.2", "")]
	[InlineData(DataFieldTypes.DoubleType, "1.5", "1.5")]
	[InlineData(DataFieldTypes.DoubleType, "x", "")]
	public void FormatDataValueByType(DataFieldTypes type, string value, string expected)
	{
		// Valid input is normalised, for example "9:5" to "09:05" and "true" to "True". Invalid
		// input gives "": hour 25, month 13, a date without time for DateTimeType, "yes", and
		// "4.2" as an integer.
		Assert.Equal(expected, DataFormat.FormatDataValue(type, value));
	}

	[Theory]
	[InlineData("abc12", "密码长度至少6位")]
	[InlineData("PassWord", "您设置的密码太简单，请重设。")]
	[InlineData("aaaaaaa", "您设置的密码太简单，请重设。")]
	[InlineData("k8#Lm2q", "")]
	public void CheckPasswordStrong(string password, string expected)
	{
		// Five characters fail the minimum of 6; "PassWord" is refused as a listed easy password
		// in different case, and "aaaaaaa" is refused though not listed; an accepted password
		// gives "".
		Assert.Equal(expected, DataFormat.CheckPasswordStrong(password));
	}

	[Fact]
	public void Hashes()
	{
		// The standard MD5 digest of "abc" in lowercase hex; HashPass returns a Base64 string
		// instead.
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", DataFormat.ToMD5("abc"));
		Assert.Equal("kAFQmDzST7DWlj99KOF/cg==", new Algorithm().HashPass("abc"));
	}

	[Theory]
	[InlineData(null, true)]
	[InlineData("id=5&name=ann", true)]
	[InlineData("id=5'", false)]
	[InlineData("a;b", false)]
	[InlineData("x=Delete", false)]
	[InlineData("UPDATE", false)]
	[InlineData("drop table", false)]
	public void CheckSafeRequest(string text, bool safe)
	{
		// Null counts as passing, while a single quote, a semicolon, or delete, update and drop in
		// any letter case fail.
		Assert.Equal(safe, DataFormat.CheckSafeRequest(text));
	}

	[Fact]
	public void SpecialAndWebCharacters()
	{
		// Single quotes and square brackets are swapped for their full-width forms.
		Assert.Equal("‘【a】", DataFormat.FormatSpecialChar("'[a]"));
		Assert.Equal("a&nbsp;&lt;b&gt;<br>", DataFormat.FormatStringToWeb("a <b>\n"));
		// FormatWebToString reverses FormatStringToWeb exactly for this text.
		Assert.Equal("a <b>\n", DataFormat.FormatWebToString("a&nbsp;&lt;b&gt;<br>"));
	}
}
