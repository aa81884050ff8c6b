/*
 * Wraps a posted HtmlInputFile and reads from its PostedFile the file name without any directory
 * part, the extension, the byte length and the full contents. Every method goes through
 * PostedFile, so the control must have a posted file before any call; UpLoadFile checks this
 * before creating an instance.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace BridaBex
{

	/// <summary>
	/// UpFile 上传文件类
	/// </summary>
	public class UpFile
	{
		private HtmlInputFile m_InputFile;		//InputFile控件

		#region 构造函数

		/// <summary>
		/// 构造器
		/// </summary>
		/// <param name="upfile">上传文件的InputFile控件</param>
		public UpFile(HtmlInputFile upfile)
		{
			InputFile = upfile;
		}

		#endregion

		#region	公用方法函数

		/// <summary>
		/// 返回上传文件的二进制流信息
		/// </summary>
		/// <returns>二进制文件信息，Byte[]类型</returns>
		public byte[] GetUpFileBuffer() {
			int filesize = GetUpFileSize();
			byte[] buffer = new byte[filesize];
			int offset = 0, count;
			// Stream.Read may return fewer bytes than requested, so reading loops until the buffer
			// is full or the stream ends. If the stream ends early, the remaining bytes stay zero.
			while (offset < filesize && (count = InputFile.PostedFile.InputStream.Read(buffer, offset, filesize - offset)) > 0)
			{
				offset += count;
			}
			return buffer;
		}

		/// <summary>
		/// 从InputFile控件中获取上传文件的文件名称
		/// </summary>
		/// <returns>文件的名称，string类型</returns>
		public string GetUpFileName() {
			string fileName = InputFile.PostedFile.FileName;
			// Keeps only the text after the last slash or backslash, so C:\docs\a.txt gives a.txt.
			// A name with no separator is kept whole, because LastIndexOfAny returns -1 and the
			// substring then starts at 0.
			return fileName.Substring(fileName.LastIndexOfAny(new char[] {'\\', '/'}) + 1);
		}

		/// <summary>
		/// 从InputFile控件中获取上传文件的文件的大小
		/// </summary>
		/// <returns>文件的大小，int类型，字节大小</returns>
		public int GetUpFileSize() {
			return InputFile.PostedFile.ContentLength;
		}

		/// <summary>
		/// 根据InputFile控件中上传文件的名称得到上传文件的类型
		/// </summary>
		/// <returns>上传文件的类型，string类型</returns>
		public string GetUpFileType() {
			string fileName = GetUpFileName();
			int pointIdx = fileName.LastIndexOf(".");
			if(pointIdx<0){
				return string.Empty;
			}

			// The dot is kept and the case is unchanged, so report.final.PDF gives .PDF.
			return fileName.Substring(pointIdx);
		}
	
		#endregion

		#region Get/Set 函数
		
		/// <summary>
		/// Get/Set InputFile 控件
		/// </summary>
		private HtmlInputFile InputFile 
		{
			get 
			{
				return m_InputFile;
			}
			set 
			{
				m_InputFile = value;
			}
		}

		#endregion
	}
}
