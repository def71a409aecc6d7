// Stand-in for an outside AJAX page framework that can't be had: only the members the editor reaches
// by reflection (Editor.cs, ScriptManagerHelper.cs) and the callback round trip. A callback is the
// form posted in the background with the field __CALLBACKPANEL = the panel's ClientID; the answer is
// {html, styles, scripts}, which ajaxCallback(panelId) puts in place.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DrameTec
{
    public class oboutAJAXPage : Page
    {
        internal string panelHtml = "";
        List<string> scripts = new List<string>(), styles = new List<string>();

        /// <summary>
        /// Looks only at the __CALLBACKPANEL form field and hides System.Web's Page.IsCallback,
        /// which reports ASP.NET client-script callbacks instead.
        /// </summary>
        public new bool IsCallback { get { return Request.Form["__CALLBACKPANEL"] != null; } }

        public void RegisterScript(string key, string script)
        {
            if (IsCallback) scripts.Add(script);
            else ClientScript.RegisterStartupScript(typeof(oboutAJAXPage), key, script, true);
        }

        public void RegisterStyleFile(string key, string path)
        {
            if (IsCallback) styles.Add(path);
            else ClientScript.RegisterStartupScript(typeof(oboutAJAXPage), "css" + key, "<link rel=\"stylesheet\" href=\"" + HttpUtility.HtmlAttributeEncode(path) + "\" />", false);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ClientScript.RegisterClientScriptBlock(typeof(oboutAJAXPage), "cb", "function ajaxCallback(id){var f=document.forms[0],x=new XMLHttpRequest(),d;" +
                "if(f.onsubmit)f.onsubmit();d=new URLSearchParams(new FormData(f));d.append('__CALLBACKPANEL',id);x.open('POST',f.action);" +
                "x.onload=function(){var r=JSON.parse(x.responseText),i,l;for(i=0;i<r.styles.length;i++){l=document.createElement('link');" +
                "l.rel='stylesheet';l.href=r.styles[i];document.head.appendChild(l);}document.getElementById(id).innerHTML=r.html;" +
                "for(i=0;i<r.scripts.length;i++)(0,eval)(r.scripts[i]);};x.send(d);}", true);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!IsCallback) { base.Render(writer); return; }
            base.Render(new HtmlTextWriter(TextWriter.Null));
            Response.ContentType = "application/json";
            writer.Write("{\"html\":" + J(panelHtml) + ",\"styles\":[" + string.Join(",", styles.ConvertAll(J)) + "],\"scripts\":[" + string.Join(",", scripts.ConvertAll(J)) + "]}");
        }

        static string J(string s) { return HttpUtility.JavaScriptStringEncode(s, true); }
    }

    public class CallbackPanel : Panel
    {
        public string RenderMethod { get; set; } = "OnLoad";

        protected override void RenderChildren(HtmlTextWriter writer)
        {
            oboutAJAXPage p = Page as oboutAJAXPage;
            if (p == null || Page.Request.Form["__CALLBACKPANEL"] != ClientID) { base.RenderChildren(writer); return; }
            StringWriter s = new StringWriter();
            base.RenderChildren(new HtmlTextWriter(s));
            p.panelHtml = s.ToString();
        }
    }
}
