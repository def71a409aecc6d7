using System;
using System.IO;
using System.Runtime.InteropServices;
using EnvDTE;

namespace DrameTec.Editor
{
	/// <summary>
	/// Maps a site path to a file at design time, when there is no HttpContext: through Visual
	/// Studio's automation object (EnvDTE), relative to the document being designed, or to its
	/// project's folder for "~/" and "/" paths. Throws when Visual Studio is not there.
	/// </summary>
	internal class ControlDesignerHelper
	{
		private DTE dte;

		public ControlDesignerHelper()
		{
			try { dte = (DTE)Marshal.GetActiveObject("VisualStudio.DTE"); }
			catch { dte = null; }
		}

		public string MapPath(string virtualPath)
		{
			if (dte == null || dte.ActiveDocument == null) throw new InvalidOperationException("No Visual Studio document to map '" + virtualPath + "' against");
			Document document = dte.ActiveDocument;
			string path = virtualPath.Replace('/', Path.DirectorySeparatorChar);
			if (virtualPath.StartsWith("~/") || virtualPath.StartsWith("/"))
			{
				string root = document.ProjectItem.ContainingProject.FullName;
				if (File.Exists(root)) root = Path.GetDirectoryName(root);
				return Path.GetFullPath(Path.Combine(root, path.TrimStart('~', Path.DirectorySeparatorChar)));
			}
			return Path.GetFullPath(Path.Combine(document.Path, path));
		}
	}
}
