/*
 * Models the editor's toolbar: each Button subclass reports a fixed ButtonType and a StrMethod,
 * the name the client calls it by. Toggle, Method and Select derive that name from their enum Name
 * through ClientName. Custom and CustomSelect pass on function names the page author typed. The
 * three separator-like types keep the base's empty StrMethod. TypedCollection wraps CollectionBase
 * so that Buttons and a CustomSelect's Options take and return typed items, while the converter
 * and the collection editor serve the designer's property grid.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web.UI;

namespace DrameTec.Editor
{
	/// <summary>
	/// Toolbar buttons, built-in and user-defined; the toolbar is built from them in order.
	/// </summary>
	public class Buttons : TypedCollection<Button> { }

	/// <summary>A list with one public Add (the template loader finds it by name) and a typed indexer.</summary>
	public class TypedCollection<T> : CollectionBase
	{
		/// <summary>
		/// Goes through CollectionBase's List, so its OnValidate hook runs and by default rejects a
		/// null item with ArgumentNullException.
		/// </summary>
		public void Add(T item) { List.Add(item); }
		/// <summary>
		/// Read-only cast of the stored object; an index outside 0..Count-1 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public T this[int index] { get { return (T)List[index]; } }
	}

	/// <summary>
	/// A toolbar item. ButtonType's name is the client button type; StrMethod names its client method.
	/// </summary>
	public abstract class Button
	{
		/// <summary>
		/// Each value belongs to exactly one subclass: hs to HorizontalSeparator, separator to
		/// VerticalSeparator, the rest to the class of the same name.
		/// </summary>
		public enum types { toggle, method, select, custom, customselect, hs, separator, textindicator }

		[Browsable(false)]
		public abstract types ButtonType { get; }

		/// <summary>
		/// Defaults to 0; Toggle, Method and Select can also set it through their int constructors,
		/// the other types only through the property.
		/// </summary>
		private int _GroupNumber;
		[DefaultValue(0), Description("Toolbar group of the button; a new number starts a new group.")]
		public int GroupNumber
		{
			get { return _GroupNumber; }
			set { _GroupNumber = value; }
		}

		/// <summary>The client method's name: the enum name with a lower-case first letter.</summary>
		[Browsable(false)]
		public virtual string StrMethod { get { return ""; } }

		/// <summary>
		/// Lower-cases only the first character of the enum name, so Method.Names.InsertHR gives
		/// "insertHR" and Toggle.Names.None gives "none".
		/// </summary>
		internal static string ClientName(Enum name)
		{
			string s = name.ToString();
			return Char.ToLower(s[0]) + s.Substring(1);
		}
	}

	public class Toggle : Button
	{
		public enum Names { None, Bold, Italic, Underline, StrikeThrough, SubScript, SuperScript, AnchorsOn, PlaceHoldersOn, Ltr, Rtl }
		public Toggle() { }
		public Toggle(int group) { GroupNumber = group; }
		/// <summary>
		/// None is the default, so a toggle whose Name is never set has the StrMethod "none".
		/// </summary>
		private Names _Name = Names.None;
		[DefaultValue(Names.None), Description("Built-in toggle button.")]
		public Names Name { get { return _Name; } set { _Name = value; } }
		public override types ButtonType { get { return types.toggle; } }
		public override string StrMethod { get { return ClientName(Name); } }
	}

	public class Method : Button
	{
		/// <summary>
		/// Each name becomes a client method through ClientName, so PasteWord gives "pasteWord" and
		/// ContextMenu gives "contextMenu".
		/// </summary>
		public enum Names { None, ForeColor, ForeColorClear, BackColor, BackColorClear, ClearStyles, Undo, Redo, Cut, Copy, Paste, PasteText, PasteWord,
			Paragraph, JustifyLeft, JustifyCenter, JustifyRight, JustifyFull, RemoveAlignment, OrderedList, BulletedList, DecreaseIndent, IncreaseIndent,
			MakeNotEditable, CreateLink, InsertTable, InsertDiv, InsertHR, InsertIMG, InsertIcon, InsertSpec, InsertFlash, InsertMedia, InsertForm,
			InsertCheckBox, InsertRadio, InsertTextBox, InsertPassword, InsertHidden, InsertButton, InsertSubmit, InsertReset, ToLowerCase, ToUpperCase,
			GetFormat, ApplyFormat, InsertAnchor, InsertPlaceHolder, SelectAll, SelectNone, Print, SpellCheck, IncreaseHeight, DecreaseHeight, Preview, ContextMenu }
		public Method() { }
		public Method(int group) { GroupNumber = group; }
		private Names _Name = Names.None;
		[DefaultValue(Names.None), Description("Built-in method button.")]
		public Names Name { get { return _Name; } set { _Name = value; } }
		public override types ButtonType { get { return types.method; } }
		public override string StrMethod { get { return ClientName(Name); } }
	}

	public class Select : Button
	{
		public enum Names { None, FontName, FontSize }
		public Select() { }
		public Select(int group) { GroupNumber = group; }
		private Names _Name = Names.None;
		[DefaultValue(Names.None), Description("Built-in select.")]
		public Names Name { get { return _Name; } set { _Name = value; } }
		public override types ButtonType { get { return types.select; } }
		public override string StrMethod { get { return ClientName(Name); } }
	}

	/// <summary>
	/// A user image button: OnClientClick names a global function called as f(editorObject, buttonElement).
	/// </summary>
	public class Custom : Button
	{
		/// <summary>
		/// All three default to empty, so a Custom button with no OnClientClick has an empty
		/// StrMethod.
		/// </summary>
		private string _ToolTip = "", _ImageName = "", _OnClientClick = "";
		[DefaultValue(""), Description("Tooltip of the button.")]
		public string ToolTip { get { return _ToolTip; } set { _ToolTip = value; } }
		[DefaultValue(""), Description("Image file name in StyleFolder.")]
		public string ImageName { get { return _ImageName; } set { _ImageName = value; } }
		[DefaultValue(""), Description("Name of the client function called on click.")]
		public string OnClientClick { get { return _OnClientClick; } set { _OnClientClick = value; } }
		public override types ButtonType { get { return types.custom; } }
		/// <summary>
		/// Returned as written, without the lower-casing that ClientName applies to built-in
		/// buttons.
		/// </summary>
		public override string StrMethod { get { return OnClientClick; } }
	}

	/// <summary>
	/// A user select: Handler names a global function called as f(editorObject, 'change'|'state', selectElement).
	/// </summary>
	[ParseChildren(true)]
	public class CustomSelect : Button
	{
		/// <summary>
		/// All four default to empty. ParseChildren(true) on the class makes nested markup set its
		/// properties, and that is how an Options element fills Options.
		/// </summary>
		private string _Title = "", _SelectStyle = "", _TitleStyle = "", _Handler = "";
		[DefaultValue(""), Description("First (title) option of the select.")]
		public string Title { get { return _Title; } set { _Title = value; } }
		[DefaultValue(""), Description("Style of the select.")]
		public string SelectStyle { get { return _SelectStyle; } set { _SelectStyle = value; } }
		[DefaultValue(""), Description("Style of the title option.")]
		public string TitleStyle { get { return _TitleStyle; } set { _TitleStyle = value; } }
		[DefaultValue(""), Description("Name of the client handler function.")]
		public string Handler { get { return _Handler; } set { _Handler = value; } }
		/// <summary>
		/// There is no setter, so the instance is created once and never replaced, and markup and
		/// the designer add Option items to this same object. PersistenceMode.InnerProperty writes
		/// it as a nested element, and DesignerSerializationVisibility.Content serialises its items
		/// rather than the object itself.
		/// </summary>
		private Options _Options = new Options();
		[PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Options Options { get { return _Options; } }
		public override types ButtonType { get { return types.customselect; } }
		public override string StrMethod { get { return Handler; } }
	}

	public class HorizontalSeparator : Button
	{
		/// <summary>
		/// Has no StrMethod override, so it reports the base's empty string, as VerticalSeparator
		/// and TextIndicator do.
		/// </summary>
		public override types ButtonType { get { return types.hs; } }
	}

	/// <summary>Starts a new toolbar row.</summary>
	public class VerticalSeparator : Button
	{
		public override types ButtonType { get { return types.separator; } }
	}

	public class TextIndicator : Button
	{
		public override types ButtonType { get { return types.textindicator; } }
	}

	public class Option
	{
		private string _Value = "", _Text = "";
		[DefaultValue("")]
		public string Value { get { return _Value; } set { _Value = value; } }
		[DefaultValue("")]
		public string Text { get { return _Text; } set { _Text = value; } }
	}

	public class Options : TypedCollection<Option> { }

	/// <summary>Caption of the Buttons row in the property grid.</summary>
	public class ButtonsCollectionTypeConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// Shows the item count, e.g. three buttons give "Buttons (3)" and null gives "Buttons
			// (0)"; a non-null value that is not Buttons throws InvalidCastException.
			if (destinationType == typeof(string)) return "Buttons (" + (value == null ? 0 : ((Buttons)value).Count) + ")";
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>The designer's editor of Buttons: adds any of the button types.</summary>
	public class ButtonCollectionEditor : CollectionEditor
	{
		public ButtonCollectionEditor(Type type) : base(type) { }

		/// <summary>
		/// Button is abstract, so the editor offers these eight concrete types; a new button type
		/// has to be listed here to be addable in the designer.
		/// </summary>
		protected override Type[] CreateNewItemTypes()
		{
			return new Type[] { typeof(Toggle), typeof(Method), typeof(Select), typeof(Custom), typeof(CustomSelect),
				typeof(HorizontalSeparator), typeof(VerticalSeparator), typeof(TextIndicator) };
		}
	}
}
