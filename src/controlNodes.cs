/*
 * Describes the parts of an HTML editor's toolbar and edit panel and turns them into HTML and
 * inline script. A toolBar owns a toolButtons collection that is filled from page markup. Its
 * register method reads localized tooltip and toggle texts, hands each button its index, this
 * toolbar and the editor, and wraps every button's chMode script in one function named by
 * chModeName. Its show method writes the toolbar markup: it turns separator, group-start,
 * group-end and space entries into layout elements and hands every other entry to the button
 * itself. editPanelN writes either a design-time placeholder or a hidden textarea that carries the
 * panel's id, and like toolBar it needs editorN set before use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DrameTec.Editor
{
	using System.Web.UI;
	using System.ComponentModel;

    /// <summary>
    /// Name/value pair for one select option; both properties start as empty strings.
    /// </summary>
    public class toolOption
    {
        public toolOption() { }
        private string _Value = "";
        [
        Description("Value of the Select option."),
        Bindable(false),
        Category("Appearance")
        ]

        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }
        private string _Name = "";
        [
        Description("Name of the Select option."),
        Category("Appearance"),
        Bindable(false)
        ]

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

    }
    /// <summary>
    /// Typed list of toolOption built on CollectionBase. The indexer casts the stored object, and
    /// Remove takes a position, so an index outside 0..Count-1 throws ArgumentOutOfRangeException.
    /// </summary>
    public class toolOptions : CollectionBase
    {
        public void Add(toolOption i)
        {
            List.Add(i);
        }
        public void Remove(int i)
        {
            List.RemoveAt(i);
        }

        public toolOption this[int index]
        {
            get { return (toolOption)List[index]; }
        }

    }
    /// <summary>
    /// The same typed wrapper for toolButton, with internal members, so only code in this assembly
    /// can add, remove or read buttons.
    /// </summary>
    class toolButtons : CollectionBase
    {
        internal void Add(toolButton i)
        {
            List.Add(i);
        }
        internal void Remove(int i)
        {
            List.RemoveAt(i);
        }

        internal toolButton this[int index]
        {
            get { return (toolButton)List[index]; }
        }

    }
    /// <summary>
    /// ParseChildren(true, "buttons") makes the page parser treat inner markup as items of the
    /// buttons property instead of as child controls.
    /// </summary>
    [ParseChildren(true, "buttons")]
    [PersistChildren(false)]
    [DefaultProperty("buttons")]
    class toolBar
    {
        private string _Style = "";
        [
        Description("Custom style of the toolBar."),
        Bindable(false),
        Category("Appearance")
        ]

        public string Style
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
        private toolButtons _buttons;
        [
        Description("ToolBar buttons collection."),
        NotifyParentProperty(true)
        ]
        [
        PersistenceMode(PersistenceMode.InnerDefaultProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public toolButtons buttons
        {
            get
            {
                // Created on first access, so buttons is never null and an empty toolbar reports a
                // Count of 0.
                if (_buttons == null)
                {
                    _buttons = new toolButtons();
                }
                return _buttons;
            }
        }
        /// <summary>
        /// posN names the toolbar position. It is part of the element id, the script function name,
        /// the script block key and the CSS class HE_&lt;posN&gt;_bar.
        /// </summary>
        public string posN;
        internal HTMLEditor editorN;
        public XmlNodes tooltipsNodes;
        public string toggle_on;
        public string toggle_off;

        /// <summary>
        /// Registers the script through the editor's ScriptManagerHelper under the key editor id
        /// plus posN, so each toolbar position gets its own block; the page argument is not used.
        /// </summary>
        public void register(System.Web.UI.Page page)
        {
            StringBuilder returnValue = register();
            editorN.mainComponent.ScriptManagerHelper.RegisterClientScriptBlock( editorN.getId() + posN, returnValue.ToString());
        }
        /// <summary>
        /// Appends the same script to a caller's buffer instead of registering it.
        /// </summary>
        public void register(StringBuilder before)
        {
            StringBuilder returnValue = register();
            before.Append(returnValue.ToString());
        }
        public StringBuilder register()
        {
            XmlNodes ns = editorN.local.getCollection(null, "tooltips");
            // When no tooltips node exists, the empty collection itself is kept, so tooltipsNodes
            // is an empty collection and not null.
            tooltipsNodes = (ns.Count == 0) ? ns : editorN.local.getCollection(ns[0], "button");

            ns = editorN.local.getCollection(null, "toolbar");
            System.Xml.XmlNode toolbarNode = (ns.Count == 0) ? null : ns[0];
            // Without a toolbar node, the toggle texts fall back to an empty string and Disable.
            toggle_on = (toolbarNode != null) ? toolbarNode.Attributes["toggle-on"].Value : "";
            toggle_off = (toolbarNode != null) ? toolbarNode.Attributes["toggle-off"].Value : "Disable";

            StringBuilder returnValue = new StringBuilder();
            returnValue.Append("<script type=\"text/javascript\">");

            returnValue.Append("function " + chModeName() + "(){");

            // Each button gets its index, this toolbar and the editor just before its chModeJs is
            // called. This happens after tooltipsNodes and the toggle texts are filled, so those
            // values are current while the button builds its script.
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].indexN = i;
                buttons[i].panelN = this;
                buttons[i].editorN = editorN;
                returnValue.Append(buttons[i].chModeJs());
            }
            returnValue.Append("};");
            returnValue.Append("</script>");
            return returnValue;
        }
        public string updateToolBar()
        {
            StringBuilder returnValue = new StringBuilder();
            if (buttons.Count > 0)
            {
                // The emitted script first returns when the client object obj_<editor id> is
                // missing. With no buttons the result is an empty string.
                returnValue.Append("if(!obj_" + editorN.getId() + ") return;");
                for (int i = 0; i < buttons.Count; i++)
                {
                    returnValue.Append(buttons[i].updateToolbarJs());
                }
            }
            return returnValue.ToString();
        }
        public string getId()
        {
            // For editor id ed1 and posN top this gives ed1_top, and chModeName gives
            // ed1_top_chMode.
            return editorN.getId() + "_" + posN;
        }
        public string chModeName()
        {
            return editorN.getId() + "_" + posN + "_chMode";
        }

        public void show(System.Web.UI.HtmlTextWriter output)
        {
            // inGroup is 1 while a HE_group div is open and 0 otherwise. It is passed to each
            // button so the button can tell whether it sits inside a group.
            int inGroup = 0;
            output.Write("<div id='" + getId() + "' class=\"HE_" + posN + "_bar\"");
            if (Style.Length > 0)
            {
                output.Write(" style='" + Style + "'");
            }
            output.Write(" >");
            int i;
            for (i = 0; i < buttons.Count; i++)
            {
                // Types are compared in lower case. A separator closes any open group and then
                // writes a line break.
                if (buttons[i].Type.ToLower() == "separator")
                {
                    if (inGroup > 0)
                    {
                        output.Write("</div>");
                        inGroup = 0;
                    }
                    output.Write("<br class=\"HE_vs\" />");
                }
                else if (buttons[i].Type.ToLower() == "gs")
                {
                    // A gs entry first closes an open group, so groups never nest, and then opens
                    // a new one with the entry's own style.
                    if (inGroup > 0)
                    {
                        output.Write("</div>");
                        inGroup = 0;
                    }
                    output.Write("<div class=\"HE_group\"");
                    if (buttons[i].Style.Length > 0)
                    {
                        output.Write(" style=\"" + buttons[i].Style + "\"");
                    }
                    output.Write(">");
                    inGroup = 1;
                }
                else if (buttons[i].Type.ToLower() == "ge")
                {
                    // A ge entry closes the group only if one is open, so a stray ge writes
                    // nothing.
                    if (inGroup > 0)
                    {
                        output.Write("</div>");
                    }
                    inGroup = 0;
                }
                else if (buttons[i].Type.ToLower() == "space")
                {
                    // A space entry writes a filler div that carries the button's id and style.
                    output.Write("<div id=\"" + buttons[i].buttonId() + "\" class='HE_space'");
                    if (buttons[i].Style.Length > 0)
                    {
                        output.Write(" style=\"" + buttons[i].Style + "\"");
                    }
                    output.Write(">&nbsp;</div>");
                }
                else
                {
                    buttons[i].show(output, inGroup);
                }
            }
            // A group left open at the end is closed here. For example, the entries gs, bold,
            // italic, separator give a group holding two buttons that the separator closes,
            // followed by the trailing break.
            if (inGroup > 0)
            {
                output.Write("</div>");
                inGroup = 0;
            }
            output.Write("<br class=\"HE_vs\" />");
            output.Write("</div>");//toolbar
        }
    }

    /// <summary>
    /// Edit area of the editor; editorN must be set before getId or show is called.
    /// </summary>
    class editPanelN
    {
        internal HTMLEditor editorN;
        private string _Style = "";
        [
        Description("Custom style of the Editor panel."),
        Bindable(false),
        Category("Appearance")
        ]

        public string Style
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
        [
        Description("Get ID of the Editor panel."),
        Category("Appearance"),
        Bindable(false)
        ]
        public string getId()
        {
            return editorN.getId() + "_editPanel";
        }
        /// <summary>
        /// Both register overloads write nothing; they give the panel the same calls as toolBar.
        /// </summary>
        public void register(System.Web.UI.Page page)
        {

        }
        public void register(StringBuilder before)
        {

        }
        public void show(System.Web.UI.HtmlTextWriter output)
        {
            output.Write("<div class=\"HE_editPanel\">");
            // In design mode a fixed placeholder table showing the component version is drawn
            // instead of the editable area.
            if (editorN.mainComponent.Design())
            {
                output.Write("<table border=\"0\" id=\"" + getId() + "\"");
                output.Write(" style='border: #ffff 1px solid; width:100%;background-color:#ffffff;" + Style + "'");
                output.Write(">");
                output.Write("<tr><td vAlign=\"middle\" align=\"center\" style=\"width:100%;height:100%;\">");
                output.Write("<span style=\"color:blue; font-weight: bold;\">Obout HTML Editor<br><br>" + Editor.componentVersion + "</span>");
                output.Write("</td></tr>");
                output.Write("</table>");
            }
            else
            {
                // At run time a hidden textarea with the id <editor id>_editPanel is written. The
                // custom Style comes after visibility:hidden, so it can override that rule.
                output.Write("<textarea id=\"" + getId() + "\"");
                if (Style.Length > 0)
                {
                    output.Write(" style='visibility:hidden;" + Style + "'");
                }
                else
                {
                    output.Write(" style='visibility:hidden;'");
                }
                output.Write("></textarea>");
            }
            output.Write("</div>");
        }
        /// <summary>
        /// Builds the same obj_&lt;editor id&gt; name that the script from updateToolBar checks
        /// for.
        /// </summary>
        string editorObj()
        {
            return "obj_" + editorN.getId();
        }
    }
}
