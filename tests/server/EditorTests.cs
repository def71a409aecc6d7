/*
 * Tests the Editor server control by running EditorPage through the in-process Request and
 * checking the rendered HTML or the events the page logs. Get renders one GET request. Post first
 * runs a GET to collect the page's hidden "__" fields, then sends them back with the editor's
 * fields as a POST, so ASP.NET accepts it as a postback of that page. Tests that need their own
 * files build a throwaway site folder under the temp path and copy en.xml into it so the editor
 * finds a language file there. A failure while the page is processed reaches the test as
 * HttpUnhandledException.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace DrameTec.Editor.Tests {
    public class EditorTests {
        /// <summary>
        /// When dir is null the site folder is Request.Web; setup runs during OnInit, after the
        /// editor joins the form and before the validator is added.
        /// </summary>
        static string Get(Action<Editor> setup = null, string dir = null) {
            return Request.Run(() => new EditorPage(setup), new Request(dir ?? Request.Web, "Default.aspx"));
        }

        // GET, then POST the page's own view state with the editor's fields.
        static EditorPage Post(string fields, Action<Editor> setup = null) {
            string html = Get(setup);
            string form = "";
            // Matches hidden inputs whose name equals their id and starts with two underscores and
            // capitals. Each value is HTML-decoded from the attribute and then URL-encoded for the
            // body, and every pair ends in "&" so fields can follow directly.
            foreach (Match m in Regex.Matches(html, "name=\"(__[A-Z]+)\" id=\"\\1\" value=\"([^\"]*)\""))
                form += m.Groups[1].Value + "=" + HttpUtility.UrlEncode(HttpUtility.HtmlDecode(m.Groups[2].Value)) + "&";
            EditorPage page = null;
            // The page is captured through the closure because Run returns only the output. The
            // same setup rebuilds the same control tree, so the posted view state loads.
            Request.Run(() => page = new EditorPage(setup), new Request(Request.Web, "Default.aspx", form + fields));
            return page;
        }

        [Fact]
        public void Render_FullToolbarPanelBottomBarAndQuickFormat() {
            string html = Get();
            Assert.Contains("id='editor_top' class=\"HE_top_bar\"", html);
            Assert.Contains("id=\"editor_editPanel\"", html);
            Assert.Contains("HE_bottom_bar", html);
            Assert.Contains("Quick&nbsp;Formatting", html);
            Assert.Contains("Highlight", html);
            Assert.Contains("title=\"Insert a Table\"", html);
            Assert.Contains("function editor_check_start()", html);
            // Each toolbar item is rendered once, inside its group.
            MatchCollection ids = Regex.Matches(html, "id=\"(editor_top_but_[0-9]+)\"");
            // The full appearance renders more than 60 toolbar items.
            Assert.True(ids.Count > 60);
            // Assert.Single on every id fails if any item is rendered twice.
            foreach (Match m in ids) Assert.Single(Regex.Matches(html, "id=\"" + m.Groups[1].Value + "\""));
            Assert.True(Regex.Matches(html, "class=\"HE_group\"").Count > 20);
        }

        [Fact]
        public void Render_LiteAndCustomButtons() {
            // Counts every occurrence of the id prefix, not distinct buttons.
            int full = Regex.Matches(Get(), "editor_top_but_").Count;
            int lite = Regex.Matches(Get(e => e.Appearance = Editor.AppearanceType.lite), "editor_top_but_").Count;
            // Lite shows at least one item but fewer than full.
            Assert.InRange(lite, 1, full - 1);
            string custom = Get(e => {
                e.Appearance = Editor.AppearanceType.custom;
                e.Buttons.Add(new Toggle { Name = Toggle.Names.Bold });
                e.Buttons.Add(new Select { Name = Select.Names.FontName });
                e.Buttons.Add(new Custom { ImageName = "smile.gif", OnClientClick = "mySmile", ToolTip = "Smile" });
                CustomSelect cs = new CustomSelect { Title = "Insert", Handler = "myInsert" };
                cs.Options.Add(new Option { Value = "v1", Text = "First" });
                e.Buttons.Add(cs);
                // The test expects this list to replace the default fonts, so Arial must be absent
                // from the output.
                e.FontNames.Add(new FontName { Family = "serif", Name = "Serif" });
            });
            Assert.Contains("obj_editor.bold(this)", custom);
            Assert.Contains("mySmile(obj_editor, this)", custom);
            Assert.Contains(">First<", custom);
            Assert.Contains(">Serif<", custom);
            Assert.DoesNotContain(">Arial<", custom);
            Assert.DoesNotContain("obj_editor.italic(", custom);
        }

        [Fact]
        public void Render_TooSmallHeightFails() {
            // A height of 60 is rejected while the page is processed, and ASP.NET wraps that
            // exception in HttpUnhandledException.
            Assert.Throws<HttpUnhandledException>(() => Get(e => e.Height = 60));
        }

        [Fact]
        public void PostBack_RaisesEventsWithDecodedContent() {
            // The content is HTML-encoded once more than the text it carries. The test expects
            // Content to decode one level, so "&amp;lt;" becomes "&lt;". PlainText drops the tags,
            // decodes entities and turns the break into a newline.
            EditorPage p = Post("content_editor=" + HttpUtility.UrlEncode("&lt;p&gt;a &amp;lt; &quot;b&quot; &amp;amp;&lt;/p&gt;&lt;br&gt;c") + "&content_submitted_editor=1");
            // Postback events run before LoadComplete, so "submit" is logged before "valid".
            Assert.Equal("submit:<p>a &lt; \"b\" &amp;</p><br>c;valid:True;", p.Log);
            Assert.Equal("a < \"b\" &\nc", p.Editor.PlainText);
            // With both flags set, "changed" is logged before "cancel".
            Assert.Equal("changed;cancel;valid:True;", Post("content_editor=x&content_changed_editor=1&content_canceled_editor=1").Log);
            // Nothing flagged: no event; an empty editor ("<br />") fails the RequiredFieldValidator.
            Assert.Equal("valid:False;", Post("content_editor=" + HttpUtility.UrlEncode("&lt;br /&gt;") + "&content_submitted_editor=0").Log);
        }

        [Fact]
        public void QuickFormat_CompactSiteSheetAndWebAddresses() {
            // A unique folder name keeps this test's files apart from other runs.
            string dir = Path.Combine(Path.GetTempPath(), "edqf" + Guid.NewGuid().ToString("N"));
            File.Copy(Path.Combine(Request.Web, "ed_localization/en.xml"), Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "ed_localization")).FullName, "en.xml"));
            // The sheet has two classes. The comment between the .qa rule and the .qb selector is
            // taken as the label for qb. The comment between qb and its brace does not replace it,
            // and qa has no comment, so it is listed under its own name.
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "qf")).FullName, "QuickFormat.css"), ".qa{color:red}/* Big */.qb/* after */{color:blue}");
            // A relative folder name is resolved inside the site folder dir.
            string html = Get(e => e.QuickFormatFolder = "qf", dir);
            Assert.Contains("hiddenClass=\"qa\">qa<", html);
            Assert.Contains("hiddenClass=\"qb\">Big<", html);
            // A sheet on another site is linked as it is; the list shows the embedded sheet's classes.
            foreach (string web in new[] { "http://example.org/qf", "https://example.org/qf" }) {
                // Absolute http and https folders are linked with a version query, and the list is
                // filled from the embedded sheet's classes.
                html = Get(e => e.QuickFormatFolder = web);
                Assert.Contains("href=\"" + web + "/QuickFormat.css?version=", html);
                Assert.Contains("hiddenClass=\"qf_red\">Red text<", html);
            }
        }

        [Fact]
        public void Localization_LanguageFileAndAccessibleLanguage() {
            string dir = Path.Combine(Path.GetTempPath(), "edloc" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "ed_localization"));
            // de.xml is en.xml with two strings replaced, so the output shows which file was
            // loaded.
            File.WriteAllText(Path.Combine(dir, "ed_localization/de.xml"),
                File.ReadAllText(Path.Combine(Request.Web, "ed_localization/en.xml")).Replace("Insert a Table", "Tabelle einfügen").Replace("Quick Formatting", "Schnellformat"));
            string html = Get(e => e.Language = "de", dir);
            Assert.Contains("title=\"Tabelle einfügen\"", html);
            Assert.Contains("Schnellformat", html);
            // The folder has no fr.xml, so rendering fails.
            Assert.Throws<HttpUnhandledException>(() => Get(e => e.Language = "fr", dir));

            // Sends lang as the Accept-Language header and captures AccessibleLanguage during
            // setup. Language is then set to "de" so the page renders with the one language file
            // this folder holds.
            Func<string, string> accessible = lang => {
                string found = null;
                Request.Run(() => new EditorPage(e => { found = Library.AccessibleLanguage(e.Page, "ed_localization"); e.Language = "de"; }), new Request(dir, "Default.aspx", null, null, lang));
                return found;
            };
            // fr-CA has no file, "DE" matches de.xml regardless of case, and en.xml is absent from
            // this folder.
            Assert.Equal("de", accessible("fr-CA;q=0.9, DE, en"));
            // With no matching file the result is "en", even though the folder holds no en.xml.
            Assert.Equal("en", accessible("fr"));
        }

        [Fact]
        public void Template_SetsPropertiesAndCollections_AndNamesItsErrors() {
            string dir = Path.Combine(Path.GetTempPath(), "edtpl" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "ed_templates"));
            File.Copy(Path.Combine(Request.Web, "ed_localization/en.xml"), Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "ed_localization")).FullName, "en.xml"));
            // Writes each template body wrapped in a template root element.
            Action<string, string> tpl = (name, body) => File.WriteAllText(Path.Combine(dir, "ed_templates", name), "<template>" + body + "</template>");
            // The lowercase "showquickformat" and "customselect" still take effect, so the test
            // expects names to match regardless of case. The item name "Method" selects the button
            // class, and its Name chooses InsertTable.
            tpl("t.xml", "<property name='Appearance' value='custom'/><property name='showquickformat' value='false'/>" +
                "<collection name='Buttons'><item name='Method'><property name='Name' value='InsertTable'/></item>" +
                "<item name='customselect'><property name='Handler' value='h'/><collection name='Options'><item name='Option'><property name='Text' value='Opt1'/></item></collection></item></collection>");
            string html = Get(e => e.Template = "t.xml", dir);
            Assert.Contains("obj_editor.insertTable(this)", html);
            Assert.Contains(">Opt1<", html);
            // In custom appearance only the template's buttons render, so Bold is absent.
            Assert.DoesNotContain("obj_editor.bold(", html);
            Assert.DoesNotContain("Quick&nbsp;Formatting", html);

            tpl("p.xml", "<property name='NoSuch' value='1'/>");
            tpl("i.xml", "<collection name='Buttons'><item name='NoSuch'/></collection>");
            tpl("v.xml", "<property name='Height' value='tall'/>");
            // GetBaseException unwraps HttpUnhandledException to reach the template error message.
            Func<string, string> error = file => Assert.ThrowsAny<Exception>(() => Get(e => e.Template = file, dir)).GetBaseException().Message;
            Assert.Equal("Template: no property 'NoSuch' for DrameTec.Editor.Editor", error("p.xml"));
            Assert.Equal("Template: not found item class 'DrameTec.Editor.NoSuch'", error("i.xml"));
            Assert.StartsWith("Template: ", error("v.xml"));
            // A template file that does not exist fails with a "cannot load" message.
            Assert.Contains("cannot load", error("missing.xml"));
        }
    }
}
