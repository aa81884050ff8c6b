/*
 * Resolves a virtual directory to a physical folder, creating the folder if it is absent, and
 * joins a file name to it so the file can be opened, overwritten or have its attributes changed.
 * The constructor must set DownFileDirectory before FileName, because the FileName setter prefixes
 * the directory that has already been resolved. Path mapping needs a current HttpContext.
 */
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace BridaBex
{
	/// <summary>
	/// DownFile 下载文件类
	/// </summary>
	public class DownFile
	{
		private string m_DownFileDirectory;		//下载文件的目录
		private string m_FileName;				//下载文件的物理路径

		#region 构造函数

		/// <summary>
		/// 缺省的构造器，初始化下载文件的物理路径
		/// </summary>
		/// <param name="downFileDirectory">下载文件的目录</param>
		/// <param name="fileName">下载文件的文件名</param>
		public DownFile(string downFileDirectory, string fileName)
		{
			DownFileDirectory = downFileDirectory;
			FileName = fileName;
		}

		#endregion

		#region 公用方法函数
		
		/// <summary>
		/// 设置下载文件的文件属性
		/// </summary>
		/// <param name="fileAttributes">文件属性</param>
		public void FileSetAttributes(FileAttributes fileAttributes)
		{
			File.SetAttributes(FileName, fileAttributes);
		}

		/// <summary>
		/// 获取下载文件的路径，如果该路径不存在则创建该路径
		/// </summary>
		/// <param name="downFileDirectory">文件的下载目录</param>
		/// <returns>文件的物理路径</returns>
		private string GetDownFileDirectory(string downFileDirectory)
		{
			//将虚拟路径转换成物理路径
			string returnString = HttpContext.Current.Server.MapPath(downFileDirectory);

			//如果物理路径不存在创建该路径文件下载目录
			if (!Directory.Exists(returnString))
			{
				Directory.CreateDirectory(returnString);
			}
			return returnString;
		}

		/// <summary>
		/// 读取下载文件
		/// </summary>
		/// <returns>下载文件的FileStream</returns>
		public FileStream ReadFile()	{
			// The caller owns the returned stream and must close it, as WriteFileToServerHDD does
			// after reading its length.
			return File.OpenRead (m_FileName);
		}

		/// <summary>
		/// 将从二进制数据流中读取出来的文件内容保存到服务器的硬盘上
		/// </summary>
		/// <param name="fileContent">文件内容</param>
		public void WriteFile(byte[] fileContent)
		{
			// FileMode.Create truncates an existing file or creates a new one, so the bytes fully
			// replace any earlier content.
			FileStream fs = new FileStream (m_FileName, FileMode.Create, FileAccess.ReadWrite);
			BinaryWriter bw = new System.IO.BinaryWriter(fs);
			bw.Write(fileContent);
			bw.Flush();
			bw.Close();
			fs.Close();
		}
		#endregion

		#region Get/Set函数

		/// <summary>
		/// Get/Set下载文件的目录
		/// </summary>
		public string DownFileDirectory
		{
			get
			{
				return m_DownFileDirectory;
			}
			set
			{
				// The setter stores the mapped physical path, not the value it is given, so
				// reading the property back returns a different string.
				m_DownFileDirectory = GetDownFileDirectory(value);
			}
		}

		/// <summary>
		/// Get/Set文件的物理路径
		/// </summary>
		public string FileName
		{
			get
			{
				return m_FileName;
			}
			set
			{
				// The directory and the name are concatenated with no separator added, so any
				// separator must already be at the end of the mapped directory.
				m_FileName = m_DownFileDirectory + value;
			}
		}

		#endregion
	}
}
