/*
 * Serves a rich-text editor as a Web Forms control that owns an inner HTMLEditor and, when
 * ShowQuickFormat is on, a ClassListBox, and renders both inside one outer div and table. Most
 * options live in view state, seeded from a field default on first read, while folder names and
 * sizes are plain fields. OnLoad inspects ancestor panels, LoadPostData reads hidden flag fields,
 * and RaisePostDataChangedEvent turns those flags into server events. The toolbar, labels and
 * panel heights are built once per request by _CreateChildControls, which PreRender, Render or
 * getHTML call lazily behind the was_CreateChildControls guard. Client script is either written
 * inline around the markup or registered through script helpers inside AJAX panels.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.IO;
using System.Data;
using System.Xml;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Diagnostics;

namespace DrameTec.Editor
{
[
PersistChildren(false), ParseChildren(true),
Themeable(true),
ValidationProperty("Content")
]

public partial class Editor : Control, INamingContainer, IPostBackEventHandler , IPostBackDataHandler
{
    /// <summary>
    /// Set by LoadPostData from the posted hidden fields and read by RaisePostDataChangedEvent
    /// later in the same request. Each flag is reset to false just before its field is read, so
    /// only the current post decides it.
    /// </summary>
    bool was_EventClickSubmit;
    bool was_EventClickCancel;
    bool was_EventContentChanged;
    /// <summary>
    /// Counts add and remove calls on ClickCancel, not distinct handlers. Adding one handler twice
    /// gives 2, and each remove call subtracts 1 whatever the handler list held. Code in the same
    /// assembly reads it through CancelEventHandlerCount.
    /// </summary>
    int _CancelEventHandlerCount;

    /// <summary>
    /// Handlers are kept in the control's shared Events list under the EventClickSubmit key object,
    /// not in a delegate field, so subscribing and raising both go through that key.
    /// </summary>
    public event ClickSubmitEventHandler ClickSubmit
    {
        add
        {
            Events.AddHandler(EventClickSubmit,value);
        }
        remove
        {
            Events.RemoveHandler(EventClickSubmit,value);
        }
    }
    /// <summary>
    /// Only the object identity of this key matters. Being static it is shared by every Editor,
    /// which works because each control has its own Events list.
    /// </summary>
    public static readonly object EventClickSubmit = new object();
    /// <summary>
    /// Reads the combined delegate from Events. The entry is null when nobody subscribed, and then
    /// nothing runs. A derived control can override this to act before the handlers or instead of
    /// them.
    /// </summary>
    protected virtual void RaiseClickSubmit(EventArgs e)
    {
        ClickSubmitEventHandler clickSubmitHandler = (ClickSubmitEventHandler)Events[EventClickSubmit];
        if (clickSubmitHandler != null) clickSubmitHandler(this, e);
    }
	
    /// <summary>
    /// Read-only view of _CancelEventHandlerCount for code in the same assembly, so it can tell
    /// whether server code has attached Cancel handlers.
    /// </summary>
    internal int CancelEventHandlerCount {
        get {
            return _CancelEventHandlerCount;
        }
    }
    
    /// <summary>
    /// Unlike the other two events, each add and each remove also moves _CancelEventHandlerCount.
    /// </summary>
    public event ClickCancelEventHandler ClickCancel
	{
		add
		{
			Events.AddHandler(EventClickCancel,value);
			_CancelEventHandlerCount += 1;
		}
		remove
		{
			Events.RemoveHandler(EventClickCancel,value);
			_CancelEventHandlerCount -= 1;
		}
	}
	public static readonly object EventClickCancel = new object();
	/// <summary>
	/// Same lookup as RaiseClickSubmit but with the cancel key. With no subscribers the entry is
	/// null and the call does nothing.
	/// </summary>
	protected virtual void RaiseClickCancel(EventArgs e)
	{
		ClickCancelEventHandler clickCancelHandler = (ClickCancelEventHandler)Events[EventClickCancel];
		if (clickCancelHandler != null) clickCancelHandler(this, e);
	}


    /// <summary>
    /// Stored under EventContentChanged. D_OnPreRender and getHTML emit the content_changed hidden
    /// field only when this entry is non-null. With no server handler the field is absent, so
    /// LoadPostData reads null and the flag stays false.
    /// </summary>
    public event ContentChangedEventHandler ContentChanged
	{
		add
		{
			Events.AddHandler(EventContentChanged,value);
		}
		remove
        {
			Events.RemoveHandler(EventContentChanged,value);
        }
	}
    public static readonly object EventContentChanged = new object();
	/// <summary>
	/// Called from RaisePostDataChangedEvent when the content_changed field was posted as 1.
	/// </summary>
	protected virtual void RaiseContentChanged(EventArgs e)
	{
		ContentChangedEventHandler contentChangedHandler = (ContentChangedEventHandler)Events[EventContentChanged];
		if (contentChangedHandler != null) contentChangedHandler(this, e);
	}
	
    /// <summary>
    /// The page calls this only after LoadPostData returned true. The flags are checked in a fixed
    /// order, so within one postback ContentChanged handlers run before ClickSubmit and ClickSubmit
    /// before ClickCancel. Several can fire together when the client set more than one field to 1.
    /// </summary>
    public void RaisePostDataChangedEvent()
    {
        if (was_EventContentChanged)
        {
   			RaiseContentChanged(EventArgs.Empty);
        }

        if (was_EventClickSubmit)
        {
  			RaiseClickSubmit(EventArgs.Empty);
        }

        if (was_EventClickCancel)
        {
            RaiseClickCancel(EventArgs.Empty);
        }
    }
    /// <summary>
    /// Does nothing. This control's server events arrive through the post-data path, LoadPostData
    /// followed by RaisePostDataChangedEvent, not through postback event arguments.
    /// </summary>
    public void RaisePostBackEvent(String eventArgument)
    {  
    }
    /// <summary>
    /// Called because D_OnPreRender registers the control with RegisterRequiresPostBack. Each field
    /// name is a fixed prefix plus ClientID, so for ClientID Editor1 the submit flag is read from
    /// content_submitted_Editor1. Only the exact string 1 counts as set. postDataKey is passed on
    /// unchanged to the inner editor.
    /// </summary>
    public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
    { 

        // An absent field leaves ShowQuickFormat as it was. A present field turns it off only for
        // the exact text false. Any other value, including False or an empty string, turns it on.
        string s = postCollection["ShowQuickFormat_" + getId()];
        if( s != null )
        {
            if(s=="false") ShowQuickFormat = false;
            else           ShowQuickFormat = true;
        }
        
        was_EventContentChanged = false;
        s = postCollection["content_changed_" + getId()];
        if (s != null && s == "1") was_EventContentChanged = true;
     
        was_EventClickSubmit = false;
        s = postCollection["content_submitted_" + getId()];
        if(s!=null && s=="1") was_EventClickSubmit = true;  

        was_EventClickCancel = false;
        s = postCollection["content_canceled_" + getId()];
        if (s != null && s == "1") was_EventClickCancel = true;

        // The inner HTMLEditor reads its own fields from the same collection. Its return value is
        // ignored, so only the three flags decide what this method returns.
        HTMLEditor.LoadPostData(postDataKey, postCollection);

        // True when any flag is set, which makes the page call RaisePostDataChangedEvent. For
        // example, a post with only content_canceled set to 1 returns true, and later only
        // ClickCancel is raised.
        return (was_EventClickSubmit || was_EventContentChanged || 
            was_EventClickCancel);
    }
    /// <summary>
    /// Returning true marks each event bubbled up from a child control as handled, so none of them
    /// travels on to this control's parents.
    /// </summary>
    protected override bool OnBubbleEvent(object source, EventArgs args)
    {
        return true;
    }

    /// <summary>
    /// Pixel sizes used by _CreateChildControls. The IE variants are used when the browser name
    /// contains IE, and also at design time. A toolbar with barRows extra rows is toolBarHeight +
    /// rowIncrement*barRows high: 28 + 33*2 = 94 px, or 38 + 29*2 = 96 px for the IE variant.
    /// </summary>
    internal const uint toolBarHeight = 28;
	internal const uint toolBarHeightIE = 38;
	internal const uint rowIncrement = 33;
	internal const uint rowIncrementIE = 29;
	/// <summary>
	/// Subtracted from the total height to give the edit panel height. With Height 400 the panel
	/// gets 400-88 = 312 px, or 400-89 = 311 px in the IE variant.
	/// </summary>
	internal const uint panelDiffer = 88;
	internal const uint panelDifferIE = 89;
	/// <summary>
	/// Subtracted from the total height for the quick-format list: 400-64 = 336 px, or 400-56 = 344
	/// px in the IE variant.
	/// </summary>
	internal const uint QF_Differ = 64;
	internal const uint QF_DifferIE = 56;
    
    /// <summary>
    /// Lower limits used by the Width and Height setters. A value below them is ignored without an
    /// error.
    /// </summary>
    internal const uint totalWidthMin = 50;
    internal const uint totalHeightMin = 10;

    /// <summary>
    /// Start value only. _CreateChildControls overwrites it with totalHeight - QF_Differ, so with
    /// Height 400 it becomes 336.
    /// </summary>
    public int QF_Height = 328;
    /// <summary>
    /// The three totals are written together by the Height setter. They are plain fields, not view
    /// state entries.
    /// </summary>
    uint totalHeight = 400;
    uint totalHeightTT = 400;
    uint totalHeightIE = 400;
    /// <summary>
    /// Recomputed from the totals in _CreateChildControls before they are used.
    /// </summary>
    uint panelHeight = 304;
    uint panelHeightIE = 300;
    uint QF_HeightIE = 333;
					
    /// <summary>
    /// 0 means the outer div gets no width rule.
    /// </summary>
    uint totalWidth = 0;

	/// <summary>
	/// barRows counts separator buttons. Each row adds rowIncrement px to the toolbar and takes
	/// the same amount from the edit panel.
	/// </summary>
	public int barRows = 0;
	/// <summary>
	/// Outputs of _CreateChildControls. The bHeight values are toolbar heights and the pHeight
	/// values edit panel heights, each in a plain and an IE variant. They are public but are
	/// recomputed on each build.
	/// </summary>
	public int bHeight = 0;
	public int bHeightIE = 0;
	public int pHeight = 0;
	public int pHeightIE = 0;
	
    /// <summary>
    /// Seeds ViewState["Content"] when Content is read in a request where view state holds no
    /// content yet.
    /// </summary>
    string _content = "";

    /// <summary>
    /// Running group number while the preset toolbar is built. Each group of related buttons takes
    /// the next value, and the buttons of one group are constructed with the same value.
    /// </summary>
    public int groupNumberN;
    /// <summary>
    /// Captured in the constructor from Control.Context. When it is null, Design() reports design
    /// mode.
    /// </summary>
    public HttpContext PageContext;

    /// <summary>
    /// Created lazily by the path helpers below, only when Design() is true, to map virtual paths
    /// without an HTTP request.
    /// </summary>
    ControlDesignerHelper cdh;

    /// <summary>
    /// A value below totalHeightMin is ignored, so Height = 5 keeps 400. Heights that pass here can
    /// still be too small for the toolbar and make _CreateChildControls throw later. With no extra
    /// toolbar rows the smallest height that passes there is 90.
    /// </summary>
    [
     DefaultValue(400),
     Category("Appearance"),
     Description("Height of control."),
     Bindable(true)
    ]
    public int Height
    {
        get { return (int)totalHeightTT; }
        set
        {
            if(value >= totalHeightMin)
            {
                totalHeightTT = (uint)value;
                totalHeight = (uint)value;
                totalHeightIE = (uint)value;
            }
        }
    }

    /// <summary>
    /// Accepts 0 or any value of at least 50. Width = 20 is ignored and the old value kept.
    /// Negative values fail both tests and are ignored as well, so the uint cast never receives
    /// one.
    /// </summary>
    [
     Category("Appearance"),
     Bindable(true),
     Description("Width of control."),
     DefaultValue(0)
    ]
    public int Width
    {
        get { return (int)totalWidth; }
        set
        {
            if(value >= totalWidthMin || value == 0) totalWidth = (uint)value;
        }
    }

    /// <summary>
    /// The rules run in order, so the order matters. Spaces are collapsed first, head/script/style
    /// tags are normalised before their bodies are removed, block tags become \r before every
    /// remaining tag is removed, and named entities are mapped before the catch-all &amp;xx; rule
    /// deletes the rest. &amp;amp; is mapped last, so the &amp; it leaves is kept.
    /// </summary>
    static readonly string[,] stripTagRules = new string[,]
    {
        {"( )+", " "},
        {"<( )*head([^>])*>", "<head>"},
        {"(<( )*(/)( )*head( )*>)", "</head>"},
        {"(<head>).*?(</head>)", string.Empty},
        {"<( )*script([^>])*>", "<script>"},
        {"(<( )*(/)( )*script( )*>)", "</script>"},
        {"(<script>).*?(</script>)", string.Empty},
        {"<( )*style([^>])*>", "<style>"},
        {"(<( )*(/)( )*style( )*>)", "</style>"},
        {"(<style>).*?(</style>)", string.Empty},
        {"<( )*td([^>])*>(<( )*br( )*(/)*>)*", " "},
        {"(<( )*br( )*(/)*>)*( )*</td([^>])*>(<( )*br( )*(/)*>)*", ""},
        {"(\\r|\\n)*<( )*br( )*(/)*>", "\r"},
        {"(\\r|\\n)*<( )*li( )*>", "\r"},
        {"(\\r|\\n)*<( |/)*div([^>])*>", "\r"},
        {"(\\r|\\n)*<( )*tr([^>])*>", "\r"},
        {"(\\r|\\n)*<( |/)*p([^>])*>", "\r"},
        {"(\\r|\\n)*</table([^>])*>", "\r"},
        {"(\\r|\\n)*</(ol|ul)([^>])*>", "\r"},
        {"<[^>]*>", string.Empty},
        {" ", " "},
        {"&bull;", " * "},
        {"&lsaquo;", "<"},
        {"&rsaquo;", ">"},
        {"&trade;", "(tm)"},
        {"&frasl;", "/"},
        {"&lt;", "<"},
        {"&gt;", ">"},
        {"&copy;", "(c)"},
        {"&reg;", "(r)"},
        {"&nbsp;", " "},
        {"&(?!amp;)(.{2,6});", string.Empty},
        {"&amp;", "&"}
    };

    /// <summary>
    /// Runs after all line breaks have become \r. Spaces next to breaks and tabs are dropped, runs
    /// of \r collapse to one, and runs of spaces collapse to one. For a\r  \rb the first rule gives
    /// a\r\rb and the [\r]+ rule then gives a\rb, so blank lines do not survive.
    /// </summary>
    static readonly string[,] stripSpaceRules = new string[,]
    {
        {"(\r)*( )+(\r)", "\r\r"},
        {"(\r)( )+", "\r"},
        {"(\t)( )+(\t)", "\t\t"},
        {"(\t)( )+(\r)", "\t\r"},
        {"(\r)( )+(\t)", "\r\t"},
        {"(\r)(\t)+(\r)", "\r\r"},
        {"(\r)(\t)+", "\r\t"},
        {"[\r]+", "\r"},
        {"[ ]+", " "}
    };

    /// <summary>
    /// Removes one newline or space at each end, not a full trim. ^ matches only at the very start
    /// of the text, so \n\nx becomes \nx.
    /// </summary>
    static readonly string[,] stripEdgeRules = new string[,]
    {
        {"[\n ]$", ""},
        {"^[\n ]", ""}
    };

    /// <summary>
    /// Each row is a pattern and its replacement. Patterns run in row order and ignore case, and
    /// each runs over the result of the one before, so a later rule sees what earlier rules
    /// produced.
    /// </summary>
    static void ApplyReplacements(ref string text, string[,] rules)
    {
        for(int i = 0; i < rules.GetLength(0); i++)
        {
            text = Regex.Replace(text, rules[i, 0], rules[i, 1], RegexOptions.IgnoreCase);
        }
    }

    /// <summary>
    /// Converts HTML to text in four passes. The original \r, \n and tabs are flattened first, so
    /// line breaks in the output come only from block tags. The tag rules turn those tags into \r,
    /// the space rules tidy runs of \r and spaces, and then \r becomes \n and the edges are
    /// trimmed. For &lt;p&gt;Hi&amp;nbsp;&amp;amp;&lt;br&gt;there&lt;/p&gt; the result is Hi &amp;,
    /// a newline, then there.
    /// </summary>
    private string StripHTML(string source)
    {
        string text = "";
        try
        {
            text = source.Replace("\r", " ");
            text = text.Replace("\n", " ");
            text = text.Replace("\t", string.Empty);
            ApplyReplacements(ref text, stripTagRules);
            text = text.Replace("\n", "\r");
            ApplyReplacements(ref text, stripSpaceRules);
            text = text.Replace("\r", "\n");
            ApplyReplacements(ref text, stripEdgeRules);
            return text;
        }
        catch
        {
            // Any exception returns the text as far as it had been converted. A null source throws
            // at the first Replace, so the result is the empty string.
            return text;
        }
    }

    [
     Description("Editor's Plain Text Content."),
     Browsable(false),
     DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
    ]
    public string PlainText
    {
        // Recomputed from Content on every read; nothing is cached.
        get { return StripHTML(Content); }
    }

    [
     Description("Editor's HTML Content."),
     Category("Appearance"),
     Bindable(true),
     DefaultValue("")
    ]
    public string Content
    {
        // When the inner editor holds SavedContent from a postback, it is copied into view state
        // only if CallbackContent is true. SavedContent is cleared in both cases, so posted
        // content is applied at most once. qPreRender makes the same copy, so view state holds the
        // content before it is saved.
        get
        {
            if( ViewState["Content"] == null ) ViewState["Content"] = this._content;
            if(_HTMLEditor != null && _HTMLEditor.SavedContent != null)
            {
                if(CallbackContent) ViewState["Content"] = _HTMLEditor.SavedContent;
                _HTMLEditor.SavedContent = null;
            }
            return (string)ViewState["Content"];
        }
        // Clearing SavedContent makes a value set in code win over posted content that has not
        // been read yet, for example content assigned in a Load handler after post data was
        // loaded.
        set
        {
            ViewState["Content"] = value;
            if(_HTMLEditor != null) _HTMLEditor.SavedContent = null;
        }
    }

    /// <summary>
    /// Name of the client-side object: obj_Editor1 for ClientID Editor1. qPreRender uses the same
    /// prefix for its start-script key.
    /// </summary>
    internal string JSobject
    {
        get { return "obj_" + getId(); }
    }

    [
     Category("Appearance"),
     Bindable(true),
     Description("Show the component on page load."),
     DefaultValue(true)
    ]
    public bool Show
    {
        // The pattern most options here follow: a missing entry is first filled from the field
        // default, so even a read writes to view state. Entries added after view state tracking
        // has started are saved with the page, so a default that was read once becomes part of the
        // saved state. myRender writes display:none when this is false.
        get
        {
            if( ViewState["Show"] == null ) ViewState["Show"] = this._Show;
            return (bool)ViewState["Show"];
        }
        set
        {
            ViewState["Show"] = value;
        }
    }
    bool _Show = true;
    
    [
     Category("Behavior"),
     Bindable(true),
     Description("Inner debug property.")
	]
    internal bool Debug
    {
        // A plain field, not view state, and internal despite its designer attributes.
        get { return _Debug;	}
        set	{ _Debug = value;	}
    }
    bool _Debug = false;
    
    [
     Category("Behavior"),
     Bindable(true),
	 Description("Any dropping to Editor's panel is prohibited."),
	 DefaultValue(false)
	]
    public bool NoDrop
    {
        get    	
    	{
            if( ViewState["NoDrop"] == null ) ViewState["NoDrop"] = this._NoDrop;
            return (bool)ViewState["NoDrop"];
    	}
        set	
    	{
            ViewState["NoDrop"] = value;
    	}
    }
    bool _NoDrop = false;
    
    [
     Category("Appearance"),
     Bindable(true),
	 Description("Default Editor's context menu enabled."),
     DefaultValue(true)
	]
    public bool DefaultContextMenu
    {
        get    	
    	{
            if( ViewState["DefaultContextMenu"] == null ) ViewState["DefaultContextMenu"] = this._DefaultContextMenu;
            return (bool)ViewState["DefaultContextMenu"];
    	}
        set	
    	{
            ViewState["DefaultContextMenu"] = value;
    	}
    }
    bool _DefaultContextMenu = true;

	/// <summary>
	/// True when no context was captured at construction, or when the site reports design mode. A
	/// normal request without a site gives false. Any exception also counts as design mode. Design
	/// mode makes template errors skip silently and gives fixed pixel heights instead of browser
	/// expressions.
	/// </summary>
	internal bool Design()
	{
		try
		{
			if(PageContext == null) return true;
			if(Site != null) return Site.DesignMode;
			return false;
		}
		catch
		{
			return true;
		}
    }
	[
     Category("Behavior"),
     Bindable(true),
	 Description("Any pasting to Editor's panel is prohibited."),
	 DefaultValue(false)
	]
    public bool NoPaste
    {
        get    	
    	{
            if( ViewState["NoPaste"] == null ) ViewState["NoPaste"] = this._NoPaste;
            return (bool)ViewState["NoPaste"];
    	}
        set	
    	{
            ViewState["NoPaste"] = value;
    	}
    }
    bool _NoPaste = false;

    [
     Category("Behavior"),
     Bindable(true),
     DefaultValue(true),
	 Description("Keyboard use is anabled.")
	]
    public bool KeyboardEnabled
    {
        get    	
    	{
            if( ViewState["KeyboardEnabled"] == null ) ViewState["KeyboardEnabled"] = this._KeyboardEnabled;
            return (bool)ViewState["KeyboardEnabled"];
    	}
        set	
    	{
            ViewState["KeyboardEnabled"] = value;
    	}
    }
    bool _KeyboardEnabled = true;
    
	[
     Category("Behavior"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Supporting of validation controls on client-side.")
	]
    public bool ClientValidation
    {
        get    	
    	{
            if( ViewState["ClientValidation"] == null ) ViewState["ClientValidation"] = this._ClientValidation;
            return (bool)ViewState["ClientValidation"];
    	}
        set	
    	{
            ViewState["ClientValidation"] = value;
    	}
    }
    bool _ClientValidation = false;
    
    [
     Category("Behavior"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Use predicated tags in content HTML.")
	]
    public bool PredicatedTags
    {
        get    	
    	{
            if( ViewState["PredicatedTags"] == null ) ViewState["PredicatedTags"] = this._PredicatedTags;
            return (bool)ViewState["PredicatedTags"];
    	}
        set	
    	{
            ViewState["PredicatedTags"] = value;
    	}
    }
    bool _PredicatedTags = false;

    [
     Category("Appearance"),
     Bindable(true),
     DefaultValue(true),
	 Description("Initialy special image will be shown in place of each Anchor.")
	]
    public bool ShowAnchors
    {
        get    	
    	{
            if( ViewState["ShowAnchors"] == null ) ViewState["ShowAnchors"] = this._ShowAnchors;
            return (bool)ViewState["ShowAnchors"];
    	}
        set	
    	{
            ViewState["ShowAnchors"] = value;
    	}
    }
    bool _ShowAnchors = true;

    [
     Category("Behavior"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Remain or not LF characters in content on submit.")
	]
    public bool RemainLfOnSubmit
    {
        get    	
    	{
            if( ViewState["RemainLfOnSubmit"] == null ) ViewState["RemainLfOnSubmit"] = this._RemainLfOnSubmit;
            return (bool)ViewState["RemainLfOnSubmit"];
    	}
        set	
    	{
            ViewState["RemainLfOnSubmit"] = value;
    	}
    }
    bool _RemainLfOnSubmit = false;
    
    [
     Category("Appearance"),
     Bindable(true),
     DefaultValue(true),
	 Description("Initialy special image will be shown in place of each PlaceHolder.")
	]
    public bool ShowPlaceHolders
    {
        get    	
    	{
            if( ViewState["ShowPlaceHolders"] == null ) ViewState["ShowPlaceHolders"] = this._ShowPlaceHolders;
            return (bool)ViewState["ShowPlaceHolders"];
    	}
        set	
    	{
            ViewState["ShowPlaceHolders"] = value;
    	}
    }
    bool _ShowPlaceHolders = true;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Right to left direction of content.")
	]
    public bool Rtl
    {
        get    	
    	{
            if( ViewState["Rtl"] == null ) ViewState["Rtl"] = this._Rtl;
            return (bool)ViewState["Rtl"];
    	}
        set	
    	{
            ViewState["Rtl"] = value;
    	}
    }
    bool _Rtl = false;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Images's src as relative URL.")
	]
    public bool RelImgUrls
    {
        get    	
    	{
            if( ViewState["RelImgUrls"] == null ) ViewState["RelImgUrls"] = this._RelImgUrls;
            return (bool)ViewState["RelImgUrls"];
    	}
        set	
    	{
            ViewState["RelImgUrls"] = value;
    	}
    }
    bool _RelImgUrls = false;
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Page scrolls to Editor if it is not in view.")
	]
    public bool ScrollIntoView
    {
        get    	
    	{
            if( ViewState["ScrollIntoView"] == null ) ViewState["ScrollIntoView"] = this._ScrollIntoView;
            return (bool)ViewState["ScrollIntoView"];
    	}
        set	
    	{
            ViewState["ScrollIntoView"] = value;
    	}
    }
    bool _ScrollIntoView = false;

    [
     Category("Appearance"),
     Bindable(true),
     DefaultValue(true),
	 Description("Show QuickFormat panel.")
	]
    public bool ShowQuickFormat
    {
         // Besides markup and code, LoadPostData sets this from the ShowQuickFormat_<ClientID>
         // hidden field, so a change made on the client survives the postback. When false, the
         // ClassListBox is not wired, loaded, rendered or styled, and the editor table has a
         // single cell.
         get    	
    	{
            if( ViewState["ShowQuickFormat"] == null ) ViewState["ShowQuickFormat"] = this._ShowQuickFormat;
            return (bool)ViewState["ShowQuickFormat"];
    	}
        set{ 
            ViewState["ShowQuickFormat"] = value; 
        }
    }
    bool _ShowQuickFormat = true;
    
    /// <summary>
    /// A plain field. It is read when the HTMLEditor property first builds the inner editor, and by
    /// getImagePath on each call. A change made after the inner editor exists does not reach that
    /// editor's folders.
    /// </summary>
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue("ed_styles"),
	 Description("Style file and images folder property.")
	]
    public string StyleFolder
    {
        get    { return _StyleFolder;	}
        set	{ _StyleFolder = value;	 }
    }
    string _StyleFolder = "ed_styles";

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue("ed_localization"),
	 Description("Localization folder property.")
	]
    public string LocalizationFolder
    {
        get    { return _LocalizationFolder;	}
        set	{ _LocalizationFolder = value;	 }
    }
    string _LocalizationFolder = "ed_localization";

    /// <summary>
    /// Passed to Localization in _CreateChildControls, together with the localization folder, to
    /// choose the language file.
    /// </summary>
    [
     Category("Appearance"),
     Bindable(true),
		DefaultValue("en"),
	 Description("Language used in control.")
	]
    public string Language
    {
        get
    	{
            if( ViewState["Language"] == null ) ViewState["Language"] = this._Language;
            return (string)ViewState["Language"];
    	}
        set{ 
            ViewState["Language"] = value; 
        }
    }
    string _Language = "en";
    
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue("ed_icons"),
	 Description("Icons folder property.")
	]
    public string IconFolder
    {
        get    { return _IconFolder;	}
        set	{ _IconFolder = value;	 }
    }
    string _IconFolder = "ed_icons";
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue("ed_templates"),
	 Description("Templates folder property.")
	]
    public string TemplateFolder
    {
        get    { return _TemplateFolder;	}
        set	{ _TemplateFolder = value;	 }
    }
    string _TemplateFolder = "ed_templates";

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(""),
	 Description("Template file name.")
	]
    public string Template
    {
        get    { return _Template;	}
        // Applies the template as soon as it is set, using the PathPrefix and TemplateFolder
        // values current at that moment, so those must already hold their final values. Properties
        // set after Template override the values the template set.
        set
		{
			_Template = value;
			// With PathPrefix /app/ and the default folder this gives /app/ed_templates. No slash
			// is added, so a prefix without a trailing slash runs straight into the folder name.
			string path = (PathPrefix.Length > 0 ? PathPrefix : "") + TemplateFolder;
			Localization template = new Localization("template",  path, value, Page, false, Design());
			diveItem(this, template, null);
		}
    }
    string _Template = "";
    /// <summary>
    /// Applies the template nodes to obj recursively. "property" nodes are set through type
    /// converters. "collection" nodes create item objects of type DrameTec.Editor.&lt;name&gt; with
    /// a no-argument constructor, fill each one in turn, and then pass it to the collection's Add.
    /// </summary>
    void diveItem(object obj, Localization template, XmlNode rootItem)
    {
        BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase;

        XmlNodes properties = template.getCollection(rootItem, "property");
        for(int i = 0; i < properties.Count; i++)
        {
            // Skipping template on the editor itself stops a template from setting Template and
            // loading itself again. A node that lacks a name or value attribute makes the indexer
            // return null, and reading Value then throws.
            if(properties[i].Attributes["name"].Value.ToLower() == "template" && obj == this) continue;
            setProperty(obj, properties[i].Attributes["name"].Value, properties[i].Attributes["value"].Value, Design());
        }
        XmlNodes collections = template.getCollection(rootItem, "collection");
        for(int i = 0; i < collections.Count; i++)
        {
            string collectionName = collections[i].Attributes["name"].Value;
            PropertyInfo pi = obj.GetType().GetProperty(collectionName, bindingFlags);
            // In design mode a missing property ends the whole collection loop with break, so
            // later collections in the same node are skipped as well. Outside design mode it
            // throws.
            if(pi == null) if(Design()) break; else throw new Exception("Template: no property(collection) '" + collectionName + "' for " + obj.GetType().FullName);
            // Add is looked up by name on the property's declared type. If that type has more than
            // one public Add, GetMethod throws AmbiguousMatchException.
            MethodInfo mi = pi.PropertyType.GetMethod("Add", bindingFlags);
            if(mi == null) if(Design()) break; else throw new Exception("Template: '" + collectionName + "' is not collection for " + obj.GetType().FullName);
            XmlNodes items = template.getCollection(collections[i], "item");
            for(int j = 0; j < items.Count; j++)
            {
                string strItemType = "DrameTec.Editor." + items[j].Attributes["name"].Value;
                Type itemType = Type.GetType(strItemType, false, true);
                // Type names are resolved ignoring case and always inside the DrameTec.Editor
                // namespace, so items from other namespaces cannot be named.
                if(itemType == null) if(Design()) break; else throw new Exception("Template: not found item class '" + strItemType + "'");
                ConstructorInfo ci = itemType.GetConstructor(Type.EmptyTypes);
                if(ci == null) if(Design()) break; else throw new Exception("Template: not found constructor for class '" + itemType.FullName + "'");
                // The item is filled from its own child nodes before Add sees it, so the
                // collection receives a fully configured object. Nested items recurse the same
                // way.
                object item = ci.Invoke(null);
                diveItem(item, template, items[j]);
                // The collection instance comes from the property getter at this moment. Lazily
                // created collections, such as Buttons or FontNames, are created by this read.
                mi.Invoke(pi.GetValue(obj, null), new object[]{item});
            }
        }
    }
    /// <summary>
    /// Converts the text with the type converter of the property's type: true becomes a bool, full
    /// an AppearanceType, and 400 an int that then goes through the property's own setter and its
    /// range rule. Any failure is rethrown as a plain Exception that keeps only the message, or is
    /// ignored in design mode.
    /// </summary>
    void setProperty(object obj, string name, string strValue, bool design)
    {
        BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase;
        Type type = obj.GetType();
        PropertyInfo pi = type.GetProperty(name, bindingFlags);
        if(pi == null)
        {
            if(design) return;
            throw new Exception("Template: no property '" + name + "' for " + type.FullName);
        }
        try
        {
            pi.SetValue(obj, TypeDescriptor.GetConverter(pi.PropertyType).ConvertFromString(strValue), null);
        }
        catch(Exception ex)
        {
            if(design) return;
            throw new Exception("Template: " + ex.Message);
        }
    }

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue("style.css"),
	 Description("Style file name.")
	]
    public string StyleFile
    {
        get    { return _StyleFile;	}
        set	{ _StyleFile = value;	 }
    }
    string _StyleFile = "style.css";

    [
     Category("Appearance"),
     Bindable(true),
	 Description("Path prefix."),
	 DefaultValue("")
	]
    public string PathPrefix
    {
        get
    	{
            if( ViewState["PathPrefix"] == null ) ViewState["PathPrefix"] = this._PathPrefix;
            return (string)ViewState["PathPrefix"];
    	}
        set{ 
            // ResolveUrl turns an app-relative value into a path from the site root. The resolved
            // value is kept whole in _PathPrefixSession. The stored PathPrefix has each segment
            // shaped like (S(abc123))/ removed, so /app/(S(abc123))/ed/ is stored here as /app/ed/
            // but stays whole for PathPrefixSession.
            string strTempPath = ResolveUrl(value);
            _PathPrefixSession = strTempPath;
            Regex reg = new Regex(@"(\(S\([A-Za-z0-9_]+\)\)/)", RegexOptions.Compiled);
            strTempPath = reg.Replace(strTempPath, ""); 
            ViewState["PathPrefix"] = strTempPath; 
        }
    }
    string _PathPrefix = "";
    string _PathPrefixSession = "";

    /// <summary>
    /// Seeded from _PathPrefixSession on first read, and only the PathPrefix setter fills that
    /// field. If this is read before any PathPrefix assignment in a request with no saved state, it
    /// stores the empty string and keeps returning it for the rest of the request.
    /// </summary>
    internal string PathPrefixSession {
        get
        {
            if( ViewState["PathPrefixSession"] == null ) ViewState["PathPrefixSession"] = this._PathPrefixSession;
            return (string)ViewState["PathPrefixSession"];
        }
    }      
    
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("'HTML text' mode is initially set on Editor loaded.")
	]
    public bool ModeHTML
    {
        get    	
    	{
            if( ViewState["ModeHTML"] == null ) ViewState["ModeHTML"] = this._ModeHTML;
            return (bool)ViewState["ModeHTML"];
    	}
        set	
    	{
            ViewState["ModeHTML"] = value;
    	}
    }
    bool _ModeHTML;
    
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("'Preview' mode is initially set on Editor loaded.")
	]
    public bool PreviewOnInit
    {
        get    	
    	{
            if( ViewState["PreviewOnInit"] == null ) ViewState["PreviewOnInit"] = this._PreviewOnInit;
            return (bool)ViewState["PreviewOnInit"];
    	}
        set	
    	{
            ViewState["PreviewOnInit"] = value;
    	}
    }
    bool _PreviewOnInit;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(""),
	 Description("Default font family used in editing panel.")
	]
    public string DefaultFontFamily
    {
        get	
    	{
            if( ViewState["DefaultFontFamily"] == null ) ViewState["DefaultFontFamily"] = this._DefaultFontFamily;
            return (string)ViewState["DefaultFontFamily"];
    	}
        set	
    	{
            ViewState["DefaultFontFamily"] = value;
    	}
    }
    string _DefaultFontFamily = "";
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(""),
	 Description("Default font Size used in editing panel.")
	]
    public string DefaultFontSize
    {
        get	
    	{
            if( ViewState["DefaultFontSize"] == null ) ViewState["DefaultFontSize"] = this._DefaultFontSize;
            return (string)ViewState["DefaultFontSize"];
    	}
        set	
    	{
            ViewState["DefaultFontSize"] = value;
    	}
    }
    string _DefaultFontSize = "";
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(""),
	 Description("Name of .ASPX file using for predefined images browsing.")
	]
    public string ImageBrowse
    {
        get	
    	{
            if( ViewState["imageBrowse"] == null ) ViewState["imageBrowse"] = this._imageBrowse;
            return (string)ViewState["imageBrowse"];
    	}
        set	
    	{
            ViewState["imageBrowse"] = value;
    	}
    }
    string _imageBrowse = "";
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(""),
	 Description("Name of .ASPX file using for predefined flashes browsing.")
	]
    public string FlashBrowse
    {
        get	
    	{
            if( ViewState["flashBrowse"] == null ) ViewState["flashBrowse"] = this._flashBrowse;
            return (string)ViewState["flashBrowse"];
    	}
        set	
    	{
            ViewState["flashBrowse"] = value;
    	}
    }
    string _flashBrowse = "";
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(""),
	 Description("Name of .ASPX file using for predefined medias browsing.")
	]
    public string MediaBrowse
    {
        get	
    	{
            if( ViewState["MediaBrowse"] == null ) ViewState["MediaBrowse"] = this._mediaBrowse;
            return (string)ViewState["MediaBrowse"];
    	}
        set	
    	{
            ViewState["MediaBrowse"] = value;
    	}
    }
    string _mediaBrowse = "";
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(""),
	 Description("Name of .ASPX file using for predefined URL Links browsing.")
	]
    public string UrlBrowse
    {
        get	
    	{
            if( ViewState["urlBrowse"] == null ) ViewState["urlBrowse"] = this._urlBrowse;
            return (string)ViewState["urlBrowse"];
    	}
        set	
    	{
            ViewState["urlBrowse"] = value;
    	}
    }
    string _urlBrowse = "";

    [
     Category("Behavior"),
     Bindable(true),
	 DefaultValue(""),
	 Description("JavaScript function name that is called on content changed")
	]
    public string OnClientContentChanged
    {
        get	
    	{
            if( ViewState["OnClientContentChanged"] == null ) ViewState["OnClientContentChanged"] = this._OnClientContentChanged;
            return (string)ViewState["OnClientContentChanged"];
    	}
        set	
        {
            // Accepts only identifier-like names of at least two characters: a letter or
            // underscore, then one or more letters, digits or underscores. onChange passes; f,
            // my.func and the empty string throw. The property therefore cannot be set back to
            // empty through this setter.
            Regex FunctionNameRegex = new Regex("^[A-Za-z_][A-Za-z0-9_]+$", RegexOptions.Compiled);        
            if( FunctionNameRegex.IsMatch(value) )
            {
                ViewState["OnClientContentChanged"] = value;
            }
            else          
                throw new Exception("OnClientContentChanged property should contain correct client-side function name");
    	}
    }
    string _OnClientContentChanged = "";
    
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(""),
	 Description("Name of client-side function called on Cancel click.")
	]
    public string ClientCancel
    {
        get	
    	{
            if( ViewState["ClientCancel"] == null ) ViewState["ClientCancel"] = this._ClientCancel;
            return (string)ViewState["ClientCancel"];
    	}
        set	
        {
            // Same name rule as OnClientContentChanged: ok_1 is accepted, while a single letter, a
            // dotted name or an empty string throws.
            Regex FunctionNameRegex = new Regex("^[A-Za-z_][A-Za-z0-9_]+$", RegexOptions.Compiled);        
            if( FunctionNameRegex.IsMatch(value) )
            {
                ViewState["ClientCancel"] = value;
            }
            else          
                throw new Exception("ClientCancel property should contain correct client-side function name");
    	}
    }
    string _ClientCancel = "";
    
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue("ed_quickformat"),
	 Description("Path to directory with Quick Formatting files.")
	]
    public string QuickFormatFolder
    {
        get    { return _QuickFormatFolder;	}
        set	{ _QuickFormatFolder = value;	 }
    }
    string _QuickFormatFolder = "ed_quickformat";

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue("QuickFormat.css"),
	 Description("Quick Format CSS file name.")
	]
    public string QuickFormatFile
    {
        get    { return _QuickFormatFile;	}
        set	{ _QuickFormatFile = value;	 }
    }
    string _QuickFormatFile = "QuickFormat.css";

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue("ed_scripts"),
	 Description("Path to directory with scripts.")
	]
    public string ScriptFolder
    {
        get    { return _ScriptFolder;	}
        set	{ _ScriptFolder = value;	 }
    }
    string _ScriptFolder = "ed_scripts";
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue("ed_dictionaries"),
	 Description("Path to directory with dictionaries.")
	]
    public string DictionariesFolder
    {
        get    { return _DictionariesFolder;	}
        set	{ _DictionariesFolder = value;	 }
    }
    string _DictionariesFolder = "ed_dictionaries";

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(25),
	 Description("Maximum of spell checker suggestions.")
	]
    public int MaxSuggestions
    {
        get
    	{
            // Stored under a lowercase key, unlike the neighbouring options. No range check is
            // applied.
            if( ViewState["maxsuggestions"] == null ) ViewState["maxsuggestions"] = this._maxsuggestions;
            return (int)ViewState["maxsuggestions"];
    	}
        set{ 
            ViewState["maxsuggestions"] = value; 
        }
    }
    int _maxsuggestions = 25;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Whether to close the SpellChecker popup on spell checking complete just after 'alert' window closed.")
	]
    public bool SpellCheckAutoComplete
    {
        get    	
    	{
            if( ViewState["SpellCheckAutoComplete"] == null ) ViewState["SpellCheckAutoComplete"] = this._SpellCheckAutoComplete;
            return (bool)ViewState["SpellCheckAutoComplete"];
    	}
        set	
    	{
            ViewState["SpellCheckAutoComplete"] = value;
    	}
    }
    bool _SpellCheckAutoComplete;
    
    [
     Category("Behavior"),
     Bindable(true),
		DefaultValue(-1),
	 Description("TabIndex")
	]
    public int TabIndex
    {
        get
    	{
            if( ViewState["TabIndex"] == null ) ViewState["TabIndex"] = this._TabIndex;
            return (int)ViewState["TabIndex"];
    	}
        set{ 
            ViewState["TabIndex"] = value; 
        }
    }
    int _TabIndex = -1;
    
    [
     Category("Appearance"),
     Bindable(true),
     DefaultValue(true),
	 Description("First letter in suggestion in upper case.")
	]
    public bool UpperSuggest
    {
        get    	
    	{
            if( ViewState["UpperSuggest"] == null ) ViewState["UpperSuggest"] = this._UpperSuggest;
            return (bool)ViewState["UpperSuggest"];
    	}
        set	
    	{
            ViewState["UpperSuggest"] = value;
    	}
    }
    bool _UpperSuggest;
    
    [
     Category("Appearance"),
     Bindable(true),
     DefaultValue(true),
	 Description("Show or not the changeMode buttons.")
	]
    public bool ModeSwitch
    {
        get    	
    	{
            if( ViewState["ModeSwitch"] == null ) ViewState["ModeSwitch"] = this._ModeSwitch;
            return (bool)ViewState["ModeSwitch"];
    	}
        set	
    	{
            ViewState["ModeSwitch"] = value;
    	}
    }
    bool _ModeSwitch = true;
    
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Show or not the PreviewMode button.")
	]
    public bool PreviewMode
    {
        get    	
    	{
            if( ViewState["PreviewMode"] == null ) ViewState["PreviewMode"] = this._PreviewMode;
            return (bool)ViewState["PreviewMode"];
    	}
        set	
    	{
            ViewState["PreviewMode"] = value;
    	}
    }
    bool _PreviewMode;
    
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Where position carret in the Editor's content (false-end, true- beginning).")
	]
    public bool CaretPosition
    {
        get    	
    	{
            if( ViewState["CaretPosition"] == null ) ViewState["CaretPosition"] = this._CaretPosition;
            return (bool)ViewState["CaretPosition"];
    	}
        set	
    	{
            ViewState["CaretPosition"] = value;
    	}
    }
    bool _CaretPosition;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Show or not 'Not Set' instead default values in font dropdowns (false- no, true- show).")
	]
    public bool FontNotSet
    {
        get    	
    	{
            if( ViewState["FontNotSet"] == null ) ViewState["FontNotSet"] = this._FontNotSet;
            return (bool)ViewState["FontNotSet"];
    	}
        set	
    	{
            ViewState["FontNotSet"] = value;
    	}
    }
    bool _FontNotSet;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Is placed inside obout Window (false- no, true- show).")
	]
    public bool InsideOboutWindow
    {
        get    	
    	{
            if( ViewState["InsideOboutWindow"] == null ) ViewState["InsideOboutWindow"] = this._InsideOboutWindow;
            return (bool)ViewState["InsideOboutWindow"];
    	}
        set	
    	{
            ViewState["InsideOboutWindow"] = value;
    	}
    }
    bool _InsideOboutWindow;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("QuickTyping indication (Default: false).")
	]
    public bool QuickTyping
    {
        get    	
    	{
            if( ViewState["QuickTyping"] == null ) ViewState["QuickTyping"] = this._QuickTyping;
            return (bool)ViewState["QuickTyping"];
    	}
        set	
    	{
            ViewState["QuickTyping"] = value;
    	}
    }
    bool _QuickTyping;

	[
     Category("Behavior"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Whether custom spellchecker's dictionary should be stored on Server.")
	]
    public bool CustomDictionaryOnServer
    {
        get    	
    	{
            if( ViewState["CustomDictionaryOnServer"] == null ) ViewState["CustomDictionaryOnServer"] = this._CustomDictionaryOnServer;
            return (bool)ViewState["CustomDictionaryOnServer"];
    	}
        set	
    	{
            ViewState["CustomDictionaryOnServer"] = value;
    	}
    }
    bool _CustomDictionaryOnServer;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Editor generates its content as entire page HTML code.")
	]
    public bool FullHTML
    {
        get    	
    	{
            if( ViewState["FullHTML"] == null ) ViewState["FullHTML"] = this._FullHTML;
            return (bool)ViewState["FullHTML"];
    	}
        set	
    	{
            ViewState["FullHTML"] = value;
    	}
    }
    bool _FullHTML;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Editor ignores Tab key in Design mode.")
	]
    public bool SuppressTab
    {
        get    	
    	{
            if( ViewState["SuppressTab"] == null ) ViewState["SuppressTab"] = this._SuppressTab;
            return (bool)ViewState["SuppressTab"];
    	}
        set	
    	{
            ViewState["SuppressTab"] = value;
    	}
    }
    bool _SuppressTab;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Ignore 'Tab' for all elements of Editor")
	]
    public bool IgnoreTab
    {
        get    	
    	{
            if( ViewState["IgnoreTab"] == null ) ViewState["IgnoreTab"] = this._IgnoreTab;
            return (bool)ViewState["IgnoreTab"];
    	}
        set	
    	{
            ViewState["IgnoreTab"] = value;
    	}
    }
    bool _IgnoreTab;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Java Script code is suppressed in Editor's content.")
	]
    public bool NoScript
    {
        get    	
    	{
            if( ViewState["NoScript"] == null ) ViewState["NoScript"] = this._NoScript;
            return (bool)ViewState["NoScript"];
    	}
        set	
    	{
            ViewState["NoScript"] = value;
    	}
    }
    bool _NoScript;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Editor's content should contain &#code; instead of Unicode characters.")
	]
    public bool NoUnicode
    {
        get    	
    	{
            if( ViewState["NoUnicode"] == null ) ViewState["NoUnicode"] = this._NoUnicode;
            return (bool)ViewState["NoUnicode"];
    	}
        set	
    	{
            ViewState["NoUnicode"] = value;
    	}
    }
    bool _NoUnicode;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Inital(on load) cleanup of Editor's content.")
	]
    public bool InitialCleanUp
    {
        get    	
    	{
            if( ViewState["InitialCleanUp"] == null ) ViewState["InitialCleanUp"] = this._InitialCleanUp;
            return (bool)ViewState["InitialCleanUp"];
    	}
        set	
    	{
            ViewState["InitialCleanUp"] = value;
    	}
    }
    bool _InitialCleanUp;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(true),
	 Description("Editor's content is sent to Server-Side when component is outside any UpdatePanel.")
	]
    public bool AjaxCurrentContent
    {
        get    	
    	{
            // Unlike the neighbouring options this is a plain field, so it is not kept in view
            // state.
            return this._AjaxCurrentContent;
    	}
        set	
    	{
            this._AjaxCurrentContent = value;
    	}
    }
    bool _AjaxCurrentContent = true;


    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(true),
	 Description("Focus to editing panel on Editor load.")
	]
    public bool AutoFocus
    {
        get    	
    	{
            if( ViewState["AutoFocus"] == null ) ViewState["AutoFocus"] = this._AutoFocus;
            return (bool)ViewState["AutoFocus"];
    	}
        set	
    	{
            ViewState["AutoFocus"] = value;
    	}
    }
    bool _AutoFocus = true;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(true),
	 Description("Ajax Wait gif use.")
	]
    public bool AjaxWait
    {
        get    	
    	{
            if( ViewState["AjaxWait"] == null ) ViewState["AjaxWait"] = this._AjaxWait;
            return (bool)ViewState["AjaxWait"];
    	}
        set	
    	{
            ViewState["AjaxWait"] = value;
    	}
    }
    bool _AjaxWait = true;

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(true),
	 Description("Show or not wait message")
	]
    public bool ShowWaitMessage
    {
        get    	
    	{
            if( ViewState["PleaseWait"] == null ) ViewState["PleaseWait"] = this._PleaseWait;
            return (bool)ViewState["PleaseWait"];
    	}
        set	
    	{
            ViewState["PleaseWait"] = value;
    	}
    }
    bool _PleaseWait = true;
        
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(true),
	 Description("Causes validation om submit or not")
	]
    public bool CausesValidation
    {
        get    	
    	{
            if( ViewState["CausesValidation"] == null ) ViewState["CausesValidation"] = this._CausesValidation;
            return (bool)ViewState["CausesValidation"];
    	}
        set	
    	{
            ViewState["CausesValidation"] = value;
    	}
    }
    bool _CausesValidation = true;
   
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(""),
	 Description("Validation Group")
	]
    public string ValidationGroup
    {
        get    	
    	{
            if( ViewState["ValidationGroup"] == null ) ViewState["ValidationGroup"] = this._ValidationGroup;
            return (string)ViewState["ValidationGroup"];
    	}
        set	
    	{
            ViewState["ValidationGroup"] = value;
    	}
    }
    string _ValidationGroup = "";

    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(true),
	 Description("Show the Submit button.")
	]
    public bool Submit
    {
        // Together with Cancel, ModeSwitch and PreviewMode this decides whether
        // _CreateChildControls fills the bottom toolbar at all. With all four false, the edit
        // panel gets 31 px more instead.
        get    	
    	{
            if( ViewState["Submit"] == null ) ViewState["Submit"] = this._Submit;
            return (bool)ViewState["Submit"];
    	}
        set	
    	{
            ViewState["Submit"] = value;
    	}
    }
    bool _Submit = true;
    
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(false),
	 Description("Show the Cancel button.")
	]
    public bool Cancel
    {
        // Adds a Cancel button to the bottom toolbar whose client method is __cancel. The label
        // comes from the toolbar node's cancel attribute, or CANCEL when there is none.
        get    	
    	{
            if( ViewState["Cancel"] == null ) ViewState["Cancel"] = this._Cancel;
            return (bool)ViewState["Cancel"];
    	}
        set	
    	{
            ViewState["Cancel"] = value;
    	}
    }
    bool _Cancel;
    
    [
     Category("Appearance"),
     Bindable(true),
	 DefaultValue(true),
	 Description("Tool bar has fixed height.")
	]
    public bool FixedToolBar
    {
        // When true, the top toolbar gets a fixed pixel height and separator buttons are added to
        // it. When false it gets overflow:visible and separators are left out.
        // _CreateChildControls sets this to false when there are no toolbar buttons at all.
        get    	
    	{
            if( ViewState["FixedToolBar"] == null ) ViewState["FixedToolBar"] = this._FixedToolBar;
            return (bool)ViewState["FixedToolBar"];
    	}
        set	
    	{
            ViewState["FixedToolBar"] = value;
    	}
    }
    bool _FixedToolBar = true;
    
    [
     Category("Behavior"),
     Bindable(true),
	 DefaultValue(true),
	 Description("Change server-side Editor's content on CallBack.")
	]
    public bool CallbackContent
    {
        // Read by Content and qPreRender. When false, content saved by the inner editor is dropped
        // instead of replacing ViewState["Content"].
        get    	
    	{
            if( ViewState["CallbackContent"] == null ) ViewState["CallbackContent"] = this._CallbackContent;
            return (bool)ViewState["CallbackContent"];
    	}
        set	
    	{
            ViewState["CallbackContent"] = value;
    	}
    }
    bool _CallbackContent = true;

    [
     Category("Appearance"),
     Bindable(true),
		DefaultValue(AppearanceType.full),
	 Description("Appearance type.")
	]
    public AppearanceType Appearance
    {
        // full and lite add preset buttons in _CreateChildControls. custom adds none, leaving only
        // the Buttons collection.
        get
    	{
            if( ViewState["Appearance"] == null ) ViewState["Appearance"] = this._Appearance;
            return (AppearanceType)ViewState["Appearance"];
    	}
        set{ 
            ViewState["Appearance"] = value; 
        }
    }
    AppearanceType _Appearance;

    
    [
     NotifyParentProperty(true),
     TypeConverter(typeof(InnerPropertyTypeConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("Cell properties permissions.")
	]
    public EnabledTableCellPropertiesClass EnabledTableCellProperties
    { 
        // Created in the constructor and never replaced, since there is no setter. Markup fills
        // the existing object as an inner property, and the designer serializes its content. The
        // other option groups below follow the same pattern.
        get{ 
            return _EnabledTableCellProperties; 
        } 
    }
    EnabledTableCellPropertiesClass _EnabledTableCellProperties;

    [
     NotifyParentProperty(true),
     TypeConverter(typeof(InnerPropertyTypeConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("Table properties permissions.")
	]
    public EnabledTablePropertiesClass EnabledTableProperties
    { 
        get{ 
            return _EnabledTableProperties; 
        } 
    }
    EnabledTablePropertiesClass _EnabledTableProperties;

    
    [
     NotifyParentProperty(true),
     TypeConverter(typeof(InnerPropertyTypeConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("Image properties permissions.")
	]
    public EnabledImagePropertiesClass EnabledImageProperties
    { 
        get{ 
            return _EnabledImageProperties; 
        } 
    }
    EnabledImagePropertiesClass _EnabledImageProperties;

    [
     NotifyParentProperty(true),
     TypeConverter(typeof(InnerPropertyTypeConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("Flash properties permissions.")
	]
    public EnabledFlashPropertiesClass EnabledFlashProperties
    { 
        get{ 
            return _EnabledFlashProperties; 
        } 
    }
    EnabledFlashPropertiesClass _EnabledFlashProperties;

    [
     NotifyParentProperty(true), 
     TypeConverter(typeof(InnerPropertyTypeConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("Media properties permissions.")
	]
    public EnabledMediaPropertiesClass EnabledMediaProperties
    { 
        get{ 
            return _EnabledMediaProperties; 
        } 
    }
    EnabledMediaPropertiesClass _EnabledMediaProperties;

    [
     NotifyParentProperty(true),
     TypeConverter(typeof(InnerPropertyTypeConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("Background Image properties permissions.")
	]
    public EnabledBgImagePropertiesClass EnabledBgImageProperties
    { 
        get{ 
            return _EnabledBgImageProperties; 
        } 
    }
    EnabledBgImagePropertiesClass _EnabledBgImageProperties;

    
    [
     NotifyParentProperty(true), 
     TypeConverter(typeof(InnerPropertyTypeConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
	 Description("Default Table properties on insert.")
	]
    public DefaultTableClass DefaultTable
    { 
        get{ 
            return _DefaultTable; 
        } 
    }
    DefaultTableClass _DefaultTable;

    [
     NotifyParentProperty(true),
     TypeConverter(typeof(InnerPropertyTypeConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("URL Link properties permissions.")
	]
    public EnabledUrlPropertiesClass EnabledUrlProperties
    { 
        get{ 
            return _EnabledUrlProperties; 
        } 
    }
    EnabledUrlPropertiesClass _EnabledUrlProperties;

    [
     NotifyParentProperty(true),
     DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
	 TypeConverter(typeof(ButtonsCollectionTypeConverter)),
     Description("Additional toolBar buttons."),
	 Editor(typeof(ButtonCollectionEditor), typeof(UITypeEditor))
	]
    public Buttons Buttons
    { 
        // Buttons from markup or code are appended after the preset ones in _CreateChildControls.
        // The getter recreates the collection if the internal setter left it null.
        get{
			if (M_buttons == null) M_buttons = new Buttons();
            return M_buttons; 
        }
		internal set
        {
            M_buttons = value;
        }  
    }
	protected Buttons M_buttons = new Buttons();
    
    /// <summary>
    /// Working list for one toolbar build. _CreateChildControls sets the field to null first, the
    /// getter then creates it empty, and preset and user buttons are added in toolbar order.
    /// </summary>
    Buttons inner_buttons{
        get{
            if(_inner_buttons == null) _inner_buttons = new Buttons();
            return _inner_buttons;
        }
    }
    Buttons _inner_buttons;

    [
     NotifyParentProperty(true),
     DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("Additional dictionaries for Spell checker.")
	]
    public Dictionaries Dictionaries
    { 
        get{
            if (_dictionaries == null) _dictionaries = new Dictionaries();
            return _dictionaries; 
        }
    }
    Dictionaries _dictionaries;

    [
     NotifyParentProperty(true),
     DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("HotKeys.")
	]
    public HotKeys HotKeys
    { 
        get{
            if (_HotKeys == null) _HotKeys = new HotKeys();
            return _HotKeys; 
        }
    }
    HotKeys _HotKeys;

    [
     NotifyParentProperty(true),
     DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("Font names for FontName select.")
	]
    public FontNamesClassItems FontNames
    {
        // Reading this property creates the list. Once the list exists, prepareToolButton uses it
        // instead of the built-in fonts even when it has no items, and the font select then holds
        // only the AddFontNames entries.
        get
        {
            if (m_FontNames == null) m_FontNames = new FontNamesClassItems();
            return m_FontNames;
        }
    }
    FontNamesClassItems m_FontNames;
    
    [
     NotifyParentProperty(true),
     DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("Additional font names for FontName select.")
	]
    public FontNamesClassItems AddFontNames
    {
        // Appended after the base font list, whether that list came from FontNames or from the
        // built-in set.
        get
        {
            if (m_AddFontNames == null) m_AddFontNames = new FontNamesClassItems();
            return m_AddFontNames;
        }
    }
    FontNamesClassItems m_AddFontNames;

    [
     NotifyParentProperty(true),
     DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("Font names for FontName select.")
	]
    public CssFilesClass AddCssFiles
    {
        get
        {
            if (m_CSSFiles == null) m_CSSFiles = new CssFilesClass();
            return m_CSSFiles;
        }
    }
    CssFilesClass m_CSSFiles;
    
    [
     NotifyParentProperty(true),
     DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("Font sizes for FontSize select.")
	]
    public FontSizesClassItems FontSizes
    {
        // Same rule as FontNames: once a read has created it, it replaces the seven built-in sizes
        // even when empty.
        get
        {
            if (m_FontSizes == null) m_FontSizes = new FontSizesClassItems();
            return m_FontSizes;
        }
    }
    FontSizesClassItems m_FontSizes;
    [
     NotifyParentProperty(true),
     DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("Additional font sizes for FontSize select.")
	]
    public FontSizesClassItems AddFontSizes
    {
        get
        {
            // Appended after the base size list, in collection order.
            if (m_AddFontSizes == null) m_AddFontSizes = new FontSizesClassItems();
            return m_AddFontSizes;
        }
    }
    FontSizesClassItems m_AddFontSizes;

    [
     NotifyParentProperty(true),
     DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("custom context menu items.")
	]
    public ContextMenuCollection ContextMenu
    {
        get
        {
            if (m_ContextMenu == null) m_ContextMenu = new ContextMenuCollection();
            return m_ContextMenu;
        }
    }
    ContextMenuCollection m_ContextMenu;
    
    [
     NotifyParentProperty(true), 
     DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
     PersistenceMode(PersistenceMode.InnerProperty),
     Description("custom context menu items supressing.")
	]
    public SuppressContextMenuCollection SuppressContextMenu
    {
        get
        {
            if (m_SuppressContextMenu == null) m_SuppressContextMenu = new SuppressContextMenuCollection();
            return m_SuppressContextMenu;
        }
    }
    SuppressContextMenuCollection m_SuppressContextMenu;
    
    public static string componentName="editor"; 
    public static string componentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
    
    public Editor()
    {
        M_buttons = new Buttons();
        // Context falls back to HttpContext.Current while the control has no page, so this is null
        // in a designer without a request, and Design() treats that as design mode.
        PageContext = Context;
        
        if (Context != null && Site != null)
        {
            bool designMode = Site.DesignMode;
        }

        // The option groups are created here so markup parsing has objects to fill. Their getters
        // never create them.
        _EnabledUrlProperties = new EnabledUrlPropertiesClass();
        _EnabledTableCellProperties = new EnabledTableCellPropertiesClass();
        _EnabledTableProperties = new EnabledTablePropertiesClass();
        _EnabledImageProperties = new EnabledImagePropertiesClass();
        _EnabledFlashProperties = new EnabledFlashPropertiesClass();
        _EnabledMediaProperties = new EnabledMediaPropertiesClass();
        _EnabledBgImageProperties = new EnabledBgImagePropertiesClass();
        _DefaultTable = new DefaultTableClass();
    }

    /// <summary>
    /// Set by qPreRender, so it runs once per request, whether called from OnPreRender or, if that
    /// step was skipped, from Render.
    /// </summary>
    bool qRendered;
    /// <summary>
    /// Set after the first output. A later Render call takes the getHTML path, which rebuilds the
    /// toolbar from scratch.
    /// </summary>
    bool wasRendered;
    HTMLEditor _HTMLEditor;
    ClassListBox _ClassListBox;
    /// <summary>
    /// Set in OnLoad when an ancestor's type name contains callbackpanel. The isAjax field further
    /// down is set for that case and for an updatepanel.
    /// </summary>
    internal bool isCallBackPanel;
    internal ScriptManagerHelper ScriptManagerHelper;
    internal ScriptManagerHelperAJAXPage ScriptManagerHelperAJAXPage;
    /// <summary>
    /// Start-up script held back during a callback-panel callback. Render puts it in front of the
    /// call to the client start function.
    /// </summary>
    protected string preload_code;
    /// <summary>
    /// Set by OnLoad on the first request of an editor inside a panel that renders on callback.
    /// Render then writes nothing.
    /// </summary>
    protected bool load_terminated;
    internal bool isOnCallback;
    /// <summary>
    /// Whether the control, or any ancestor below the page, was hidden when OnLoad ran.
    /// </summary>
    internal bool invisibleOnLoad;

    /// <summary>
    /// Copies pending SavedContent into view state while it can still be saved. Inside an AJAX
    /// panel it then builds the client start script: the editor's scripts before, the quick-format
    /// scripts when shown, then the scripts after. On a custom AJAX page without the script-manager
    /// path, a callback-panel callback keeps the code in preload_code for Render; otherwise the
    /// code is registered under obj_&lt;ClientID&gt;_start. Outside panels nothing is registered
    /// here, because Render writes the scripts inline.
    /// </summary>
    private void qPreRender()
    {
        qRendered = true;
        if(_HTMLEditor != null && _HTMLEditor.SavedContent != null)
        {
            if(CallbackContent) ViewState["Content"] = _HTMLEditor.SavedContent;
            _HTMLEditor.SavedContent = null;
        }
        if(isAjax)
        {
            // The script text depends on the built toolbar, so the build happens here if no
            // earlier step did it.
            if( !was_CreateChildControls ) _CreateChildControls(Page);
            StringBuilder code = new StringBuilder();
            HTMLEditor.scriptsBefore(code);
            if(ShowQuickFormat) ClassListBox.scriptsBefore(code);
            HTMLEditor.scriptsAfter(code);
            if(ScriptManagerHelperAJAXPage.IsAJAXPage && !ScriptManagerHelper.IsAjax)
            {
                if(isCallBackPanel && Page.IsPostBack && ScriptManagerHelperAJAXPage.IsCallback)
                {
                    preload_code =  code.ToString();
                }
                else
                {
                    ScriptManagerHelperAJAXPage.RegisterScript(this,"obj_" + getId() + "_start",code.ToString());
                }
            }
            else
            {
                ScriptManagerHelper.RegisterStartupScript("obj_" + getId() + "_start",code.ToString());
            }
        }
    }

    protected override void OnPreRender(EventArgs e)
    {
        // The hidden fields and the inner components' prerender steps come first, then qPreRender,
        // once.
        D_OnPreRender(e);
        if(!qRendered) qPreRender();
    }

    /// <summary>
    /// Registers the flag fields empty; client code sets them to 1 before posting.
    /// RegisterRequiresPostBack makes the page call LoadPostData on the next postback even though
    /// no posted field is named after this control's UniqueID.
    /// </summary>
    void D_OnPreRender(EventArgs e)
    {
        // These names match what LoadPostData reads: content_submitted_Editor1 and
        // content_canceled_Editor1 for ClientID Editor1.
        ScriptManagerHelper.RegisterHiddenField("content_submitted_" + getId(), "");
        ScriptManagerHelper.RegisterHiddenField("content_canceled_" + getId(), "");
        if((ContentChangedEventHandler)Events[EventContentChanged] != null)
        {
            ScriptManagerHelper.RegisterHiddenField("content_changed_" + getId(), "");
        }
        // Lower-cased so that False becomes false, the exact text LoadPostData tests for.
        ScriptManagerHelper.RegisterHiddenField("ShowQuickFormat_" + getId(), ShowQuickFormat.ToString().ToLower());
        
        Page.RegisterRequiresPostBack(this);

        HTMLEditor.D_OnPreRender(e);
        if(ShowQuickFormat) ClassListBox.D_OnPreRender(e);
    }

    /// <summary>
    /// Walks up the page's base types looking for one whose full name equals a fixed string. Each
    /// step creates an instance of the current base type with its parameterless constructor and
    /// moves to that type's base. An abstract type or a constructor that throws ends the walk with
    /// false, and so does reaching object.
    /// </summary>
    bool CheckAjaxPageInheritance()
    {
        try {
            Type baseType = Page.GetType().BaseType;
            while(baseType != null)
            {
                if(baseType.ToString() == "DrameTec.oboutAJAXPage")
                {
                    return true;
                }
                try{
                    baseType = Activator.CreateInstance(baseType).GetType().BaseType;
                }
                catch{
                    return false;
                }
            }
            return false;
        }
        catch{
            return false;
        }
    }

    /// <summary>
    /// Takes one of four routes. At design time the toolbar is rebuilt and getHTML output is
    /// written. After load_terminated nothing is written. On a repeat render, or when no page was
    /// available for the build, getHTML output is written. Otherwise scripts, markup and start
    /// calls are emitted here. VerifyRenderingInServerForm throws when the control is not inside a
    /// server form.
    /// </summary>
    protected override void Render(HtmlTextWriter output)
    {
        if(!qRendered) qPreRender();

        if(Design())
        {
            // Resetting barRows matters because prepareToolButton adds one per separator on every
            // build. With two separators, a rebuild without the reset would size the toolbar for
            // four rows, 28 + 33*4 px.
            if( was_CreateChildControls )
            {
                HTMLEditor.myDispose();
                barRows = 0;
                was_CreateChildControls = false;
            }
            output.Write(getHTML(Page));
            wasRendered = true;
            return;
        }
        if(load_terminated) return;
        
        // Usually qPreRender has already built the toolbar in the AJAX cases; this catches the
        // non-AJAX first render.
        if(Page!=null && !was_CreateChildControls) _CreateChildControls(Page);
        if(Page!=null) Page.VerifyRenderingInServerForm(this);
        if(!was_CreateChildControls || wasRendered)
        {
            if( was_CreateChildControls )
            {
                HTMLEditor.myDispose();
                barRows = 0;
                was_CreateChildControls = false;
            }
            output.Write(getHTML(Page));
            wasRendered = true;
            return;
        }
        // Registers the inner components' scripts before the markup is written.
        HTMLEditor._regScript(HTMLEditor._getScript(false));
        if(ShowQuickFormat) ClassListBox._regScript(ClassListBox._getScript(false));
        
        // Outside AJAX panels the before-scripts go inline ahead of the markup and the
        // after-scripts follow it. Inside panels qPreRender registered them instead.
        if(!isAjax)
        {
            StringBuilder code = new StringBuilder();
            HTMLEditor.scriptsBefore(code);
            if(ShowQuickFormat) ClassListBox.scriptsBefore(code);
            output.Write(code.ToString());
        }

        myRender(output);

        if(!isAjax)
        {
            StringBuilder code = new StringBuilder();
            HTMLEditor.scriptsAfter(code);
            output.Write(code.ToString());
        }

        // On a callback-panel callback, the held preload code and a guarded call to
        // <ClientID>_start are registered as one script. The try/catch keeps a missing function
        // from raising a client error.
        if( Page!=null && isCallBackPanel && Page.IsPostBack && ScriptManagerHelperAJAXPage.IsAJAXPage && ScriptManagerHelperAJAXPage.IsCallback )
        {
            ScriptManagerHelperAJAXPage.RegisterScript(this,getId() + "_start_obout_ajax",(preload_code==null? "" : preload_code) + "try{" + getId() + "_start();}catch(e){}");
        }
        // In a script-manager partial postback only the guarded start call is registered, as a
        // startup script of its own.
        if( Page!=null && ScriptManagerHelper.IsAjax && Page.IsPostBack && ScriptManagerHelper.IsInAsyncPostBack )
        {
            ScriptManagerHelper.RegisterStartupScript(getId()+"_start_ms_ajax", "<script type=\"text/JavaScript\">try{"+getId()+"_start();}catch(e){}</script>");
        }
    }

    /// <summary>
    /// Writes any child controls, then one div with id &lt;ClientID&gt;_main holding a one-row
    /// table: the editor in a th cell and, when shown, the quick-format list in a td cell. With
    /// Show false and Width 600 the div gets style="display:none;width:600px;". Inside AJAX panels
    /// the stylesheets are then registered with the custom AJAX page, or written as link tags next
    /// to the markup.
    /// </summary>
    void myRender(HtmlTextWriter output)
    {
        string mainDivStyleNew =  "";
        for(int i = 0; i < Controls.Count; i++)
        {
            Controls[i].RenderControl(output);
        }
        output.Write("<div class=\"HC_div\" id=\"" + mainDivId + "\"");
        if(!Show) mainDivStyleNew += "display:none;";
        if(Width > 0)
        {
            mainDivStyleNew += "width:" + Width + "px;";
        }

        if(mainDivStyleNew.Length > 0)
        {
                output.Write(" style=\"" + mainDivStyleNew + "\"");
        }
        output.Write(">");
        output.Write("<table class=\"HC_grid\" cellspacing=\"0\" cellpadding=\"0\">");
          output.Write("<tr>");
            output.Write("<th valign=\"top\">");
            HTMLEditor.D_Render(output);
            output.Write("</th>");
            if(ShowQuickFormat)
            {
                output.Write("<td valign=\"top\">");
                ClassListBox.D_Render(output);
                output.Write("</td>");
            }
          output.Write("</tr>");
        output.Write("</table>");
        output.Write("</div>");

        // IsAjax is true only for an editor inside a callback or update panel. For any other
        // editor nothing is added here, even on an AJAX page.
        if(ScriptManagerHelper.IsAjax || ScriptManagerHelperAJAXPage.IsAJAXPage)
        {
            if(IsAjax)
            {
                string externalStyle;
                if(ScriptManagerHelperAJAXPage.IsAJAXPage)
                    ScriptManagerHelperAJAXPage.RegisterStyleFile(this,"HTMLEditorStyle", getRealCSSPath(HTMLEditor.FolderStyle1 + "/" + HTMLEditor.FileStyle, "style.css", "", "?version=" + componentVersion.Replace(".","_")  ));
                else
                {
                    externalStyle = "<link rel=\"stylesheet\" href=\"" + getRealCSSPath(HTMLEditor.FolderStyle1 + "/" + HTMLEditor.FileStyle, "style.css", "", "?version=" + componentVersion.Replace(".","_")  ) + "\" media=\"all\" />";
                    output.Write(externalStyle); 
                }
                if(ShowQuickFormat)
                {
                    if(ScriptManagerHelperAJAXPage.IsAJAXPage)
                        ScriptManagerHelperAJAXPage.RegisterStyleFile(this,"HTMLClassListStyle",getRealCSSPath(ClassListBox.CSSfile, "quickformat.css", "quickformat", "?version=" + componentVersion.Replace(".","_")  ) );
                    else
                    {
                    externalStyle = "<link rel=\"stylesheet\" href=\"" + getRealCSSPath(ClassListBox.CSSfile, "quickformat.css", "quickformat", "?version=" + componentVersion.Replace(".","_") ) + "\" media=\"all\" />";
                    output.Write(externalStyle); 
                    }
                }
            }
        }

    }

    /// <summary>
    /// Writes the complete getHTML output to any writer, for use outside the normal render step.
    /// </summary>
    public void RenderControl(HtmlTextWriter writer, Page page)
    {
        writer.Write(getHTML(page));
    }

    /// <summary>
    /// Builds the markup as one string. It creates fresh script helpers, takes page if the control
    /// has none, and builds the toolbar if needed. It then joins the hidden inputs, the components'
    /// before-HTML, the rendered table and the after-HTML, in that order. Unlike D_OnPreRender, it
    /// writes the hidden fields as plain markup, so this output posts the same flags without
    /// registering them with the page.
    /// </summary>
    public string getHTML(Page page)
    {
        ScriptManagerHelperAJAXPage = new ScriptManagerHelperAJAXPage(this);

        ScriptManagerHelper = new ScriptManagerHelper(this);
        
        // Gives the helpers and the build below a page to work with when none was set.
        if(Page == null)
        {
            Page = page;
        }
        if(!was_CreateChildControls) _CreateChildControls(page);

        
        StringBuilder codeHTML = new StringBuilder();

        StringWriter stringWriter = new StringWriter();
        HtmlTextWriter output = new HtmlTextWriter(stringWriter);

        codeHTML.Append("<input type=\"hidden\" name=\"" + "content_submitted_" + getId() + "\" value=\"\" />");
        codeHTML.Append("<input type=\"hidden\" name=\"" + "content_canceled_" + getId() + "\" value=\"\" />");

        if((ContentChangedEventHandler)Events[EventContentChanged] != null)
        {            
            codeHTML.Append("<input type=\"hidden\" name=\"" + "content_changed_" + getId() + "\" value=\"\" />");
        }
        
        codeHTML.Append(HTMLEditor.getBeforeHTML());
        if(ShowQuickFormat) codeHTML.Append(ClassListBox.getBeforeHTML());
        
        codeHTML.Append("\n\n");
        
        // The table goes through a separate writer so that it lands between the before-HTML and
        // the after-HTML.
        myRender(output);
        
        output.Flush();
        
        codeHTML.Append(stringWriter.GetStringBuilder().ToString());

        codeHTML.Append("\n\n");
        
        codeHTML.Append(HTMLEditor.getAfterHTML());
        if(ShowQuickFormat) codeHTML.Append(ClassListBox.getAfterHTML());
        
        return codeHTML.ToString();
    }

    /// <summary>
    /// ClientID keys every hidden field, script name and element id, so all of them change when the
    /// naming container changes.
    /// </summary>
    public string getId()
    {
        return ClientID;
    }

    /// <summary>
    /// The server ID when one was set, otherwise ClientID.
    /// </summary>
    public string getServerId()
    {
        if(ID != null) return ID;
        return ClientID;
    }
    
    /// <summary>
    /// Built on first read, copying folder values from PathPrefix and the folder and file
    /// properties as they are at that moment; later changes to them do not reach the inner editor.
    /// PathPrefix is joined without a separator, so /app/ and ed_styles give /app/ed_styles. The
    /// script folder also gets a copy based on PathPrefixSession, which keeps any session segment
    /// that PathPrefix removed.
    /// </summary>
    private HTMLEditor HTMLEditor
    {
        get{
            if(_HTMLEditor == null)
            {
            _HTMLEditor = new HTMLEditor();
            _HTMLEditor.Page = Page;
            _HTMLEditor.mainComponent = this;
            _HTMLEditor.FolderStyle1 = (PathPrefix.Length > 0 ? PathPrefix : "") + StyleFolder;
            _HTMLEditor.FileStyle = StyleFile;
            _HTMLEditor.FolderScript = (PathPrefix.Length > 0 ? PathPrefix : "") + ScriptFolder;
            _HTMLEditor.FolderScriptSession = (PathPrefixSession.Length > 0 ? PathPrefixSession : "") + ScriptFolder;
            _HTMLEditor.FolderIcon = (PathPrefix.Length > 0 ? PathPrefix : "") + IconFolder;
            _HTMLEditor.FolderStyle = (PathPrefix.Length > 0 ? PathPrefix : "") + StyleFolder;
            _HTMLEditor.CSSfile = (PathPrefix.Length > 0 ? PathPrefix : "") + QuickFormatFolder + "/" + QuickFormatFile;
            }
            return _HTMLEditor;
        }
    }
    
    /// <summary>
    /// Built on first read like the inner editor, with the same joining rule for the quick-format
    /// CSS path.
    /// </summary>
    internal ClassListBox ClassListBox
    {
        get{
            if(_ClassListBox == null)
            {
            _ClassListBox = new ClassListBox();
            _ClassListBox.Page = Page;
            _ClassListBox.mainComponent = this;
            _ClassListBox.CSSfile = (PathPrefix.Length > 0 ? PathPrefix : "") + QuickFormatFolder + "/" + QuickFormatFile;
            }
            return _ClassListBox;
        }
    }
    
    /// <summary>
    /// Exposes Control.ViewState through an internal property so the inner components can reach
    /// this control's state bag.
    /// </summary>
    internal StateBag ViewState {
        get {
            return base.ViewState;
        }
    }

    /// <summary>
    /// Finds the nearest ancestor whose type name contains callbackpanel or updatepanel, ignoring
    /// case, and marks the control as AJAX. The walk stops at the page. If the control is not below
    /// the page, parent becomes null and the loop throws. The script helpers are recreated after
    /// the walk, and preload_code is cleared for this request.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        ScriptManagerHelperAJAXPage = new ScriptManagerHelperAJAXPage(this);

        Control parent = Parent;
        while(parent != Page)
        {
            // Names are compared as lower-case substrings of the full type name, so any type whose
            // name contains either word qualifies.
            string type = parent.GetType().ToString().ToLower();
            if(type.IndexOf("callbackpanel")>=0 || type.IndexOf("updatepanel")>=0)
            {
                if(type.IndexOf("callbackpanel")>=0) isCallBackPanel = true;
                isAjax = true;
                break;
            }
            parent = parent.Parent;
        }
        ScriptManagerHelper = new ScriptManagerHelper(this);
        preload_code = null;

        // Computed before any early return, so it is set even when loading stops below.
        invisibleOnLoad = !isItVisibleNow();

        if(isCallBackPanel && ScriptManagerHelperAJAXPage.IsAJAXPage)
        {
            // Walks further up to the callback panel itself. If it is no ancestor, the walk stops
            // at the page, which has no RenderMethod.
            while (parent != Page && parent.GetType().FullName != "DrameTec.CallbackPanel")
            {
                parent = parent.Parent;
            }
            BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public |BindingFlags.IgnoreCase;
            Type type = parent.GetType();
            PropertyInfo pi = type.GetProperty("RenderMethod", bindingFlags);
            // Only a RenderMethod of oncallback or onexplicitrequest changes anything. Any
            // exception in this block is swallowed, and the normal load then runs.
            if(pi != null)
            {
                try 
                {
                    string renderMethod = pi.GetValue(parent, null).ToString().ToLower();
                    if(renderMethod == "oncallback" || renderMethod == "onexplicitrequest")
                    {
                        isOnCallback = true;
                        // HTMLEditorInPage starts as false and is set to true only after the
                        // script file has been registered on the first request.
                        if(ViewState["HTMLEditorInPage"] == null)
                        {
                            ViewState["HTMLEditorInPage"] = false;
                        }
                        // On the first request of such a panel, only the stylesheet links and the
                        // editor script file are registered, then loading stops. load_terminated
                        // makes Render write nothing, and the inner components' load steps are
                        // skipped.
                        if(!Page.IsPostBack)
                        {
                            StringBuilder codeHTML = new StringBuilder();
                            codeHTML.Append("<link rel=\"stylesheet\" href=\"" + getRealCSSPath(HTMLEditor.FolderStyle1 + "/" + HTMLEditor.FileStyle, "style.css", "", "?version=" + componentVersion.Replace(".","_") ) + "\" media=\"all\" />");
                            if(!ScriptManagerHelper.IsClientScriptBlockRegistered("HTMLEditorStyle"))
                            {
                                ScriptManagerHelper.RegisterClientScriptBlock("HTMLEditorStyle", codeHTML.ToString());
                            }
                            if(ShowQuickFormat)
                            {
                                codeHTML = new StringBuilder();
                                codeHTML.Append("<link rel=\"stylesheet\" href=\"" + getRealCSSPath(ClassListBox.CSSfile, "quickformat.css", "quickformat",  "?version=" + componentVersion.Replace(".","_") ) + "\" media=\"all\" />");
                                if(!ScriptManagerHelper.IsClientScriptBlockRegistered("CSSfile_" + ClassListBox.getId()))
                                {
                                    ScriptManagerHelper.RegisterClientScriptBlock("CSSfile_" + ClassListBox.getId(), codeHTML.ToString());
                                }
                            }
                            // The editor script comes from an embedded resource of this assembly.
                            ScriptManagerHelperAJAXPage.RegisterScriptFile(this,"HTMLEditorScript", Page.ClientScript.GetWebResourceUrl(typeof(Editor),"DrameTec.Editor.Resources.Scripts.obfus.HTMLEditor.js"), true);
                            ViewState["HTMLEditorInPage"] = true;
                            load_terminated = true;
                            return;
                        }
                    }
                }catch
                {
                }
            }
        }
        // Normal path: the inner editor loads, and the quick-format list loads only when it is
        // shown.
        HTMLEditor.D_OnLoad(e);
        if(ShowQuickFormat) ClassListBox.D_OnLoad(e);
    }
    [
     Bindable(true),
     Description("main div ID."),
     Category("Appearance")
    ]
    internal string mainDivId {
        get {
            return getId() + "_main";
        }
    }
    /// <summary>
    /// Left empty. The real build is _CreateChildControls, called lazily and guarded by
    /// was_CreateChildControls.
    /// </summary>
    protected override void CreateChildControls()
    {
    }

    bool was_CreateChildControls = false;
    /// <summary>
    /// Builds everything that depends on options: localization, the links between editor and
    /// quick-format list, the bottom toolbar buttons, the preset and user top toolbar buttons, and
    /// the heights. The flag is set first, so later steps of the same request skip a second build.
    /// </summary>
    private void _CreateChildControls(Page page)
    {
        was_CreateChildControls = true;


        // The localization folder is PathPrefix plus LocalizationFolder, with no separator added.
        Localization local = new Localization((PathPrefix.Length > 0 ? PathPrefix : "") + LocalizationFolder, Language, page, false, Design());

        // The first toolbar node supplies the localized labels. With no node, each label falls
        // back to its English default.
        XmlNodes toolbarNodes = local.getCollection(null, "toolbar" );
        XmlNode toolbarNode = (toolbarNodes.Count == 0 ? null : toolbarNodes[0]);

        // Cross-wires callbacks so the list can apply a class and refocus the editor, and the
        // editor can tell the list when the class changes.
        if(ShowQuickFormat) ClassListBox.setClass = HTMLEditor.setClass;
        if(ShowQuickFormat) ClassListBox.focusEditor = HTMLEditor.focusEditor;
        if(ShowQuickFormat) HTMLEditor.changeClass = ClassListBox.changeClass;
        HTMLEditor.local = local;
        if(ShowQuickFormat)
        {
            ClassListBox.PathStyle = (PathPrefix.Length > 0 ? PathPrefix : "") + StyleFolder + "/" + StyleFile;
            ClassListBox.local = local;
        }

        editPanelN editPanel = HTMLEditor.editPanel;
        toolBar topToolBar = HTMLEditor.topToolBar;
        if(!FixedToolBar) topToolBar.Style += "overflow:visible;";
        toolBar bottomToolBar = null;
        // Fetched only when one of the four bottom-bar options is on. The mode block below runs
        // only when ModeSwitch or PreviewMode is true, which implies this condition, so
        // bottomToolBar is never null there.
        if(Submit || ModeSwitch || PreviewMode || Cancel) bottomToolBar = HTMLEditor.bottomToolBar;
        if(ModeSwitch || PreviewMode)
        {
            toolButton toolButton;
        
            string strDesignMode = "Design mode";
			// A node without the design-mode attribute makes the indexer return null and .Value
			// throw; the catch keeps the English default.
			try{ strDesignMode = toolbarNode != null ? toolbarNode.Attributes["design-mode"].Value : "Design mode"; }
			catch{}
            toolButton = new toolButton();
            // gs and ge are placed before and after the mode buttons, the same markers the
            // top-toolbar loop puts around each group.
            toolButton.Type = "gs";
            bottomToolBar.buttons.Add(toolButton);
            toolButton = new toolButton();
            // Each mode button holds a look for each of the three modes. The button of the current
            // mode is drawn wider (101 against 96) with padding 5, blue text and the active image.
            toolButton.Type = "mode";
            toolButton.Value = "html";
            toolButton.Title = "Change editing mode";
            toolButton.DesignImg = "ed_mode_a.gif";
            toolButton.TextImg = "ed_mode_n.gif";
            toolButton.PreviewImg = "ed_mode_n.gif";
            toolButton.DesignWidth = "101";
            toolButton.TextWidth = "96";
            toolButton.PreviewWidth = "96";
            toolButton.DesignPadding = "5";
            // Design time uses fixed heights. IE gets a CSS expression that picks 25 px in
            // BackCompat documents and 20 px otherwise. Other browsers get 20 px.
            if(Design())
            {
                toolButton.DesignHeight = "20px";
                toolButton.TextHeight = "22px";
                toolButton.PreviewHeight = "22px";
            }
            else if(IE(page))
            {
                toolButton.DesignHeight = "expression((document.compatMode==\"BackCompat\"?25:20)+\"px\")";
                toolButton.TextHeight = "expression((document.compatMode==\"BackCompat\"?25:22)+\"px\")";
                toolButton.PreviewHeight = "expression((document.compatMode==\"BackCompat\"?25:22)+\"px\")";
            }
            else
            {
                toolButton.DesignHeight = "20px";
                toolButton.TextHeight = "22px";
                toolButton.PreviewHeight = "22px"; 
            }
            toolButton.TextPadding = "3";
            toolButton.PreviewPadding = "3";
            toolButton.DesignText = strDesignMode;
            toolButton.DesignColor = "blue";
            toolButton.TextColor = "black";
            toolButton.PreviewColor = "black";
            toolButton.Style = "cursor:text;text-align:center;font-family:tahoma;font-size:12px;font-weight:normal;";
            toolButton.TextCursor = "pointer";
            toolButton.DesignCursor = "text";
            toolButton.PreviewCursor = "pointer";
            bottomToolBar.buttons.Add(toolButton);
            
            // Second mode button, for HTML text. Its sizes mirror the first button, with the text
            // state as the active one.
            if(ModeSwitch)
            {
                string strHtmlText = "HTML text";
			    try{ strHtmlText = toolbarNode != null ? toolbarNode.Attributes["html-text"].Value : "HTML text"; }
			    catch{}
                toolButton = new toolButton();
                toolButton.Type = "mode";
                toolButton.Value = "text";
                toolButton.Title = "Change editing mode";
                toolButton.DesignImg = "ed_mode_n.gif";
                toolButton.PreviewImg = "ed_mode_n.gif";
                toolButton.TextImg = "ed_mode_a.gif";
                if(Design())
                {
                    toolButton.DesignHeight = "22px";
                    toolButton.TextHeight = "20px";
                    toolButton.PreviewHeight = "22px";
                }
                else if(IE(page))
                {
                    toolButton.DesignHeight = "expression((document.compatMode==\"BackCompat\"?25:22)+\"px\")";
                    toolButton.PreviewHeight = "expression((document.compatMode==\"BackCompat\"?25:22)+\"px\")";
                    toolButton.TextHeight = "expression((document.compatMode==\"BackCompat\"?25:20)+\"px\")";
                }
                else
                {
                    toolButton.DesignHeight = "22px";
                    toolButton.PreviewHeight = "22px";
                    toolButton.TextHeight = "20px";
                }
                toolButton.DesignWidth = "96";
                toolButton.PreviewWidth = "96";
                toolButton.TextWidth = "101";
                toolButton.DesignPadding = "3";
                toolButton.PreviewPadding = "3";
                toolButton.TextPadding = "5";
                toolButton.DesignText = strHtmlText;
                toolButton.DesignColor = "black";
                toolButton.PreviewColor = "black";
                toolButton.TextColor = "blue";
                toolButton.Style = "cursor:pointer;text-align:center;font-family:tahoma;font-size:12px;font-weight:normal;";
                toolButton.TextCursor = "text";
                toolButton.DesignCursor = "pointer";
                toolButton.PreviewCursor = "pointer";
                bottomToolBar.buttons.Add(toolButton);
            }
            // Third mode button, with the preview state as the active one.
            if(PreviewMode)
            {
                string strPreview = "Preview";
			    try{ strPreview = toolbarNode != null ? toolbarNode.Attributes["preview"].Value : "Preview"; }
			    catch{}
                toolButton = new toolButton();
                toolButton.Type = "mode";
                toolButton.Value = "preview";
                toolButton.Title = "Change editing mode";
                toolButton.DesignImg = "ed_mode_n.gif";
                toolButton.PreviewImg = "ed_mode_a.gif";
                toolButton.TextImg = "ed_mode_n.gif";
                if(Design())
                {
                    toolButton.DesignHeight = "22px";
                    toolButton.TextHeight = "22px";
                    toolButton.PreviewHeight = "20px";
                }
                else if(IE(page))
                {
                    toolButton.DesignHeight = "expression((document.compatMode==\"BackCompat\"?25:22)+\"px\")";
                    toolButton.PreviewHeight = "expression((document.compatMode==\"BackCompat\"?25:20)+\"px\")";
                    toolButton.TextHeight = "expression((document.compatMode==\"BackCompat\"?25:22)+\"px\")";
                }
                else
                {
                    toolButton.DesignHeight = "22px";
                    toolButton.PreviewHeight = "20px";
                    toolButton.TextHeight = "22px";
                }
                toolButton.DesignWidth = "96";
                toolButton.PreviewWidth = "101";
                toolButton.TextWidth = "96";
                toolButton.DesignPadding = "3";
                toolButton.PreviewPadding = "5";
                toolButton.TextPadding = "3";
                toolButton.DesignText = strPreview;
                toolButton.DesignColor = "black";
                toolButton.PreviewColor = "blue";
                toolButton.TextColor = "black";
                toolButton.Style = "cursor:pointer;text-align:center;font-family:tahoma;font-size:12px;font-weight:normal;";
                toolButton.TextCursor = "pointer";
                toolButton.DesignCursor = "pointer";
                toolButton.PreviewCursor = "text";
                bottomToolBar.buttons.Add(toolButton);
            }
            
            toolButton = new toolButton();
            toolButton.Type = "ge";
            bottomToolBar.buttons.Add(toolButton);    
        }
		

        if(Cancel)
        {
            toolButton toolButton;
            
            string strCancel ;
			// strCancel has no initial value, so the catch has to assign it. A node missing the
			// cancel attribute lands there.
			try{ strCancel = toolbarNode != null ? toolbarNode.Attributes["cancel"].Value : "CANCEL"; }
			catch{ strCancel = "CANCEL"; }

            toolButton = new toolButton();
            toolButton.Type = "method";
            toolButton.ShowInText = "yes";
            toolButton.Title = "Cancel changes";
            toolButton.Method = "__cancel";
            toolButton.NoOver = "yes";
            toolButton.DesignWidth = "89";
            if(Design()) toolButton.DesignHeight = "19px";
            else if(IE(page)) toolButton.DesignHeight = "expression((document.compatMode==\"BackCompat\"?23:18)+\"px\")";
            else toolButton.DesignHeight = "18px";
            toolButton.DesignColor = "black";
            toolButton.DesignPadding = "5";
            toolButton.DesignText = strCancel;
            toolButton.DesignImg = "ed_submit_bg.gif";
            // When Submit is also shown, Cancel gets a 5 px left margin. Cancel is added before
            // Submit.
            if(Submit) toolButton.Style = "cursor:pointer;text-align:center;font-family:tahoma;font-size:12px;font-weight:normal;margin-left:5px;";
            else toolButton.Style = "cursor:pointer;text-align:center;font-family:tahoma;font-size:12px;font-weight:normal;";
            bottomToolBar.buttons.Add(toolButton);

        }
        
        if(Submit)
        {
            toolButton toolButton;
            
            string strSubmit ;
			try{ strSubmit = toolbarNode != null ? toolbarNode.Attributes["submit"].Value : "SUBMIT"; }
			catch{ strSubmit = "SUBMIT"; }

            toolButton = new toolButton();
            toolButton.Type = "method";
            toolButton.ShowInText = "yes";
            toolButton.Title = "Submit changes";
            toolButton.Method = "__submit";
            toolButton.NoOver = "yes";
            toolButton.DesignWidth = "89";
            if(Design()) toolButton.DesignHeight = "19px";
            else if(IE(page)) toolButton.DesignHeight = "expression((document.compatMode==\"BackCompat\"?23:18)+\"px\")";
            else toolButton.DesignHeight = "18px";
            toolButton.DesignColor = "black";
            toolButton.DesignPadding = "5";
            toolButton.DesignText = strSubmit;
            toolButton.DesignImg = "ed_submit_bg.gif";
            toolButton.Style = "cursor:pointer;text-align:center;font-family:tahoma;font-size:12px;font-weight:normal;";
            bottomToolBar.buttons.Add(toolButton);

        }
        
        // Drops the list from any earlier build in this request, so a rebuild does not add each
        // button twice.
        _inner_buttons = null;
        
        // full and lite add preset buttons; custom adds none. Toggles and methods are constructed
        // with the current groupNumberN, the two font selects with 0, and separators and the text
        // indicator with no argument.
        if(Appearance == AppearanceType.full || Appearance == AppearanceType.lite)
        {
            groupNumberN = 0;
            if(Appearance == AppearanceType.full)
            {
                groupNumberN++;
                Toggle toggle;
                
                toggle = new Toggle(groupNumberN);
                toggle.Name = Toggle.Names.Bold;
                inner_buttons.Add(toggle);
                
                toggle = new Toggle(groupNumberN);
                toggle.Name = Toggle.Names.Italic;
                inner_buttons.Add(toggle);
                
                toggle = new Toggle(groupNumberN);
                toggle.Name = Toggle.Names.Underline;
                inner_buttons.Add(toggle);
                
                toggle = new Toggle(groupNumberN);
                toggle.Name = Toggle.Names.StrikeThrough;
                inner_buttons.Add(toggle);
                
                toggle = new Toggle(groupNumberN);
                toggle.Name = Toggle.Names.SubScript;
                inner_buttons.Add(toggle);
                
                toggle = new Toggle(groupNumberN);
                toggle.Name = Toggle.Names.SuperScript;
                inner_buttons.Add(toggle);
            
                HorizontalSeparator horizontalSeparator;
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
                
                groupNumberN++;
                Method method;
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.ForeColor;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.ForeColorClear;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.BackColor;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.BackColorClear;
                inner_buttons.Add(method);
                    
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
                
                
                groupNumberN++;
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.ClearStyles;
                inner_buttons.Add(method);
                
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
                
                Select select;
                
                select = new Select(0);
                select.Name = Select.Names.FontName;
                inner_buttons.Add(select);
                
                select = new Select(0);
                select.Name = Select.Names.FontSize;
                inner_buttons.Add(select);
                
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
                
            
                VerticalSeparator verticalSeparator;
                verticalSeparator = new VerticalSeparator();
                inner_buttons.Add(verticalSeparator);
            
                groupNumberN++;
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.Undo;
                inner_buttons.Add(method);
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.Redo;
                inner_buttons.Add(method);
            
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
                
            
            
                groupNumberN++;
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.Cut;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.Copy;
                inner_buttons.Add(method);
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.Paste;
                inner_buttons.Add(method);
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.PasteText;
                inner_buttons.Add(method);
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.PasteWord;
                inner_buttons.Add(method);
            
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
            
            
                groupNumberN++;
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.Paragraph;
                inner_buttons.Add(method);
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.JustifyLeft;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.JustifyCenter;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.JustifyRight;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.JustifyFull;
                inner_buttons.Add(method);
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.RemoveAlignment;
                inner_buttons.Add(method);
            
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
            
                groupNumberN++;
            
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.OrderedList;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.BulletedList;
                inner_buttons.Add(method);
            
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
            
            
                groupNumberN++;
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.DecreaseIndent;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.IncreaseIndent;
                inner_buttons.Add(method);
            
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.MakeNotEditable;
                inner_buttons.Add(method);
                
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
            
                verticalSeparator = new VerticalSeparator();
                inner_buttons.Add(verticalSeparator);
                
            
                groupNumberN++;
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.CreateLink;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertTable;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertDiv;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertHR;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertIMG;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertIcon;
                inner_buttons.Add(method);
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertSpec;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertFlash;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertMedia;
                inner_buttons.Add(method);

                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
                
                
                groupNumberN++;
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertForm;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertCheckBox;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertRadio;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertTextBox;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertPassword;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertHidden;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertButton;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertSubmit;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertReset;
                inner_buttons.Add(method);
                
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.ToLowerCase;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.ToUpperCase;
                inner_buttons.Add(method);
                
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
            
                verticalSeparator = new VerticalSeparator();
                inner_buttons.Add(verticalSeparator);
                
                
                groupNumberN++;
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.GetFormat;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.ApplyFormat;
                inner_buttons.Add(method);
                
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
                    
            
                groupNumberN++;
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertAnchor;
                inner_buttons.Add(method);
                
                toggle = new Toggle(groupNumberN);
                toggle.Name = Toggle.Names.AnchorsOn;
                inner_buttons.Add(toggle);
                    
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
                
                
                groupNumberN++;
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertPlaceHolder;
                inner_buttons.Add(method);

                toggle = new Toggle(groupNumberN);
                toggle.Name = Toggle.Names.PlaceHoldersOn;
                inner_buttons.Add(toggle);

                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
                    
            
                groupNumberN++;
                
                toggle = new Toggle(groupNumberN);
                toggle.Name = Toggle.Names.Ltr;
                inner_buttons.Add(toggle);
                
                toggle = new Toggle(groupNumberN);
                toggle.Name = Toggle.Names.Rtl;
                inner_buttons.Add(toggle);
                
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
            
            
                groupNumberN++;
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.SelectAll;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.SelectNone;
                inner_buttons.Add(method);
            
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
            
                groupNumberN++;
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.Print;
                inner_buttons.Add(method);
            
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
                
                
                groupNumberN++;
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.SpellCheck;
                inner_buttons.Add(method);
                
                horizontalSeparator = new HorizontalSeparator();
                inner_buttons.Add(horizontalSeparator);
            
                groupNumberN++;
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.IncreaseHeight;
                inner_buttons.Add(method);
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.DecreaseHeight;
                inner_buttons.Add(method);
        
                method = new Method(groupNumberN);
                method.Name = Method.Names.Preview;
                inner_buttons.Add(method);
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.ContextMenu;
                inner_buttons.Add(method);
                
            
                TextIndicator textIndicator = new TextIndicator();
                inner_buttons.Add(textIndicator);
            }
            else
            {
                // Lite preset: a short set of undo, formatting, clipboard, alignment, indent and
                // link groups, ending with the text indicator.
                groupNumberN++;
            
                Method method;
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.Undo;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.Redo;
                inner_buttons.Add(method);
                
                HorizontalSeparator separator;
                
                separator = new HorizontalSeparator();
                inner_buttons.Add(separator);
               
            
                groupNumberN++;
            
                Toggle toggle;
                
                toggle = new Toggle(groupNumberN);
                toggle.Name = Toggle.Names.Bold;
                inner_buttons.Add(toggle);
                
                toggle = new Toggle(groupNumberN);
                toggle.Name = Toggle.Names.Italic;
                inner_buttons.Add(toggle);
                
                toggle = new Toggle(groupNumberN);
                toggle.Name = Toggle.Names.Underline;
                inner_buttons.Add(toggle);
                
                separator = new HorizontalSeparator();
                inner_buttons.Add(separator);
                
                
                groupNumberN++;
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.ClearStyles;
                inner_buttons.Add(method);
                
                separator = new HorizontalSeparator();
                inner_buttons.Add(separator);
                
                groupNumberN++;
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.Cut;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.Copy;
                inner_buttons.Add(method);
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.Paste;
                inner_buttons.Add(method);
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.PasteText;
                inner_buttons.Add(method);
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.PasteWord;
                inner_buttons.Add(method);
            
                separator = new HorizontalSeparator();
                inner_buttons.Add(separator);
                
                
                groupNumberN++;
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.JustifyLeft;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.JustifyCenter;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.JustifyRight;
                inner_buttons.Add(method);
                
                separator = new HorizontalSeparator();
                inner_buttons.Add(separator);
            
            
                groupNumberN++;
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.DecreaseIndent;
                inner_buttons.Add(method);
            
                method = new Method(groupNumberN);
                method.Name = Method.Names.IncreaseIndent;
                inner_buttons.Add(method);
            
                separator = new HorizontalSeparator();
                inner_buttons.Add(separator);
            
            
                groupNumberN++;
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.CreateLink;
                inner_buttons.Add(method);
                
                method = new Method(groupNumberN);
                method.Name = Method.Names.InsertHR;
                inner_buttons.Add(method);
                
                separator = new HorizontalSeparator();
                inner_buttons.Add(separator);
            
                TextIndicator textIndicator = new TextIndicator();
                inner_buttons.Add(textIndicator);
            }
        }

        // User buttons follow the presets in collection order. A toggle, method or select whose
        // Name is None is skipped, so it adds neither a button nor group markers.
        if(Buttons.Count > 0)
        {
            for(int i = 0; i < Buttons.Count; i++)
            {
                if(Buttons[i].ButtonType == Button.types.toggle && ((Toggle)Buttons[i]).Name == Toggle.Names.None) continue;
                if(Buttons[i].ButtonType == Button.types.method && ((Method)Buttons[i]).Name == Method.Names.None) continue;
                if(Buttons[i].ButtonType == Button.types.select && ((Select)Buttons[i]).Name == Select.Names.None) continue;
                inner_buttons.Add(Buttons[i]);
            }
        }

        // Turns the flat list into toolbar entries while tracking the previous group number. A
        // rise opens a new group, first closing the previous one if it was nonzero; a fall only
        // closes. Buttons in group 0, except those of type textindicator, get their own gs/ge
        // pair. For groups 1, 1, 2, 0 the result is gs, A, B, ge, gs, C, ge, gs, D, ge.
        if(inner_buttons.Count > 0)
        {
            int groupNumber = 0;
            for (int i=0; i<inner_buttons.Count; i++) 
            { 
                toolButton toolButton = new toolButton();
                Button iBtn = inner_buttons[i];
                
                if(iBtn.GroupNumber != groupNumber)
                {
                    if(iBtn.GroupNumber > 0 || groupNumber > 0)
                    {
                        if(iBtn.GroupNumber > groupNumber)
                        {
                            if(groupNumber > 0)
                            {
                                toolButton = new toolButton();
                                toolButton.Type = "ge";
                                topToolBar.buttons.Add(toolButton);
                            }
                            toolButton = new toolButton();
                            toolButton.Type = "gs";
                            topToolBar.buttons.Add(toolButton);
                        }
                        else
                        {
                            toolButton = new toolButton();
                            toolButton.Type = "ge";
                            topToolBar.buttons.Add(toolButton);
                        }
                    }
                }   
                groupNumber = iBtn.GroupNumber;
            
                if(groupNumber == 0 && iBtn.ButtonType != Button.types.textindicator)
                {
                    toolButton = new toolButton();
                    toolButton.Type = "gs";
                    topToolBar.buttons.Add(toolButton);
                }

                toolButton = new toolButton();
                // prepareToolButton runs for every entry, so barRows grows for each separator even
                // when the next line leaves that separator out.
                prepareToolButton(toolButton, iBtn, toolbarNode);
                if(FixedToolBar || iBtn.ButtonType != Button.types.separator) topToolBar.buttons.Add(toolButton);
                if(groupNumber == 0 && iBtn.ButtonType != Button.types.textindicator)
                {
                    toolButton = new toolButton();
                    toolButton.Type = "ge";
                    topToolBar.buttons.Add(toolButton);
                }
            }
            // Closes the last group, unless the list ended in group 0, whose pairs are already
            // closed.
            if(groupNumber > 0)
            {
                toolButton toolButton;
                toolButton = new toolButton();
                toolButton.Type = "ge";
                topToolBar.buttons.Add(toolButton);
            }
        }
        else
        {
            // With no buttons at all the toolbar is not fixed. Like any set of this property, this
            // writes to view state.
            FixedToolBar = false;
        }

        // With Height 400: panel 312 (IE 311), quick-format list 336 (IE 344). The panel
        // subtractions are in uint, so a height below the differ wraps around. The int casts below
        // turn it back into a negative number; Height 50 gives -38, which the check then rejects.
        panelHeight = totalHeight - panelDiffer;
        panelHeightIE = totalHeightIE - panelDifferIE;
        QF_Height = (int)totalHeight-(int)QF_Differ;
        QF_HeightIE = totalHeightIE - QF_DifferIE;
        
        // Each separator row adds height to the toolbar and takes the same amount from the panel.
        // With barRows 2 and Height 400, bHeight is 28 + 66 = 94 and pHeight is 312 - 66 = 246.
        bHeight = (int)(toolBarHeight + rowIncrement*barRows);
        bHeightIE = (int)(toolBarHeightIE + rowIncrementIE*barRows);
        
        pHeight = (int)(panelHeight - rowIncrement*barRows);
        pHeightIE = (int)(panelHeightIE - rowIncrementIE*barRows);
        // With no extra rows the smallest Height that passes is 90, which gives pHeightIE 90-89 =
        // 1. Height 89 gives 0 and throws.
        if(pHeightIE <= 0 || pHeight <= 0) throw new Exception("The height is too small to fit Editor.");
        // Without any bottom-toolbar button, the panel gets the 31 px the bottom bar would
        // otherwise take.
        if(!Submit && !ModeSwitch && !PreviewMode && !Cancel)
        {
			pHeight+=31;
			pHeightIE+=31;
        }
        
        // Design time and IE both use the IE figures.
        if(FixedToolBar) topToolBar.Style += "height:" + (Design() || IE(page) ? bHeightIE.ToString() : bHeight.ToString()) + "px;";
        // IE gets an expression that picks pHeightIE in BackCompat documents and one pixel more
        // otherwise: 311 or 312 for Height 400 with no extra rows.
        if(Design()) editPanel.Style += "height:" + pHeightIE.ToString() + "px;";
        else editPanel.Style += "height:" + (!IE(page) ? pHeight.ToString() + "px;" : "expression(((document.compatMode==\"BackCompat\")?" + pHeightIE.ToString() + ":" + (pHeightIE+1).ToString() + ")+\"px\")");
        // Non-IE pages get QF_Height. IE without a fixed toolbar gets an expression that picks
        // QF_HeightIE in BackCompat documents and QF_Height otherwise. Design time, and IE with a
        // fixed toolbar, get QF_HeightIE. For Height 400 these are 336 and 344.
        if(ShowQuickFormat) ClassListBox.mStyle = "height:" + (!Design() && !IE(page) ? QF_Height.ToString() + "px;" : (!Design() && !FixedToolBar) ? "expression(((document.compatMode==\"BackCompat\")?" + QF_HeightIE.ToString() + ":" + QF_Height.ToString() + ")+\"px\")" : QF_HeightIE.ToString()+"px");
    }
    
    /// <summary>
    /// Fills a toolButton from a Button. Custom buttons become method entries and custom selects
    /// become select entries, both marked IsCustom; other types take the enum name as their type.
    /// Then, by type: hs gets the 13x21 separator image; methods and toggles get 23x21 with an
    /// image and English title chosen by name; selects get options; the text indicator shows Aa; a
    /// separator adds one to barRows.
    /// </summary>
    toolButton prepareToolButton(toolButton toolButton, Button button, XmlNode toolbarNode)
    {
        if(button.ButtonType == Button.types.custom)
        {
            toolButton.Type = Button.types.method.ToString();
            toolButton.Method = button.StrMethod;
            toolButton.IsCustom = true;
            // A custom button with an empty StrMethod or ImageName throws here and stops the
            // build.
            if(toolButton.Method == "") throw new Exception("Custom button should contain OnClientClick property");
            toolButton.Title = ((Custom)button).ToolTip;
            toolButton.Width = "23";
            toolButton.Height = "21";
            toolButton.DesignImg = ((Custom)button).ImageName;
            if(toolButton.DesignImg == "") throw new Exception("Custom button should contain ImageName property");
        }
        else if(button.ButtonType == Button.types.customselect)
        {
            // A custom select copies its title, its two styles (TitleStyle goes into Additional)
            // and its options.
            CustomSelect customSelect = (CustomSelect)button;
            toolButton.Type = Button.types.select.ToString();
            toolButton.Method = button.StrMethod;
            toolButton.IsCustom = true;
            // A custom select needs a Handler, read through StrMethod; without one the build
            // throws.
            if(toolButton.Method == "") throw new Exception("Custom select button should contain Handler property");
            toolButton.DesignText = customSelect.Title;
            toolButton.Style = customSelect.SelectStyle;
            toolButton.Additional = customSelect.TitleStyle;
            for(int j = 0; j < customSelect.Options.Count; j++)
            {
                toolOption toolOpt = new toolOption();
                toolOpt.Name = customSelect.Options[j].Text;
                toolOpt.Value = customSelect.Options[j].Value;
                toolButton.options.Add(toolOpt);
            }
        }
        else
        {
            // The type string is the enum member's name, such as method or toggle.
            toolButton.Type = button.ButtonType.ToString();
            toolButton.Method = button.StrMethod;
        }
        
        if(button.ButtonType == Button.types.hs)
        {
            // Entries of type hs get the 13x21 separator image and return before the method and
            // toggle block.
            toolButton.Width = "13";
            toolButton.Height = "21";
            toolButton.DesignImg = "ed_sep.gif";
            return toolButton;
        }

        // A custom button fails this test because its ButtonType stays custom, so it keeps the
        // size set above and ends at the final return. A name with no case here leaves the image
        // and title unset.
        if(button.ButtonType == Button.types.method || button.ButtonType == Button.types.toggle)
        {
            toolButton.Width = "23";
            toolButton.Height = "21";
            
            if(button.ButtonType == Button.types.toggle)
            {
                switch(((Toggle)button).Name)
                {
                    case Toggle.Names.AnchorsOn:
                        toolButton.DesignImg = "ed_format_anchors_n.gif";
                        toolButton.Title = "Anchors indication";
                    break;
                    
                    case Toggle.Names.PlaceHoldersOn:
                        toolButton.DesignImg = "ed_format_placeholders_n.gif";
                        toolButton.Title = "PlaceHolders indication";
                    break;
                    
                    case Toggle.Names.Rtl:
                        toolButton.DesignImg = "ed_format_rtl_n.gif";
                        toolButton.Title = "Direction right to left";
                    break;

                    case Toggle.Names.Ltr:
                        toolButton.DesignImg = "ed_format_ltr_n.gif";
                        toolButton.Title = "Direction left to right";
                    break;
                    
                    case Toggle.Names.Bold:
                        toolButton.DesignImg = "ed_format_bold_n.gif";
                        toolButton.Title = "Bold";
                    break;
                    
                    case Toggle.Names.Italic:
                        toolButton.DesignImg = "ed_format_italic_n.gif";
                        toolButton.Title = "Italic";
                    break;
                    
                    case Toggle.Names.Underline:
                        toolButton.DesignImg = "ed_format_underline_n.gif";
                        toolButton.Title = "Underline";
                    break;
                    
                    case Toggle.Names.StrikeThrough:
                        toolButton.DesignImg = "ed_format_strike_n.gif";
                        toolButton.Title = "StrikeThrough";
                    break;
                    
                    case Toggle.Names.SubScript:
                        toolButton.DesignImg = "ed_format_sub_n.gif";
                        toolButton.Title = "SubScript";
                    break;
                    
                    case Toggle.Names.SuperScript:
                        toolButton.DesignImg = "ed_format_sup_n.gif";
                        toolButton.Title = "SuperScript";
                    break;
                }
            }
            if(button.ButtonType == Button.types.method)
            {
                switch(((Method)button).Name)
                {
                    case Method.Names.ForeColor:
                        toolButton.DesignImg = "ed_color_fg_n.gif";
                        toolButton.Title = "Foreground Color";
                        break;
                        
                    case Method.Names.BackColor:
                        toolButton.DesignImg = "ed_color_bg_n.gif";
                        toolButton.Title = "Background Color";
                    break; 
                    
                    case Method.Names.ForeColorClear:
                        toolButton.DesignImg = "ed_color_fg_clear_n.gif";
                        toolButton.Title = "Clear Foreground Color";
                    break;
                    
                    case Method.Names.BackColorClear:
                        toolButton.DesignImg = "ed_color_bg_clear_n.gif";
                        toolButton.Title = "Clear Background Color";
                    break;
                    
                    case Method.Names.ClearStyles:
                        toolButton.DesignImg = "ed_unformat_n.gif";
                        toolButton.Title = "Remove Format";
                        // Remove Format is the only preset that adds a style, a 1 px right margin.
                        toolButton.Style = "margin-right: 1px;";
                    break;
                    
                    case Method.Names.Undo:
                        toolButton.DesignImg = "ed_undo_n.gif";
                        toolButton.Title = "Undo (Ctrl-z)";
                    break;
        
                    case Method.Names.Redo:
                        toolButton.DesignImg = "ed_redo_n.gif";
                        toolButton.Title= "Redo (Ctrl-y)";
                    break;
        
                    case Method.Names.Cut:
                        toolButton.DesignImg = "ed_cut_n.gif";
                        toolButton.Title = "Cut";
                    break;
                    
                    case Method.Names.Copy:
                        toolButton.DesignImg = "ed_copy_n.gif";
                        toolButton.Title = "Copy";
                    break;
                    
                    case Method.Names.Paste:
                        toolButton.DesignImg = "ed_paste_n.gif";
                        toolButton.Title = "Paste";
                    break;
                    
                    case Method.Names.PasteText:
                        toolButton.DesignImg = "ed_pasteText_n.gif";
                        toolButton.Title = "Paste Plain Text";
                    break;
                    
                    case Method.Names.PasteWord:
                        toolButton.DesignImg = "ed_pasteWord_n.gif";
                        toolButton.Title = "Paste From MS Word";
                    break;
                    
                    case Method.Names.JustifyLeft:
                        toolButton.DesignImg = "ed_align_left_n.gif";
                        toolButton.Title = "Align Left";
                    break;
                    
                    case Method.Names.JustifyCenter:
                        toolButton.DesignImg = "ed_align_center_n.gif";
                        toolButton.Title = "Align Center";
                    break;
                    
                    case Method.Names.JustifyRight:
                        toolButton.DesignImg = "ed_align_right_n.gif";
                        toolButton.Title = "Align Right";
                    break;
                    
                    case Method.Names.JustifyFull:
                        toolButton.DesignImg = "ed_align_justify_n.gif";
                        toolButton.Title = "Justify";
                    break;
                    
                    case Method.Names.OrderedList:
                        toolButton.DesignImg = "ed_list_num_n.gif";
                        toolButton.Title = "Ordered List";
                    break;
                    
                    case Method.Names.BulletedList:
                        toolButton.DesignImg = "ed_list_bullet_n.gif";
                        toolButton.Title = "Bulleted List";
                    break;
                    
                    case Method.Names.DecreaseIndent:
                        toolButton.DesignImg = "ed_indent_less_n.gif";
                        toolButton.Title = "Decrease Indent";
                    break;
            
                    case Method.Names.IncreaseIndent:
                        toolButton.DesignImg = "ed_indent_more_n.gif";
                        toolButton.Title = "Increase Indent";
                    break;
                    
                    case Method.Names.MakeNotEditable:
                        toolButton.DesignImg = "ed_notEditable_n.gif";
                        toolButton.Title = "Mark selection as not editable";
                    break;
                    
                    case Method.Names.CreateLink:
                        toolButton.DesignImg = "ed_link_n.gif";
                        toolButton.Title = "Create Link";
                    break;
                    
                    case Method.Names.InsertTable:
                        toolButton.DesignImg = "ed_insert_table_n.gif";
                        toolButton.Title = "Insert a Table";
                    break;
                    
                    case Method.Names.InsertHR:
                        toolButton.DesignImg = "ed_rule_n.gif";
                        toolButton.Title = "Horizontal Rule";
                    break;

                    case Method.Names.InsertIMG:
                        toolButton.DesignImg = "ed_insert_image_n.gif";
                        toolButton.Title = "Insert Image";
                    break;
                    
                    case Method.Names.InsertIcon:
                        toolButton.DesignImg = "ed_icons_n.gif";
                        toolButton.Title = "Insert Icon";
                    break;
                    
                    case Method.Names.GetFormat:
                        toolButton.DesignImg = "ed_pipette_n.gif";
                        toolButton.Title = "Copy Format";
                    break;
                    
                    case Method.Names.ApplyFormat:
                        toolButton.DesignImg = "ed_brush_n.gif";
                        toolButton.Title = "Apply Format";
                    break;
                    
                    case Method.Names.ToUpperCase:
                        toolButton.DesignImg = "ed_upper_n.gif";
                        toolButton.Title = "Convert to upper case";
                    break;
                    
                    case Method.Names.ToLowerCase:
                        toolButton.DesignImg = "ed_lower_n.gif";
                        toolButton.Title = "Convert to lower case";
                    break;
                    
                    case Method.Names.RemoveAlignment:
                        toolButton.DesignImg = "ed_removealign_n.gif";
                        toolButton.Title = "Remove alignment";
                    break;
                    
                    case Method.Names.InsertSpec:
                        toolButton.DesignImg = "ed_special_n.gif";
                        toolButton.Title = "Insert a special character";
                    break;
                    
                    case Method.Names.InsertFlash:
                        toolButton.DesignImg = "ed_insert_flash_n.gif";
                        toolButton.Title = "Insert a Flash";
                    break;
                    
                    case Method.Names.InsertMedia:
                        toolButton.DesignImg = "ed_insert_media_n.gif";
                        toolButton.Title = "Insert Media";
                    break;
                    
                    case Method.Names.InsertAnchor:
                        toolButton.DesignImg = "ed_anchor_n.gif";
                        toolButton.Title = "Insert anchor";
                    break;
                    
                    case Method.Names.InsertPlaceHolder:
                        toolButton.DesignImg = "ed_InsertPlaceHolder_n.gif";
                        toolButton.Title = "Insert PlaceHolder";
                    break;
                    
                    case Method.Names.Print:
                        toolButton.DesignImg = "ed_print_n.gif";
                        toolButton.Title = "Print";
                    break;
                    
                    case Method.Names.SpellCheck:
                        toolButton.DesignImg = "ed_SpellCheck_n.gif";
                        toolButton.Title = "Spell checker";
                    break;
                    
                    case Method.Names.SelectAll:
                        toolButton.DesignImg = "ed_selectAll_n.gif";
                        toolButton.Title = "Select All";
                    break;
                    
                    case Method.Names.SelectNone:
                        toolButton.DesignImg = "ed_selectNone_n.gif";
                        toolButton.Title = "Select None";
                    break;
                    
                    case Method.Names.IncreaseHeight:
                        toolButton.DesignImg = "ed_plus_n.gif";
                        toolButton.Title = "Increase the editing panel";
                    break;
            
                    case Method.Names.DecreaseHeight:
                        toolButton.DesignImg = "ed_minus_n.gif";
                        toolButton.Title = "Decrease the editing panel";
                    break;
                    
                    case Method.Names.Preview:
                        toolButton.DesignImg = "ed_preview_n.gif";
                        toolButton.Title = "Preview document appearance";
                    break;
                    
                    case Method.Names.InsertForm:
                        toolButton.DesignImg = "ed_InsertForm_n.gif";
                        toolButton.Title = "Insert Form";
                    break;
                    
                    case Method.Names.InsertCheckBox:
                        toolButton.DesignImg = "ed_InsertCheckBox_n.gif";
                        toolButton.Title = "Insert/edit CheckBox";
                    break;
                    
                    case Method.Names.InsertRadio:
                        toolButton.DesignImg = "ed_InsertRadio_n.gif";
                        toolButton.Title = "Insert/edit Radio button";
                    break;
                    
                    case Method.Names.InsertTextBox:
                        toolButton.DesignImg = "ed_InsertTextBox_n.gif";
                        toolButton.Title = "Insert/edit TextBox";
                    break;
                    
                    case Method.Names.InsertPassword:
                        toolButton.DesignImg = "ed_InsertPassword_n.gif";
                        toolButton.Title = "Insert/edit Password field";
                    break;
                    
                    case Method.Names.InsertHidden:
                        toolButton.DesignImg = "ed_InsertHidden_n.gif";
                        toolButton.Title = "Insert/edit Hidden field";
                    break;
                    
                    case Method.Names.InsertButton:
                        toolButton.DesignImg = "ed_InsertButton_n.gif";
                        toolButton.Title = "Insert/edit Button";
                    break;
                    
                    case Method.Names.InsertSubmit:
                        toolButton.DesignImg = "ed_InsertSubmit_n.gif";
                        toolButton.Title = "Insert/edit Submit button";
                    break;
                    
                    case Method.Names.InsertReset:
                        toolButton.DesignImg = "ed_InsertReset_n.gif";
                        toolButton.Title = "Insert/edit Reset button";
                    break;
                    
                    case Method.Names.InsertDiv:
                        toolButton.DesignImg = "ed_InsertDiv_n.gif";
                        toolButton.Title = "Insert DIV";
                    break;
                    
                    case Method.Names.ContextMenu:
                        toolButton.DesignImg = "ed_contextMenu_n.gif";
                        toolButton.Title = "Context menu for current position";
                    break;

                    case Method.Names.Paragraph:
                        toolButton.DesignImg = "ed_format_paragraph_n.gif";
                        toolButton.Title = "Make paragraph";
                    break;
                }
            }
            return toolButton;
        }
        
        if(button.ButtonType == Button.types.select)
        {
            Options opts = new Options();
        
            if(((Select)button).Name == Select.Names.FontName)
            {
                // A toolbar node without a font attribute throws here, because this read, unlike
                // the bottom-toolbar labels, is not wrapped in try/catch.
                toolButton.DesignText = toolbarNode != null ? toolbarNode.Attributes["font"].Value : "Font";
                // The field m_FontNames is tested, not the FontNames property, so whether
                // FontNames was ever read decides between the configured list and the eight
                // built-in fonts below.
                if(m_FontNames != null)
                {
                    if(m_FontNames.Count > 0)
                    {
                        for(int j = 0; j < m_FontNames.Count; j++)
                        {
                            Option opt = new Option();
                            opt.Value = m_FontNames[j].Family;
                            opt.Text = m_FontNames[j].Name;
                            opts.Add(opt);
                        }
                    }
                }
                else
                {
                    // Built-in fonts, used only while FontNames has never been read. Each value is
                    // a CSS font-family list and each text the name shown.
                    Option opt = new Option();
                    opt.Value = "arial,helvetica,sans-serif";
                    opt.Text = "Arial";
                    opts.Add(opt);
                
                    opt = new Option();
                    opt.Value = "courier new,courier,monospace";
                    opt.Text = "Courier New";
                    opts.Add(opt);
                    
                    opt = new Option();
                    opt.Value = "georgia,times new roman,times,serif";
                    opt.Text = "Georgia";
                    opts.Add(opt);
                    
                    opt = new Option();
                    opt.Value = "tahoma,arial,helvetica,sans-serif";
                    opt.Text = "Tahoma";
                    opts.Add(opt);
                    
                    opt = new Option();
                    opt.Value = "times new roman,times,serif";
                    opt.Text = "Times New Roman";
                    opts.Add(opt);
                
                    opt = new Option();
                    opt.Value = "verdana,arial,helvetica,sans-serif";
                    opt.Text = "Verdana";
                    opts.Add(opt);
                    
                    opt = new Option();
                    opt.Value = "impact";
                    opt.Text = "Impact";
                    opts.Add(opt);
                    
                    opt = new Option();
                    opt.Value = "wingdings";
                    opt.Text = "WingDings";
                    opts.Add(opt);
                }
                // Added fonts follow the base list.
                if(m_AddFontNames != null && m_AddFontNames.Count > 0)
                {
                    for(int j = 0; j < m_AddFontNames.Count; j++)
                    {
                        Option opt = new Option();
                        opt.Value = m_AddFontNames[j].Family;
                        opt.Text = m_AddFontNames[j].Name;
                        opts.Add(opt);
                    }
                }

            }
            else if(((Select)button).Name == Select.Names.FontSize)
            {
                // Same rule as the font label, for the size attribute. The select is fixed at 70
                // px wide.
                toolButton.DesignText = toolbarNode != null ? toolbarNode.Attributes["size"].Value : "Size";
                toolButton.Style = "width: 70px;";
                if(m_FontSizes != null)
                {
                    if(m_FontSizes.Count > 0)
                    {
                        for(int j = 0; j < m_FontSizes.Count; j++)
                        {
                            Option opt = new Option();
                            opt.Value = m_FontSizes[j].Size;
                            opt.Text = m_FontSizes[j].Name ;
                            opts.Add(opt);
                        }
                    }
                }
                else
                {
                    // Built-in sizes, used only while FontSizes has never been read: seven entries
                    // from 8pt to 36pt.
                    Option opt = new Option();
                    opt.Value = "8pt";
                    opt.Text = "1 ( 8 pt)";
                    opts.Add(opt);
                    
                    opt = new Option();
                    opt.Value = "10pt";
                    opt.Text = "2 (10 pt)";
                    opts.Add(opt);
                    
                    opt = new Option();
                    opt.Value = "12pt";
                    opt.Text = "3 (12 pt)";
                    opts.Add(opt);
                    
                    opt = new Option();
                    opt.Value = "14pt";
                    opt.Text = "4 (14 pt)";
                    opts.Add(opt);
                    
                    opt = new Option();
                    opt.Value = "18pt";
                    opt.Text = "5 (18 pt)";
                    opts.Add(opt);
                    
                    opt = new Option();
                    opt.Value = "24pt";
                    opt.Text = "6 (24 pt)";
                    opts.Add(opt);
                    
                    opt = new Option();
                    opt.Value = "36pt";
                    opt.Text = "7 (36 pt)";
                    opts.Add(opt);
                }
                if(m_AddFontSizes != null && m_AddFontSizes.Count > 0)
                {
                    for(int j = 0; j < m_AddFontSizes.Count; j++)
                    {
                        Option opt = new Option();
                        opt.Value = m_AddFontSizes[j].Size;
                        opt.Text = m_AddFontSizes[j].Name;
                        opts.Add(opt);
                    }
                }
            }
            // Copies every collected option into the toolbar entry, in collection order.
            for(int j = 0; j < opts.Count; j++)
            {
                toolOption toolOpt = new toolOption();
                toolOpt.Name = opts[j].Text;
                toolOpt.Value = opts[j].Value;
                toolButton.options.Add(toolOpt);
            }
            return toolButton;
        }
        
        if(button.ButtonType == Button.types.textindicator)
        {
            toolButton.DesignText = "Aa";
            return toolButton;
        }
        
        // Separator rows are counted here and read back in the height calculation.
        if(button.ButtonType == Button.types.separator)
        {
            barRows++;
        }

        return toolButton;
    }
    bool isAjax = false;
    internal bool IsAjax {
        get{
            return isAjax;
        }
    }
	/// <summary>
	/// True when the browser name, upper-cased, contains IE. Any failure, such as having no request
	/// at design time, gives false.
	/// </summary>
	internal static bool IE(Page page)
	{
		try
		{
			return page.Request.Browser.Browser.ToUpper().IndexOf("IE") > -1;
		}
		catch
		{
			return false;
		}
	}
	/// <summary>
	/// Same test as IE, for SAFARI.
	/// </summary>
	internal static bool SAFARI(Page page)
	{
		try
		{
			return page.Request.Browser.Browser.ToUpper().IndexOf("SAFARI") > -1;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// An absolute http or https path is returned with param appended and nothing else checked.
	/// Otherwise the path is mapped to disk, and when the file exists the result is path plus
	/// param. When the file is missing or mapping fails, the result is the URL of the embedded
	/// stylesheet named from subfolder and name, without param. Subfolder quickformat and name
	/// quickformat.css give a resource name ending in CSS.quickformat.quickformat.css; an empty
	/// subfolder gives CSS.style.css.
	/// </summary>
	internal string getRealCSSPath(string path, string name, string subfolder, string param)
	{
        if(path.ToLower().IndexOf("http://") == 0 || path.ToLower().IndexOf("https://") == 0)
        {
            return path + param;
        }
		string physicalPath = "";
		try
		{
			if(Design())
			{
				if(cdh == null)cdh = new ControlDesignerHelper();
				physicalPath = cdh.MapPath(path);
			}
			else physicalPath = System.Web.HttpContext.Current.Server.MapPath(path);
		}
		catch
		{
			return Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.CSS." + subfolder + (subfolder.Length == 0 ? "" : ".") + name);
		}
		if(File.Exists(physicalPath)) return path + param;
		return Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.CSS." + subfolder + (subfolder.Length == 0 ? "" : ".") + name);
	}
	/// <summary>
	/// Returns the empty string when the .aspx file exists under ScriptFolder, or when the prefix
	/// is an absolute URL. Otherwise returns the URL of the embedded html page of the same name, so
	/// name popup maps to the resource html.popup.html.
	/// </summary>
	internal string testPopupPath(string name)
	{
		string path = (PathPrefix.Length > 0 ? PathPrefix : "") + ScriptFolder + "/" + name + ".aspx";
		if(path.ToLower().IndexOf("http://") == 0 || path.ToLower().IndexOf("https://") == 0)
		{
			return "";
		}
		string physicalPath = "";
		try
		{
			if(Design())
			{
				if(cdh == null)cdh = new ControlDesignerHelper();
				physicalPath = cdh.MapPath(path);
			}
			else physicalPath = System.Web.HttpContext.Current.Server.MapPath(path);
		}
		catch
		{
			return Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.html." + name + ".html");
		}
		if(File.Exists(physicalPath)) return "";
		return Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.html." + name + ".html");
	}
	/// <summary>
	/// Returns the image path under StyleFolder when that file exists. Otherwise, including when
	/// mapping fails, returns the URL of the embedded image with the same name.
	/// </summary>
	internal string getImagePath(string name)
	{
		string path = (PathPrefix.Length > 0 ? PathPrefix : "") + StyleFolder + "/" + name;
		string physicalPath = "";
		try
		{
			if(Design())
			{
				if(cdh == null)cdh = new ControlDesignerHelper();
				physicalPath = cdh.MapPath(path);
			}
			else physicalPath = System.Web.HttpContext.Current.Server.MapPath(path);
		}
		catch
		{
			return Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Images." + name);
		}
		if(File.Exists(physicalPath)) return path;
		return Page.ClientScript.GetWebResourceUrl(typeof(Editor), "DrameTec.Editor.Resources.Images." + name);
	}
	/// <summary>
	/// Absolute http or https names count as existing without any check. Otherwise everything from
	/// the last ? is cut off before mapping, so ed_styles/style.css?v=1 checks ed_styles/style.css.
	/// A mapping failure gives false.
	/// </summary>
	internal bool testFilePath(string name)
	{
		if(name.ToLower().IndexOf("http://") == 0 || name.ToLower().IndexOf("https://") == 0)
		{
			return true;
		}
		string path = Regex.Replace(name, @"(\?[^\?]*)$", "");
		string physicalPath = "";
		try
		{
			if(Design())
			{
				if(cdh == null)cdh = new ControlDesignerHelper();
				physicalPath = cdh.MapPath(path);
			}
			else physicalPath = System.Web.HttpContext.Current.Server.MapPath(path);
		}
		catch
		{
			return false;
		}
		return File.Exists(physicalPath);
	}
    
    /// <summary>
    /// Stops at the page. If the editor is not under the page, control becomes null and the loop
    /// throws.
    /// </summary>
    internal bool isItVisibleNow()
    {
        for (Control control = this; control != Page; control = control.Parent)
        {
            if (!control.Visible) return false;
        }
        return true;
    }
}
}
