/*
 * Hosts ASP.NET pages in-process for the tests. Request answers the runtime's questions: verb,
 * headers, preloaded body and how paths map into a site folder. Run sets HttpContext.Current,
 * builds the page inside it, processes it and returns what was written. EditorPage puts an editor
 * and a RequiredFieldValidator in a server form and appends each editor event and each validation
 * result to Log.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace DrameTec.Editor.Tests {
    // Runs a page through ASP.NET in-process, over a site folder (web/ by default): a GET, or a form
    // POST with a cookie and Accept-Language, as a browser sends them.
    class Request : SimpleWorkerRequest {
        /// <summary>
        /// WebDir runs when this static field is initialized. It also sets the application's
        /// virtual root to "/" in the AppDomain data that ASP.NET hosting reads.
        /// </summary>
        public static readonly string Web = WebDir();
        static string WebDir([CallerFilePath] string src = "") {
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            // CallerFilePath supplies this source file's path at compile time, and the site folder
            // sits two levels above its folder.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(src), "../../web"));
        }

        byte[] body; string dir, cookie, lang;
        public readonly StringWriter Output;
        public Request(string dir, string page, string form = null, string cookie = null, string lang = null) : this(dir, page, form, cookie, lang, new StringWriter()) { }
        /// <summary>
        /// The base request gets virtual root "/", the physical folder, the page and an empty
        /// query; output goes to w.
        /// </summary>
        Request(string dir, string page, string form, string cookie, string lang, StringWriter w) : base("/", dir, page, "", w) {
            Output = w; this.dir = dir; this.cookie = cookie; this.lang = lang;
            // Any non-null form, even an empty one, makes the request a POST.
            if (form != null) body = Encoding.UTF8.GetBytes(form);
        }
        public override string GetHttpVerbName() { return body == null ? "GET" : "POST"; }
        public override string GetKnownRequestHeader(int i) {
            // The content type and length are sent only with a body, so ASP.NET parses Form only
            // for POSTs.
            if (i == HeaderContentType && body != null) return "application/x-www-form-urlencoded";
            if (i == HeaderContentLength && body != null) return body.Length.ToString();
            return i == HeaderCookie ? cookie : i == HeaderAcceptLanguage ? lang : null;
        }
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return body != null; }
        /// <summary>
        /// Strips leading slashes so Path.Combine does not treat the path as rooted.
        /// </summary>
        public override string MapPath(string path) { return Path.Combine(dir, path.TrimStart('/')); }
        public override string GetAppPathTranslated() { return dir + "/"; }

        // Runs page (made inside the request, as ASP.NET makes it) and returns what it wrote.
        public static string Run(Func<Page> make, Request r) {
            // Current is set before make runs, so the page is built inside the request; finally
            // clears it so the next run does not inherit it.
            HttpContext c = HttpContext.Current = new HttpContext(r);
            try {
                Page p = make();
                p.ProcessRequest(c);
                // Flush pushes the buffered response into the StringWriter before it is read.
                c.Response.Flush();
                return r.Output.ToString();
            } finally { HttpContext.Current = null; }
        }
    }

    // The sample's layout: an editor (ID "editor") in a server form; its events are logged.
    class EditorPage : Page {
        public Editor Editor;
        public string Log = "";
        readonly Action<Editor> setup;
        public EditorPage(Action<Editor> setup = null) { this.setup = setup; }
        /// <summary>
        /// Controls are built in OnInit so they exist before view state and posted data load on a
        /// postback.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            HtmlForm form = new HtmlForm();
            Controls.Add(form);
            Editor = new Editor();
            Editor.ID = "editor";
            Editor.ClickSubmit += delegate { Log += "submit:" + Editor.Content + ";"; };
            Editor.ClickCancel += delegate { Log += "cancel;"; };
            Editor.ContentChanged += delegate { Log += "changed;"; };
            form.Controls.Add(Editor);
            if (setup != null) setup(Editor);
            RequiredFieldValidator v = new RequiredFieldValidator();
            v.ControlToValidate = "editor";
            form.Controls.Add(v);
        }
        protected override void OnLoadComplete(EventArgs e) {
            base.OnLoadComplete(e);
            // No button triggers validation, so Validate is called here; by this point the
            // postback events have already been logged.
            if (IsPostBack) { Validate(); Log += "valid:" + IsValid + ";"; }
        }
    }
}
