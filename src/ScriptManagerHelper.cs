using System;
using System.Web;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.ComponentModel;
using System.ComponentModel.Design;


namespace DrameTec.Editor
{
	/// <summary>
	/// Summary description for ScriptManagerHelperAJAXPage.
	/// </summary>
	internal class ScriptManagerHelperAJAXPage
	{

		// ScriptManager AJAX variables 
		private Type smType;
		private Object AJAXSM;
		private bool isAJAXPage;
		private bool isCallback;


		/// <summary>
		/// Specifies if the page is an ajax page or not
		/// </summary>
		public bool IsAJAXPage
		{
			get	{	return isAJAXPage;	}
		}

		/// <summary>
		/// Specifies the page is a callback or not
		/// </summary>
		public bool IsCallback
		{
			get { return isCallback; }
		}

		/// <summary>
		/// constructor
		/// </summary>
		public ScriptManagerHelperAJAXPage(Control control)
		{
			// A control not yet placed on a page leaves every flag false, so every Register method
			// does nothing.
			if (control.Page == null)
				return;
			//---
			smType = control.Page.GetType();

			// Walks up the page's base types; stops at System.Web.UI.Page, so a page not derived
			// from it would reach a null BaseType here.
			while (smType.FullName != "System.Web.UI.Page")
			{
				//---check for AJAXPage class
				if (smType.FullName == "DrameTec.oboutAJAXPage")
				{
					isAJAXPage = true;
					AJAXSM = control.Page;
					smType = AJAXSM.GetType();
					//---

					BindingFlags bindingFlags = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public;
					PropertyInfo isCallbackProperty =
						smType.GetProperty("IsCallback", bindingFlags);
					// With no IsCallback property the page still counts as an AJAX page, and
					// isCallback stays false.
					if (isCallbackProperty == null) break;
					try
					{
						// Any failure reading the property, including a non-bool value, is
						// swallowed and leaves isCallback false.
						this.isCallback = (bool)isCallbackProperty.GetValue(AJAXSM, null);
					}
					catch { }

					break;
				}
				//---
				smType = smType.BaseType;
			}

		}

		/// <summary>
		/// registers the provided ScriptKey in the specified Control
		/// </summary>
		public void RegisterScript(Control control, string ScriptKey, string Script)
		{
			// remove <script> text if exists
			// the regex pattern matches weather or not the 'script' tag begins with space
			// the regex pattern matches '<script>' and '</script>'
			// the regex is case insentsitive
			string script = Regex.Replace(Script, "<[/]*script([^>])*>", "", RegexOptions.IgnoreCase);


			//---check for AJAXPage
			if (IsAJAXPage)
			{
				//---register script with the AJAX page
				MethodInfo registerScript = smType.GetMethod("RegisterScript", new Type[] { typeof(string), typeof(string) });
				// Throws if the AJAX page type has no public RegisterScript(string, string), since
				// registerScript is then null.
				registerScript.Invoke(AJAXSM, new object[] { ScriptKey, script });
			}
		}

		/// <summary>
		/// Registers the javascript file with the specified path in the page.
		/// </summary>
		/// <param name="control">Any page control, to get the page the script is added to</param>
		/// <param name="ScriptFileKey">Key of the script to be registered</param>
		/// <param name="ScriptFilePath">Path to the script to be registred</param>
		/// <param name="header">Whether the script is added to the page header</param>
		public void RegisterScriptFile(Control control, string ScriptFileKey, string ScriptFilePath, bool header)
		{
			//---check for AJAXPage
			if (IsAJAXPage)
			{
				Control container;
				// The lookup searches the page or its header, but a non-header tag is added to the
				// given control, not to the page itself.
				if (!header)
					container = control.Page;
				else
					container = control.Page.Header;

				//---add the script tag only once
				if (ScriptManagerHelper.LocateControl(container, ScriptFileKey) == null)
				{
					// Rendered as a bare script element with src and type attributes and no
					// content.
					myScriptTag scriptTag = new myScriptTag();
					scriptTag.Src = ScriptFilePath;
					scriptTag.ID = ScriptFileKey;
					(header ? control.Page.Header : control).Controls.Add(scriptTag);
				}
			}
		}


		/// <summary>
		/// Registers the stylesheet file with the specified path in the page
		/// </summary>
		/// <param name="control">Any page control, to get the scriptManager of the current page </param>
		/// <param name="StyleFileKey">Key of the script to be registered</param>
		/// <param name="StyleFilePath">Path to the script to be registred</param>
		public void RegisterStyleFile(Control control, string StyleFileKey, string StyleFilePath)
		{
			//---check for AJAXPage
			if (IsAJAXPage)
			{
				//---register stylesheet file with the AJAX page
				MethodInfo registerStyleFile = smType.GetMethod("RegisterStyleFile", new Type[] { typeof(string), typeof(string) });

				// Like RegisterScript, fails when the page type lacks a matching RegisterStyleFile
				// method.
				registerStyleFile.Invoke(AJAXSM, new object[] { StyleFileKey, StyleFilePath });
			}

		}
	}

	/// <summary>
	/// Registers scripts and hidden fields through ASP.NET AJAX's ScriptManager when the page has one,
	/// so that they also reach partial postbacks, and through the page's ClientScript otherwise.
	/// </summary>
	internal class ScriptManagerHelper
	{
		private Control control;
		private ScriptManager sm;

		public ScriptManagerHelper(Control control)
		{
			this.control = control;
			if (control.Page != null) sm = ScriptManager.GetCurrent(control.Page);
		}

		/// <summary>Whether the page has a ScriptManager.</summary>
		public bool IsAjax
		{
			get { return sm != null; }
		}

		public bool IsInAsyncPostBack
		{
			get { return sm != null && sm.IsInAsyncPostBack; }
		}

		public bool IsClientScriptBlockRegistered(string key)
		{
			return control.Page.ClientScript.IsClientScriptBlockRegistered(typeof(Editor), key);
		}

		public bool IsStartupScriptRegistered(string key)
		{
			return control.Page.ClientScript.IsStartupScriptRegistered(typeof(Editor), key);
		}

		/// <summary>The script holds its own tags.</summary>
		public void RegisterClientScriptBlock(string key, string script)
		{
			if (sm != null) ScriptManager.RegisterClientScriptBlock(control, typeof(Editor), key, script, false);
			else control.Page.ClientScript.RegisterClientScriptBlock(typeof(Editor), key, script, false);
		}

		/// <summary>The script holds its own tags.</summary>
		public void RegisterStartupScript(string key, string script)
		{
			RegisterStartupScript(key, script, false);
		}

		public void RegisterStartupScript(string key, string script, bool addScriptTags)
		{
			// Mono's ScriptManager sends only the first tagged block of a partial postback, parsed as XML.
			if (sm != null && !addScriptTags) { script = Regex.Replace(script, "</?script[^>]*>", "", RegexOptions.IgnoreCase); addScriptTags = true; }
			if (sm != null) ScriptManager.RegisterStartupScript(control, typeof(Editor), key, script, addScriptTags);
			else control.Page.ClientScript.RegisterStartupScript(typeof(Editor), key, script, addScriptTags);
		}

		public void RegisterHiddenField(string name, string value)
		{
			if (sm != null) ScriptManager.RegisterHiddenField(control, name, value);
			else control.Page.ClientScript.RegisterHiddenField(name, value);
		}

		public void RegisterOnSubmitStatement(string key, string script)
		{
			if (sm != null) ScriptManager.RegisterOnSubmitStatement(control, typeof(Editor), key, script);
			else control.Page.ClientScript.RegisterOnSubmitStatement(typeof(Editor), key, script);
		}

		/// <summary>Finds the control with the given ID in container or below it, or null.</summary>
		public static Control LocateControl(Control container, string id)
		{
			if (container == null) return null;
			if (container.ID == id) return container;
			foreach (Control c in container.Controls)
			{
				Control found = LocateControl(c, id);
				if (found != null) return found;
			}
			return null;
		}
	}

	internal class myScriptTag : System.Web.UI.HtmlControls.HtmlControl
	{
		private string _Src;

		public string Src
		{
			get { return _Src; }
			// Assigning Src also sets ID to the same value, so a tag's ID ends up as the file
			// path, replacing the key given as ID before Src.
			set { ID = _Src = value; }
		}

		protected override void Render(HtmlTextWriter output)
		{
			output.WriteBeginTag("Script");
			output.WriteAttribute("src", Src);
			output.WriteAttribute("type", "text/javascript");
			output.Write(HtmlTextWriter.TagRightChar);

			output.WriteEndTag("Script");
		}
	}
}
