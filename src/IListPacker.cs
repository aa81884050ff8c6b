using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace BridaBex
{
	/// <summary>
	/// 页面列表选择控件接口
	/// </summary>
	public interface IListPacker
	{
		/// <summary>
		/// 获取或设置值
		/// </summary>
		string ValueString
		{
			// The selection is exchanged as one string, so each implementation defines its format.
			get;
			set;
		}
	}
}
