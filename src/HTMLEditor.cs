/*
 * Builds the markup and client script that start one browser-side editor instance for its owning
 * Editor component, and reads that editor's posted values back on postback. There are two ways to
 * emit it. The string path is getBeforeHTML followed by getAfterHTML, which share the beforeText
 * and afterText buffers. The page path is D_OnLoad, D_OnPreRender and D_Render, which register
 * with the page's script helpers and write to the output. The top and bottom toolbars and the edit
 * panel are created lazily by their getters, which also raise the was* flags that decide what gets
 * rendered. Most generated client names come from getId(), so the script mostly works on one
 * global object named "obj_" plus that id.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web;

using System.IO;
using System.Windows.Forms;
using EnvDTE;
using System.Reflection;

namespace DrameTec.Editor
{
	// Editor server side component.
	internal class HTMLEditor
	{
		#region pre Properties/Events/Methods

		#region Properties
		/// <summary>
		/// Page whose ClientScript resolves embedded resource URLs in _OnLoad, modules_list and
		/// images_list, so it must be assigned before any of them runs.
		/// </summary>
		public Page Page;
		/// <summary>
		/// Owning control that supplies the id, the content and nearly every setting read below; it
		/// must be assigned before anything other than the plain folder properties is used.
		/// </summary>
		public Editor mainComponent = null;
		/// <summary>
		/// Source of the localized XML node collections that scriptText turns into alert,
		/// popup-title and context-menu arrays.
		/// </summary>
		public Localization local = null;
		/// <summary>
		/// Returns the dotted path of a member on the client object, not a value; with getId()
		/// returning "ed1" it yields "obj_ed1.setCSS". setClass and focusEditor below follow the
		/// same pattern.
		/// </summary>
		[Description("The name of internal JS-function for setting current CSS file."), Category("Behavior"), Bindable(true)]
		public string setStyle { get { return "obj_" + getId() + ".setCSS"; } }
		[Description("The name of internal JS-function for className setting."), Bindable(true), Category("Behavior")]
		public string setClass { get { return "obj_" + getId() + ".setClassName"; } }
		[Bindable(true),
		Category("Behavior"),
		Description("The name of internal JS-function for focusEditor.")]
		public string focusEditor { get { return "obj_" + getId() + ".focusEditor"; } }

		/// <summary>
		/// Written to the "FolderStyle" hidden field as it stands, with no path resolution on the
		/// server.
		/// </summary>
		private string _FolderStyle = "styles";
		[
		Category("Appearance"),
		Description("Path to directory with images and CSS file."),
		Bindable(true)
		]
		public string FolderStyle
		{
			get
			{
				return _FolderStyle;
			}
			set
			{
				_FolderStyle = value;
			}
		}

		/// <summary>
		/// Site-relative folder that IconArray maps to disk; each of its subfolders becomes one
		/// icon group.
		/// </summary>
		private string _FolderIcon = "styles";
		[Description("Path to directory with icons."),
		Bindable(true),
		Category("Appearance")]
		public string FolderIcon
		{
			get
			{
				return _FolderIcon;
			}
			set
			{
				_FolderIcon = value;
			}
		}

		/// <summary>
		/// Base folder for every style sheet path built here: special/editor.css, designmode.css,
		/// popup.css and the main style file named by FileStyle.
		/// </summary>
		private string _FolderStyle1 = "styles";
		[Category("Appearance"),
		Description("Path to directory with images and CSS file."),
		Bindable(true)]
		public string FolderStyle1
		{
			get
			{
				return _FolderStyle1;
			}
			set
			{
				_FolderStyle1 = value;
			}
		}

		/// <summary>
		/// File name appended to FolderStyle1 when _OnLoad builds the main stylesheet link, with
		/// "style.css" as the fallback name passed to getRealCSSPath.
		/// </summary>
		private string _Style = "style.css";
		[Category("Appearance"), Description("The name of CSS file."), Bindable(true)]
		public string FileStyle
		{
			get
			{
				return _Style;
			}
			set
			{
				_Style = value;
			}
		}

		/// <summary>
		/// Passed through to a hidden field only; nothing on the server resolves it.
		/// </summary>
		private string _FolderScript = "scripts";
		[Description("Path to directory with scripts."),
		Bindable(true),
		Category("Behavior")]
		public string FolderScript
		{
			get
			{
				return _FolderScript;
			}
			set
			{
				_FolderScript = value;
			}
		}

		private string _FolderScriptSession = "scripts";
		[Description("Path to directory with scripts."),
		Bindable(true),
		Category("Behavior")]
		public string FolderScriptSession
		{
			get
			{
				return _FolderScriptSession;
			}
			set
			{
				_FolderScriptSession = value;
			}
		}

		/// <summary>
		/// Client function name; when it is non-empty and QuickTyping is off, scriptText makes
		/// updateToolbar call it with the editor's current class name.
		/// </summary>
		private string _changeClass = "";
		[Bindable(true),
		Category("Behavior"),
		Description("The name of internal JS-function called when className is changed(quick formatting). Is imported from ClassListBox.")]
		public string changeClass
		{
			get
			{
				return _changeClass;
			}
			set
			{
				_changeClass = value;
			}
		}

		/// <summary>
		/// Has no storage of its own and reads and writes mainComponent.Content directly, so it
		/// needs mainComponent to be set.
		/// </summary>
		[Category("Misc"),
		Description("Content of editor."),
		Bindable(false)]
		public string content
		{
			get
			{
				return mainComponent.Content;
			}
			set
			{
				mainComponent.Content = value;
			}
		}

		/// <summary>
		/// Resolved through getRealCSSPath with "quickformat.css" as the fallback before rendering;
		/// LoadPostData overwrites it with whatever the client posts back.
		/// </summary>
		private string _CSSfile = "";
		[Category("Behavior"),
		Description("Path to CSS file with quick formatting classes."),
		Bindable(true)]
		public string CSSfile
		{
			get
			{
				return _CSSfile;
			}
			set
			{
				_CSSfile = value;
			}
		}

		/// <summary>
		/// Backing field for the lazily created edit panel; null until the getter first runs or
		/// after myDispose.
		/// </summary>
		private editPanelN _editPanelN = null;
		[
		Description("Inner property with editPanelN object."),
		NotifyParentProperty(true),
		DesignerSerializationVisibility
		(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty)
		]
		public editPanelN editPanel
		{
			get
			{
				// Reading the getter is what marks the panel as present, so any code that touches
				// editPanel (such as _OnLoad and scriptsAfter) also turns on its rendering.
				if (_editPanelN == null)
				{
					_editPanelN = new editPanelN();
					waseditPanelN = true;
				}
				return _editPanelN;
			}
		}

		/// <summary>
		/// Drops the three child objects and clears their flags, so the next read of a getter
		/// builds a fresh child and marks it present again.
		/// </summary>
		public void myDispose()
		{
			_editPanelN = null;
			_topToolBar = null;
			_bottomToolBar = null;
			waseditPanelN = false;
			was_topToolBar = false;
			was_bottomToolBar = false;
		}

		/// <summary>
		/// Set only by the editPanel getter; gates the panel in getBeforeHTML, scriptsBefore,
		/// D_Render and the whole of scriptsAfter.
		/// </summary>
		public bool waseditPanelN = false;

		/// <summary>
		/// Same lazy pattern as the edit panel; scriptText and scriptsAfter read topToolBar without
		/// checking the flag, so those reads create it and set was_topToolBar.
		/// </summary>
		private toolBar _topToolBar = null;
		public bool was_topToolBar = false;
		[Description("Inner property with top toolBar object."),
		NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty)]
		public toolBar topToolBar
		{
			get
			{
				if (_topToolBar == null)
				{
					_topToolBar = new toolBar();
					was_topToolBar = true;
				}
				return _topToolBar;
			}
		}
		/// <summary>
		/// Bottom counterpart of the top toolbar; it is touched only behind was_bottomToolBar
		/// checks, so it exists only if something outside these checks read it first.
		/// </summary>
		private toolBar _bottomToolBar = null;
		public bool was_bottomToolBar = false;
		[Description("Inner property with bottom toolBar object."),
		NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty)]
		public toolBar bottomToolBar
		{
			get
			{
				if (_bottomToolBar == null)
				{
					_bottomToolBar = new toolBar();
					was_bottomToolBar = true;
				}
				return _bottomToolBar;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Delegates to the owning control; this id is the prefix for most client object, function
		/// and hidden-field names generated below.
		/// </summary>
		public string getId()
		{
			return mainComponent.getId();
		}

		public string getServerId()
		{
			return mainComponent.getServerId();
		}

		/// <summary>
		/// Returns the control's ClientID, which names an empty hidden field and is also written
		/// into the script as clientID.
		/// </summary>
		public string getUniqueId()
		{
			return mainComponent.ClientID;
		}

		/// <summary>
		/// Page path entry: with isPage true, _OnLoad registers the script and style blocks with
		/// the page helpers instead of returning them as text.
		/// </summary>
		public void D_OnLoad(EventArgs e) // load OnLoad scripts
		{
			_OnLoad(true);
		}

		/// <summary>
		/// Returns the raw text of the special editor.css for embedding in script. When
		/// getRealCSSPath returns exactly the path it was given and that path is not an absolute
		/// http or https URL, the file is read from disk through Server.MapPath. In every other
		/// case the copy embedded in the assembly is read.
		/// </summary>
		private string getText() // get QuickFormating classes
		{
			string s;
			StreamReader sr;
			string path = mainComponent.getRealCSSPath(FolderStyle1 + "/special/editor.css", "editor.css", "special", "");
			if ((path == FolderStyle1 + "/special/editor.css") && (path.ToLower().IndexOf("http://") != 0) && (path.ToLower().IndexOf("https://") != 0))
			{
				sr = new StreamReader(HttpContext.Current.Server.MapPath(path), Encoding.ASCII);
			} 
			else
			{
				Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
				System.IO.Stream manifestResourceStream = asm.GetManifestResourceStream("DrameTec.Editor.Resources.CSS.special.editor.css");

				sr = new StreamReader(manifestResourceStream);
			}

			// The whole style sheet is read into memory; scriptText later escapes quotes and line
			// breaks so it fits in a JavaScript string literal.
			s = sr.ReadToEnd();
			sr.Close();
			return s;
		}

		/// <summary>
		/// Concatenates name and value into the tag without encoding, so callers that need encoding
		/// apply it first, as the content and CSS path fields do.
		/// </summary>
		private string HiddenField(string name, string content)    // HiddenField generator
		{
			return "<input type=\"hidden\" name=\"" + name + "\" value=\"" + content + "\" />";
		}

		/// <summary>
		/// Buffers shared by getBeforeHTML, _OnLoad(false), scriptsAfter and getAfterHTML. They are
		/// replaced with new builders on each getBeforeHTML call, so output never carries over
		/// between calls.
		/// </summary>
		private StringBuilder beforeText;
		private StringBuilder afterText;
		/// <summary>
		/// String rendering path. It writes the hidden fields, points each existing child at this
		/// editor, builds afterText through scriptsAfter, and lets _OnLoad(false) add the script
		/// tag, the stylesheet link and the onload hook. scriptsBefore then appends the children's
		/// registration markup. The field names match the ones LoadPostData reads back.
		/// </summary>
		public string getBeforeHTML() // OnLoad scripts
		{
			beforeText = new StringBuilder();
			afterText = new StringBuilder();
			beforeText.Append(HiddenField("mainDivVisible_" + getId(), mainComponent.Show ? "true" : "false"));
			// The version goes into the field with dots turned into underscores, so "2.1.0" is
			// sent as "2_1_0".
			beforeText.Append(HiddenField("GalraRaVersion", Editor.componentVersion.Replace(".", "_")));
			beforeText.Append(HiddenField(getUniqueId(), ""));
			// Content is entity-encoded so it survives inside the double-quoted value attribute:
			// "a<b" becomes "a&lt;b". Ampersand is replaced first, or the entities added later
			// would be double-encoded. Literal backslash-n pairs are doubled before real newlines
			// become backslash-n, so the client can tell the two apart.
			beforeText.Append(	HiddenField("content_" + getId(),
										content.Replace("&", "&amp;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;")
										.Replace("\\n", "\\\\n").Replace("\n", "\\n").Replace("\r", "")));
			// The resolved quick-format CSS path is attribute-encoded because it lands inside a
			// double-quoted value attribute.
			beforeText.Append(HiddenField("CSSfile_" + getId(), HttpUtility.HtmlAttributeEncode(mainComponent.getRealCSSPath(CSSfile, "quickformat.css", "quickformat", ""))));
			beforeText.Append(HiddenField("FolderScript", FolderScript));
			beforeText.Append(HiddenField("FolderScriptSession", FolderScriptSession));
			beforeText.Append(HiddenField("FolderStyle", _FolderStyle));
			beforeText.Append(HiddenField("FolderIcon", _FolderIcon));

			// Here the children register without a buffer; scriptsBefore later calls register(sb)
			// to add their markup to beforeText.
			if (was_topToolBar)
			{
				topToolBar.editorN = this;
				topToolBar.posN = "top";
				topToolBar.register();
			}
			if (waseditPanelN)
			{
				editPanel.editorN = this;
			}
			if (was_bottomToolBar)
			{
				bottomToolBar.editorN = this;
				bottomToolBar.posN = "bottom";
				bottomToolBar.register();
			}
			// scriptsAfter runs first, so afterText starts with the definitions of the _chMode and
			// _start functions. The onload hook that _OnLoad appends next calls _start only later,
			// at page load.
			scriptsAfter(afterText);
			_OnLoad(false);
			scriptsBefore(beforeText);
			return beforeText.ToString();
		}

		/// <summary>
		/// Returns the buffer filled by the last getBeforeHTML call. afterText stays null until
		/// that call, so this must not be called before it.
		/// </summary>
		public string getAfterHTML() // OnLoad scripts
		{
			return afterText.ToString();
		}

		/// <summary>
		/// Builds a JavaScript array literal of icon groups from the icon folder. With one
		/// subfolder "smileys" holding a.gif, b.txt and C.PNG, the result is
		/// [["smileys",["a.gif","C.PNG"]]]. The extension is lowercased only for the test, so names
		/// keep their case. A missing folder gives "[]", and i and j decide where commas go.
		/// </summary>
		private string IconArray()
		{
			string ret = "[";
			if (Directory.Exists(HttpContext.Current.Server.MapPath(FolderIcon)))
			{
				string[] folders = Directory.GetDirectories(HttpContext.Current.Server.MapPath(FolderIcon));
				int i = 0;
				int j;
				foreach (string folder in folders)
				{
					string folderName = Path.GetFileName(folder);
					string[] files = Directory.GetFiles(folder);
					j = 0;
					ret += ((i > 0) ? "," : "") + "[\"" + folderName + "\",[";
					foreach (string file in files)
					{
						string ext = Path.GetExtension(file).ToLower();
						if (ext == ".gif" || ext == ".jpg" || ext == ".jpeg" || ext == ".png")
						{
							ret += ((j > 0) ? "," : "") + "\"" + Path.GetFileName(file) + "\"";
							j++;
						}
					}
					i++;
					ret += "]]";
				}
			}
			ret += "]";
			return ret;
		}

		/// <summary>
		/// Emits the editor's script reference, the stylesheet link and the startup hook. With
		/// isPage true they are registered with the page; with isPage false they are appended to
		/// beforeText and afterText, which getBeforeHTML must have created.
		/// </summary>
		private void _OnLoad(bool isPage)
		{
			StringBuilder sb = new StringBuilder();
			// The resource URL goes into an HTML attribute here, so its ampersands become &amp;.
			// The AJAX registration further down passes the raw URL instead.
			sb.Append("<script type=\"text/javascript\" src=\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus.HTMLEditor.js").Replace("&", "&amp;") + "\"></script>");

			if (isPage)
			{
				// On an AJAX page the script is registered as a file under the key
				// "HTMLEditorScript", unless this request is a callback re-render in which it is
				// already present.
				if (mainComponent.ScriptManagerHelperAJAXPage.IsAJAXPage)
				{
					bool initScript = true;
					if (mainComponent.isOnCallback)
					{
						// During the component's own callback, registration is skipped when view
						// state flags the editor as already in the page and the AJAX helper
						// reports a callback; the cast assumes that view-state entry holds a bool.
						if ((bool)mainComponent.ViewState["HTMLEditorInPage"] && mainComponent.ScriptManagerHelperAJAXPage.IsCallback)
						{
							initScript = false;
						}
					}
					else
					{
						// For a callback panel, the same skip applies on a postback that the AJAX
						// helper reports as a callback.
						if (mainComponent.isCallBackPanel && mainComponent.Page.IsPostBack && mainComponent.ScriptManagerHelperAJAXPage.IsCallback)
						{
							initScript = false;
						}
					}

					if (initScript)
					{
						mainComponent.ScriptManagerHelperAJAXPage.RegisterScriptFile(mainComponent,
																					"HTMLEditorScript",
																					Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus.HTMLEditor.js"),
																					false);
					}
				}
				else
				{
					// The fixed key means several editors on one page share a single script block
					// instead of each adding its own.
					if (!mainComponent.ScriptManagerHelper.IsClientScriptBlockRegistered("HTMLEditorScript"))
					{
						mainComponent.ScriptManagerHelper.RegisterClientScriptBlock("HTMLEditorScript", sb.ToString());
					}
				}
			}
			else
			{
				beforeText.Append(sb.ToString());
			}

			// The stylesheet link is emitted when neither helper reports AJAX, or whenever the
			// component's own IsAjax is false.
			if ((mainComponent.ScriptManagerHelper.IsAjax == false &&
				 mainComponent.ScriptManagerHelperAJAXPage.IsAJAXPage == false)
				|| mainComponent.IsAjax == false)
			{
				sb = new StringBuilder();
				// A version query string is appended so each component version gets a distinct
				// URL; "1.2.3" yields "?version=1_2_3".
				sb.Append("<link rel=\"stylesheet\" href=\"" + mainComponent.getRealCSSPath(FolderStyle1 + "/" + FileStyle,
						"style.css", "", "?version=" + Editor.componentVersion.Replace(".", "_")) + "\" media=\"all\" />");
				if (isPage)
				{
					if (!mainComponent.ScriptManagerHelper.IsClientScriptBlockRegistered("HTMLEditorStyle"))
					{
						mainComponent.ScriptManagerHelper.RegisterClientScriptBlock("HTMLEditorStyle", sb.ToString());
					}
				}
				else
				{
					beforeText.Append(sb.ToString());
				}
			}
			// Sets the panel's back-reference; reading editPanel here also creates the panel if it
			// did not exist, which sets waseditPanelN.
			editPanel.editorN = this;
			sb = _getScript(true);
			// Only the string path appends the onload hook script to afterText.
			if (!isPage)
			{
				afterText.Append(sb.ToString());
			}
		}

		/// <summary>
		/// Registers the given script as a startup script keyed by "obj_" plus the id, so a second
		/// registration for the same editor is keyed the same way.
		/// </summary>
		internal void _regScript(StringBuilder sb)
		{
			mainComponent.ScriptManagerHelper.RegisterStartupScript("obj_" + getId(), sb.ToString(),true);
		}

		/// <summary>
		/// Returns a JavaScript array literal: the component version first, then 20 resource URLs
		/// of popup pages, then 22 paths from testPopupPath. The array is positional with no names,
		/// so inserting or reordering entries moves every later path to a different index.
		/// </summary>
		internal string modules_list()
		{
			string modules = "[\"" + Editor.componentVersion + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._tableProperties.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._cellProperties.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._imageProperties.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._flashProperties.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._mediaProperties.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._bgImageProperties.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._mozPastePlain.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._selectColor.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._clearStyles.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._urlProperties.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._insertIcon.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._insertAnchor.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._insertPlaceHolder.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._insertSpec.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._imageBrows.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._flashBrows.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._mediaBrows.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._urlBrows.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._spellCheck.html") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Scripts.obfus._customPopup.html") + "\"";

			modules += ",\"" + mainComponent.testPopupPath("__anchor") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__bgImage_pr") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__cell") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__color") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__customPopup") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__div") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__flash_pr") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__flashBrows") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__form") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__icons") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__image_pr") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__imageBrows") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__input") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__media_pr") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__mediaBrows") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__PastePlain") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__placeHolder") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__spec") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__spellCheck") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__table") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__url_link") + "\"";
			modules += ",\"" + mainComponent.testPopupPath("__urlBrows") + "\"";

			modules += "]";
			return modules;
		}

		/// <summary>
		/// Returns a JavaScript array literal of ten embedded image URLs followed by three style
		/// sheet paths, each sheet carrying the version query string.
		/// </summary>
		internal string images_list()
		{
			string modules = "[";
			modules += "\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Images.anchor.gif") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Images.ed_1x1.gif") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Images.ed_flash.gif") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Images.ed_media.gif") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Images.ed_place_holder.gif") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Images.ed_submit_button.gif") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Images.ed_wait.gif") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Images.ed_winclose.gif") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Images.grayScale.jpg") + "\"";
			modules += ",\"" + Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Images.spectrum_small.jpg") + "\"";

			modules += ",\"" + mainComponent.getRealCSSPath(FolderStyle1 + "/special/editor.css", "editor.css", "special", "?version=" + Editor.componentVersion.Replace(".", "_")) + "\"";
			modules += ",\"" + mainComponent.getRealCSSPath(FolderStyle1 + "/special/designmode.css", "designmode.css", "special", "?version=" + Editor.componentVersion.Replace(".", "_")) + "\"";

			string popUpPath = mainComponent.getRealCSSPath(FolderStyle1 + "/special/popup.css", "popup.css", "special", "?version=" + Editor.componentVersion.Replace(".", "_"));

			// When getRealCSSPath hands back the local popup path unchanged, the FolderStyle1
			// prefix is dropped. With FolderStyle1 "styles" and version "2.0",
			// "styles/special/popup.css?version=2_0" becomes "/special/popup.css?version=2_0".
			if(popUpPath == FolderStyle1 + "/special/popup.css" + "?version=" + Editor.componentVersion.Replace(".", "_"))
			{
				popUpPath = "/special/popup.css" + "?version=" + Editor.componentVersion.Replace(".", "_");
			}
			modules += ",\"" + popUpPath + "\"";

			modules += "]";
			return modules;
		}

		/// <summary>
		/// Generates the page-load bootstrap. It saves any existing onload handler, installs a
		/// handler named from the id that restores and calls the saved one, and then schedules
		/// id_check_start. That function retries every 100 ms until the HTMLEditor constructor is
		/// defined and HTMLEditor._CUROBJ_ is null. It then builds a bare editor if the main div is
		/// missing, or otherwise calls id_start, which scriptsAfter defines.
		/// </summary>
		internal StringBuilder _getScript(bool includeTags)
		{
			StringBuilder sb = new StringBuilder();
			if (includeTags) sb.Append("<script type=\"text/javascript\">");
			sb.Append("var " + getId() + "_savedOnLoad = null;");
			// Older IE (detected through document.all) keeps the handler on document.body.onload,
			// other browsers on window.onload; the same test picks where the hook is installed and
			// restored.
			sb.Append("try{ " + getId() + "_savedOnLoad =  (document.all)?document.body.onload:window.onload;}catch(ex){};");

			sb.Append("function " + getId() + "_check_start()");
			sb.Append("{");
			sb.Append("if(typeof HTMLEditor != \"function\") {setTimeout(" + getId() + "_check_start,100);return;}");
			sb.Append("if(HTMLEditor._CUROBJ_ ==null)");
			sb.Append("{try{");
			sb.Append("if(document.getElementById(\"" + mainComponent.mainDivId + "\")==null){");
			sb.Append("new HTMLEditor(\""+getServerId()+"\",null,\"" + editPanel.getId() + "\",null,null,"+ modules_list() +"," + images_list() + "); return;}");
			sb.Append(getId() + "_start();");
			sb.Append("} catch(e){alert('Editor start: '+e.message);}}");
			sb.Append("else setTimeout(" + getId() + "_check_start,100);");
			sb.Append("}");
			sb.Append("var " + getId() + "_onload=function(e)");
			sb.Append("{");
			sb.Append("try{");
			sb.Append("if(document.all)document.body.onload = " + getId() + "_savedOnLoad;");
			sb.Append("else window.onload = " + getId() + "_savedOnLoad;");
			sb.Append("}catch(ex){}");
			sb.Append("if(" + getId() + "_savedOnLoad != null && typeof " + getId() + "_savedOnLoad == \"function\") " + getId() + "_savedOnLoad(e);");
			sb.Append("setTimeout(" + getId() + "_check_start,0);");
			sb.Append("};");
			sb.Append("try{");
			sb.Append("if(document.all)document.body.onload = " + getId() + "_onload;");
			sb.Append("else window.onload = " + getId() + "_onload;");
			// If assigning the handler throws, the hook is simply run after 100 ms instead of
			// waiting for the load event.
			sb.Append("}catch(ex){");
			sb.Append("setTimeout(" + getId() + "_onload,100);");
			sb.Append("}");
			if (includeTags) sb.Append("</script>");
			return sb;
		}

		/// <summary>
		/// Appends the registration markup of each child that exists, setting the back-reference
		/// and the "top" or "bottom" position before each register call.
		/// </summary>
		public void scriptsBefore(StringBuilder sb)
		{
			if (was_topToolBar)
			{
				topToolBar.editorN = this;
				topToolBar.posN = "top";
				topToolBar.register(sb);
			}

			if (waseditPanelN)
			{
				editPanel.editorN = this;
				editPanel.register(sb);
			}

			if (was_bottomToolBar)
			{
				bottomToolBar.editorN = this;
				bottomToolBar.posN = "bottom";
				bottomToolBar.register(sb);
			}
		}

		/// <summary>
		/// Builds a run of JavaScript statements that copy mainComponent settings onto the client
		/// object. Booleans are written with ToString().ToLower(), so True becomes the literal
		/// true. String settings are wrapped in double quotes, and settings such as
		/// OnClientContentChanged are inserted as raw script expressions.
		/// </summary>
		private string scriptText()
		{
			StringBuilder sb = new StringBuilder();
			StringWriter sw = new StringWriter();
			HtmlTextWriter w = new HtmlTextWriter(sw);

			if (mainComponent.ShowQuickFormat)
			{
				w.Write("obj_" +getId() + ".ShowQuickFormatDivId = \"" + mainComponent.ClassListBox.getId() + "\";");
			}
			else w.Write("obj_" + getId() + ".ShowQuickFormatDivId = null;");

			w.Write("obj_" + getId() + "._language = \"" + mainComponent.Language + "\";");
			w.Write("obj_" + getId() + "._NoDrop = " + mainComponent.NoDrop.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + "._NoPaste = " + mainComponent.NoPaste.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + "._AjaxWait = " + mainComponent.AjaxWait.ToString().ToLower() + ";");

			w.Write("obj_" + getId() + ".showAnchors = " + mainComponent.ShowAnchors.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + ".showPlaceHolders = " + mainComponent.ShowPlaceHolders.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + ".rtlSet = " + mainComponent.Rtl.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + ".scrollIntoView = " + mainComponent.ScrollIntoView.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + ".relativeImages = " + mainComponent.RelImgUrls.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + "._autoFocus = " + mainComponent.AutoFocus.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + "._pleaseWait = " + mainComponent.ShowWaitMessage.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + "._causesValidation = " + mainComponent.CausesValidation.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + "._validationGroup = \"" + mainComponent.ValidationGroup + "\";");
			w.Write("obj_" + getId() + "._maxsuggestions = " + mainComponent.MaxSuggestions.ToString() + ";");
			w.Write("obj_" + getId() + "._upperSuggest = " + mainComponent.UpperSuggest.ToString().ToLower() + ";");

			w.Write("obj_" + getId() + ".clientID = \"" + getUniqueId() + "\";");
			w.Write("obj_" + getId() + ".keyboardEnabled = " + mainComponent.KeyboardEnabled.ToString().ToLower() + ";");

			w.Write("obj_" + getId() + ".SpellCheckAutoComplete = " + mainComponent.SpellCheckAutoComplete.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + ".clientValidation = " + mainComponent.ClientValidation.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + ".predicatedTags = " + mainComponent.PredicatedTags.ToString().ToLower() + ";");
			// Reading topToolBar here creates it if needed; __NoToolBar__ is true when the top
			// toolbar has zero buttons.
			w.Write("obj_" + getId() + ".__NoToolBar__ = " + (topToolBar.buttons.Count == 0).ToString().ToLower() + ";");
			w.Write("obj_" + getId() + ".fullHTML = " + mainComponent.FullHTML.ToString().ToLower() + ";");

			w.Write("obj_" + getId() + ".suppressTab = " + mainComponent.SuppressTab.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + ".ignoreTab = " + mainComponent.IgnoreTab.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + ".AjaxCurrentContent = " + mainComponent.AjaxCurrentContent.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + ".NoScript = " + mainComponent.NoScript.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + ".NoUnicode = " + mainComponent.NoUnicode.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + ".InitialCleanUp = " + mainComponent.InitialCleanUp.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + "._remainLf = " + mainComponent.RemainLfOnSubmit.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + "._isCallBackPanel = " + mainComponent.isCallBackPanel.ToString().ToLower() + ";");

			w.Write("obj_" + getId() + "._DefaultFontFamily = \"" + mainComponent.DefaultFontFamily + "\";");
			w.Write("obj_" + getId() + "._DefaultFontSize = \"" + mainComponent.DefaultFontSize + "\";");

			w.Write("obj_" + getId() + "._ModeHTML = " + mainComponent.ModeHTML.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + "._PreviewOnInit = " + mainComponent.PreviewOnInit.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + "._FontNotSet = " + mainComponent.FontNotSet.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + "._InsideOboutWindow = " + mainComponent.InsideOboutWindow.ToString().ToLower() + ";");
			w.Write("obj_" + getId() + "._CustomDictionaryOnServer = " + mainComponent.CustomDictionaryOnServer.ToString().ToLower() + ";");

			w.Write("obj_" + getId() + "._TabIndex = " + mainComponent.TabIndex.ToString() + ";");
			// The callback is written as a bare expression, so it must be a valid script
			// reference; an empty setting writes null.
			w.Write("obj_" + getId() + ".onClientContentChanged = " + (mainComponent.OnClientContentChanged.Length > 0 ? mainComponent.OnClientContentChanged : "null") + ";");

			if (!mainComponent.Design())
			{
				// Outside design mode, the quick-format class text (when shown) plus a newline and
				// then editor.css become one string literal, with quotes, LF and CR escaped so a
				// multi-line sheet stays on one script line.
				w.Write("obj_" + getId() + ".defaultStyles = \"" + ((mainComponent.ShowQuickFormat ? mainComponent.ClassListBox.getText() + "\n" : "") + getText()).Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\";");
			}

			// Joins dictionaries that have a file name into two space-separated strings, with
			// spaces removed from display names so they can't break the separator. "en.dic" for
			// "English (US)" and "de.dic" for "German" give "en.dic de.dic" and "[English(US)]
			// [German]".
			if (mainComponent.Dictionaries.Count > 0)
			{
				string dictionaryFiles = "";
				string dictionaryLangs = "";
				for (int i = 0; i < mainComponent.Dictionaries.Count; i++)
				{
					if (mainComponent.Dictionaries[i].FileName.Length > 0)
					{
						if (i > 0) dictionaryFiles += " ";
						dictionaryFiles += mainComponent.Dictionaries[i].FileName;
						if (i > 0) dictionaryLangs += " ";
						dictionaryLangs += "[" + mainComponent.Dictionaries[i].DisplayName.Replace(" ", "") + "]";
					}
				}

				w.Write("obj_" + getId() + "._dictionaries = \"" + dictionaryFiles + "\";");
				w.Write("obj_" + getId() + "._dictionariesLangs = \"" + dictionaryLangs + "\";");
			}
			else
			{
				// With no dictionaries configured, a single default English dictionary is written.
				w.Write("obj_" + getId() + "._dictionaries = \"en-US.dic\";");
				w.Write("obj_" + getId() + "._dictionariesLangs = \"[English(US)]\";");
			}

			// Each hotkey becomes [function, key or null, alt, shift, ctrl]. Function is inserted
			// as a raw reference, and a Char of 0 means no key and writes null. The key is
			// lowercased on the server and again in the browser.
			if (mainComponent.HotKeys.Count > 0)
			{
				int j = 0;
				w.Write("obj_" + getId() + "._hotkeys = [");
				for (int i = 0; i < mainComponent.HotKeys.Count; i++)
				{
					if (j > 0) w.Write(",");
					w.Write("[" + mainComponent.HotKeys[i].Function);
					if (mainComponent.HotKeys[i].Char != 0)
					{
						w.Write(",('" + mainComponent.HotKeys[i].Char.ToString().ToLower() + "').toLowerCase()");
					}
					else w.Write(",null");
					w.Write("," + mainComponent.HotKeys[i].Alt.ToString().ToLower());
					w.Write("," + mainComponent.HotKeys[i].Shift.ToString().ToLower());
					w.Write("," + mainComponent.HotKeys[i].Ctrl.ToString().ToLower() + "]");
					j++;
				}
				w.Write("];");
			}
			else w.Write("obj_" + getId() + "._hotkeys = null;");

			// write the AddCssFiles array            
			if (mainComponent.AddCssFiles.Count > 0)
			{
				w.Write("obj_" + getId() + "._addCssFiles = [");
				for (int i = 0; i < mainComponent.AddCssFiles.Count; i++)
				{
					if (i > 0) w.Write(",");
					// Resolve the url in the markup file
					string resultFilePath = mainComponent.ResolveUrl(mainComponent.AddCssFiles[i].Path.Replace("\"", "\\\""));
					// Check if there's a chance for the appearence of a session ID in the url
					// It's not always the case so we should cut the session id only when it appears
					Regex rx = new Regex(@"(\(S\([A-Za-z0-9_]+\)\)/)", RegexOptions.Compiled);
					// Removes a cookieless session segment of the form (S(token))/;
					// "/app/(S(x1y2))/css/a.css" becomes "/app/css/a.css", and paths without one
					// are left as they are.
					resultFilePath = rx.Replace(resultFilePath, "");
					w.Write("\"" + resultFilePath + "\"");
				}
				w.Write("];");
			}
			else w.Write("obj_" + getId() + "._addCssFiles = null;");

			// write file path adresses
			if (mainComponent.ImageBrowse.Length > 0 && mainComponent.testFilePath(mainComponent.ImageBrowse))
			{
				w.Write("obj_" + getId() + ".imageBrows = \"" + mainComponent.ResolveUrl(mainComponent.ImageBrowse) + "\";");
			}
			else w.Write("obj_" + getId() + ".imageBrows = null;");

			if (mainComponent.FlashBrowse.Length > 0 && mainComponent.testFilePath(mainComponent.FlashBrowse))
			{
				w.Write("obj_" + getId() + ".flashBrows = \"" + mainComponent.ResolveUrl(mainComponent.FlashBrowse) + "\";");
			}
			else w.Write("obj_" + getId() + ".flashBrows = null;");

			if (mainComponent.MediaBrowse.Length > 0 && mainComponent.testFilePath(mainComponent.MediaBrowse))
			{
				w.Write("obj_" + getId() + ".mediaBrows = \"" + mainComponent.ResolveUrl(mainComponent.MediaBrowse) + "\";");
			}
			else w.Write("obj_" + getId() + ".mediaBrows = null;");
			
			if (mainComponent.UrlBrowse.Length > 0 && mainComponent.testFilePath(mainComponent.UrlBrowse))
			{
				w.Write("obj_" + getId() + ".urlBrows = \"" + mainComponent.ResolveUrl(mainComponent.UrlBrowse) + "\";");
			}
			else w.Write("obj_" + getId() + ".urlBrows = null;");

			// write default Table properties
			if (mainComponent.DefaultTable != null)
			{
				w.Write("obj_" + getId() + ".defaultTable.width = ");
				if (mainComponent.DefaultTable.Width > 0)
				{
					w.Write("\"" + mainComponent.DefaultTable.Width.ToString());
					w.Write((mainComponent.DefaultTable.WidthUnit == Editor.DefaultTableClass.SizeUnit.percent ? "%" : "px") + "\";");
				}
				else
				{
					w.Write("\"\";");
				}
				w.Write("obj_" + getId() + ".defaultTable.height = ");
				if (mainComponent.DefaultTable.Height > 0)
				{
					w.Write("\"" + mainComponent.DefaultTable.Height.ToString());
					w.Write((mainComponent.DefaultTable.HeightUnit == Editor.DefaultTableClass.SizeUnit.percent ? "%" : "px") + "\";");
				}
				else
				{
					w.Write("\"\";");
				}
				w.Write("obj_" + getId() + ".defaultTable.cellPadding = \"" + mainComponent.DefaultTable.CellPadding.ToString() + "\";");
				w.Write("obj_" + getId() + ".defaultTable.cellSpacing = \"" + mainComponent.DefaultTable.CellSpacing.ToString() + "\";");
				w.Write("obj_" + getId() + ".defaultTable.borderWidth = \"" + mainComponent.DefaultTable.BorderWidth.ToString() + "px\";");
				w.Write("obj_" + getId() + ".defaultTable.borderColor = \"" + mainComponent.DefaultTable.BorderColor + "\";");
				w.Write("obj_" + getId() + ".defaultTable.borderStyle = \"" + mainComponent.DefaultTable.BorderStyle.ToString() + "\";");
				w.Write("obj_" + getId() + ".defaultTable.backgroundColor = \"" + mainComponent.DefaultTable.BackgroundColor + "\";");
				w.Write("obj_" + getId() + ".defaultTable.backgroundImage = \"" + mainComponent.DefaultTable.BackgroundImage + "\";");
				w.Write("obj_" + getId() + ".defaultTable.rows = " + mainComponent.DefaultTable.Rows.ToString() + ";");
				w.Write("obj_" + getId() + ".defaultTable.columns = " + mainComponent.DefaultTable.Columns.ToString() + ";");
			}

			// write Enabled*Properties
			if (mainComponent.EnabledUrlProperties != null)
			{
				w.Write("obj_" + getId() + ".EnabledUrlProperties = {");
				w.Write("Protocol: " + mainComponent.EnabledUrlProperties.Protocol.ToString().ToLower() + ",");
				w.Write("URL: " + mainComponent.EnabledUrlProperties.URL.ToString().ToLower() + ",");
				w.Write("ToolTip: " + mainComponent.EnabledUrlProperties.ToolTip.ToString().ToLower() + ",");
				w.Write("Target: " + mainComponent.EnabledUrlProperties.Target.ToString().ToLower());
				w.Write("};");
			}

			if (mainComponent.EnabledImageProperties != null)
			{
				w.Write("obj_" + getId() + ".EnabledImageProperties = {");
				w.Write("Width: " + mainComponent.EnabledImageProperties.Width.ToString().ToLower() + ",");
				w.Write("Height: " + mainComponent.EnabledImageProperties.Height.ToString().ToLower() + ",");
				w.Write("AlternateText: " + mainComponent.EnabledImageProperties.AlternateText.ToString().ToLower() + ",");
				w.Write("URL: " + mainComponent.EnabledImageProperties.URL.ToString().ToLower() + ",");
				w.Write("Alignment: " + mainComponent.EnabledImageProperties.Alignment.ToString().ToLower() + ",");
				w.Write("HorizontalSpacing: " + mainComponent.EnabledImageProperties.HorizontalSpacing.ToString().ToLower() + ",");
				w.Write("VerticalSpacing: " + mainComponent.EnabledImageProperties.VerticalSpacing.ToString().ToLower() + ",");
				w.Write("ShowShadow: " + mainComponent.EnabledImageProperties.ShowShadow.ToString().ToLower() + ",");
				w.Write("Scale: " + mainComponent.EnabledImageProperties.Scale.ToString().ToLower() + ",");
				w.Write("BorderThickness: " + mainComponent.EnabledImageProperties.BorderThickness.ToString().ToLower());
				w.Write("};");
			}

			if (mainComponent.EnabledFlashProperties != null)
			{
				w.Write("obj_" + getId() + ".EnabledFlashProperties = {");
				w.Write("Width: " + mainComponent.EnabledFlashProperties.Width.ToString().ToLower() + ",");
				w.Write("Height: " + mainComponent.EnabledFlashProperties.Height.ToString().ToLower() + ",");
				w.Write("Quality: " + mainComponent.EnabledFlashProperties.Quality.ToString().ToLower() + ",");
				w.Write("URL: " + mainComponent.EnabledFlashProperties.URL.ToString().ToLower() + ",");
				w.Write("Alignment: " + mainComponent.EnabledFlashProperties.Alignment.ToString().ToLower() + ",");
				w.Write("HorizontalSpacing: " + mainComponent.EnabledFlashProperties.HorizontalSpacing.ToString().ToLower() + ",");
				w.Write("VerticalSpacing: " + mainComponent.EnabledFlashProperties.VerticalSpacing.ToString().ToLower() + ",");
				w.Write("Scale: " + mainComponent.EnabledFlashProperties.Scale.ToString().ToLower() + ",");
				w.Write("Autoplay: " + mainComponent.EnabledFlashProperties.Autoplay.ToString().ToLower() + ",");
				w.Write("Transparency: " + mainComponent.EnabledFlashProperties.Transparency.ToString().ToLower() + ",");
				w.Write("BackgroundColor: " + mainComponent.EnabledFlashProperties.BackgroundColor.ToString().ToLower() + ",");
				w.Write("Loop: " + mainComponent.EnabledFlashProperties.Loop.ToString().ToLower());
				w.Write("};");
			}

			if (mainComponent.EnabledMediaProperties != null)
			{
				w.Write("obj_" + getId() + ".EnabledMediaProperties = {");
					w.Write("Width: " + mainComponent.EnabledMediaProperties.Width.ToString().ToLower() + ",");
				w.Write("Height: " + mainComponent.EnabledMediaProperties.Height.ToString().ToLower() + ",");
				w.Write("URL: " + mainComponent.EnabledMediaProperties.URL.ToString().ToLower() + ",");
				w.Write("Alignment: " + mainComponent.EnabledMediaProperties.Alignment.ToString().ToLower() + ",");
				w.Write("ShowControls: " + mainComponent.EnabledMediaProperties.ShowControls.ToString().ToLower() + ",");
				w.Write("ShowStatusBar: " + mainComponent.EnabledMediaProperties.ShowStatusBar.ToString().ToLower() + ",");
				w.Write("Autostart: " + mainComponent.EnabledMediaProperties.Autostart.ToString().ToLower() + ",");
				w.Write("ShowTracker: " + mainComponent.EnabledMediaProperties.ShowTracker.ToString().ToLower());
				w.Write("};");
			}

			if (mainComponent.EnabledBgImageProperties != null)
			{
				w.Write("obj_" + getId() + ".EnabledBgImageProperties = {");
				w.Write("URL: " + mainComponent.EnabledBgImageProperties.URL.ToString().ToLower() + ",");
				w.Write("Repeat: " + mainComponent.EnabledBgImageProperties.Repeat.ToString().ToLower() + ",");
				w.Write("Attachment: " + mainComponent.EnabledBgImageProperties.Attachment.ToString().ToLower() + ",");
				w.Write("Position: " + mainComponent.EnabledBgImageProperties.Position.ToString().ToLower());
				w.Write("};");
			}

			if (mainComponent.EnabledTableProperties != null)
			{
				w.Write("obj_" + getId() + ".EnabledTableProperties = {");
				w.Write("Width: " + mainComponent.EnabledTableProperties.Width.ToString().ToLower() + ",");
				w.Write("Height: " + mainComponent.EnabledTableProperties.Height.ToString().ToLower() + ",");
				w.Write("CellPadding: " + mainComponent.EnabledTableProperties.CellPadding.ToString().ToLower() + ",");
				w.Write("CellSpacing: " + mainComponent.EnabledTableProperties.CellSpacing.ToString().ToLower() + ",");
				w.Write("BorderWidth: " + mainComponent.EnabledTableProperties.BorderWidth.ToString().ToLower() + ",");
				w.Write("BorderColor: " + mainComponent.EnabledTableProperties.BorderColor.ToString().ToLower() + ",");
				w.Write("BorderStyle: " + mainComponent.EnabledTableProperties.BorderStyle.ToString().ToLower() + ",");
				w.Write("BackgroundColor: " + mainComponent.EnabledTableProperties.BackgroundColor.ToString().ToLower() + ",");
				w.Write("ShowShadow: " + mainComponent.EnabledTableProperties.ShowShadow.ToString().ToLower() + ",");
				w.Write("BackgroundImage: " + mainComponent.EnabledTableProperties.BackgroundImage.ToString().ToLower());
				w.Write("};");
			}

			if (mainComponent.EnabledTableCellProperties != null)
			{
				w.Write("obj_" + getId() + ".EnabledTableCellProperties = {");
				w.Write("Width: " + mainComponent.EnabledTableCellProperties.Width.ToString().ToLower() + ",");
				w.Write("Height: " + mainComponent.EnabledTableCellProperties.Height.ToString().ToLower() + ",");
				w.Write("Alignment: " + mainComponent.EnabledTableCellProperties.Alignment.ToString().ToLower() + ",");
				w.Write("VerticalAlignment: " + mainComponent.EnabledTableCellProperties.VerticalAlignment.ToString().ToLower() + ",");
				w.Write("BackgroundColor: " + mainComponent.EnabledTableCellProperties.BackgroundColor.ToString().ToLower() + ",");
				w.Write("BackgroundImage: " + mainComponent.EnabledTableCellProperties.BackgroundImage.ToString().ToLower());
				w.Write("};");
			}

			// Opens the updateToolbar function, which is closed after the toolbar and class-box
			// parts are appended. It returns early when there is no iframe, when reading the
			// selection throws, or when the selection lies outside the editor's own document.
			w.Write("obj_" + getId() + ".updateToolbar = function(){if(!this._iframe) return;");
			w.Write("try{var parent = HTMLEditor.getSelParent(this);");
			w.Write("if(parent.nodeType == 3) parent = parent.parentNode;");
			w.Write("if(parent.ownerDocument != this.getDocument()) return;}catch(ex){return;}");

			if (was_topToolBar)
			{
				w.Write(topToolBar.updateToolBar());
			}

			if (was_bottomToolBar)
			{
				w.Write(bottomToolBar.updateToolBar());
			}

			// update className  box(quick formatting)
			if (changeClass != "" && !mainComponent.QuickTyping)
			{
				w.Write(changeClass + "(obj_" + getId() + ".getClassName());");
			}

			w.Write("};");

			// The writer buffers output, so it must be flushed before its StringWriter text is
			// copied into sb.
			w.Flush();

			sb.Append(sw.GetStringBuilder().ToString());

			// write the localized alerts
			XmlNodes xnl = local.getCollection(null, "main-alerts");
			// All localized arrays and context-menu script below are written only when a
			// "main-alerts" section exists. The popup-windows and context-menu lookups then index
			// [0], so those sections must exist as well.
			if (xnl.Count > 0)
			{
				xnl = local.getCollection(xnl[0], "alert");
				sb.Append("obj_" + getId() + ".main_alerts = [");
				for (int i = 0; i < xnl.Count; i++)
				{
					if (i > 0) sb.Append(",");
					sb.Append("{name: \"" + xnl[i].Attributes["name"].Value + "\",");
					sb.Append("message: \"" + xnl[i].Attributes["message"].Value + "\"}");
				}
				sb.Append("];");

				xnl = local.getCollection(local.getCollection(null, "popup-windows")[0], "popup");

				sb.Append("obj_" + getId() + ".popup_headers = [");
				for (int i = 0; i < xnl.Count; i++)
				{
					if (i > 0) sb.Append(",");
					sb.Append("{name: \"" + xnl[i].Attributes["name"].Value + "\",");
					sb.Append("title: \"" + xnl[i].Attributes["create-title"].Value + "\",");
					sb.Append("message: \"" + xnl[i].Attributes["edit-title"].Value + "\"}");
				}
				sb.Append("];");

				if (!mainComponent.DefaultContextMenu)
				{
					// When DefaultContextMenu is off, the client menu array is emptied item by
					// item before custom items are added.
					sb.Append("try{while(obj_" + getId() + "._ContextMenu.length >0)obj_" + getId() + "._ContextMenu.pop();");
					sb.Append("}catch(e){}");
				}

				if (mainComponent.SuppressContextMenu.Count > 0)
				{
					for (int i = 0; i < mainComponent.SuppressContextMenu.Count; i++)
					{
						// Suppressed items are removed by name, except custom0, which is never
						// sent to RemoveContextMenuItem.
						if (mainComponent.SuppressContextMenu[i].Name != ContextMenu.possibleName.custom0)
						{
							sb.Append("try{obj_" + getId() + ".RemoveContextMenuItem(\""
								+ mainComponent.SuppressContextMenu[i].Name + "\");");
							sb.Append("}catch(e){}");
						}
					}
				}

				if (mainComponent.ContextMenu.Count > 0)
				{
					for (int i = 0; i < mainComponent.ContextMenu.Count; i++)
					{
						// Custom items need both a tag name and a main function. The pushed tuple
						// is [upper-case tag, function, title, false, true, check function or
						// null, false], and each push is wrapped in try/catch so one bad item does
						// not stop the rest.
						if (mainComponent.ContextMenu[i].TagName.Length > 0 && mainComponent.ContextMenu[i].MainFunction.Length > 0)
						{
							sb.Append("try{obj_" + getId() + "._ContextMenu.push([");
							sb.Append("\"" + mainComponent.ContextMenu[i].TagName.ToUpper() + "\",");
							sb.Append(mainComponent.ContextMenu[i].MainFunction + ",");
							sb.Append("\"" + mainComponent.ContextMenu[i].Title + "\",");
							sb.Append("false,");
							sb.Append("true,");
							sb.Append((mainComponent.ContextMenu[i].CheckFunction.Length > 0) ? mainComponent.ContextMenu[i].CheckFunction : "null");
							sb.Append(", false]);}catch(e){}");
						}
					}
				}

				xnl = local.getCollection(local.getCollection(null, "context-menu")[0], "field");

				// Sends the localized context-menu labels as [name, value] pairs to the client's
				// _context_menu_loc.
				sb.Append("obj_" + getId() + "._context_menu_loc([");
				for (int i = 0; i < xnl.Count; i++)
				{
					if (i > 0) sb.Append(",");
					sb.Append("[\"" + xnl[i].Attributes["name"].Value + "\",");
					sb.Append("\"" + xnl[i].Attributes["value"].Value + "\"]");
				}
				sb.Append("]);");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Writes the client functions id_chMode and id_start, only when the edit panel exists.
		/// id_start runs the size fixes, constructs the editor object, applies all settings from
		/// scriptText and then fills and activates the editor asynchronously.
		/// </summary>
		public void scriptsAfter(StringBuilder sb)
		{
			if (waseditPanelN)
			{
				sb.Append("<script type=\"text/javascript\">");
				sb.Append("if(typeof window.obj_" + getId() + " == 'undefined' || window.obj_" + getId() + " == null)");
				sb.Append("window.obj_" + getId() + " = null;");

				// id_chMode returns false when no editor object exists yet or the mode is
				// unchanged. Otherwise it switches mode and re-syncs the toolbars, then returns
				// true.
				sb.Append("window." + getId() + "_chMode = function(mode,after){");
				sb.Append("if(!obj_" + getId() + ") return false;");
				sb.Append("var m = mode; if(m == obj_" + getId() + ".mode())return false;");

				if (was_topToolBar || was_bottomToolBar)
				{
					// With toolbars, switching to 'html' polls every 10 ms until the iframe
					// document has a body before the toolbars are told the mode changed. Other
					// modes update the toolbars and refocus at once.
					sb.Append("function waitDocum(){");
					sb.Append("var doc=null;");
					sb.Append("try{doc = obj_" + getId() + "._iframe.contentWindow.document;}catch(e){return;}");
					sb.Append("if (!doc || !doc.body)");
					sb.Append("{setTimeout(waitDocum,10);return;}");
					if (was_topToolBar)
						sb.Append(topToolBar.chModeName() + "();");
					if (was_bottomToolBar)
						sb.Append(bottomToolBar.chModeName() + "();");

					sb.Append("if(typeof after == \"function\") after();");

					sb.Append("};");
					sb.Append("function waitChange(){");
					sb.Append("if(m=='html')setTimeout(waitDocum,10);");
					sb.Append("else{");
					if (was_topToolBar)
						sb.Append(topToolBar.chModeName() + "();");
					if (was_bottomToolBar)
						sb.Append(bottomToolBar.chModeName() + "();");
					sb.Append("if(typeof after == \"function\") after();");
					sb.Append("obj_" + getId() + ".focusEditor();");
					sb.Append("}");
					sb.Append("}");
					// An empty mode skips setMode and only re-syncs the toolbars; popupClosed
					// depends on this.
					sb.Append("if(m != \"\") obj_" + getId() + ".setMode(m,waitChange); else waitChange();");
				}
				else
				{
					sb.Append("if(m != \"\") obj_" + getId() + ".setMode(m,null);");
					sb.Append("if(typeof after == \"function\") after();");
				}

				sb.Append(" return true;};");

				sb.Append("window." + getId() + "_start = function(){");
				sb.Append("if(typeof HTMLEditor != \"function\") {setTimeout(" + getId() + "_start,100);return;}");
				// As in the bootstrap, a missing main div leads to a bare editor instance instead
				// of the full setup below.
				sb.Append("if(document.getElementById(\"" + mainComponent.mainDivId + "\")==null){");
				sb.Append("new HTMLEditor(\"" + getServerId() + "\",obj_" + getId() + ",\"" + editPanel.getId() + "\",null,null," + modules_list() + "," + images_list() + "); return;}");

				StringWriter sw = new StringWriter();
				HtmlTextWriter w = new HtmlTextWriter(sw);
				// If the global function checked here is undefined, the script folder is treated
				// as misconfigured and the user is asked whether to open a help page.
				w.Write("if(typeof(oboutGetEditor)==\"undefined\"){if (confirm(\"Property 'ScriptFolder' has wrong path\\n\\nClick OK to see how to use property ScriptFolder and PathPrefix\\nor contact http://www.vendor.example/inc/contactus.aspx\")){window.location=\"http://www.vendor.example/editor_new/Editor_properties.aspx\";}}");
				// With a fixed toolbar in IE standards mode, the toolbar gets bHeight pixels and
				// the panel one pixel less than pHeightIE.
				if (mainComponent.FixedToolBar)
				{
					w.Write("if(document.all && document.compatMode != \"BackCompat\"){");
					w.Write("document.getElementById(\"" + topToolBar.getId() + "\").style.height =\"" + mainComponent.bHeight + "px\";");
					w.Write("document.getElementById(\"" + editPanel.getId() + "\").style.height =\"" + (mainComponent.pHeightIE - 1) + "px\";");
					w.Write("}");
				}
				w.Write("var visibleElem = document.getElementById(\"" + topToolBar.getId() + "\");");
				// Walks up from the toolbar element to the body. If any ancestor has display:none,
				// visibleElem is set to null, and the editor is then treated as hidden.
				w.Write("while(visibleElem && visibleElem.tagName && visibleElem.tagName.toUpperCase() != 'BODY')");
				w.Write("{");
				w.Write("if(visibleElem.style && visibleElem.style.display && visibleElem.style.display.toUpperCase() == 'NONE')");
				w.Write("{");
				w.Write("visibleElem = null;");
				w.Write("break;");
				w.Write("}");
				w.Write("visibleElem = visibleElem.parentNode;");
				w.Write("}");
				// Resizes the panel so toolbar and panel together fill the configured height. In a
				// non-IE browser in standards mode, with bHeight 30, pHeight 300 and a toolbar
				// measuring 40, hDiffer = 40+8-30 = 18 and the panel becomes 300-18+9 = 291px.
				if (!mainComponent.FixedToolBar)
				{
					w.Write("if(visibleElem != null && " + mainComponent.Show.ToString().ToLower() + " )");
					w.Write("{");
					w.Write("var barElem  = document.getElementById(\"" + topToolBar.getId() + "\");");
					w.Write("if(document.all && document.compatMode != \"BackCompat\" && navigator.userAgent.toLowerCase().indexOf(\"msie 7\") != -1)");
					w.Write("barElem.style.height = 'auto';");
					w.Write("var txaElem  = document.getElementById(\"" + editPanel.getId() + "\");");
					w.Write("var hDiffer = barElem.offsetHeight+((document.compatMode != \"BackCompat\")?8:0) -((document.all)?((document.compatMode == \"BackCompat\")?"
						+ mainComponent.bHeightIE + ":" + (mainComponent.bHeightIE + 1) + "):" + mainComponent.bHeight + ");");
					w.Write("if(document.all && document.compatMode != \"BackCompat\" && navigator.userAgent.toLowerCase().indexOf(\"msie 7\") != -1)");
					w.Write("barElem.style.overflow = 'hidden';");
					w.Write("txaElem.style.height = (((document.all)?((document.compatMode == \"BackCompat\")?"
						+ mainComponent.pHeightIE + ":" + (mainComponent.pHeightIE + 1) + "):" + mainComponent.pHeight + ")-hDiffer+((document.all)?0:9))+\"px\";");
					w.Write("}");
				}
				else
				{
					// For a fixed toolbar in standards mode, the panel's inline height is only
					// reduced by 8px.
					w.Write("if(visibleElem != null && " + mainComponent.Show.ToString().ToLower() + " && document.compatMode != \"BackCompat\" )");
					w.Write("{");
					w.Write("var txaElem  = document.getElementById(\"" + editPanel.getId() + "\");");
					w.Write("txaElem.style.height = parseInt(txaElem.style.height) -8+\"px\";");
					w.Write("}");
				}
				// The current value of obj_id, possibly null, is passed to the constructor and
				// then replaced by the new instance; a 'notsupported' scriptVersion aborts
				// start-up with an alert.
				w.Write("obj_" + getId() + "= new HTMLEditor(\"" + getServerId() + "\",obj_" + getId() + ",\"" + editPanel.getId() + "\",null,null," + modules_list() + "," + images_list() + ");");
				w.Write("if(obj_" + getId() + " != null && obj_" + getId() + ".scriptVersion == 'notsupported'){alert('HTML Editor: Not supported browser'); return;};");

				w.Write("obj_" + getId() + ".mainDivId = \"" + mainComponent.mainDivId + "\";");
				w.Write("obj_" + getId() + ".panelDivId = \"" + topToolBar.getId() + "\";");
				if (was_bottomToolBar)
				{
					w.Write("obj_" + getId() + ".bottomPanelDivId = \"" + bottomToolBar.getId() + "\";");
				}

				w.Write("obj_" + getId() + "._StartEnd = " + mainComponent.CaretPosition.ToString().ToLower() + ";");
				w.Write("obj_" + getId() + ".mainDivVisible = " + mainComponent.Show.ToString().ToLower() + ";");
				// A display:none ancestor found by the walk above overrides the server's Show
				// setting.
				w.Write("if(visibleElem==null) obj_" + getId() + ".mainDivVisible = false;");

				if (!mainComponent.FixedToolBar)
				{
					// While hidden, the toolbar's offsetHeight is 0, so the sizing calculation is
					// stored as _setRealSize instead of being run now.
					w.Write("if(!obj_" + getId() + ".mainDivVisible)");
					w.Write("{");
					w.Write("obj_" + getId() + "._setRealSize = function () {");
					w.Write("var barElem  = document.getElementById(\"" + topToolBar.getId() + "\");");
					w.Write("var txaElem  = document.getElementById(\"" + editPanel.getId() + "\");");
					w.Write("var hDiffer = barElem.offsetHeight+((document.compatMode != \"BackCompat\")?8:0) -((document.all)?((document.compatMode == \"BackCompat\")?"
						+ mainComponent.bHeightIE + ":" + (mainComponent.bHeightIE + 1) + "):" + mainComponent.bHeight + ");");
					w.Write("if(document.all && document.compatMode != \"BackCompat\" && navigator.userAgent.toLowerCase().indexOf(\"msie 7\") != -1)");
					w.Write("barElem.style.overflow = 'hidden';");
					w.Write("txaElem.style.height = (((document.all)?((document.compatMode == \"BackCompat\")?"
						+ mainComponent.pHeightIE + ":" + (mainComponent.pHeightIE + 1) + "):" + mainComponent.pHeight + ")-hDiffer+((document.all)?0:9))+\"px\";");
					w.Write("};");
					w.Write("}");
				}

				// These names tie the client to hidden fields; content_canceled_event is true only
				// when cancel handlers are attached on the server.
				w.Write("obj_" + getId() + ".mainDivVisibleName = \"mainDivVisible_" + getId() + "\";");
				w.Write("obj_" + getId() + ".content_submitted_name = \"content_submitted_" + getId() + "\";");
				w.Write("obj_" + getId() + ".content_canceled_name = \"content_canceled_" + getId() + "\";");
				w.Write("obj_" + getId() + ".content_canceled_event = " + ((mainComponent.CancelEventHandlerCount > 0) ? "true" : "false" ) + ";");

				try
				{
					// Backslashes in the mapped disk path are doubled for the string literal, so
					// C:\site\loc is written as C:\\site\\loc. If MapPath throws, the property is
					// not written at all.
					w.Write("obj_" + getId() +  "._localization_path = \"" + HttpContext.Current.Server.MapPath((mainComponent.PathPrefix.Length > 0 ? mainComponent.PathPrefix : "") + mainComponent.LocalizationFolder).Replace("\\", "\\\\") + "\";");
				}
				catch (Exception)
				{}

				try
				{
					w.Write("obj_" + getId() + "._dictionaries_path = \"" + HttpContext.Current.Server.MapPath((mainComponent.PathPrefix.Length > 0 ? mainComponent.PathPrefix : "") + mainComponent.DictionariesFolder).Replace("\\", "\\\\") + "\";");
				}
				catch (Exception)
				{}

				if (mainComponent.ClientCancel.Length > 0)
				{
					// ClientCancel is inserted as a raw expression inside try/catch, so a bad
					// reference does not stop the rest of start-up.
					w.Write("try{obj_" + getId() + ".ClientCancel = " + mainComponent.ClientCancel + ";}catch(e){}");
				}
				w.Write(scriptText());
				w.Write("obj_" + getId() + ".chMode = " + getId() + "_chMode;");
				// Closing a popup calls chMode with an empty mode, which re-syncs the toolbars
				// without changing mode.
				w.Write("obj_" + getId() + ".popupClosed = function(){" + getId() + "_chMode('');};");
				w.Write("obj_" + getId() + "._hiddenContent = \"content_" + getId() + "\";");
				w.Write("obj_" + getId() + "._hiddenCSS = \"CSSfile_" + getId() + "\";");
				// The CSS path is read from the rendered hidden field at run time, not baked in,
				// so it reflects the value in the page's field.
				w.Write("obj_" + getId() + "._CSSfile=(document.getElementsByName(\"CSSfile_" + getId() + "\")[0].value);");
				
				w.Flush();

				// IconArray touches the file system and can throw. The script written so far is
				// already in sb by then, so it is left without the icon array.
				try
				{
					sb.Append(sw.GetStringBuilder().ToString());
					sb.Append("obj_" + getId() + "._IconArray = " + IconArray() + ";");
				}
				catch (Exception)
				{
				}

				// After the wait indicator opens, a zero-delay timeout fills the text area from
				// the content_id_org field written by D_Render and then activates the editor.
				sb.Append("obj_" + getId() + ".openWait();");
				sb.Append("window.setTimeout(function(){");
				sb.Append("obj_" + getId() + "._textArea.value =obj_" + getId() + "._prepareHTML(document.getElementsByName(\"content_" + getId() + "_org\")[0]);");
				sb.Append("obj_" + getId() + ".activate();");
				sb.Append("},0);");
				sb.Append("};");
				sb.Append("</script>");
			}
		}

		/// <summary>
		/// Does nothing; LoadPostData always returns false.
		/// </summary>
		public void RaisePostDataChangedEvent()
		{
		}

		/// <summary>
		/// Reads back the three fields written at render time. It stores the decoded content in
		/// SavedContent, replaces CSSfile when posted and updates Show. It always returns false.
		/// </summary>
		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			// Reset the value of the textbox on postback
			string _toSave = postCollection["content_" + getId()];
			if (_toSave != null)
			{
				// Entities are reversed in the opposite order to encoding, with &amp; last, so
				// "&amp;lt;" becomes "&lt;" and not "<". Only these four entities are decoded;
				// other entities in the posted value are kept as they are.
				string _altered = _toSave.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&amp;", "&");
				// A value that is exactly "<br />" is stored as empty content.
				if (_altered == "<br />")
				{
					_altered = "";
				}
				SavedContent = _altered;
			}
			else
			{
				// Null records that no content field came back, which D_OnPreRender tests.
				SavedContent = null;
			}

			string _toSaveCSS = postCollection["CSSfile_" + getId()];
			if (_toSaveCSS != null)
			{
				CSSfile = _toSaveCSS;
			}

			string _toSaveDiv = postCollection["mainDivVisible_" + getId()];
			if (_toSaveDiv != null)
			{
				// Any posted value other than "true" hides the editor; if the field is absent,
				// Show keeps its current value.
				if (_toSaveDiv == "true")
				{
					mainComponent.Show = true;
				}
				else
				{
					mainComponent.Show = false;
				}
			}
			return false;
		}

		/// <summary>
		/// Null until LoadPostData sees a content field; it then holds the decoded text, possibly
		/// empty.
		/// </summary>
		public string SavedContent = null;

		/// <summary>
		/// Page path counterpart of getBeforeHTML's hidden fields, registered through the script
		/// helper. The content fields are written later by D_Render.
		/// </summary>
		public void D_OnPreRender(EventArgs e)
		{
			mainComponent.ScriptManagerHelper.RegisterHiddenField("mainDivVisible_" + getId(), mainComponent.Show ? "true" : "false");
			mainComponent.ScriptManagerHelper.RegisterHiddenField("GalraRaVersion", Editor.componentVersion.Replace(".", "_"));
			mainComponent.ScriptManagerHelper.RegisterHiddenField(getUniqueId(), "");

			if (SavedContent != null)
			{
				content = content;
			}

			mainComponent.ScriptManagerHelper.RegisterHiddenField("CSSfile_" + getId(), mainComponent.getRealCSSPath(CSSfile, "quickformat.css", "quickformat", ""));
			mainComponent.ScriptManagerHelper.RegisterHiddenField("FolderScript", FolderScript);
			mainComponent.ScriptManagerHelper.RegisterHiddenField("FolderScriptSession", FolderScriptSession);
			mainComponent.ScriptManagerHelper.RegisterHiddenField("FolderStyle", _FolderStyle);
			mainComponent.ScriptManagerHelper.RegisterHiddenField("FolderIcon", _FolderIcon);

			// The submit hook is registered on first load or on any postback that is not
			// asynchronous, and is wrapped in try/catch so a missing client object does not block
			// submission.
			if (!mainComponent.Page.IsPostBack || !mainComponent.ScriptManagerHelper.IsInAsyncPostBack)
			{
				mainComponent.ScriptManagerHelper.RegisterOnSubmitStatement("submit" + getId(), "try{obj_"+getId()+".__submit();}catch(e){}");
			}
		}

		/// <summary>
		/// Writes an empty content_id field that the client fills before submit, plus
		/// content_id_org with the same encoding as getBeforeHTML, for id_start to load from. The
		/// children that exist are then rendered in the order top toolbar, panel, bottom toolbar.
		/// </summary>
		public void D_Render(HtmlTextWriter output)
		{
			output.Write(HiddenField("content_" + getId(), ""));
			output.Write(HiddenField("content_" + getId() + "_org",
									content.Replace("&", "&amp;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;")
									.Replace("\\n", "\\\\n").Replace("\n", "\\n").Replace("\r", "")));

			if (was_topToolBar)
			{
				topToolBar.show(output);
			}

			if (waseditPanelN)
			{
				editPanel.show(output);
			}

			if (was_bottomToolBar)
			{
				bottomToolBar.show(output);
			}
		}

		#endregion
		#endregion after Properties/Events/Methods
	}
}
