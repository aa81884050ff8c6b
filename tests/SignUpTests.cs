/*
 * Checks the sign-up status text and image tags of BLFunction and SCICFunction, called by
 * reflection so the same expectations run with each class's own wording. All dates are built from
 * the current clock, so the weekday decides between the open and paused wording.
 */
using System;
using System.Reflection;
using BridaBex;
using Xunit;

// BLFunction (simplified) and SCICFunction (traditional) are twins; App.config sets VirtualPath "/site/".
public class SignUpTests
{
	static string Status(Type fn, string start, string end)
	{
		// Only the start and end dates vary; the four other arguments are always empty.
		return (string)fn.GetMethod("ShowBmStatus").Invoke(null, new object[] { start, end, "", "", "", "" });
	}

	[Theory]
	[InlineData(typeof(BLFunction), "等待报名", "正在报名", "暂停报名", "报名结束")]
	[InlineData(typeof(SCICFunction), "等待報名", "正在報名", "暫停報名", "報名結束")]
	public void ShowBmStatus(Type fn, string waiting, string open, string paused, string ended)
	{
		string past = DateTime.Now.AddDays(-10).ToString("yyyy-MM-dd");
		string future = DateTime.Now.AddDays(10).ToString("yyyy-MM-dd");
		bool weekend = DateTime.Now.DayOfWeek == DayOfWeek.Saturday || DateTime.Now.DayOfWeek == DayOfWeek.Sunday;

		// A start date still in the future means waiting.
		Assert.Contains("[" + waiting + "]", Status(fn, future, ""));
		Assert.Contains("[" + (weekend ? paused : open) + "]", Status(fn, past, future));
		Assert.Contains("[" + (weekend ? paused : open) + "]", Status(fn, past, ""));
		// An end date of today still counts as open, so the end day is included.
		Assert.Contains("[" + (weekend ? paused : open) + "]", Status(fn, past, DateTime.Now.ToString("yyyy-MM-dd")));
		// An end date of yesterday means ended.
		Assert.Contains("[" + ended + "]", Status(fn, past, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd")));
		// With no start date, the status is paused even before the end.
		Assert.Contains("[" + paused + "]", Status(fn, "", future));
	}

	[Theory]
	[InlineData(typeof(BLFunction))]
	[InlineData(typeof(SCICFunction))]
	public void ImagesUseTheVirtualPath(Type fn)
	{
		Func<string, object[], object> call = (name, args) => fn.GetMethod(name).Invoke(null, args);
		// The VirtualPath "/site/" appears upper-cased, and the text "True" yields the image while
		// "False" yields nothing.
		Assert.Equal("<img src='/SITE/SiteImages/ICBM_zzbm.gif' align='absMiddle'>", call("ShowICBMImage", new object[] { "True" }));
		Assert.Equal("", call("ShowICBMImage", new object[] { "False" }));
		Assert.Equal("<img src='/SITE/SiteImages/Icon_new.gif' align='absMiddle'>",
			call("ShowNewImage", new object[] { DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd HH:mm:ss"), 7 }));
		// Six days old is within the 7-day window and shows the new icon; eight days old does not.
		Assert.Equal("", call("ShowNewImage", new object[] { DateTime.Now.AddDays(-8).ToString("yyyy-MM-dd"), 7 }));
	}
}
