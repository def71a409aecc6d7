/*
 * Checks the editor at design time, with no HttpContext. Rendering a bare Editor must give the
 * static toolbar HTML that getHTML also returns, and the designer metadata on Buttons and
 * DefaultTable must give the expected captions and the eight addable button types.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Web.UI;
using Xunit;

namespace DrameTec.Editor.Tests {
    // As in the designer: no HttpContext.
    public class DesignTests {
        [Fact]
        public void NoHttpContext_RendersStaticDesignHtml() {
            Editor e = new Editor();
            e.ID = "editor";
            StringWriter w = new StringWriter();
            e.RenderControl(new HtmlTextWriter(w), new Page());
            string html = w.ToString();
            Assert.Contains("id='editor_top' class=\"HE_top_bar\"", html);
            Assert.Contains("title=\"Bold\"", html);
            Assert.Contains("HE_bottom_bar", html);
            // getHTML must produce exactly the HTML that RenderControl wrote.
            Assert.Equal(html, new Editor { ID = "editor" }.getHTML(new Page()));
        }

        [Fact]
        public void DesignerTypes_CaptionAndItemTypes() {
            PropertyDescriptor buttons = TypeDescriptor.GetProperties(typeof(Editor))["Buttons"];
            Editor e = new Editor();
            e.Buttons.Add(new Toggle());
            Assert.Equal("Buttons (1)", buttons.Converter.ConvertToString(e.Buttons));
            object editor = buttons.GetEditor(typeof(UITypeEditor));
            // CreateNewItemTypes is protected, so it is invoked by reflection on the editor object
            // that the property's editor attribute creates.
            Type[] types = (Type[])editor.GetType().GetMethod("CreateNewItemTypes", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, null);
            Assert.Contains(typeof(CustomSelect), types);
            Assert.Equal(8, types.Length);
            Assert.Equal("Default properties of inserted Table",
                TypeDescriptor.GetProperties(typeof(Editor))["DefaultTable"].Converter.ConvertToString(e.DefaultTable));
        }
    }
}
