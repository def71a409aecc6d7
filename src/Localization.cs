using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Xml;

namespace DrameTec.Editor
{
	/// <summary>
	/// Reads an XML file of the site: a localization &lt;folder&gt;/&lt;language&gt;.xml or, with kind
	/// "template", the template &lt;folder&gt;/&lt;fileName&gt;.
	/// </summary>
	internal class Localization
	{
		private XmlDocument doc = new XmlDocument();

		/// <summary>Throws when the language has no file (except at design time, which gets an empty document).</summary>
		public Localization(string folder, string language, Page page, bool b, bool design)
			: this("localization", folder, language + ".xml", page, b, design)
		{
		}

		public Localization(string kind, string folder, string fileName, Page page, bool b, bool design)
		{
			string path = folder + "/" + fileName;
			try
			{
				if (design) path = new ControlDesignerHelper().MapPath(path);
				else path = (HttpContext.Current != null ? HttpContext.Current.Server : page.Server).MapPath(path);
				doc.Load(path);
			}
			catch (Exception ex)
			{
				if (design) return;
				throw new Exception("Editor " + kind + ": cannot load '" + path + "' (" + ex.Message + ")");
			}
		}

		/// <summary>Child elements named elementName of parent, or of the document root when parent is null.</summary>
		public XmlNodes getCollection(XmlNode parent, string elementName)
		{
			XmlNodes nodes = new XmlNodes();
			if (parent == null) parent = doc.DocumentElement;
			if (parent != null)
			{
				foreach (XmlNode n in parent.ChildNodes)
				{
					if (n.NodeType == XmlNodeType.Element && n.Name == elementName) nodes.Add(n);
				}
			}
			return nodes;
		}
	}

	internal class XmlNodes
	{
		private ArrayList list = new ArrayList();
		internal void Add(XmlNode node) { list.Add(node); }
		public int Count { get { return list.Count; } }
		public XmlNode this[int index] { get { return (XmlNode)list[index]; } }
	}
}
