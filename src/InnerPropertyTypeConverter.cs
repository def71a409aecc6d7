/*
 * Lets the editor's expandable settings objects show a short caption instead of their type name
 * when converted to text, as a property grid does. Known settings types get a fixed description,
 * any other object gets "Inner property", and other target types go to ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;

namespace DrameTec.Editor
{
		/// <summary>
		/// Summary description for InnerPropertyTypeConverter.
		/// </summary>
		public class InnerPropertyTypeConverter : ExpandableObjectConverter
		{
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				// String conversion is always offered, so ConvertTo below is reached for it.
				if (destinationType == typeof(string)) return true;
				return base.CanConvertTo (context, destinationType);
			}

			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(string))
				{
					string res = "Inner property";
					// Matching uses the exact runtime type, so a subclass of any of these types
					// gets "Inner property".
					if (value.GetType() == typeof(Editor.DefaultTableClass)) res = "Default properties of inserted Table";
					else if (value.GetType() == typeof(Editor.EnabledTableCellPropertiesClass)) res = "Cell properties permissions";
					else if (value.GetType() == typeof(Editor.EnabledTablePropertiesClass)) res = "Table properties permissions";
					else if (value.GetType() == typeof(Editor.EnabledImagePropertiesClass)) res = "Image properties permissions";
					else if (value.GetType() == typeof(Editor.EnabledFlashPropertiesClass)) res = "Flash properties permissions";
					else if (value.GetType() == typeof(Editor.EnabledMediaPropertiesClass)) res = "Media properties permissions";
					else if (value.GetType() == typeof(Editor.EnabledBgImagePropertiesClass)) res = "Background Image properties permissions";
					else if (value.GetType() == typeof(Editor.EnabledUrlPropertiesClass)) res = "URL Link properties permissions";
					return res;
				}
				return base.ConvertTo (context, culture, value, destinationType);
			}



		}
}
