/*
 * Static helpers for password rules, MD5 hex hashing, a keyword test on request text, a redirect,
 * and text normalization. FormatDataValue sends a string to one private parser per DataFieldTypes
 * member. It returns the normalized text, or "" when parsing fails, and UIDataCheck reports that
 * "" as a format error.
 */
using System;
using System.Web.UI;
namespace BridaBex
{
	[Serializable]
	public class DataFormat
	{
		public DataFormat()
		{
		}
		/// <summary>
		/// Returns "" when the password is accepted and a message otherwise; the checks run in
		/// order and the first failure returns.
		/// </summary>
		public static string  CheckPasswordStrong(string snewPwd)
		{
			string strMinLength = System.Configuration.ConfigurationSettings.AppSettings["PasswordMinLength"];
			// A missing setting yields "0" (Convert.ToInt32 of null is 0), so no minimum applies;
			// a non-numeric setting yields "" and skips the length check.
			string PasswordMinLength = FormatDataValue(BridaBex.DataFieldTypes.IntegerType, strMinLength);
			if( PasswordMinLength != "" && (snewPwd.Length < int.Parse(PasswordMinLength)) )
			{
				return string.Format("密码长度至少{0}位",PasswordMinLength);
			}		
			string easyPwd = System.Configuration.ConfigurationSettings.AppSettings["EasyPassword"];
			if (easyPwd != null && easyPwd !="" )
			{
				// Comma-separated entries match trimmed and case-insensitively, so an entry " Abc
				// " rejects "aBC".
				string[] pwds = easyPwd.Split(',');

				for (int i=0;i<pwds.Length;i++)
				{
					if (pwds[i].Trim().ToUpper() == snewPwd.ToUpper())
					{
						return "您设置的密码太简单，请重设。";
					}
				}

				char chr = snewPwd.Length > 0 ? snewPwd[0] : ' ';
				// Repeats the first character to the password's length: "aAaA" pads to "aaaa",
				// both sides upper-case to "AAAA", and the password is rejected.
				string strchr = chr.ToString().PadRight(snewPwd.Length, chr);
				if (snewPwd.ToUpper() == strchr.ToUpper())
				{
					return "您设置的密码太简单，请重设。";
				}
			}
			return "";
		}
		/// <summary>
		/// Each hash byte becomes two lowercase hex digits, 32 characters in all; PadLeft turns
		/// byte 0x0A into "0a".
		/// </summary>
		public static string ToMD5(string TextToHash)
		{
			string MD5Value = string.Empty;
			System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
			byte[] InByte = System.Text.Encoding.UTF8.GetBytes(TextToHash);
			byte[] HashByte = md5.ComputeHash(InByte);
			for(int i = 0; i < HashByte.Length; i++)
				MD5Value += HashByte[i].ToString("x").PadLeft(2, '0');
			return MD5Value;
		}
		/// <summary>
		/// Returns false when any fragment occurs as a case-insensitive substring, so "Updated"
		/// fails because it contains "update"; null passes.
		/// </summary>
		public static bool CheckSafeRequest(string sText)
		{
			if (sText == null)
				return true;
			string[] safeStrings = {"'",";","delete","update","drop"} ;
			for (int i=0;i<safeStrings.Length;i++)
			{
				if (sText.ToUpper().IndexOf(safeStrings[i].ToUpper()) >= 0)
				{
					return false;
				}
			}
			return true;
		}
		public static void GotoSafePage(Page page)
		{
			// The encoded raw URL is passed as the url parameter, and the single-argument Redirect
			// ends the current response.
			page.Response.Redirect("~/public/BLSafePage.aspx?url="+ page.Server.UrlEncode(page.Request.RawUrl));
		}
		/// <summary>
		/// StringType returns the input unchanged, even null; an unlisted type returns "".
		/// </summary>
		public static string FormatDataValue(BridaBex.DataFieldTypes argFieldType,string argDataValue)
		{
			switch(argFieldType)
			{
				case DataFieldTypes.StringType:		
					break;
				case DataFieldTypes.ShortTimeType:	
					argDataValue = FormatToShortTime(argDataValue);
					break;
				case DataFieldTypes.LongTimeType:	
					argDataValue = FormatToLongTime(argDataValue);
					break;
				case DataFieldTypes.DateType:	
					argDataValue = FormatToDate(argDataValue);
					break;
				case DataFieldTypes.DateTimeType:	
					argDataValue = FormatToDateTime(argDataValue);
					break;
				case DataFieldTypes.BooleanType:
					argDataValue = FormatToBoolean(argDataValue);
					break;
				case DataFieldTypes.IntegerType:
					argDataValue = FormatToInt32(argDataValue);
					break;
				case DataFieldTypes.DoubleType:
					argDataValue = FormatToDouble(argDataValue);
					break;
				default:
					argDataValue = string.Empty;
					break;
			}
			return argDataValue;
		}
		public static string FormatSpecialChar(string argStr)
		{
			// Replaces the ASCII quote and square brackets with their full-width forms.
			argStr = argStr.Replace("'","‘");
			argStr = argStr.Replace("[","【");
			argStr = argStr.Replace("]","】");
			return argStr;
		}
		public static string FormatStringToWeb(string argStr)
		{
			// "<" and ">" are escaped before "\n" becomes "<br>", so the inserted tag is not
			// itself escaped.
			argStr = argStr.Replace(" ","&nbsp;");
			argStr = argStr.Replace("<","&lt;");
			argStr = argStr.Replace(">","&gt;");
			argStr = argStr.Replace("\n","<br>");
			return argStr;
		}
		/// <summary>
		/// Convert.ToBoolean accepts only "true" or "false" in any case, giving "True" or "False";
		/// "1" throws and yields "".
		/// </summary>
		private static string FormatToBoolean(string argDataValue)
		{
			if (argDataValue == null || argDataValue.Trim().Length <= 0)
			{
				return string.Empty;
			}
			try
			{
				bool bTemp = Convert.ToBoolean(argDataValue);
				argDataValue = bTemp.ToString();
			}
			catch
			{
				argDataValue = string.Empty;
			}
			return argDataValue;
		}
		private static string FormatToDate(string argDataValue)
		{
			if (argDataValue == null || argDataValue.Trim().Length <= 0)
			{
				return string.Empty;
			}
			try
			{
				System.DateTime dtTemp = Convert.ToDateTime(argDataValue);
				// Any time part of the parsed value is dropped.
				argDataValue = dtTemp.ToString("yyyy-MM-dd");
			}
			catch
			{
				argDataValue = string.Empty;
			}
			return argDataValue;
		}
		private static string FormatToDateTime(string argDataValue)
		{
            if (argDataValue == null || argDataValue.Trim().Length <= 0)
            {
                return string.Empty;
            }
            try
            {
                string ss = argDataValue;
                // Requires a time part: a space at an index above 0 must come before the character
                // preceding the first ":"; "10:30" alone yields "".
                int ifind = ss.IndexOf(":");
                if (ifind > 0)
                {
                    ifind = ss.Substring(0, ifind - 1).LastIndexOf(" ");
                    if (ifind > 0)
                    {
                        ss = ss.Substring(0, ifind);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
                System.DateTime dtTemp1 = Convert.ToDateTime(ss);
                ss = dtTemp1.ToString();

                System.DateTime dtTemp = Convert.ToDateTime(argDataValue);
                argDataValue = dtTemp.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch
            {
                argDataValue = string.Empty;
            }
			return argDataValue;
		}
		/// <summary>
		/// Parsed and printed in the current culture, so "1.50" becomes "1.5".
		/// </summary>
		private static string FormatToDouble(string argDataValue)
		{
			if (argDataValue == null || argDataValue.Trim().Length <= 0)
			{
				return string.Empty;
			}
			try
			{
				double dTemp = Convert.ToDouble(argDataValue);
				argDataValue = dTemp.ToString();
			}
			catch
			{
				argDataValue = string.Empty;
			}
			return argDataValue;
		}
		/// <summary>
		/// There is no blank check here: null becomes "0", while "" or "1.5" throws and yields "".
		/// </summary>
		private static string FormatToInt32(string argDataValue)
		{
			try
			{
				argDataValue = Convert.ToInt32(argDataValue).ToString();
			}
			catch
			{
				argDataValue = string.Empty;
			}
			return argDataValue;
		}
		private static string FormatToLongTime(string argDataValue)
		{
			if (argDataValue == null || argDataValue.Trim().Length <= 0)
			{
				return string.Empty;
			}
			try
			{
				// A fixed date is prefixed so that a bare time parses; "9:05" becomes "09:05:00".
				string strTemp = "2005-06-27 " + argDataValue;
				System.DateTime dtTemp = Convert.ToDateTime(strTemp);
				argDataValue = dtTemp.ToString("HH:mm:ss");
			}
			catch
			{
				argDataValue = string.Empty;
			}
			return argDataValue;
		}
		private static string FormatToShortTime(string argDataValue)
		{
			if (argDataValue == null || argDataValue.Trim().Length <= 0)
			{
				return string.Empty;
			}
			try
			{
				string strTemp = "2005-06-27 " + argDataValue;
				System.DateTime dtTemp = Convert.ToDateTime(strTemp);
				// "14:30:15" becomes "14:30".
				argDataValue = dtTemp.ToString("HH:mm");
			}
			catch
			{
				argDataValue = string.Empty;
			}
			return argDataValue;
		}
		/// <summary>
		/// Reverses FormatStringToWeb's substitutions, turning "&lt;br&gt;" back into a newline
		/// last.
		/// </summary>
		public static string FormatWebToString(string argStr)
		{
			argStr = argStr.Replace("&nbsp;"," ");
			argStr = argStr.Replace("&lt;","<");
			argStr = argStr.Replace("&gt;",">");
			argStr = argStr.Replace("<br>","\n");
			return argStr;
		}
	}
}
