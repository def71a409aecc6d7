/*
 * Builds the editor's Quick Formatting panel: a list of CSS class names read from a style sheet,
 * each drawn in its own style, that calls a client-side function to apply the chosen class.
 * getClearedText strips the sheet down to selectors and comment markers, getClasses splits that
 * into the parallel _Classes and _Comments lists, and D_Render writes the list. getBeforeHTML or
 * D_OnLoad emit the stylesheet link and helper script, and scriptsBefore defines the JavaScript
 * that moves the highlight between entries. Every path depends on mainComponent being set first.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Reflection;

namespace DrameTec.Editor
{
	/// <summary>
  ///  Summary description for the 'ClassListBox' class.
  /// </summary>
	internal class ClassListBox  
	{
    public Page Page = null;
    /// <summary>
    /// Must be set before any member is used, since ids, CSS paths and script registration all go
    /// through it.
    /// </summary>
    public Editor mainComponent = null;
    /// <summary>
    /// Supplies the header and "none" captions in D_Render, so it must be set before rendering.
    /// </summary>
    public Localization local = null;
	
		#region Design
    private bool Design
    {
			get
      {
        // True when there is no page context or the hosting site reports design mode;
        // getClearedText then maps the sheet path through ControlDesignerHelper instead of the
        // current request's server.
        return (mainComponent.PageContext == null || (this.mainComponent.Site != null && this.mainComponent.Site.DesignMode));
			}
		}
		#endregion


		#region Properties
    private string _CSSfile = "";
    private string _setClass = "";
    private string _focusEditor = "";
    private string _Style = "style.css";
    /// <summary>
    /// _Classes and _Comments are parallel lists: entry i of _Comments is the caption for the class
    /// at entry i of _Classes, so D_Render indexes both with one counter.
    /// </summary>
    private ArrayList _Classes = new ArrayList();
    private ArrayList _Comments = new ArrayList();

		#region mStyle
    /// <summary>
    /// Copied into a style attribute on the ST_styles container, but only when it is not empty.
    /// </summary>
    private string _mStyle = "";
    [Bindable(false),Category("Appearance"),Description("Custom style")]
		public String mStyle
    {
      get{ return _mStyle; }
      set{ _mStyle = value; }
		}
    #endregion

		#region setClass
		/// <summary>
		/// The highlight moves only when this client function returns a truthy value for the class
		/// name; an empty value makes D_Render write entries with no mouse handlers.
		/// </summary>
		[Bindable(true), Category("Behavior"), Description("The name of JS-function for setting className(Quick Formatting). Imported from HTMLEditor Object.")]
		public String setClass
		{
			get{ return _setClass; }
			set{ _setClass = value; }
		}
    #endregion

		#region focusEditor
		[Bindable(true), Category("Behavior"), Description("The name of JS-function for focusEditor. Imported from HTMLEditor Object.")]
		public String focusEditor
		{
			get{ return _focusEditor; }
			set{ _focusEditor = value; }
		}
    #endregion

		#region changeClass
		[Bindable(true), Category("Behavior"), Description("The name of internal JS-function for changing current className in Quick Formatting.")]
		public String changeClass
		{
			// Matches the name of the function that scriptsBefore defines, so other scripts can
			// call it to highlight the entry for a class.
			get{ return "_class_" + getId() + "_set"; }
		}
    #endregion

		#region CSSfile
		[Bindable(true), Category("Appearance"), Description("The Path to CSS file with Qick Formatting classes.")]
		public String CSSfile
		{
			get{ return _CSSfile; }
			set{ _CSSfile = value; }
		}
    #endregion

		#region PathStyle
		[Bindable(true), Category("Appearance"), Description("The Path to CSS file.")]
		public String PathStyle
		{
			get{ return _Style; }
			set{ _Style = value; }
		}
    #endregion


		#endregion

    /// <summary>
    ///   Returns text of file with clear Css styles with comments 
    /// </summary>
	  /// <returns>The string with text of file 'quickformat.css'</returns>
    public string getText()
		{
      string ret;
      StreamReader sr;
      // When getRealCSSPath returns CSSfile unchanged and it is no web address, the sheet is read
      // from the site. Otherwise the copy embedded in this assembly is used.
      string FileName = this.mainComponent.getRealCSSPath(CSSfile, "quickformat.css", "quickformat", "");
      if (FileName == CSSfile && FileName.ToLower().IndexOf("http://") != 0 && FileName.ToLower().IndexOf("https://") != 0)
			{
				// A site file is read as ASCII; unlike getClearedText, this always maps through
				// the current request, even in design mode.
				sr = new StreamReader(System.Web.HttpContext.Current.Server.MapPath(CSSfile), System.Text.Encoding.ASCII);
			}
      else 
			{
				Assembly asm = Assembly.GetExecutingAssembly();
				Stream myStream = asm.GetManifestResourceStream("DrameTec.Editor.Resources.CSS.quickformat.quickformat.css");
				sr = new StreamReader(myStream);
			}

			// The whole sheet is returned unparsed, comments and rule bodies included.
			ret = sr.ReadToEnd();
			sr.Close();

      return ret;
		}
    /// <summary>
    ///   Return text of file with simple CSS codes
    /// </summary>
    /// <returns>The string with text of file 'quickformat.css'</returns>
    private string getClearedText()
    {
      string ret = "";
      string text;
      StreamReader sr;
      string FileName = this.mainComponent.getRealCSSPath(CSSfile, "quickformat.css", "quickformat", "");
			if (FileName == CSSfile && FileName.ToLower().IndexOf("http://") != 0 && FileName.ToLower().IndexOf("https://") != 0)
			{
				if (Design)
				{
					ControlDesignerHelper helper = new ControlDesignerHelper();
					sr = new StreamReader(helper.MapPath(CSSfile), System.Text.Encoding.ASCII);
				}
				else
				{
					sr = new StreamReader(System.Web.HttpContext.Current.Server.MapPath(CSSfile), System.Text.Encoding.ASCII);
				}
			}
			else
			{
				Assembly asm = Assembly.GetExecutingAssembly();
				Stream myStream = asm.GetManifestResourceStream("DrameTec.Editor.Resources.CSS.quickformat.quickformat.css");
				sr = new StreamReader(myStream);
			}

			text = sr.ReadToEnd();
			string skipWithText = "";
			string comment = "";
			bool addComment = false;

			for (int a = 0; a < text.Length - 1; a++)
			{
				if (skipWithText.Length > 0)
				{
					// Compares the marker with the text starting at a; on a match a moves to the
					// marker's last character so the loop's increment steps past it.
					int t = 0;
					for (; t < skipWithText.Length; t++)
					{
						if (text[a + t] != skipWithText[t])
							break;
					}
					if (t == skipWithText.Length)
					{
						a += skipWithText.Length - 1;
						skipWithText = "";
						if (addComment != false)
						{
							addComment = false;
							// Block comment text, trimmed and without line breaks, is wrapped in
							// four slashes on each side so getClasses can pick it out; an empty
							// comment adds nothing.
							if (comment.Length > 0) ret += " ////" + comment.Trim() + "////";
							comment = "";
						}
					}
					else if (addComment == true)
					{
						// Only block comment characters are kept while skipping; text in //
						// comments and rule bodies is dropped.
						if (!text[a].ToString().Equals("\n") && !text[a].ToString().Equals("\r"))
							comment += text[a];
					}
				}
				else
				{
					if (text[a].ToString().Equals("/"))
					{
						if (text[a + 1].ToString().Equals("/"))
						{
							skipWithText = "\n";
							// Stepping a past the second slash keeps the opening pair out of both
							// ret and the comment.
							a++;
							continue;
						}
					}
					if (text[a].ToString().Equals("/"))
					{
						if (text[a + 1].ToString().Equals("*"))
						{
							skipWithText = "*/";
							a++;
							comment = "";
							addComment = true;
							continue;
						}
					}
					if (text[a].ToString().Equals("{"))
					{
						// Everything up to the matching "}" is skipped. Nested braces are not
						// counted, so the first "}" ends the skip. The space left in its place ends
						// the selector, as getClasses needs.
						skipWithText = "}";
						ret += " ";
					}
					else if (!text[a].ToString().Equals("\n") && !text[a].ToString().Equals("\r"))
					{
						// Line breaks are dropped, so selectors and comment markers end up on a
						// single line.
						ret += text[a];
					}
				}
			}


			sr.Close();
			return ret;
		}

		/// <summary>
		///   Set all ClassNames and Comments and return it in return string
		/// </summary>
		/// <returns>Text of whole style sheet</returns>
		private string getClasses()
		{
			string ClearedText = getClearedText();
			bool isClass = false;
			bool isComment = false;
			string currClass = "";
			string currComment = "";
			// Runs in three states: reading a class name after ".", reading a caption between
			// "////" markers, or scanning. For example, " ////Red//// .red " adds "red" to
			// _Classes and "Red" to _Comments.
			for (int a = 0; a < ClearedText.Length; a++)
			{
				if (isClass == true)
				{
					// A name ends at a space, dot, semicolon or tab; other characters such as ":"
					// stay in it, so ".red:hover" yields "red:hover". The same class can be added
					// more than once.
					if (!ClearedText[a].ToString().Equals(" ") &&
						!ClearedText[a].ToString().Equals(".") &&
						!ClearedText[a].ToString().Equals(";") &&
						!ClearedText[a].ToString().Equals("\t"))
					{
						currClass += ClearedText[a];
					}
					else if (currClass.Length > 0)
					{
						// The pending caption goes with this class and is then cleared; without
						// one, the class name itself is the caption. A caption therefore belongs
						// to the next class after it in the sheet.
						_Classes.Add(currClass);
						isClass = false;
						if (currComment.Length > 0)
						{
							_Comments.Add(currComment);
							currComment = "";
						}
						else
							_Comments.Add(currClass);
						currClass = "";
						// The dot that ends a name is consumed here and does not start a new one,
						// so ".a.b" yields only "a".
						continue;
					}
				}
				else if (isComment == true)
				{
					if (ClearedText[a].ToString().Equals("/"))
					{
						if (ClearedText[a + 1].ToString().Equals("/"))
						{
							if (ClearedText[a + 2].ToString().Equals("/"))
							{
								if (ClearedText[a + 3].ToString().Equals("/"))
								{
									isComment = false;
									a += 3;
									continue;
								}
							}
						}
					}
					// Characters are collected until the closing "////".
					currComment += ClearedText[a];
				}
				else
				{
					if (ClearedText[a].ToString().Equals("."))
					{
						isClass = true;
						currClass = "";
						continue;
					}
					if (ClearedText[a].ToString().Equals("/"))
					{
						if (ClearedText[a + 1].ToString().Equals("/"))
						{
							if (ClearedText[a + 2].ToString().Equals("/"))
							{
								if (ClearedText[a + 3].ToString().Equals("/"))
								{
									isComment = true;
									currComment = "";
									a += 3;
									continue;
								}
							}
						}
					}
				}
			}
			// Callers here use only the lists filled as a side effect, not this returned text.
			return ClearedText;
		}

    /// <summary>
    ///  Returns a unique identifier for new the 'ToolBar'.
    /// </summary>
    /// <returns>
    ///  A unique identifier composed of the parent identifier and the 
    ///  name of this ToolBar.
    /// </returns>
    public string getId()
		{
      // The "_qf" suffix keeps this panel's div id and script names apart from the editor's own
      // id.
      return (this.mainComponent.getId() + "_qf");
		}

		/// <summary>
		///   Returns scripts and styles that need to be put before the HTMLEditor
		/// </summary>
		/// <returns>HTML part</returns>
		public String getBeforeHTML()
		{
			// beforeText must exist before _OnLoad(false), which appends the stop-event script and
			// possibly the stylesheet link to it; scriptsBefore then appends the panel functions
			// after them.
			this.beforeText = new StringBuilder();

      this._OnLoad(false);
			this.scriptsBefore(this.beforeText);
			return this.beforeText.ToString();
		}


		/// <summary>
		///   Return nothing ;)
		/// </summary>
		/// <returns>""</returns>
		public String getAfterHTML()
		{
			return "";
		}
    private StringBuilder beforeText;

    /// <summary>
		///   Register Server Script of the HTML-component and
    ///   (if need it) CSS.
    /// </summary>
		/// <param name="e">
		///  EventArgs allows you to specify an empty event.
    /// </param>
		public void D_OnLoad (EventArgs e)
		{
			// On this path the stylesheet link is registered with the page instead of being
			// returned as text.
			this._OnLoad(true);
		}
		
		/// <summary>
		///   Generates scripts and styles that need ToolBar on another part of 
    ///   HTMLEditor page.
    /// </summary>
		/// <param name="sb">
    ///  StringBuilder for adding script block.
    /// </param>
		public void scriptsBefore(StringBuilder sb)
		{
			sb.Append("<Script type=\"text/javascript\">");

			// _pos holds the child index of the highlighted entry inside the ST_styles container,
			// which is child 1 of the panel div after the header.
			sb.Append("window._class_" + getId() + "_pos;");
			sb.Append("window._class_" + getId() + "_set = function(param){");
			sb.Append("var i=0, parent=document.getElementById(\"" + getId() + "\").childNodes.item(1);");
			sb.Append("try{");
			// The try ignores the error when _pos is not yet set or points at no child.
			sb.Append("parent.childNodes.item(_class_" + getId() + "_pos).className=\"\";");
			sb.Append("}catch(e){};");
			sb.Append("for(i=0; i<parent.childNodes.length; i++)");
			sb.Append("{");
			// Each test guards the next, so the separator spans, whose first child is an hr
			// without hiddenClass, are passed over.
			sb.Append("if(parent.childNodes.item(i).firstChild)");
			sb.Append("if(parent.childNodes.item(i).firstChild.getAttribute)");
			sb.Append("if(parent.childNodes.item(i).firstChild.getAttribute(\"hiddenClass\"))");
			sb.Append("if(parent.childNodes.item(i).firstChild.getAttribute(\"hiddenClass\")==param)");
			sb.Append("break;");
			sb.Append("}");
			// An unknown class name falls back to index 0, the "none" entry.
			sb.Append("if(i==parent.childNodes.length) i=0;");
			sb.Append("_class_" + getId() + "_pos=i;");
			sb.Append("parent.childNodes.item(_class_" + getId() + "_pos).className=\"ST_current\";");
			sb.Append("};");
			// _click receives the clicked div, its child index and the class name. _class_stop
			// comes from _getScript, so both scripts must be on the page.
			sb.Append("window._class_" + getId() + "_click = function(event,param,index,filename){");
			sb.Append("if(" + setClass + "(filename)){");
			sb.Append("param.parentNode.childNodes.item(_class_" + getId() + "_pos).className=\"\";");
			sb.Append("_class_" + getId() + "_pos=index;");
			sb.Append("param.parentNode.childNodes.item(_class_" + getId() + "_pos).className=\"ST_current\";");
      sb.Append("}");
			sb.Append("if(event) _class_stop(event);");
			sb.Append("};");

			sb.Append("</Script>");
		}
		
    internal void _regScript(StringBuilder sb)
    {
      // On an AJAX page whose ScriptManagerHelper is not in AJAX mode, the script goes through the
      // AJAX page helper; otherwise it is registered once as a startup script under
      // "EditorClassScript".
      if ((mainComponent.ScriptManagerHelperAJAXPage.IsAJAXPage && !mainComponent.ScriptManagerHelper.IsAjax))
			  mainComponent.ScriptManagerHelperAJAXPage.RegisterScript(mainComponent, "EditorClassScript", sb.ToString());
      else
        if(!mainComponent.ScriptManagerHelper.IsStartupScriptRegistered("EditorClassScript"))
          mainComponent.ScriptManagerHelper.RegisterStartupScript("EditorClassScript", sb.ToString(), true);
    }

    internal StringBuilder _getScript(bool includeTags)
    {
      StringBuilder sb = new StringBuilder();
      // Script tags are added on request or under the same AJAX condition that _regScript tests;
      // otherwise only the bare body is produced.
      if ((mainComponent.ScriptManagerHelperAJAXPage.IsAJAXPage && !mainComponent.ScriptManagerHelper.IsAjax) || includeTags)
			  sb.Append("<Script type=\"text/javascript\">");

      // _class_stop cancels the default action and bubbling in both the standard and the older
      // event model, so mouse events on list entries go no further than the entry.
      sb.Append("window._class_stop = function(event){");
      sb.Append("if(event.preventDefault){event.preventDefault();event.stopPropagation();}");
      sb.Append("else{event.cancelBubble = true;event.returnValue = false;}");
      sb.Append("return false;};");

			if ((mainComponent.ScriptManagerHelperAJAXPage.IsAJAXPage && !mainComponent.ScriptManagerHelper.IsAjax) || includeTags)
        sb.Append("</Script>");
      return sb;
    }
		/// <summary>
    ///   Register Server Script of the HTML-component and
    ///   (if need it) CSS.
    /// </summary>
		/// <param name="isPage">
    ///  Need to check if this is a Page.
    /// </param>
    private void _OnLoad(bool isPage)
		{
      StringBuilder sb = this._getScript(true);
			// With isPage false, the tagged script is appended to beforeText; with isPage true,
			// this method does not emit it.
			if (!isPage)
			{
				this.beforeText.Append(sb.ToString());
			}
			
			// The link is emitted when neither the ScriptManagerHelper nor the page is in AJAX
			// mode, or when the editor itself is not.
			if ((!mainComponent.ScriptManagerHelper.IsAjax && !mainComponent.ScriptManagerHelperAJAXPage.IsAJAXPage) || !mainComponent.IsAjax)
			{
				sb = new StringBuilder();

        // getRealCSSPath receives a version query with the dots of the component version replaced
        // by underscores.
        sb.Append("<link rel=\"stylesheet\" href=\"" + this.mainComponent.getRealCSSPath(CSSfile, "quickformat.css", "quickformat", ("?version=" + Editor.componentVersion.Replace(".", "_"))) + "\" media=\"all\" />");

				if (isPage)
				{
          // The key includes getId(), so each panel registers its link only once per page.
          if (!this.mainComponent.ScriptManagerHelper.IsClientScriptBlockRegistered("CSSfile_" + this.getId()))
            this.mainComponent.ScriptManagerHelper.RegisterClientScriptBlock("CSSfile_" + this.getId(), sb.ToString());
				}
				else
				{
					this.beforeText.Append(sb.ToString());
				}
			}
    }

		public void RaisePostDataChangedEvent()
		{
		}

		public bool LoadPostData(String postDataKey, NameValueCollection postCollection)
		{
      return (false);
		}


		/// <summary>
    ///   Called when the 'HTMLEditor' is about to be rendered.
    /// </summary>
    /// <param name="e">
    ///  EventArgs allows you to specify an empty event.
    /// </param>
    public void D_OnPreRender(EventArgs e)
		{
		}

    
		/// <summary>
    ///  Render ListBox with list of all CSS classes.
    /// </summary>
    /// <param name="output">
    ///  The 'HtmlTextWriter' stream to which content will be rendered.
    /// </param>
    public void D_Render (HtmlTextWriter output)
		{
      string name = this.CSSfile;
      int a = name.Length-1;
			for (;a>=0; a--)
				if (name[a].ToString().Equals("\\") || name[a].ToString().Equals("/")) break;
			name = name.Substring(a+1);
      output.Write("<div class=\"ST_div\" id=\"" + this.getId() + "\" >");
			// Captions come from the first "quick-formatting" node of the localization data;
			// without one, "Quick Formatting" and "none" are used. Spaces in the header become
			// &nbsp; so it stays on one line.
			XmlNodes nodes = local.getCollection(null, "quick-formatting");
      XmlNode node = (nodes.Count == 0 ? null : nodes[0]);
      string head = node != null ? node.Attributes["header"].Value.Replace(" ", "&nbsp;") : "Quick Formatting";
			output.Write("<div class=\"ST_header\">" + head + "</div>");
			output.Write("<div class=\"ST_styles\"" + ((this.mStyle.Length>0)? " style='" +this.mStyle+ "'" : "") + ">");
      // The "none" entry is child 0 of the container and passes index 0 and an empty class name to
      // _click.
      output.Write("<div" + ((this.setClass == "")? "" : " onClick='_class_stop(event);' onMouseUp='_class_stop(event);' onMouseDown='_class_" + this.getId() + "_click(event,this," + 0 +  ",\"\");'") + " ><label class=\"ST_noName\">" + (node != null ? node.Attributes["nostyle"].Value : "none") + "</label></div>");
      try
			{
        // The lists are cleared before getClasses refills them, so repeated renders do not pile up
        // entries.
        this._Classes.Clear();
        this._Comments.Clear();
        this.getClasses();
				// Each class is preceded by a span holding an hr, so its div is child (a+1)*2 of
				// the container: the first class (a=0) is child 2 and the second is child 4, with
				// spans at 1 and 3. This index is what _click stores in _pos.
				for (a = 0; a < this._Classes.Count; a++)
				{
          output.Write("<span><hr /></span>");
          // hiddenClass carries the class name that _set searches for, and the label uses the
          // class itself so the caption is drawn in that style.
          output.Write("<div" + ((this.setClass == "")? "" : " onClick='_class_stop(event);' onMouseUp='_class_stop(event);' onMouseDown='_class_" + this.getId() + "_click(event,this," + ((a+1)*2) + ",\"" + this._Classes[a] + "\");'") + " ><label style='overflow: hidden; text-align: left;' class=\"" + this._Classes[a] + "\" hiddenClass=\"" + this._Classes[a] + "\">"  + this._Comments[a] + "</label></div>");
        }
			}
      catch (Exception)
      {
      }
		  // Any exception while reading or parsing the sheet is swallowed, so the closing tags are
		  // still written and the list keeps the entries written so far.
		  output.Write("</div>");
      output.Write("</div>");
		}

  }
}
