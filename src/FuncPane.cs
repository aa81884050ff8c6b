/*
 * Builds a collapsible side menu as one string of browser script, CSS and HTML, and registers that
 * string with the page as a client script block. Callers pass FuncPaneNode heads to Add, then call
 * CreatePane, which reads that list and each head's SubNodeArrayList. CreatePane emits one stacked
 * div per head, and inside it an icon entry plus a caption for each sub node. CreateFrist supplies
 * the prefix that the generated markup's event handlers depend on: shared browser variables, the
 * sliding and highlighting functions, the style classes and the opening of the outer board with
 * its two scroll arrows. CreatePane must run after every Add call and while Page is set, because
 * it reads the list once and calls this.Page.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
namespace BridaBex
{
	/// <summary>
	/// The menu's markup reaches the page only through the script block that CreatePane registers.
	/// </summary>
	public class FuncPane : System.Web.UI.Control
	{
		/// <summary>
		/// Heads are kept in the order Add received them and rendered in that order. CreatePane
		/// casts each element to FuncPaneNode, so a null passed to Add makes it throw when it reads
		/// ID.
		/// </summary>
		ArrayList nodesArrayList;
		public FuncPane()
		{
			nodesArrayList = new ArrayList();
		}
		/// <summary>
		/// There is no duplicate check, so adding the same node twice renders it twice.
		/// </summary>
		public void Add(FuncPaneNode argNode)
		{
			nodesArrayList.Add(argNode);
		}
		/// <summary>
		/// Every argument is spliced verbatim into script or CSS, so number arguments must be valid
		/// script number text and colours must be hex without a leading '#'. The result starts
		/// inside an already open script tag and closes that tag itself. It then leaves the
		/// mainboard div open for the caller to fill and close.
		/// </summary>
		private string CreateFrist(string LabN,string LabHeight,string MenuHeight,string MenuBodyHeight,string MoveSpeed,string GenColor,string GenSunColor,string GenDarkColor,string NowColor,string NowSunColor,string NowDarkColor,string MenuColor,string MenuSunColor,string MenuDarkColor)
		{
		
			// The leading space separates the generated code from the opening script tag that
			// CreatePane has already written.
			string CodeStr=" ";

			// totalheight is assigned without var, so it becomes a browser global.
			CodeStr=CodeStr+" totalheight = parseInt("+MenuHeight+");";
			
			CodeStr=CodeStr+" var headHeight = "+LabHeight+";";
			
			CodeStr=CodeStr+"var bodyHeight = "+MenuBodyHeight+";";

			// objcount caps moveme's push-down branch, so the last head never pushes later heads
			// down.
			CodeStr=CodeStr+"var objcount = "+LabN+";";

			// step is the number of pixels moveup and movedown move per timer tick. moving is the
			// lock that makes showme ignore clicks while a head animation runs.
			CodeStr=CodeStr+"var step = "+MoveSpeed+";var moving = false;";


           CodeStr += "var OB_Top=0;";

			CodeStr+="var OB_Left=0;";

			CodeStr+="var OB_Margin=10;";
           
			CodeStr+="var OB_Width=120;";
			
			CodeStr+="var OB_Height=400;";

			CodeStr+="var OB_SlideSpeed=1.5;  ";

			CodeStr+="var OB_BackgroundColor='BACKGROUND';";
          
			CodeStr+="var  OB_BorderWidth=3;  ";
			
			CodeStr+="var OB_BorderStyle=\"ridge\";\t ";
			
			CodeStr+="var OB_BorderColor=\"#00A6E7\"  ;";
			
			CodeStr+="var OB_ItemsSpacing=25;\t\t";

			CodeStr+="var OB_IconsWidth=32;\t";
			
			CodeStr+="var OB_IconsHeight=32;\t\t";

			CodeStr+="var OB_ButtonFontFamily='arial';";
			
			CodeStr+="var OB_ButtonFontSize=9;\t";
			
			CodeStr+="var OB_ButtonFontColor='black';\t";
			
			CodeStr+="var OB_ButtonHeight=25;\t\t";

			CodeStr+="var OB_LabelFontFamily='arial';\t";
			
			CodeStr+="var OB_LabelFontSize=9;\t\t";
			
			CodeStr+="var OB_LabelFontColor='white';";
			
			CodeStr+="var OB_LabelMargin=3;\t\t\t";

			CodeStr+="var OB_UpArrow='../../Images/QyAndRy/arrowup.gif';\t";
			
			CodeStr+="var OB_DownArrow='../../Images/QyAndRy/arrowdown.gif';";
			
			CodeStr+="var OB_ArrowWidth=15;\t\t";
			
			CodeStr+="var OB_ArrowHeight=15;\t\t\t";

			// The starting value 1 selects the menu body that SetArrows and SlideItemsAction act
			// on before any head is clicked. It matches the head that CreatePane styles as
			// current.
			CodeStr+="var currentFolder=1\t;\t\t";

			// These are plain top-level functions, so "this" inside them is the global object.
			// this.currentFolder, this.sliding and similar names therefore read and write the same
			// globals as the var declarations above.
			CodeStr+="function Start() ";
			CodeStr+="{    ";
			CodeStr+="if(!this.started)";
			CodeStr+="\t{\t\t";
			CodeStr+="\t\tthis.SetArrows();";
			CodeStr+="\t}";
			CodeStr+="}  ";


			
			
			CodeStr+="function SetArrows()  ";
			CodeStr+="{  ";

			// With currentFolder 1 and 15-pixel arrows, the up arrow lands at top 27 and left 95.
			// The down arrow lands at 22+470-15-30 = 447 when MenuBodyHeight is 470.
			CodeStr+="\tdocument.all[\"OB_SlideUp\"].style.pixelTop=parseInt(this.currentFolder)*22+5; ";
			CodeStr+="\tdocument.all[\"OB_SlideUp\"].style.pixelLeft=120-document.all[\"OB_SlideUp\"].width-10;   ";
			CodeStr+="\tdocument.all[\"OB_SlideDown\"].style.pixelTop=parseInt(this.currentFolder)*22+"+MenuBodyHeight+"-document.all[\"OB_SlideDown\"].height-30;  ";
			CodeStr+="\tdocument.all[\"OB_SlideDown\"].style.pixelLeft=120-document.all[\"OB_SlideDown\"].width-10;  ";
			CodeStr+="\tvar folder=document.all[\"menu\"+this.currentFolder+\"body\"].style;  ";
			CodeStr+="\tvar startTop=parseInt(this.currentFolder)*22;  ";
			// The up arrow shows only when the body's top has moved above its start, that is after
			// a down scroll.
			CodeStr+="\tif(parseInt(folder.top)+22*parseInt(this.currentFolder)<parseInt(startTop))  ";
			CodeStr+="\t\tdocument.all[\"OB_SlideUp\"].style.visibility=\"visible\"; ";
			CodeStr+="\telse\t";
			CodeStr+="\t\tdocument.all[\"OB_SlideUp\"].style.visibility=\"hidden\";  ";
			// The down arrow shows while more than 150 pixels of the body remain below its start.
			// For example, a 176-pixel body with top equal to startTop gives 176 > 150, so the
			// arrow is visible.
			CodeStr+="\tif(folder.pixelHeight-(parseInt(startTop)-parseInt(folder.top))>150 ) ";
			CodeStr+="\t\tdocument.all[\"OB_SlideDown\"].style.visibility=\"visible\";  ";
			CodeStr+="\telse\t";
			CodeStr+="\t\tdocument.all[\"OB_SlideDown\"].style.visibility=\"hidden\";  ";
			CodeStr+=" }";




			// ArrowClicked gives the pressed look on mouse down. This handler and the other arrow
			// and item handlers below do nothing while sliding is set.
			CodeStr+="\tfunction ArrowClicked(arrow)\t";
			
			CodeStr+="{";

			CodeStr+="\tif(this.sliding)";
			
			CodeStr+="\t\treturn;\t\t";

			CodeStr+="\tarrow.style.border='1 inset #ffffff';  ";
			
			CodeStr+="}";




			// On mouse up, the border is reset and the body scrolls one step, up or down depending
			// on which arrow fired.
			CodeStr+=" function ArrowSelected(arrow) ";
			
			CodeStr+=" { ";
			
			CodeStr+=" \tif(this.sliding) ";
			
			CodeStr+=" \treturn;\t";


			CodeStr+=" \tarrow.style.border='0 none black'; ";
			
			CodeStr+=" \tthis.SlideItems(arrow.id=='OB_SlideUp'); ";
			
			CodeStr+=" }  ";
			
			
			
			CodeStr+=" function OverArrow(arrow)  ";
			
			CodeStr+="{ ";
			
			CodeStr+="\tif(this.sliding)  ";
			
			CodeStr+="   return;\t\t ";


			CodeStr+=" arrow.style.border='1 outset #ffffff';";
			
			CodeStr+="} ";
			
			
			
			CodeStr+=" function OutArrow(arrow) ";
			
			CodeStr+=" { ";
			
			CodeStr+=" \tif(this.sliding) ";
			
			CodeStr+=" \t\treturn;\t\t";


			CodeStr+=" \tarrow.style.border='0 none black'; ";
			
			CodeStr+=" }   ";
			
			
			
			CodeStr+=" function HideArrows() ";
			
			CodeStr+=" {  ";
			
			CodeStr+=" \tdocument.all[\"OB_SlideUp\"].style.visibility=\"hidden\";  ";
			
			CodeStr+=" \tdocument.all[\"OB_SlideDown\"].style.visibility=\"hidden\";  ";
			
			CodeStr+=" }   ";
			

			// The up arrow passes +45, which moves the body down 45 pixels, and the down arrow
			// passes -45. Because SlideItemsAction runs only once, each click gives one 45-pixel
			// step.
			CodeStr+=" function SlideItems(up)  ";
			
			CodeStr+=" {   ";
			
			CodeStr+="  this.sliding=true;   ";
			
			CodeStr+="  this.slideCount=Math.floor(6.9);  ";
			
			CodeStr+=" up ? this.SlideItemsAction(45) : this.SlideItemsAction(-45);  ";
			
			CodeStr+=" }  ";
			
			
			
			
			// The body is moved by value, and the clip's top and bottom are shifted by the
			// opposite amount so that the visible band stays put on screen. For example, a clip
			// with top 0 and bottom 344, moved by -45, becomes top 45 and bottom 389. Afterwards
			// sliding is cleared and the arrows are re-evaluated.
			CodeStr+=" function SlideItemsAction(value)   ";
			
			CodeStr+=" {   ";
			
			CodeStr+="  document.all[\"menu\"+this.currentFolder+\"body\"].style.pixelTop+=value;  ";
			
			// The doubled backslashes are C# escapes and become single backslashes in the script
			// regex. The four capture groups are the clip's top, right, bottom and left.
			CodeStr+="  filter = /rect\\((\\d*)px (\\d*)px (\\d*)px (\\d*)px\\)/;  ";
			
			CodeStr+=" var clipString=document.all[\"menu\"+this.currentFolder+\"body\"].style.clip;  ";
			
			CodeStr+=" var clip=clipString.match(filter);  ";
			
			CodeStr+=" this.ClipFolder(this.currentFolder,(parseInt(clip[1])-value),parseInt(clip[2]),(parseInt(clip[3])-value),parseInt(clip[4]));  ";
			
			CodeStr+="  this.slideCount--;  ";
			
			CodeStr+=" \tthis.sliding=false;   ";
			
			CodeStr+=" \tthis.SetArrows();   ";
			
			CodeStr+=" }    ";
			
			// The rect is written with space-separated values, and the assignment also sets a
			// global named clip.
			CodeStr+="  function ClipFolder(folder,top,right,bottom,left)  ";
			
			CodeStr+=" {  ";
			
			CodeStr+=" document.all[\"menu\"+folder+\"body\"].style.clip=clip='rect('+top+' '+right+' '+bottom+' '+left+')';";
			
			CodeStr+=" }  ";
			
			// headtd3 is the hover style. Mouseout restores headtd2 for the current head and
			// headtd1 for the others, using the index the markup passes in.
			CodeStr+=" function Mousein(obj) ";
			
			CodeStr+="  { obj.className='headtd3'; ";
			
			CodeStr+=" } ";
			
			CodeStr+=" function Mouseout(item,obj) ";
			
			CodeStr+="  {   ";
			
			CodeStr+="    if(item==this.currentFolder) ";
			
			CodeStr+=" \t   obj.className='headtd2';";
			
			CodeStr+=" \t else";
			
			CodeStr+=" obj.className='headtd1';} ";
			
			CodeStr+=" function OutItems(item) ";
			
			CodeStr+="  {   ";
			
			CodeStr+=" if(this.sliding)  ";
			
			CodeStr+=" return;\t";
			
			CodeStr+=" \titem.style.border='0 none black'; ";
			
			CodeStr+=" } ";
			
			CodeStr+=" function OverItems(item) ";
			
			CodeStr+=" \t{  ";

			
			CodeStr+=" \tif(this.sliding)";
			
			CodeStr+=" \t\treturn;\t\t";

			
			CodeStr+=" \titem.style.border='1 outset #ffffff';";
			
			CodeStr+=" }";
			
			
			
			
			// item.link and item.targetFrame are the attributes written on each sub node's div. A
			// link containing "javascript" anywhere is evaluated as code. Any other link becomes a
			// statement such as parent.mainFrame.location='a.aspx', which is then evaluated.
			CodeStr+=" function ItemSelected(item) ";
			
			CodeStr+="{ ";

			CodeStr+="if(this.sliding) ";
			
			CodeStr+="\treturn;\t\t";

			
			CodeStr+="item.style.border='1 outset #ffffff';";
			
			CodeStr+=" if(item.link.indexOf('javascript')!=-1)";
			
			CodeStr+="\t\teval(item.link);  ";
			
			CodeStr+="else ";
			
			CodeStr+="\t\teval(item.targetFrame+\".location='\"+item.link+\"'\"); ";
			
			CodeStr+=" }  ";
			CodeStr+="\tfunction ItemClicked(item)";
			CodeStr+="\t{\t\t\t";
			CodeStr+="\t\tif(this.sliding)";
			CodeStr+="\t\t\treturn;\t\t";
			CodeStr+="\t\titem.style.border='2 inset #ffffff';";
			CodeStr+="\t}   ";
			// obj1 is the clicked head's item div, obj2 its head cell and k its index. The call
			// returns early while a head animation holds the moving lock or when k is already
			// current.
			CodeStr+="  function showme(obj1, obj2,k)";
			CodeStr+=" { ";
			CodeStr+="  if (moving)";
			CodeStr+="  return;";

			CodeStr+="if(k==this.currentFolder)   ";
			
			CodeStr+=" return;  ";

			CodeStr+="this.currentFolder=k;\t";
			
			CodeStr+="\tmoving = true;";
			// indexOf(...)==0 is a prefix test, so every head cell goes back to headtd1, while
			// bodytd cells keep their class.
			CodeStr+="  for(i=0;i<document.all.tags('td').length;i++)";

				CodeStr+="  if (document.all.tags('td')[i].className.indexOf('headtd') == 0)";
			
			CodeStr+="  document.all.tags('td')[i].className = 'headtd1';";
			
			CodeStr+="  obj2.className = 'headtd2';";
			
			CodeStr+=" this.slideCount="+MenuBodyHeight+";";
			
			CodeStr+=" this.slideStep=1;  ";
			
			CodeStr+=" this.countStep=0;  ";
			
			// SetArrows recomputes both arrows for the newly current folder right after they are
			// hidden.
			CodeStr+="  this.HideArrows();  ";
			
			CodeStr+=" \t\tthis.SetArrows();   ";
			
			CodeStr+="  moveme(obj1);";
			
			// SlideFolders ignores its second argument. It only records the folder, refreshes the
			// arrows and clears sliding.
			CodeStr+="  this.SlideFolders(k,document.all[\"item\"+k+\"head\"].position==\"DOWN\"); ";
			
			CodeStr+="  } ";
			
			CodeStr+=" function SlideFolders(folder,down)  ";
			
			CodeStr+=" {  ";
			
			CodeStr+=" \t\tthis.currentFolder=folder;\t ";
			
			CodeStr+=" \t\tthis.SetArrows();   ";
			
			CodeStr+=" \t\tthis.sliding=false;\t\t ";
			
			CodeStr+=" } ";
			
			// The number comes from the id after its first four characters: "item3body" gives
			// parseInt("3body") = 3. With headHeight 22 and bodyHeight 470, that gives objtop = 44
			// and objbuttom = 492.
			CodeStr+="  function moveme(obj)";
			
			CodeStr+="  {";
			
			CodeStr+=" \tidnumber = parseInt(obj.id.substr(4));";
			
			CodeStr+=" \tobjtop = headHeight * (idnumber - 1);";
			
			CodeStr+=" \tobjbuttom = bodyHeight + headHeight * (idnumber - 2);";
			
			CodeStr+=" \tcurrenttop = parseInt(obj.style.top);";
			
			// A head sitting at or below its bottom position pulls the heads from item1body up to
			// the clicked one up to their stacked tops. A head at or above its top pushes the
			// heads from the last one down to the one after it to their bottom positions.
			CodeStr+=" \tif (currenttop >= objbuttom)";
			
			CodeStr+=" \t{ ";
			
			CodeStr+=" \t\tcountid = 1;";
			
			CodeStr+=" \t\tfor(i=0;i<document.all.tags('div').length;i++)";
			
			CodeStr+=" \t\tif (document.all.tags('div')[i].id == 'item'+countid+'body')";
			
			CodeStr+=" \t\t{";
			
			CodeStr+=" \t\t\tobj = document.all.tags('div')[i];";
			
			CodeStr+=" \t\t\tobjtop = headHeight * (countid - 1); ";
			
			CodeStr+=" \t\t\t\tif (countid == idnumber)\t";
			
			CodeStr+=" \t\t\t\t{\t\t";
			
			// The clicked div gets ismove false and the others get true. Whichever animation
			// finishes writes its flag into moving.
			CodeStr+=" \t\t\t\tmoveup(obj,objtop,false);";
			
			CodeStr+=" \t\t\t\t\tbreak;\t";
			
			CodeStr+=" \t\t\t\t}\t";
			
			CodeStr+=" \t\t\telse\t";
			
			CodeStr+=" {  ";
			
			CodeStr+=" \t\t\t\t\tmoveup(obj,objtop,true);  ";
			
			CodeStr+=" } ";
			
			CodeStr+=" \t\t\t\tcountid++;\t\t";
			
			CodeStr+=" \t\t\t}\t\t";
			
			CodeStr+=" \t}\t\t";
			
			// idnumber is incremented, so the clicked head stays in place and only the heads after
			// it move down.
			CodeStr+=" \telse if ((currenttop <= objtop) && (idnumber < objcount))  ";
			
			CodeStr+=" \t{\t\t\t\t";
			
			CodeStr+=" \t\tidnumber++;\t\t\t\t\t";
			
			CodeStr+=" \t\tcountid = objcount;\t\t\t";
			
			CodeStr+=" \t\tfor(i=document.all.tags('div').length-1;i>=0;i--)\t\t";
			
			CodeStr+=" \t\t\tif (document.all.tags('div')[i].id == 'item'+countid+'body')\t\t";
			
			CodeStr+=" \t\t{\t\t\t";
			
			CodeStr+=" \t\t\t\tobj = document.all.tags('div')[i];\t\t";
			
			CodeStr+=" \t\t\t\tobjbuttom = bodyHeight + headHeight * (countid - 2);\t\t";
			
			CodeStr+=" \t\t\t\tif (countid == idnumber)\t\t\t";
			CodeStr+="\t\t\t{\t\t";
			
			CodeStr+=" \t\t\t\t\tmovedown(obj,objbuttom,false);\t\t\t";
			
			CodeStr+=" \t\t\t\t\tbreak;\t\t\t\t\t\t\t\t";
			
			CodeStr+=" \t\t\t\t}\t\t\t\t";
			
			CodeStr+=" \t\t\t\telse\t\t\t\t";
			
			CodeStr+=" \t\t\t\t\tmovedown(obj,objbuttom,true);\t\t";
			
			CodeStr+=" \t\t\t\tcountid--;\t\t";
			
			CodeStr+=" \t\t\t}\t\t\t\t\t";
			
			CodeStr+=" \t}\t\t\t\t";
			
			CodeStr+=" }\t\t\t\t\t";
			
			// Each tick moves the div by step and reschedules itself after 1 ms until its top is
			// no longer above objtop, so the last tick can overshoot. For example, going from 492
			// toward 44 with step 15 ends at 42. The timer string passes obj.id as a bare name,
			// which the browser resolves to the element with that id.
			CodeStr+="  function moveup(obj,objtop,ismove)\t";
			
			CodeStr+=" {\t";
			
			CodeStr+=" \tcurrenttop = parseInt(obj.style.top);\t\t";
			CodeStr+="\tcurrentpixelTop=parseInt(obj.style.pixelTop) ;";
			
			CodeStr+=" \tif (currenttop > objtop)\t\t";
			
			CodeStr+=" \t{\t\t\t\t";
			CodeStr+="\tobj.style.top = currenttop - step;\t\t";
			CodeStr+="\tobj.style.pixelTop=currentpixelTop -step ;";
			
			CodeStr+=" \t\tsetTimeout('moveup('+obj.id+','+objtop+','+ismove+')',1);";
			
			CodeStr+=" \t\treturn;\t\t\t";
			
			CodeStr+=" \t}\t\t";
			
			CodeStr+=" \tmoving = ismove;  ";
			
			CodeStr+=" }\t\t\t";
			
			// movedown mirrors moveup, stepping down until the top reaches objbuttom.
			CodeStr+=" function movedown(obj,objbuttom,ismove)";
			
			CodeStr+=" {\t\t\t";
			
			CodeStr+=" \tcurrenttop = parseInt(obj.style.top);";
			CodeStr+="\tcurrentpixelTop=parseInt(obj.style.pixelTop) ;";
			CodeStr+=" if (currenttop < objbuttom)";
			
			CodeStr+=" \t{\t\t\t\t\t\t\t\t\t\t\t\t";
			
			CodeStr+=" \t\tobj.style.top = currenttop + step;\t\t\t";
			CodeStr+="\t  obj.style.pixelTop=currentpixelTop +step ;";
			
			CodeStr+=" \t\tsetTimeout('movedown('+obj.id+','+objbuttom+','+ismove+')',1)\t;\t";
			
			CodeStr+=" \t\treturn;\t\t\t";
			
			CodeStr+=" \t}\t\t\t\t\t";
			
			CodeStr+=" \tmoving = ismove;   ";
			
			CodeStr+=" }\t\t\t";
			
			CodeStr+="   \t</script>";
			CodeStr+="<style type='text/css'>";
			// headtd1 is the idle head style, headtd2 the current head and headtd3 the hover
			// state. CreatePane and the head functions switch between these three names.
			CodeStr+=".headtd3 {   background-image: url(../../Images/QyAndRy/head3.gif); cursor: hand;   font-size: 9pt }";
			CodeStr+=".headtd2 {   background-image: url(../../Images/QyAndRy/head2.gif); cursor: hand;   font-size: 9pt }";
			CodeStr+=".headtd1 {    background-image: url(../../Images/QyAndRy/head1.gif);cursor: hand;  font-size: 9pt }";
			CodeStr+=".bodytd  {  background: #"+MenuColor+"; border: 0px outset; border-color: #"+MenuSunColor+" #"+MenuDarkColor+" #"+MenuDarkColor+" #"+MenuSunColor+"; font-size: 9pt}</style>";
			
			
			// The height comes from the MenuHeight argument, which CreatePane fills with the
			// combined board height. CreatePane closes this div after the last head.
			CodeStr+="<div id='mainboard' style='position:absolute; left:2px; top:2px; width:120px; height:"+MenuHeight+"px; z-index:1; overflow: hidden;clip:rect(0,120,1800,0); background: #"+MenuColor+";'> ";

			// Both arrows start hidden at the origin, and SetArrows positions them and shows them.
			CodeStr+=" <img  id='OB_SlideUp' height='15' width='15' src='../../Images/QyAndRy/arrowup.gif' style='position:absolute;top:0;left:0;cursor:hand;visibility:hidden;z-index:500' onMouseUp='ArrowSelected(this)' onMouseDown='ArrowClicked(this)' onMouseOver='OverArrow(this)' onMouseOut='OutArrow(this)'>";
			CodeStr+=" <img   id='OB_SlideDown' height='15' width='15' src='../../Images/QyAndRy/arrowdown.gif' style='position:absolute;top:0;left:0;cursor:hand;visibility:hidden;z-index:500' onMouseUp='ArrowSelected(this)' onMouseDown='ArrowClicked(this)' onMouseOver='OverArrow(this)' onMouseOut='OutArrow(this)'>";

			return CodeStr;
		}
		/// <summary>
		/// The sizes and colours are fixed here. They are kept as strings because CreateFrist
		/// splices them into script and CSS.
		/// </summary>
		public void CreatePane()
		{
			string LabHeight="22";
			
			string TotalHeight="";
			
			string MenuHeight="470";
			
			string MoveSpeed="15";
			
			string GenColor="B5D7E7";
			
			string GenSunColor="B5D7E7";
			
			string GenDarkColor="B5D7E7";
			
			string NowColor="20C1FF";
			
			string NowSunColor="B5D7E7";
			
			string NowDarkColor="B5D7E7";
			
			string MenuColor="eff7fe";
			
			string MenuSunColor="B5D7E7";
			
			string MenuDarkColor="B5D7E7";

			// nowtop is the running top offset given to each head's item div.
			int nowtop=0; 
			
			string clientscript=" <script language='JavaScript'>";
			
			int nodecount=nodesArrayList.Count;
			
			int i=0;
			
			string NodeID="";
			
			string NodeText="";
			
			int subnodecount=0;
			
			string subnodeID="";
			
			string subnodeText="";
			
			string subnodeURL="";
			
			string subnodeImage="";

			if(nodecount>0)
			{
				
				// The board is one open body plus one label strip per other head. For example, 4
				// nodes give 470 + 22*3 = 536.
				int nowheight=short.Parse(MenuHeight)+short.Parse(LabHeight)*(nodecount-1);
				
				TotalHeight=nowheight.ToString();

				// The argument order matters here. The combined height TotalHeight fills the MenuHeight
				// slot, which sizes the outer board. The plain "470" fills MenuBodyHeight, which
				// becomes bodyHeight and the arrow and slide extents.
				clientscript+=CreateFrist(nodecount.ToString(),LabHeight,TotalHeight,MenuHeight,MoveSpeed,GenColor,GenSunColor,GenDarkColor,NowColor,NowSunColor,NowDarkColor,MenuColor,MenuSunColor,MenuDarkColor);
				
				for(i=0;i<nodecount;i++)
				{
					NodeID=((FuncPaneNode)nodesArrayList[i]).ID;
					
					NodeText=((FuncPaneNode)nodesArrayList[i]).Text;
					
					// The id uses the zero-based index. The z-index i+1 stacks later heads above
					// earlier ones.
					clientscript+="<div id='item"+i+"body' style='position:absolute; left:0; top:"+nowtop+"; width:120px; height:"+MenuHeight+"px; z-index:"+(i+1)+"; overflow: hidden;'>";
					
					clientscript+="<table width='100%' border='0' height='100%' cellpadding='2' cellspacing='0'>";
					
					clientscript+="<tr>";
					
					// position='UP' is the attribute showme reads. The head cell is LabHeight-2 =
					// 20 pixels tall.
					clientscript+="<td id='item"+i+"head' position='UP' height='"+(short.Parse(LabHeight)-2)+"' class=";
					
					// Only index 1 starts with the current style, matching currentFolder = 1 in
					// the script.
					if(i==1)
					{
						clientscript+=" 'headtd2'";
					}
					else
					{
						clientscript+="'headtd1'";
					}
					// onclick passes the body div by its bare id, the cell itself and the index,
					// which showme uses as the folder number.
					clientscript+=" onclick='showme(item"+i.ToString()+"body,this,"+i.ToString()+")'  onMouseOut='Mouseout("+i.ToString()+",this)' onMouseOver='Mousein(this)'align='center'>";
					
					clientscript+=NodeText;
					
					clientscript+="</td>";
					
					clientscript+="</tr>";
					
					clientscript+="<tr>";
					
					clientscript+="<td  class='bodytd' align='center' valign='top'   >";
					
					// topmar places the menu body 22 pixels below the top of its item div in both
					// branches.
					int topmar=0;
					
					if(i==1)
					{
						topmar=22;
					}
					else
					{
						topmar=22;
					}
					subnodecount=((FuncPaneNode)nodesArrayList[i]).SubNodeArrayList.Count;
					
					if(subnodecount>0)
					{
						int subheight=0;
						
						// Each sub node gets 44 pixels. For example, 5 sub nodes give 220, and the
						// clip rect(0 120 344 0) below shows at most 344 pixels of that.
						subheight=subnodecount*44;
						
						// menu{i}body is the id that SetArrows, SlideItemsAction and ClipFolder
						// look up from currentFolder.
						clientscript+="<DIV id='menu"+i+"body' style='position:absolute;left:0;top:"+topmar.ToString()+";width:120;height:"+subheight.ToString()+";z-index:"+i.ToString()+";clip:rect(0 120 344 0);'>";
						
						for(int j=0;j<subnodecount;j++)
						{
							// Sub nodes are cast with "as", so an element that is not a
							// FuncPaneNode yields null and the ID read throws.
							subnodeID=(((FuncPaneNode)nodesArrayList[i]).SubNodeArrayList[j] as FuncPaneNode).ID;
							
							subnodeText=(((FuncPaneNode)nodesArrayList[i]).SubNodeArrayList[j] as FuncPaneNode).Text;
							
							subnodeURL=(((FuncPaneNode)nodesArrayList[i]).SubNodeArrayList[j] as FuncPaneNode).NavigateUrl;
							
							subnodeImage=(((FuncPaneNode)nodesArrayList[i]).SubNodeArrayList[j] as FuncPaneNode).ImageUrl;
							
							// The link and targetFrame attributes are what ItemSelected reads.
							// Every sub node targets parent.mainFrame.
							clientscript+=" <div id='fun"+j+" '  targetFrame='parent.mainFrame' link='"+subnodeURL+"' onMouseDown='ItemClicked(this)' onMouseUp='ItemSelected(this)'  onMouseOver='OverItems(this)' onMouseOut='OutItems(this)' style='cursor:hand; height:32;width=32;clip:rect(0,32,32,0)'>";
							
							clientscript+="\t<img src='"+subnodeImage+"'> ";
							
							clientscript+="\t</div> ";
							
							clientscript+="\t<div align='center' >";
							
							clientscript+=" "+subnodeText+" ";
							
							clientscript+="\t</div>";
						}
					}

				clientscript+="</div>";

				// This closes the cell, row and table, and then the item div opened at the top of
				// the loop.
				clientscript+="</td></tr></table>";

				clientscript+="</div>";
				
				// Index 1 reserves a full body height below it and the other heads reserve a label
				// strip. For example, the tops come out as 0, 22, 492 and 514 for four heads.
				if(i==1)
				{
					nowtop+=short.Parse(MenuHeight);
				}
				else
				{
					nowtop+=short.Parse(LabHeight);
				}
				}

			}
			// This closes the mainboard div opened at the end of CreateFrist.
			clientscript+="</div>";
			// The block holds markup as well as script, so the menu is drawn where the page emits
			// client script blocks, not where the control sits.
			this.Page.RegisterClientScriptBlock("clientScript",clientscript);
		
		}
	}
	
}
