using System;
using System.Collections;
using System.ComponentModel;

namespace DrameTec.Editor
{
	/// <summary>A spell-checker dictionary file in DictionariesFolder and the name shown for it.</summary>
	public class Dictionary
	{
		private string _FileName = "", _DisplayName = "";
		[DefaultValue(""), Description("Dictionary file name.")]
		public string FileName { get { return _FileName; } set { _FileName = value; } }
		[DefaultValue(""), Description("Language name shown with the suggestions.")]
		public string DisplayName { get { return _DisplayName; } set { _DisplayName = value; } }
	}

	public class Dictionaries : TypedCollection<Dictionary> { }

	/// <summary>A key combination and the client function it calls (written as is into the script).</summary>
	public class HotKey
	{
		private string _Function = "";
		private char _Char;
		private bool _Alt, _Shift, _Ctrl;
		[DefaultValue(""), Description("Client function called as f(editorObject).")]
		public string Function { get { return _Function; } set { _Function = value; } }
		[Description("The character key; none when not set.")]
		public char Char { get { return _Char; } set { _Char = value; } }
		[DefaultValue(false)]
		public bool Alt { get { return _Alt; } set { _Alt = value; } }
		[DefaultValue(false)]
		public bool Shift { get { return _Shift; } set { _Shift = value; } }
		[DefaultValue(false)]
		public bool Ctrl { get { return _Ctrl; } set { _Ctrl = value; } }
	}

	public class HotKeys : TypedCollection<HotKey> { }

	/// <summary>An entry of the FontName select: the CSS font family and its caption.</summary>
	public class FontName
	{
		private string _Family = "", _Name = "";
		[DefaultValue("")]
		public string Family { get { return _Family; } set { _Family = value; } }
		[DefaultValue("")]
		public string Name { get { return _Name; } set { _Name = value; } }
	}

	public class FontNamesClassItems : TypedCollection<FontName> { }

	/// <summary>An entry of the FontSize select: the CSS size and its caption.</summary>
	public class FontSize
	{
		private string _Size = "", _Name = "";
		[DefaultValue("")]
		public string Size { get { return _Size; } set { _Size = value; } }
		[DefaultValue("")]
		public string Name { get { return _Name; } set { _Name = value; } }
	}

	public class FontSizesClassItems : TypedCollection<FontSize> { }

	/// <summary>A style sheet added to the editing document.</summary>
	public class CssFile
	{
		private string _Path = "";
		[DefaultValue(""), Description("URL of the CSS file.")]
		public string Path { get { return _Path; } set { _Path = value; } }
	}

	public class CssFilesClass : TypedCollection<CssFile> { }

	/// <summary>
	/// A custom context-menu item: shown for elements of TagName, it calls MainFunction; CheckFunction,
	/// when set, decides whether the item is enabled.
	/// </summary>
	public class ContextMenu
	{
		/// <summary>custom0 and the names of the client's built-in context-menu items.</summary>
		public enum possibleName { custom0, cut, copy, paste, linkProperties, removeLink, imageProperties, tableProperties, cellProperties,
			insertRowBefore, insertRowAfter, deleteRow, insertColumnBefore, insertColumnAfter, deleteColumn, flashProperties, mediaProperties,
			anchorProperties, placeHolderProperties, divProperties, formProperties, inputProperties }

		private string _TagName = "", _MainFunction = "", _Title = "", _CheckFunction = "";
		[DefaultValue(""), Description("Tag name of the elements the item is shown for.")]
		public string TagName { get { return _TagName; } set { _TagName = value; } }
		[DefaultValue(""), Description("Client function called on click.")]
		public string MainFunction { get { return _MainFunction; } set { _MainFunction = value; } }
		[DefaultValue(""), Description("Title of the item.")]
		public string Title { get { return _Title; } set { _Title = value; } }
		[DefaultValue(""), Description("Client function that says whether the item is enabled.")]
		public string CheckFunction { get { return _CheckFunction; } set { _CheckFunction = value; } }
	}

	public class ContextMenuCollection : TypedCollection<ContextMenu> { }

	/// <summary>A built-in context-menu item to remove.</summary>
	public class SuppressContextMenuItem
	{
		private ContextMenu.possibleName _Name = ContextMenu.possibleName.custom0;
		[DefaultValue(ContextMenu.possibleName.custom0)]
		public ContextMenu.possibleName Name { get { return _Name; } set { _Name = value; } }
	}

	public class SuppressContextMenuCollection : TypedCollection<SuppressContextMenuItem> { }
}
