/*
 * Builds the HTML and client-side JavaScript for one editor toolbar button from string settings
 * kept separately for Design, HTML Text and Preview modes. show writes the markup to an
 * HtmlTextWriter, choosing a select list, an image-plus-text block, a text-only block or a plain
 * image from Type and from which of DesignImg and DesignText are set. chModeJs and updateToolbarJs
 * return script that later restyles or refreshes that same element after a mode or status change.
 * All three find the element through buttonId, so editorN, panelN and indexN must be set before
 * any of them runs. Type is always compared lower-cased, so its case does not matter.
 */
using System;
using System.Web;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using System.Web.UI;
using System.Web.UI.Design;
using System.Text.RegularExpressions;

namespace DrameTec.Editor
{
	/// <summary>
	/// One toolbar entry. Most members are plain string settings that are empty by default, and
	/// each setting only takes effect when its Length is above zero.
	/// </summary>
	internal class toolButton
	{
		private string _Type = "";
		/// <summary>
		/// Position of the button within its panel. It forms the last part of buttonId, so two
		/// buttons in the same panel need different values to get distinct element ids.
		/// </summary>
		public int indexN;
		/// <summary>
		/// Supplies the id prefix (getId), the page and flags via mainComponent, and FolderStyle
		/// for custom images. The HTML builders and both script builders dereference it.
		/// </summary>
		internal DrameTec.Editor.HTMLEditor editorN;
		/// <summary>
		/// Supplies posN for the id, the toggle_on and toggle_off title prefixes, tooltipsNodes for
		/// getTitle, and the localisation source used by select lists.
		/// </summary>
		public DrameTec.Editor.toolBar panelN;
		private string _Additional = "";
		private string _Method = "";
		private string _ShowInText = "";
		private string _NoOver = "";
		private string _NoDown = "";
		private string _Value = "";
		private string _Title = "";
		private string _Style = "";
		private string _DesignText = "";
		private string _TextText = "";
		private string _PreviewText = "";
		private string _DesignImg = "";
		private string _TextImg = "";
		private string _PreviewImg = "";
		private string _Width = "";
		private string _Height = "";
		private string _DesignWidth = "";
		private string _DesignHeight = "";
		private string _PreviewHeight = "";
		private string _TextWidth = "";
		private string _TextHeight = "";
		private string _PreviewWidth = "";
		private string _DesignPadding = "";
		private string _TextPadding = "";
		private string _PreviewPadding = "";
		private string _DesignColor = "";
		private string _TextColor = "";
		private string _PreviewColor = "";
		[Bindable(false), Description("Cursor style in Design mode."), Category("Appearance")]
		private string _DesignCursor = "";
		[Category("Appearance"), Bindable(false), Description("Cursor style in HTML Text mode.")]
		private string _TextCursor = "";
		[Category("Appearance"), Bindable(false), Description("Cursor style in Preview mode.")]
		private string _PreviewCursor = "";
		private bool _IsCustom;
		private DrameTec.Editor.toolOptions _options;
		public string DesignHeight{get{return _DesignHeight;}set{_DesignHeight = value;}}
		public string DesignWidth{get{return _DesignWidth;}set{_DesignWidth = value;}}
		public string PreviewHeight{get{return _PreviewHeight;}set{_PreviewHeight = value;}}
		public string PreviewWidth{get{return _PreviewWidth;}set{_PreviewWidth = value;}}
		public string TextHeight{get{return _TextHeight;}set{_TextHeight = value;}}
		public string TextWidth{get{return _TextWidth;}set{_TextWidth = value;}}
		public string DesignPadding{get{return _DesignPadding;}set{_DesignPadding = value;}}
		public string TextPadding{get{return _TextPadding;}set{_TextPadding = value;}}
		public string PreviewPadding{get{return _PreviewPadding;}set{_PreviewPadding = value;}}
		public string DesignColor{get{return _DesignColor;}set{_DesignColor = value;}}
		public string TextColor{get{return _TextColor;}set{_TextColor = value;}}
		public string PreviewColor{get{return _PreviewColor;}set{_PreviewColor = value;}}
		/// <summary>
		/// Created on first read, so callers never get null. show adds one option element per
		/// entry, after any "not set" option.
		/// </summary>
		[NotifyParentProperty(true), PersistenceMode(PersistenceMode.InnerDefaultProperty), Description("toolOPtion collection for toolButton with type 'Select'."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DrameTec.Editor.toolOptions options
		{
			get
			{
				if (_options == null)
				{
					_options = new DrameTec.Editor.toolOptions();
				}
				return _options;
			}
		}
		[Category("Behavior"), Bindable(true), Description("Type of toolButton.")]
		public string Type{get{return _Type;}set{_Type = value;}}
		[Bindable(true), Category("Behavior"), Description("Additional info for toolButton.")]
		public string Additional{get{return _Additional;}set{_Additional = value;}}
		[Description("custom toolButton."), Category("Behavior"), Bindable(true)]
		public bool IsCustom{get{return _IsCustom;}set{_IsCustom = value;}}
		[Category("Behavior"), Bindable(true), Description("The name of the corresponding JS function in the Core.")]
		public string Method{get{return _Method;}set{_Method = value;}}
		[Category("Behavior"), Bindable(false), Description("Mouseover behavior.")]
		public string NoOver{get{return _NoOver;}set{_NoOver = value;}}
		[Description("Mousedown behavior."), Bindable(false), Category("Behavior")]
		public string NoDown{get{return _NoDown;}set{_NoDown = value;}}
		[Description("Show in HTML Text mode."), Category("Appearance"), Bindable(false)]
		public string ShowInText{get{return _ShowInText;}set{_ShowInText = value;}}
		public string Value{get{return _Value;}set{_Value = value;}}
		[Bindable(false), Description("Title of the button."), Category("Appearance")]
		public string Title{get{return _Title;}set{_Title = value;}}
		[Category("Appearance"), Description("Custom style of the button."), Bindable(false)]
		public string Style{get{return _Style;}set{_Style = value;}}
		public string DesignCursor{get{return _DesignCursor;}set{_DesignCursor = value;}}
		public string TextCursor{get{return _TextCursor;}set{_TextCursor = value;}}
		public string PreviewCursor{get{return _PreviewCursor;}set{_PreviewCursor = value;}}
		[Category("Appearance"), Description("Text of the button in Design mode."), Bindable(false)]
		public string DesignText{get{return _DesignText;}set{_DesignText = value;}}
		[Description("Text of the button in HTML Text mode."), Category("Appearance"), Bindable(false)]
		public string TextText{get{return _TextText;}set{_TextText = value;}}
		[Description("Text of the button in Preview mode."), Bindable(false), Category("Appearance")]
		public string PreviewText{get{return _PreviewText;}set{_PreviewText = value;}}
		[Description("Image Src of the button in HTML Text mode."), Category("Appearance"), Bindable(false)]
		public string TextImg{get{return _TextImg;}set{_TextImg = value;}}
		[Bindable(false), Category("Appearance"), Description("Image Src of the button in Design mode.")]
		public string DesignImg{get{return _DesignImg;}set{_DesignImg = value;}}
		[Category("Appearance"), Description("Image Src of the button in Preview mode."), Bindable(false)]
		public string PreviewImg{get{return _PreviewImg;}set{_PreviewImg = value;}}
		[Bindable(false), Category("Appearance"), Description("Height of the button's image in Pixels.")]
		public string Height{get{return _Height;}set{_Height = value;}}
		[Description("Width of the button's image in Pixels."), Category("Appearance"), Bindable(false)]
		public string Width{get{return _Width;}set{_Width = value;}}
		/// <summary>
		/// Returns script that adapts the button to the editor's current mode, or an empty string
		/// when nothing applies. Mode buttons, and toggle or method buttons with ShowInText set,
		/// get restyled or relabelled per mode. Other buttons, except separator, gs and ge, are
		/// simply shown in "html" mode and hidden otherwise.
		/// </summary>
		[Category("Behavior"), Description("Generate JS code called for the button when Editing mode changed."), Bindable(false)]
		public string chModeJs()
		{
			string str = "";
			if (_Type.ToLower() == "mode" || (_ShowInText.Length > 0 && (_Type.ToLower() == "toggle" || _Type.ToLower() == "method")))
			{
				// The same condition as mixedHTML in show. These buttons carry their image as a
				// CSS background, so each mode gets its own block of style assignments instead of
				// a src swap.
				if (_DesignImg.Length > 0 && _DesignText.Length > 0)
				{
					str = str + "if(" + editorObj() + ".mode()==\"text\")";
					str = str + "{";
					if (_TextImg.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "backgroundImage = \"url('" + editorN.mainComponent.Page.ClientScript.GetWebResourceUrl(typeof (Editor), "DrameTec.Editor.Resources.Images." + _TextImg) + "')\";";
					}
					if (TextWidth.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "width = \"" + TextWidth + "px\";";
					}
					if (TextHeight.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						// A height given as "expression(...)" is emitted as live JavaScript, not
						// as a string. Substring(10) drops the word "expression" and keeps the
						// brackets, so "expression(a+1)" becomes "height = (a+1);". Any other
						// value is quoted as written, with no px added.
						if (TextHeight.IndexOf("expression(") == 0)
						{
							str = str + "height = " + TextHeight.Substring(10, TextHeight.Length - 10) + ";";
						}
						else
						{
							str = str + "height = '" + TextHeight + "';";
						}
					}
					if (TextPadding.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "paddingTop = \"" + TextPadding + "px\";";
					}
					if (TextColor.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "color = \"" + TextColor + "\";";
					}
					if (TextCursor.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "cursor = \"" + TextCursor + "\";";
					}
					str = str + "}";
					str = str + "else ";
					str = str + "if(" + editorObj() + ".mode()==\"html\")";
					str = str + "{";
					if (_DesignImg.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "backgroundImage = \"url('" + editorN.mainComponent.Page.ClientScript.GetWebResourceUrl(typeof (Editor), "DrameTec.Editor.Resources.Images." + _DesignImg) + "')\";";
					}
					if (DesignWidth.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "width = \"" + DesignWidth + "px\";";
					}
					if (DesignHeight.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						if (DesignHeight.IndexOf("expression(") == 0)
						{
							str = str + "height = " + DesignHeight.Substring(10, DesignHeight.Length - 10) + ";";
						}
						else
						{
							str = str + "height = '" + DesignHeight + "';";
						}
					}
					if (DesignPadding.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "paddingTop = \"" + DesignPadding + "px\";";
					}
					if (DesignColor.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "color = \"" + DesignColor + "\";";
					}
					if (DesignCursor.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "cursor = \"" + DesignCursor + "\";";
					}
					str = str + "}";
					// The final else covers every mode other than "text" and "html", and it uses
					// the Preview settings.
					str = str + "else";
					str = str + "{";
					if (_PreviewImg.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "backgroundImage = \"url(" + editorN.mainComponent.Page.ClientScript.GetWebResourceUrl(typeof (Editor), "DrameTec.Editor.Resources.Images." + _PreviewImg) + ")\";";
					}
					if (PreviewWidth.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "width = \"" + PreviewWidth + "px\";";
					}
					if (PreviewHeight.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						if (PreviewHeight.IndexOf("expression(") == 0)
						{
							str = str + "height = " + PreviewHeight.Substring(10, PreviewHeight.Length - 10) + ";";
						}
						else
						{
							str = str + "height = '" + PreviewHeight + "';";
						}
					}
					if (PreviewPadding.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "paddingTop = \"" + PreviewPadding + "px\";";
					}
					if (PreviewColor.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "color = \"" + PreviewColor + "\";";
					}
					if (PreviewCursor.Length > 0)
					{
						str = str + "document.getElementById(\"" + buttonId() + "\").style.";
						str = str + "cursor = \"" + PreviewCursor + "\";";
					}
					str = str + "}";
				}
				else
				{
					// Single-source buttons swap one property per mode: src when an image is
					// configured, otherwise innerHTML. In each case the Text value falls back to
					// the Design value when its own setting is empty.
					str = str + "document.getElementById(\"" + buttonId() + "\").";
					string designValue;
					string textValue;
					if (_DesignImg.Length > 0)
					{
						textValue = designValue = editorN.mainComponent.Page.ClientScript.GetWebResourceUrl(typeof (Editor), "DrameTec.Editor.Resources.Images." + _DesignImg);
						if (_TextImg.Length > 0)
						{
							textValue = editorN.mainComponent.Page.ClientScript.GetWebResourceUrl(typeof (Editor), "DrameTec.Editor.Resources.Images." + _TextImg);
						}
						str = str + "src";
					}
					else
					{
						textValue = designValue = _DesignText;
						if (_TextText.Length > 0)
						{
							textValue = _TextText;
						}
						str = str + "innerHTML";
					}
					// Escapes the double quotes because both values are placed inside
					// double-quoted JavaScript string literals in the ternary below.
					designValue = designValue.Replace("\"", "\\\"");
					textValue = textValue.Replace("\"", "\\\"");
					if (_Type.ToLower() != "space" && _Type.ToLower() != "select")
					{
						str = str + "=(" + editorObj() + ".mode()==\"text\")?\"" + textValue + "\":\"" + designValue + "\";";
					}
				}
			}
			else
				if (_Type.ToLower() != "separator" && _Type.ToLower() != "gs" && _Type.ToLower() != "ge")
			{
				// Image paths are not changed here; the whole element is hidden outside "html"
				// mode. Example: with mode() returning "text", display becomes "none".
				str = str + "document.getElementById(\"" + buttonId() + "\").style.display=(" + editorObj() + ".mode()==\"html\")?\"\":\"none\";";
			}
			return str;
		}
		/// <summary>
		/// Returns script that refreshes the button from the editor's live state. Toggle and select
		/// buttons get nothing while QuickTyping is on, and text indicators are refreshed
		/// regardless. Any non-empty result is wrapped in try/catch, so a missing client method
		/// cannot stop the rest of the toolbar update.
		/// </summary>
		[Category("Behavior"), Description("Generate JS code called for the button when Editor status changed."), Bindable(false)]
		public string updateToolbarJs()
		{
			string str = "";
			if (_Type.ToLower() == "toggle" && !editorN.mainComponent.QuickTyping)
			{
				// The title shows the action a click would perform. When the Method+"State" call
				// returns true, toggle_off is prefixed. Otherwise toggle_on is prefixed only if it
				// is non-empty, which avoids a leading space.
				str = str + "document.getElementById(\"" + buttonId() + "\").title=(" + editorObj() + "." + this.Method + "State())?\"" + panelN.toggle_off + " " + getTitle(this.Method, Title) + "\":\"" + (panelN.toggle_on.Length > 0?panelN.toggle_on + " ":"") + getTitle(this.Method, Title) + "\";";
				// Passes the state function itself, not its result, so _butState can evaluate it.
				str = str + editorObj() + "._butState(\"" + buttonId() + "\"," + editorObj() + "." + this.Method + "State);";
			}
			else
				if (_Type.ToLower() == "select" && !editorN.mainComponent.QuickTyping)
			{
				if (this.Method.Length > 0)
				{
					if (!IsCustom)
					{
						str = str + editorObj() + "." + this.Method + "State(\"" + buttonId() + "\");";
					}
					else
					{
						// Custom select handlers receive the select element. show writes the id'd
						// div as a label followed directly by the select, so childNodes.item(1) is
						// that select.
						str = str + this.Method + "(" + editorObj() + ",'state',document.getElementById(\"" + buttonId() + "\").childNodes.item(1));";
					}
				}
			}
			else
				if (_Type.ToLower() == "textindicator")
			{
				// Copies the caret's formatting onto the indicator. An empty or transparent back
				// colour is shown as white, and the font family is set only when fontNameState
				// returns a value and does not throw.
				str = str + "var bc=" + editorObj() + ".backColorValue(); with(document.getElementById(\"" + buttonId() + "\").style){backgroundColor = (bc && bc !='transparent')?bc:'#FFFFFF';color = " + editorObj() + ".foreColorValue();try{ var fn=" + editorObj() + ".fontNameState(); if(fn)fontFamily = fn;} catch(e){};fontWeight = " + editorObj() + ".boldState() ? \"bold\" : \"normal\";fontStyle = " + editorObj() + ".italicState() ? \"italic\" : \"normal\";}";
			}
			if (str.Length > 0)
			{
				str = "try { " + str + "} catch(e){};";
			}
			return str;
		}
		/// <summary>
		/// Combines the editor id, the panel position and the index. Example: editor id "ed1", posN
		/// 2 and indexN 5 give "ed1_2_but_5".
		/// </summary>
		[Category("Behavior"), Description("Get the button ID."), Bindable(false)]
		public string buttonId()
		{
			return editorN.getId() + "_" + panelN.posN + "_but_" + indexN;
		}
		/// <summary>
		/// Name of the client-side editor object that all emitted handlers call, for example
		/// "obj_ed1". The handlers test it for truthiness before use.
		/// </summary>
		[Description("Get the button's editor object name."), Category("Behavior"), Bindable(false)]
		private string editorObj()
		{
			return "obj_" + editorN.getId();
		}
		/// <summary>
		/// Builds an img tag for image-only buttons. Handlers and the HE_button class are added for
		/// every type except textindicator and hs. The box argument only decides whether the
		/// HE_button class is added.
		/// </summary>
		private string imageHTML(string name, string input, int box)
		{
			string str = "";
			// An hs button is wrapped in an HE_hs div and gets no handlers or class on the image
			// itself.
			if (_Type.ToLower() == "hs")
			{
				str = str + "<div class='HE_hs'>";
			}
			str = str + "<img alt=\"\" " + input;
			if (_Type.ToLower() == "textindicator")
			{
				str = str + " class='HE_textind'";
			}
			else
				if (!(_Type.ToLower() == "hs"))
			{
				if (box == 0)
				{
					str = str + " class='HE_button'";
				}
				string mouseDownScript = "";
				if (_Type.ToLower() == "mode")
				{
					// _waitSetMode blocks a second mode change while one is pending. It is set
					// before calling the chMode function and cleared only when that call returns a
					// falsy value.
					mouseDownScript = mouseDownScript + "if(" + editorObj() + " && !" + editorObj() + ".isPopup() && " + editorObj() + ".isActivated && (" + editorObj() + "._waitSetMode == null || typeof " + editorObj() + "._waitSetMode == 'undefined' || !" + editorObj() + "._waitSetMode)){";
					mouseDownScript = mouseDownScript + editorObj() + "._waitSetMode = true;";
					mouseDownScript = mouseDownScript + editorObj() + ".focusEditor(); if(!" + editorN.getId() + "_chMode('" + Value + "')) " + editorObj() + "._waitSetMode = false;}";
				}
				else
					if (_Type.ToLower() == "toggle" || _Type.ToLower() == "method")
				{
					if (this.Method.Length > 0)
					{
						mouseDownScript = mouseDownScript + "if(" + editorObj() + " && !" + editorObj() + "._wasFocused) return false; if(" + editorObj() + ")if(!" + editorObj() + ".isPopup() && " + editorObj() + ".isActivated){";
						mouseDownScript = mouseDownScript + editorObj() + ".focusEditor();try{";
						// Tries the editor's own method first, passing true for "__submit" and the
						// element otherwise. If that throws, it calls a global function with the
						// same name, passing the editor object and the element.
						mouseDownScript = mouseDownScript + editorObj() + "." + this.Method + "(" + ((this.Method == "__submit")?"true":"this") + ");}catch(e){";
						mouseDownScript = mouseDownScript + this.Method + "(" + editorObj() + ", this);}}";
					}
				}
				if (NoDown.Length == 0)
				{
					// Pressed-state handling (_butDown and _butUp) applies to all buttons except
					// toggles when QuickTyping is off. Those toggles keep their pressed look
					// through _butState in updateToolbarJs instead.
					if (_Type.ToLower() != "toggle" || editorN.mainComponent.QuickTyping)
					{
						if (_Type.ToLower() == "mode")
						{
							// Mode buttons act on click, not mouse down. mouseDownScript is cleared so
							// the mode change is not also placed into onMouseDown, which then keeps
							// only the _butDown preamble.
							str = str + " onClick=\"try{" + mouseDownScript + " " + editorObj() + "._stopEvent(event);}catch(e){} return true;\"";
							mouseDownScript = "";
						}
						// Prepends the focus check and _butDown, so a button cannot be pressed
						// before the editor has been focused. For mode buttons only this preamble
						// reaches onMouseDown.
						mouseDownScript = "if(" + editorObj() + " && !" + editorObj() + "._wasFocused) return false; if(" + editorObj() + ") " + editorObj() + "._butDown(this);" + mouseDownScript;
						str = str + " onMouseUp=\"if(" + editorObj() + "){" + editorObj() + "._butUp(this);} try{" + editorObj() + "._stopEvent(event);}catch(e){} return true;\"";
					}
				}
				if (mouseDownScript.Length > 0)
				{
					str = str + " onMouseDown=\"try{" + mouseDownScript + " " + editorObj() + "._stopEvent(event);}catch(e){} return true;\"";
				}
			}
			if (Style.Length > 0)
			{
				str = str + " style='" + Style + "'";
			}
			if (Width.Length > 0)
			{
				str = str + " width='" + Width + "'";
			}
			if (Height.Length > 0)
			{
				str = str + " height='" + Height + "'";
			}
			// Custom images are taken from FolderStyle, and the tag is closed right away. Built-in
			// images are resolved through getImagePath.
			if (IsCustom)
			{
				str = str + " src='" + editorN.FolderStyle + "/" + name + "'>";
			}
			else
			{
				string imageSrc = editorN.mainComponent.getImagePath(name);
				str = str + " src=\"" + imageSrc + "\"";
				// Images named with "_n.gif" get a passive and an active source for hover and
				// pressed swapping. Example: "bold_n.gif" also yields an active_src from
				// "bold_a.gif". The match ignores case.
				if (System.Text.RegularExpressions.Regex.IsMatch(name, "_n\\.gif", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
				{
					str = str + " but_status='_n'";
					str = str + " passive_src=\"" + imageSrc + "\"";
					string activeSrc = editorN.mainComponent.getImagePath(System.Text.RegularExpressions.Regex.Replace(name, "_n\\.gif", "_a.gif", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
					str = str + " active_src=\"" + activeSrc + "\"";
				}
				str = str + ">";
			}
			if (_Type.ToLower() == "hs")
			{
				str = str + "</div>";
			}
			return str;
		}
		/// <summary>
		/// Builds a text-only button as a div, or as a readonly input for textindicator. Unlike
		/// imageHTML it adds hover handlers, and it runs a mode change on mouse down with no
		/// _waitSetMode guard.
		/// </summary>
		private string spanHTML(string text, string input)
		{
			string str = "<div " + input + " class=";
			if (_Type.ToLower() == "textindicator")
			{
				// The indicator is a readonly input with tabindex -1, so it cannot take keyboard
				// focus. Its text goes into the value attribute further down.
				str = "<input tabindex=\"-1\" readonly " + input + " class=";
				str = str + "'HE_textind'";
			}
			else
				if (_Type.ToLower() == "hs")
			{
				str = str + "'HE_hs'";
			}
			else
			{
				str = str + "'HE_button'";
				// Setting NoOver to any non-empty value removes the _butOver and _butOut hover
				// handlers.
				if (NoOver.Length == 0)
				{
					str = str + " onMouseOver=\"if(" + editorObj() + ") " + editorObj() + "._butOver(this);\" onMouseOut=\"if(" + editorObj() + ") " + editorObj() + "._butOut(this);\"";
				}
				string mouseDownScript = "";
				if (_Type.ToLower() == "mode")
				{
					mouseDownScript = mouseDownScript + "if(" + editorObj() + " && !" + editorObj() + ".isPopup() && " + editorObj() + ".isActivated){";
					mouseDownScript = mouseDownScript + editorObj() + ".focusEditor(); " + editorN.getId() + "_chMode('" + Value + "');}";
				}
				else
					if (_Type.ToLower() == "toggle" || _Type.ToLower() == "method")
				{
					if (this.Method.Length > 0)
					{
						mouseDownScript = mouseDownScript + "if(" + editorObj() + " && !" + editorObj() + "._wasFocused) return false; if(" + editorObj() + ")if(!" + editorObj() + ".isPopup() && " + editorObj() + ".isActivated){";
						mouseDownScript = mouseDownScript + editorObj() + ".focusEditor();";
						mouseDownScript = mouseDownScript + editorObj() + "._stopEvent(event);";
						// Here the method is called with no argument (or true for "__submit"),
						// with no global-function fallback. The event is stopped before the call.
						mouseDownScript = mouseDownScript + editorObj() + "." + this.Method + "(" + ((this.Method == "__submit")?"true":"") + ");}";
					}
				}
				if (NoDown.Length == 0)
				{
					if (_Type.ToLower() != "toggle" || editorN.mainComponent.QuickTyping)
					{
						// Same press preamble as in imageHTML. Here the mode script stays in
						// onMouseDown behind it.
						mouseDownScript = "if(" + editorObj() + " && !" + editorObj() + "._wasFocused) return false; if(" + editorObj() + ") " + editorObj() + "._butDown(this);" + mouseDownScript;
						str = str + " onMouseUp=\"if(" + editorObj() + "){" + editorObj() + "._stopEvent(event);" + editorObj() + "._butUp(this);}\"";
					}
				}
				if (mouseDownScript.Length > 0)
				{
					str = str + " onMouseDown=\"" + mouseDownScript + "\"";
				}
			}
			if (Style.Length > 0)
			{
				str = str + " style='" + Style + "'";
			}
			// An input is self-closing and shows its text through value, while the div wraps its
			// text.
			if (_Type.ToLower() == "textindicator")
			{
				str = str + " value=\"" + text + "\"";
				str = str + " />";
			}
			else
			{
				str = str + ">";
				str = str + text + "</div>";
			}
			return str;
		}
		/// <summary>
		/// Builds a button with both an image and a label. The image is drawn as the CSS background
		/// of an inner div, and all handlers go in onClick. box selects the outer class: 0 gives
		/// HE_button, and any other value gives HE_left_button.
		/// </summary>
		private string mixedHTML(string name, string text, string input, int box)
		{
			string str = "";
			str = str + "<span";
			if (box == 0)
			{
				str = str + " class='HE_button'";
			}
			else
			{
				str = str + " class='HE_left_button'";
			}
			str = str + ">";
			str = str + "<div";
			str = str + " " + input;
			string clickScript = "";
			if (_Type.ToLower() == "mode")
			{
				clickScript = clickScript + "if(" + editorObj() + " && !" + editorObj() + ".isPopup() && " + editorObj() + ".isActivated && (" + editorObj() + "._waitSetMode == null || typeof " + editorObj() + "._waitSetMode == 'undefined' || !" + editorObj() + "._waitSetMode)){";
				clickScript = clickScript + editorObj() + "._waitSetMode = true;";
				clickScript = clickScript + editorObj() + ".focusEditor(); if(!" + editorN.getId() + "_chMode('" + Value + "')) " + editorObj() + "._waitSetMode = false;}";
			}
			else
				if (_Type.ToLower() == "toggle" || _Type.ToLower() == "method")
			{
				if (this.Method.Length > 0)
				{
					clickScript = clickScript + "if(" + editorObj() + " && !" + editorObj() + "._wasFocused) return false; if(" + editorObj() + ")if(!" + editorObj() + ".isPopup() && " + editorObj() + ".isActivated){";
					clickScript = clickScript + editorObj() + ".focusEditor();try{";
					clickScript = clickScript + editorObj() + "." + this.Method + "(" + ((this.Method == "__submit")?"true":"this") + ");}catch(e){";
					clickScript = clickScript + this.Method + "(" + editorObj() + ", this);}}";
				}
			}
			if (clickScript.Length > 0)
			{
				str = str + " onClick=\"" + clickScript + " try{" + editorObj() + "._stopEvent(event);}catch(e){} return true;\"";
			}
			// Width and padding get a px suffix, while height is written as given. Style comes
			// last, so its declarations override the generated ones.
			str = str + " style='background-image: url(\"" + editorN.mainComponent.Page.ClientScript.GetWebResourceUrl(typeof (Editor), "DrameTec.Editor.Resources.Images." + name) + "\");width:" + DesignWidth + "px;height:" + DesignHeight + ";padding-top:" + DesignPadding + "px;color:" + DesignColor + ";" + Style + "'";
			str = str + ">" + text;
			str = str + "</div></span>";
			return str;
		}
		/// <summary>
		/// Writes the button's markup. Separator, gs and ge write nothing. A button with neither
		/// DesignImg nor DesignText set also writes nothing, because buttonHtml stays empty.
		/// </summary>
		public void show(HtmlTextWriter output, int box)
		{
			if (_Type.ToLower() == "separator" || _Type.ToLower() == "gs" || _Type.ToLower() == "ge")
			{
				return;
			}
			if (_Type.ToLower() == "select")
			{
				// The "not set" caption comes from the first "toolbar" node: font-not-set when
				// Method is "fontName", and size-not-set for any other method. It falls back to
				// "not set" when there is no node.
				XmlNodes nodes = panelN.editorN.local.getCollection(null, "toolbar");
				XmlNode node = nodes.Count == 0?null:nodes[0];
				string notSetText = node == null?"not set":node.Attributes[((this.Method == "fontName")?"font-not-set":"size-not-set")].Value;
				output.Write("<div id=\"" + buttonId() + "\">");
				if (!IsCustom || Additional.Length == 0)
				{
					output.Write("<label>");
				}
				else
				{
					// Double quotes are turned into single quotes so Additional cannot end the
					// double-quoted style attribute.
					output.Write("<label style=\"" + Additional.Replace("\"", "'") + "\">");
				}
				output.Write(_DesignText + "&nbsp;");
				output.Write("</label>");
				output.Write("<select");
				if (editorN.mainComponent.IgnoreTab)
				{
					output.Write(" tabindex=\"-1\"");
				}
				if (this.Method.Length > 0)
				{
					// Before the editor has been focused, a change is undone by resetting to index
					// 0 and is ignored.
					output.Write(" onChange=\"if(" + editorObj() + " && !" + editorObj() + "._wasFocused){this.selectedIndex=0; return false;} if(" + editorObj() + ")if(!" + editorObj() + ".isPopup()){");
					if (!IsCustom)
					{
						output.Write(editorObj() + "." + this.Method + "(this,event)");
					}
					else
					{
						output.Write("HTMLEditor._stopEvent(event); if(HTMLEditor.is_Safari) " + editorObj() + ".getRange(); " + this.Method + "(" + editorObj() + ",'change',this)");
					}
					output.Write(";}\"");
				}
				if (Style.Length > 0)
				{
					output.Write(" style='" + Style + "'");
				}
				output.Write(" >");
				if (!IsCustom)
				{
					// Non-custom lists start with an empty, selected "not set" option, which is
					// the index the onChange guard resets to.
					output.Write("<option value=\"\" selected ");
					if (this.Method.Length > 0)
					{
						output.Write(" onClick=\"if(" + editorObj() + " && !" + editorObj() + "._wasFocused) return false; if(" + editorObj() + ")if(!" + editorObj() + ".isPopup()){this.parentNode.value=this.value;" + editorObj() + "." + this.Method + "(this.parentNode,event);}\"");
					}
					output.Write(" >" + notSetText + "</option>");
				}
				if (options.Count > 0)
				{
					for (int i = 0; i < options.Count; i++)
					{
						output.Write("<option value=\"" + options[i].Value + "\"");
						if (this.Method.Length > 0)
						{
							output.Write(" onClick=\"if(" + editorObj() + " && !" + editorObj() + "._wasFocused) return false; if(" + editorObj() + ")if(!" + editorObj() + ".isPopup()){this.parentNode.value=this.value;");
							if (!IsCustom)
							{
								output.Write(editorObj() + "." + this.Method + "(this.parentNode,event)");
							}
							else
							{
								// Custom option clicks return early unless HTMLEditor.is_Safari is
								// true. In other browsers, only onChange handles the selection.
								output.Write("HTMLEditor._stopEvent(event); if(!HTMLEditor.is_Safari) return false; if(HTMLEditor.is_Safari) " + editorObj() + ".getRange(); " + this.Method + "(" + editorObj() + ",'change',this.parentNode)");
							}
							output.Write(";}\"");
						}
						output.Write(" >" + options[i].Name + "</option>");
					}
				}
				output.Write("</select></div>");
			}
			else
			{
				string buttonHtml = "";
				string attributes = " id=\"" + buttonId() + "\"";
				if (Title.Length > 0)
				{
					// Mode buttons look up their tooltip under the name "_chMode" and other
					// buttons under their Method. No title is written when Title is empty, even if
					// a tooltip entry exists.
					attributes = attributes + " title=\"" + getTitle((_Type.ToLower() == "mode")?"_chMode":this.Method, Title) + "\"";
				}
				// Both an image and text give the mixed layout. Otherwise text takes priority over
				// an image.
				if (_DesignImg.Length > 0 && _DesignText.Length > 0)
				{
					buttonHtml = mixedHTML(_DesignImg, _DesignText, attributes, box);
				}
				else
					if (_DesignText.Length > 0)
				{
					buttonHtml = spanHTML(_DesignText, attributes);
				}
				else
						if (_DesignImg.Length > 0)
				{
					buttonHtml = imageHTML(_DesignImg, attributes, box);
				}
				output.Write(buttonHtml);
			}
		}
		/// <summary>
		/// Returns the tooltip of the first tooltipsNodes entry whose "name" attribute equals name,
		/// ignoring case. When no entry matches, it returns title.
		/// </summary>
		private string getTitle(string name, string title)
		{
			for (int i = 0; i < panelN.tooltipsNodes.Count; i++)
			{
				if (panelN.tooltipsNodes[i].Attributes["name"].Value.ToLower() == name.ToLower())
				{
					return panelN.tooltipsNodes[i].Attributes["tooltip"].Value;
				}
			}
			return title;
		}
	}
}
