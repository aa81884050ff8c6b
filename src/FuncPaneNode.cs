/*
 * Tree node for a navigation pane: text, link, image and target strings that start empty, plus a
 * list of child nodes that Add appends to.
 */
using System.Collections;

namespace BridaBex
{
	public class FuncPaneNode
	{
		public string ID;
		public string ImageUrl;
		public string NavigateUrl;
		public ArrayList SubNodeArrayList;
		public string Target;
		public string Text;
	
		public FuncPaneNode()
		{
			ID = string.Empty;
			Text = string.Empty;
			NavigateUrl = string.Empty;
			ImageUrl = string.Empty;
			Target = string.Empty;
			SubNodeArrayList = new ArrayList ();
		}

		public void Add (FuncPaneNode argNode)
		{
			SubNodeArrayList.Add (argNode);
		}

	}

}
