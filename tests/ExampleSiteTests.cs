/*
 * Drives the running example site over HTTP and checks the HTML it sends back: menu layout, user
 * name, form load, validation, save, search, uploads and the redirect for a query string with a
 * semicolon. Get fetches a page and requires status 200. PostBack first fetches Default.aspx for
 * its hidden fields, so each post carries current page state, then overlays the given name and
 * value pairs and any file. Grid reduces a response to the names listed in PersonGrid, and
 * redirects are not followed, so the 302 itself can be read.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// Through the example site that tests/run.sh starts as the README does; ExampleSite is its address.
public class ExampleSiteTests
{
	/// <summary>
	/// Paths are appended straight to Site, and a redirect's root path is appended after trimming
	/// its slash, so Site is the server root ending in a slash.
	/// </summary>
	static readonly string Site = ConfigurationSettings.AppSettings["ExampleSite"];
	/// <summary>
	/// With automatic redirects off, a 302 reaches the test unchanged.
	/// </summary>
	readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

	string Get(string path)
	{
		// .Result blocks until the response arrives, keeping each test sequential.
		HttpResponseMessage response = client.GetAsync(Site + path).Result;
		Assert.Equal(HttpStatusCode.OK, response.StatusCode);
		return response.Content.ReadAsStringAsync().Result;
	}

	// Posts the page back as its form does: its hidden fields, the given fields and the button pressed.
	string PostBack(HttpContent extra, params string[] fields)
	{
		MultipartFormDataContent form = new MultipartFormDataContent();
		// The pattern expects name, id and value in that order on each hidden input; values are
		// HTML-decoded because the page encodes them inside attributes.
		Dictionary<string, string> values = Regex.Matches(Get("Default.aspx"), "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
			.Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
		// Fields come in pairs of name then value, and a pair overrides a scraped hidden field of
		// the same name; an odd count reads past the end of the array.
		for (int i = 0; i < fields.Length; i += 2)
			values[fields[i]] = fields[i + 1];
		foreach (KeyValuePair<string, string> value in values)
			form.Add(new StringContent(value.Value, Encoding.UTF8), value.Key);
		if (extra != null)
			form.Add(extra, "UploadInput", "upload");
		HttpResponseMessage response = client.PostAsync(Site + "Default.aspx", form).Result;
		Assert.Equal(HttpStatusCode.OK, response.StatusCode);
		return response.Content.ReadAsStringAsync().Result;
	}

	static string Grid(string page)
	{
		// Searching starts at PersonGrid's id so earlier tables are ignored. Each match is two
		// adjacent cells; the first match is dropped and the second cell is kept, joined by
		// spaces, e.g. "Amy Bob Cid".
		return string.Join(" ", Regex.Matches(page.Substring(page.IndexOf("id=\"PersonGrid\"")), "<td>([^<]*)</td><td>([^<]*)</td>")
			.Cast<Match>().Skip(1).Select(m => m.Groups[2].Value));
	}

	[Fact]
	public void MenuHoldsEverySectionAndItemInOrder()
	{
		string[][] sections = { new[] { "人员管理", "人员列表", "新增人员" }, new[] { "信息发布", "News", "公告" }, new[] { "系统设置", "修改密码", "退出" } };
		// Vertical offsets the three section divs must carry, in order.
		int[] tops = { 0, 22, 492 };
		string pattern = "<div id='mainboard'[^>]*>.*?";
		// Matches up to a tag's end without crossing the start of another item div, so one
		// section's match cannot run into the next section.
		string within = "(?:(?!<div id='item).)*?>";
		for (int i = 0; i < 3; i++)
			pattern += "<div id='item" + i + "body' style='position:absolute; left:0; top:" + tops[i] + ";[^>]*>" + within + sections[i][0] + "</td>"
				+ string.Concat(sections[i].Skip(1).Select(item => within + " " + item + " \t</div>")) + "</div></td></tr></table></div>";
		// Singleline lets the dots cross line breaks, and the whole chain must occur in order
		// inside mainboard.
		Assert.Matches(new Regex(pattern + "</div>", RegexOptions.Singleline), Get("Default.aspx"));
	}

	[Fact]
	public void PageShowsTheDevelopModeUser()
	{
		Assert.Contains("<span id=\"UserName\">ADMIN</span>", Get("Default.aspx"));
	}

	[Fact]
	public void FormLoadsChecksSavesAndSearches()
	{
		string page = Get("Default.aspx");
		// On the first load, the stored birthday shows as yyyy-MM-dd, city 010 is selected and
		// Active is checked.
		Assert.Contains("value=\"1990-05-01\" name=\"Birthday\"", page);
		Assert.Contains("<option selected=\"selected\" value=\"010\">", page);
		Assert.Contains("<input id=\"Active\" type=\"checkbox\" name=\"Active\" checked=\"checked\" />", page);

		// An empty Name is refused with a message naming the field.
		string refused = PostBack(null, "Name", "", "City", "010", "SaveButton", "保存");
		Assert.Contains("<span id=\"SaveMessage\">“姓名”不能为空！</span>", refused);

		// "1990-5-2" is accepted, and a fresh Get later shows it as "1990-05-02", so the save
		// persisted.
		string saved = PostBack(null, "Name", "Amy", "Birthday", "1990-5-2", "City", "021", "SaveButton", "保存");
		Assert.Contains("<span id=\"SaveMessage\">已保存</span>", saved);
		Assert.Equal("Amy Bob Cid", Grid(saved));
		Assert.Contains("value=\"1990-05-02\" name=\"Birthday\"", Get("Default.aspx"));

		// City 021 gives Amy and Bob.
		Assert.Equal("Amy Bob", Grid(PostBack(null, "Name", "Amy", "SearchCity", "021", "SearchButton", "查询")));
		// The name filter "i" matches only Cid, a substring match.
		Assert.Equal("Cid", Grid(PostBack(null, "Name", "Amy", "SearchName", "i", "SearchButton", "查询")));
	}

	static HttpContent File(string name, int size)
	{
		// ASCII gives one byte per 'x', so size is the byte count.
		ByteArrayContent content = new ByteArrayContent(Encoding.ASCII.GetBytes(new string('x', size)));
		content.Headers.Add("Content-Disposition", "form-data; name=\"UploadInput\"; filename=\"" + name + "\"");
		return content;
	}

	[Fact]
	public void UploadsAreWrittenUnderTheSiteWithinTypeAndSize()
	{
		// A 2048-byte text file is accepted, linked under uploads/ and served back byte for byte.
		string page = PostBack(File("note.txt", 2048), "Name", "Amy", "UploadButton", "上传");
		Assert.Contains("href=\"uploads/note.txt\">note.txt</a>", page);
		Assert.Equal(new string('x', 2048), Get("uploads/note.txt"));
		// A name with a folder part is saved under its last segment only.
		Assert.Contains("href=\"uploads/report.txt\">report.txt</a>", PostBack(File("docs/report.txt", 10), "Name", "Amy", "UploadButton", "上传"));

		// 10 * 1024 + 1 is 10241 bytes, one over the limit.
		Assert.Contains(">不能上传大于10KB的文件！</span>", PostBack(File("big.txt", 10 * 1024 + 1), "Name", "Amy", "UploadButton", "上传"));
		// An .exe is refused by type even at 10 bytes.
		Assert.Contains(">此文件类型不能上传！</span>", PostBack(File("tool.exe", 10), "Name", "Amy", "UploadButton", "上传"));
	}

	[Fact]
	public void AnUnsafeQueryStringGoesToTheSafePage()
	{
		HttpResponseMessage response = client.GetAsync(Site + "Default.aspx?id=1;drop").Result;
		// A semicolon in the query string makes the site answer with a 302.
		Assert.Equal(HttpStatusCode.Found, response.StatusCode);
		string location = response.Headers.Location.OriginalString;
		Assert.StartsWith("/public/BLSafePage.aspx?url=", location);
		Assert.Contains("请求被拒绝", Get(location.TrimStart('/')));
		// The rejected URL travels encoded in the url parameter and reads back after decoding.
		Assert.Contains("Default.aspx?id=1;drop", WebUtility.UrlDecode(location));
	}
}
