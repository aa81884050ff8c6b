/*
 * Validates an uploaded file and saves its bytes to disk. Each UpFile overload reads the name,
 * size and extension from a posted HtmlInputFile, checks them with CheckFileInfo and any type or
 * size limit, and only then reads the contents into m_FileBuffer; it returns an error message or
 * an empty string. WriteFileToServerHDD repeats CheckFileInfo and writes the buffer through
 * DownFile into m_FileDirectory. The directory is set only by the four-argument constructor, so
 * saving needs an instance built with it.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace BridaBex
{
	/// <summary>
	/// 文件上传功能的基类，用来处理总体上传文件的功能
	/// </summary>
	public class UpLoadFile
	{
		#region 类数据成员

		private byte[] m_FileBuffer;		//上传文件的内容，二进制流
		private string m_FileDirectory;		//文件的上传目录
		private string m_FileName;			//文件名
		private long m_FileSize;			//上传文件的大小
		/// <summary>
		/// Extension with its leading dot, such as .jpg, or empty when the name has none.
		/// </summary>
		private string m_FileType;			//文件的类型

		#endregion

		#region 构造函数

		/// <summary>
		/// 缺省的构造器
		/// </summary>
		public UpLoadFile()
		{
			m_FileName = string.Empty;
			m_FileSize = 0;
			m_FileBuffer = new byte[0];
			m_FileType = string.Empty;
		}

		/// <summary>
		/// 用指定的参数初始化构造器
		/// </summary>
		/// <param name="fileDirectory">上传文件保存的目录</param>
		/// <param name="fileName">上传文件的文件名</param>
		/// <param name="fileSize">上传文件的大小</param>
		/// <param name="fileBuffer">上传文件的内容，二进制流</param>
		public UpLoadFile(string fileDirectory, string fileName, long fileSize, byte[] fileBuffer)
		{
			m_FileName = fileName;
			m_FileSize = fileSize;
			m_FileBuffer = fileBuffer;
			// GetFileType reads m_FileName, so the name must be assigned first, as it is on the
			// line above.
			m_FileType = GetFileType();
			m_FileDirectory = fileDirectory;
		}

		#endregion
		
		#region 公用方法函数

		/// <summary>
		/// 总体上传文件内容检测
		/// </summary>
		/// <returns>检测为O.K.，则返回空字符串，string类型</returns>
		private string CheckFileInfo()
		{
			// The checks run in order and return the first failing message; an empty string means
			// every check passed.
			if (m_FileName.Trim() == string.Empty)
			{
				return ("文件名称不能为空！");
			}

			if(m_FileSize <= 0)
			{
				return ("文件大小不能小于等于零！");
			}

			// Both extension helpers keep the dot, so this check fails only when the name has no
			// extension.
			if((m_FileType.Trim() == string.Empty) || (m_FileType.Trim().IndexOf(".") < 0))
			{
				return ("文件的类型不正确！");
			}

			return string.Empty;
		}

		/// <summary>
		/// 根据最大文件大小限制检验上传文件的大小
		/// </summary>
		/// <param name="MaxFileSize">最大文件大小限制，单位为KB</param>
		/// <returns>一个bool值，文件大小限制合法为true，不合法为false</returns>
		private bool CheckFileSize(int MaxFileSize)
		{
			bool isOK = false;
			// MaxFileSize is in kilobytes: 100 allows up to 102400 bytes, and a file of exactly
			// 102400 bytes still passes.
			if ((m_FileSize) <= MaxFileSize * 1024)
			{
				isOK = true;
			}
			return isOK;
		}

		/// <summary>
		/// 根据文件的类型检查是否可以被上传
		/// </summary>
		/// <param name="sFileType">文件类型的字符串，如"&lt;.dgs&gt;&lt;.jpg&gt;&lt;.gif&gt;"，大小写敏感</param>
		/// <returns>允许上传为true，不允许上传为false</returns>
		/// <remarks>参数的类型应该小写，否则程序的出错率较高</remarks>
		private bool CheckFileType(string sFileType) 
		{
			bool isOK = false;
			try 
			{
				// Both the list and the extension are lower-cased, so case does not matter: with
				// the list "<.jpg><.gif>", a.JPG becomes "<.jpg>" and is found. The angle brackets
				// stop partial matches, so .jp does not match .jpg. A null list throws inside the
				// try and counts as not allowed.
				if (sFileType.ToLower().IndexOf("<" + m_FileType.Trim().ToLower() + ">") >=0) 
				{
					isOK = true;
				}
			}
			catch 
			{
				isOK = false;
			}
			return isOK;
		}

		/// <summary>
		/// 获取下载文件的URL地址
		/// </summary>
		/// <returns>返回一个URL地址</returns>
		public string GetDownFileURL()
		{		
			// Backslashes become forward slashes in both parts, which are then joined with no
			// separator added.
			return (m_FileDirectory.Replace("\\","/") + m_FileName.Replace("\\","/"));
		}
		
		/// <summary>
		/// 从文件的名称字符串中得到文件的类型
		/// </summary>
		/// <returns>得到的文件类型，string类型</returns>
		private string GetFileType() 
		{
			int idx = m_FileName.LastIndexOf(".");
			if (idx < 0)
			{
				return "";
			}
			return m_FileName.Substring(idx);
		}
		
		/// <summary>
		/// 根据InputFile控件进行文件的上传
		/// </summary>
		/// <param name="InputFile">页面上的InputFile控件</param>
		/// <returns>错误信息，没有发生错误为string.Empty</returns>
		public string UpFile(HtmlInputFile InputFile)
		{
			// A null PostedFile means no file was chosen; the prompt message is returned before
			// any field changes.
			if (InputFile.PostedFile != null)
			{
				UpFile m_UpFile = new UpFile(InputFile);
				m_FileName = m_UpFile.GetUpFileName();
				m_FileSize = m_UpFile.GetUpFileSize();
				m_FileType = m_UpFile.GetUpFileType();
				// The contents are read only after validation passes. On rejection the name, size
				// and type fields already hold the rejected file's values, while m_FileBuffer
				// keeps its previous contents.
				string ErrInfo = this.CheckFileInfo();
				if (ErrInfo != string.Empty)
				{
					return(ErrInfo);
				}
				
				m_FileBuffer = m_UpFile.GetUpFileBuffer();
				
			}
			else
			{
				return("请选择上传文件的路径！");
			}
			return(string.Empty);
		}

		/// <summary>
		/// 根据InputFile控件进行文件的上传
		/// </summary>
		/// <param name="InputFile">页面上的InputFile控件</param>
		/// <param name="MaxFileSize">上传文件大小的限制，单位为KB</param>
		/// <returns>错误信息，没有发生错误为string.Empty</returns>
		public string UpFile(HtmlInputFile InputFile, int MaxFileSize)
		{
			if (InputFile.PostedFile != null)
			{
				UpFile m_UpFile = new UpFile(InputFile);
				m_FileName = m_UpFile.GetUpFileName();
				m_FileSize = m_UpFile.GetUpFileSize();
				m_FileType = m_UpFile.GetUpFileType();
				string ErrInfo = this.CheckFileInfo();
				if (ErrInfo != string.Empty)
				{
					return(ErrInfo);
				}
				
				// The size limit is checked only after the basic checks have passed, so an empty
				// file reports the size-zero message rather than the limit message.
				if (!this.CheckFileSize(MaxFileSize))
				{
					return("不能上传大于" + Convert.ToString(MaxFileSize)+"KB的文件！");
				}
                m_FileBuffer = m_UpFile.GetUpFileBuffer();
			}
			else
			{
				return("请选择上传文件的路径！");
			}
			return(string.Empty);
		}

		/// <summary>
		/// 根据InputFile控件进行文件的上传
		/// </summary>
		/// <param name="InputFile">页面上的InputFile控件</param>
		/// <param name="sFileType">文件类型限制，大小写敏感，如“&lt;.dgs&gt;&lt;.jpg&gt;&lt;.gif&gt;”</param>
		/// <returns>错误信息，没有发生错误为string.Empty</returns>
		/// <remarks>sFileType参数如果是全部小写，那么可以大大的提高程序的效率</remarks>
		public string UpFile(HtmlInputFile InputFile, string sFileType)
		{
			if (InputFile.PostedFile != null)
			{
				UpFile m_UpFile = new UpFile(InputFile);
				m_FileName = m_UpFile.GetUpFileName();
				m_FileSize = m_UpFile.GetUpFileSize();
				m_FileType = m_UpFile.GetUpFileType();
				string ErrInfo = this.CheckFileInfo();
				if (ErrInfo != string.Empty)
				{
					return(ErrInfo);
				}
				
				if (!this.CheckFileType(sFileType))
				{
					return("此文件类型不能上传！");
				}
				m_FileBuffer = m_UpFile.GetUpFileBuffer();
	
			}
			else
			{
				return("请选择上传文件的路径！");
			}
			return(string.Empty);
		}

		/// <summary>
		/// 根据InputFile控件进行文件的上传
		/// </summary>
		/// <param name="InputFile">页面上的InputFile控件</param>
		/// <param name="sFileType">文件类型限制，大小写敏感，如“&lt;.dgs&gt;&lt;.jpg&gt;&lt;.gif&gt;”</param>
		/// <param name="MaxFileSize">上传文件大小的限制，单位为KB</param>
		/// <returns>错误信息，没有发生错误为string.Empty</returns>
		/// <remarks>sFileType参数如果是全部小写，那么可以大大的提高程序的效率</remarks>
		public string UpFile(HtmlInputFile InputFile, string sFileType, int MaxFileSize)
		{
			if (InputFile.PostedFile != null)
			{
				UpFile m_UpFile = new UpFile(InputFile);
				m_FileName = m_UpFile.GetUpFileName();
				m_FileSize = m_UpFile.GetUpFileSize();
				m_FileType = m_UpFile.GetUpFileType();
				string ErrInfo = this.CheckFileInfo();
				if (ErrInfo != string.Empty)
				{
					return(ErrInfo);
				}
				
				// The type is checked before the size, so a file that breaks both limits gets the
				// type message.
				if (!this.CheckFileType(sFileType))
				{
					return("此文件类型不能上传！");
				}
				if (!this.CheckFileSize(MaxFileSize))
				{
					return("不能上传大于" + Convert.ToString(MaxFileSize)+"KB的文件！");
				}
				m_FileBuffer = m_UpFile.GetUpFileBuffer();

			}
			else
			{
				return("请选择上传文件的路径！");
			}
			return(string.Empty);
		}
		
		/// <summary>
		/// 将上传文件的二进制流内容存入到服务器的硬盘中
		/// </summary>
		/// <returns>错误信息，没有发生错误为string.Empty</returns>
		public string WriteFileToServerHDD()
		{
			string ErrInfo = this.CheckFileInfo();
			if (ErrInfo != string.Empty)
			{
				return(ErrInfo);
			}
			
			DownFile myDownFile = new DownFile(m_FileDirectory, m_FileName);
			// An existing file is first set to Normal attributes, so a read-only flag does not
			// make File.Delete throw; the file is then replaced in full.
			if (File.Exists(myDownFile.FileName))
			{
				myDownFile.FileSetAttributes(FileAttributes.Normal);
				File.Delete(myDownFile.FileName);
				myDownFile.WriteFile(m_FileBuffer);
			}
			else 
			{
				myDownFile.WriteFile(m_FileBuffer);
			}
			return (string.Empty);
		}

		/// <summary>
		/// 将上传文件的二进制流内容存入到服务器的硬盘中
		/// </summary>
		/// <param name="compareSize">文件大小精度</param>
		/// <returns>错误信息，没有发生错误为string.Empty</returns>
		public string WriteFileToServerHDD(int compareSize) 
		{
			string ErrInfo;
			ErrInfo = this.CheckFileInfo();
			if (ErrInfo != string.Empty)
			{
				return(ErrInfo);
			}
			
			DownFile myDownFile = new DownFile(m_FileDirectory, m_FileName);
			if (File.Exists(myDownFile.FileName) ) 
			{
				// The attributes are reset even when the size test below leaves the existing file
				// in place.
				myDownFile.FileSetAttributes(FileAttributes.Normal);
				// The stream is opened only to measure the file's length and is closed straight
				// away, before any delete.
				FileStream fs = myDownFile.ReadFile();
				long svrFileSize = fs.Length;
				fs.Close();
				// The file is replaced only when the sizes differ by at least compareSize bytes.
				// With compareSize 100, a 5000-byte file on disk stays when the upload is 5050
				// bytes. compareSize 1 replaces the file on any difference, and 0 always replaces
				// it.
				if (Math.Abs(svrFileSize - m_FileSize) >= compareSize) 
				{
					File.Delete(myDownFile.FileName);
					myDownFile.WriteFile(m_FileBuffer);
				}
			}
			else 
			{
				myDownFile.WriteFile(m_FileBuffer);
			}
			return (string.Empty);
		}
		#endregion
		
		#region Get/Set函数

		/// <summary>
		/// Get上传文件的内容，Byte[]类型
		/// </summary>
		public byte[] FileBuffer
		{
			get
			{
				return m_FileBuffer;
			}
		}

		/// <summary>
		/// Get上传文件的保存目录
		/// </summary>
		public string FileDirectory
		{
			get
			{
				return m_FileDirectory;
			}
		}

		/// <summary>
		/// Get上传文件的名称
		/// </summary>
		public string FileName
		{
			get
			{
				return m_FileName;
			}
		}

		/// <summary>
		/// Get上传文件的大小
		/// </summary>
		public long FileSize
		{
			get
			{
				return m_FileSize;
			}
		}

		/// <summary>
		/// Get上传文件的类型
		/// </summary>
		public string FileType
		{
			get
			{
				return m_FileType;
			}
		}

		#endregion
	}
}
