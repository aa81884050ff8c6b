/*
 * Hashes text with MD5 after encoding it in the platform's default code page. HashPass returns the
 * 16-byte digest as a 24-character Base64 string, while common_MD5 renders the same digest as 32
 * lowercase hex characters.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security;
using System.Text;

namespace  BridaBex
{
/// <summary>
/// 常用算法定义类
/// </summary>
	public class Algorithm
	{
		public Algorithm()
		{
		}

		private string common_MD5(string str) {
		   byte[] b = System.Text.Encoding.Default.GetBytes(str);
		   b = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(b);
		   string ret = "";
		   for (int i=0; i<b.Length; i++) {
			   // Each byte is padded to two hex digits, so 0x0A becomes "0a" rather than "a" and
			   // the result stays two characters per byte.
			   ret += b[i].ToString("x").PadLeft(2, '0');
		   }
		   return ret;
		}

		//输入密码的MD5值
		public string HashPass(string sPlainPass) {
			//返回话密码
			return  MD5b64(sPlainPass);
		}

		
		private string MD5b64(string str) {
			byte[] b = System.Text.Encoding.Default.GetBytes(str);
			b = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(b);
			return Convert.ToBase64String(b);
		}
	}
}
