/*
 * Holds the option objects that Editor exposes as inner properties: groups of boolean switches,
 * one class per dialog named in its class name, with every switch on by default; the defaults for
 * a newly inserted table; and the AppearanceType choice. Editor creates one of each option object
 * in its constructor and exposes it through a get-only property, so markup fills the existing
 * objects rather than replacing them. NotifyParentProperty on each member tells the designer that
 * changing it changes the parent Editor.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Drawing;
using System.ComponentModel;
using System.Web.UI.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using DrameTec.Editor;

namespace DrameTec.Editor
{
public partial class Editor
{
    /// <summary>
    /// Every switch is a plain get/set over a field that starts true, matching DefaultValue(true),
    /// so the designer writes into markup only the switches set to false. Nothing here validates or
    /// combines the values.
    /// </summary>
    public class EnabledTableCellPropertiesClass
    {
        private bool _Width = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Width' input field enabled/disabled")]
        public bool Width
        {
            get {return _Width;}
            set {_Width = value;}
        }
        
        private bool _Height = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Height' input field enabled/disabled")]
        public bool Height
        {
            get {return _Height;}
            set {_Height = value;}
        }
        
        private bool _Alignment = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Alignment' select field enabled/disabled")]
        public bool Alignment
        {
            get {return _Alignment;}
            set {_Alignment = value;}
        }
        
        private bool _VerticalAlignment = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Vertical alignment' select field enabled/disabled")]
        public bool VerticalAlignment
        {
            get {return _VerticalAlignment;}
            set {_VerticalAlignment = value;}
        }
        
        private bool _BackgroundColor = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Background color' button enabled/disabled")]
        public bool BackgroundColor
        {
            get {return _BackgroundColor;}
            set {_BackgroundColor = value;}
        }
        
        private bool _BackgroundImage = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Background image' button enabled/disabled")]
        public bool BackgroundImage
        {
            get {return _BackgroundImage;}
            set {_BackgroundImage = value;}
        }
        
    }
    
    /// <summary>
    /// Same pattern as the cell class, with padding, spacing, border, background and shadow
    /// switches for the whole table.
    /// </summary>
    public class EnabledTablePropertiesClass
    {
        private bool _Width = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Width' input field enabled/disabled")]
        public bool Width
        {
            get {return _Width;}
            set {_Width = value;}
        }
        
        private bool _Height = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Height' input field enabled/disabled")]
        public bool Height
        {
            get {return _Height;}
            set {_Height = value;}
        }
    
        private bool _CellPadding = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Cell padding' input field enabled/disabled")]
        public bool CellPadding
        {
            get {return _CellPadding;}
            set {_CellPadding = value;}
        }
        
        private bool _CellSpacing = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Cell spacing' input field enabled/disabled")]
        public bool CellSpacing
        {
            get {return _CellSpacing;}
            set {_CellSpacing = value;}
        }
        
        private bool _BorderWidth = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Border width' input field enabled/disabled")]
        public bool BorderWidth
        {
            get {return _BorderWidth;}
            set {_BorderWidth = value;}
        }
        
        private bool _BorderColor = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Border color' button enabled/disabled")]
        public bool BorderColor
        {
            get {return _BorderColor;}
            set {_BorderColor = value;}
        }
        
        private bool _BorderStyle = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Border style' select field enabled/disabled")]
        public bool BorderStyle
        {
            get {return _BorderStyle;}
            set {_BorderStyle = value;}
        }
        
        private bool _BackgroundColor = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Background color' button enabled/disabled")]
        public bool BackgroundColor
        {
            get {return _BackgroundColor;}
            set {_BackgroundColor = value;}
        }
        
        private bool _BackgroundImage = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Background image' button enabled/disabled")]
        public bool BackgroundImage
        {
            get {return _BackgroundImage;}
            set {_BackgroundImage = value;}
        }
        
        private bool _ShowShadow = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Show shadow' checkbox field enabled/disabled")]
        public bool ShowShadow
        {
            get {return _ShowShadow;}
            set {_ShowShadow = value;}
        }
    }
    
    /// <summary>
    /// Switches for the image dialog. Here Scale is described as a checkbox for constraining
    /// proportions.
    /// </summary>
    public class EnabledImagePropertiesClass
    {
        private bool _Width = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Width' input field enabled/disabled")]
        public bool Width
        {
            get {return _Width;}
            set {_Width = value;}
        }
        
        private bool _Height = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Height' input field enabled/disabled")]
        public bool Height
        {
            get {return _Height;}
            set {_Height = value;}
        }
    
        private bool _AlternateText = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Alternate text' input field enabled/disabled")]
        public bool AlternateText
        {
            get {return _AlternateText;}
            set {_AlternateText = value;}
        }
        
        private bool _URL = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'URL' input field enabled/disabled")]
        public bool URL
        {
            get {return _URL;}
            set {_URL = value;}
        }
        
        private bool _Alignment = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Alignment' select field enabled/disabled")]
        public bool Alignment
        {
            get {return _Alignment;}
            set {_Alignment = value;}
        }
        
        
        private bool _BorderThickness = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Border thickness' input field enabled/disabled")]
        public bool BorderThickness
        {
            get {return _BorderThickness;}
            set {_BorderThickness = value;}
        }
        
        private bool _HorizontalSpacing = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Horizontal spacing' input field enabled/disabled")]
        public bool HorizontalSpacing
        {
            get {return _HorizontalSpacing;}
            set {_HorizontalSpacing = value;}
        }
        
        private bool _VerticalSpacing = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Vertical spacing' input field enabled/disabled")]
        public bool VerticalSpacing
        {
            get {return _VerticalSpacing;}
            set {_VerticalSpacing = value;}
        }
        
        
        private bool _ShowShadow = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Show shadow' checkbox field enabled/disabled")]
        public bool ShowShadow
        {
            get {return _ShowShadow;}
            set {_ShowShadow = value;}
        }
        
        private bool _Scale = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Scale (constrain proportions)' checkbox field enabled/disabled")]
        public bool Scale
        {
            get {return _Scale;}
            set {_Scale = value;}
        }
    }

    /// <summary>
    /// Switches for this dialog. Here Scale is described as a select field, and Loop, Autoplay,
    /// Transparency and BackgroundColor add further switches.
    /// </summary>
    public class EnabledFlashPropertiesClass
    {
        private bool _Width = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Width' input field enabled/disabled")]
        public bool Width
        {
            get {return _Width;}
            set {_Width = value;}
        }
        
        private bool _Height = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Height' input field enabled/disabled")]
        public bool Height
        {
            get {return _Height;}
            set {_Height = value;}
        }
    
        private bool _Quality = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Quality' select field enabled/disabled")]
        public bool Quality
        {
            get {return _Quality;}
            set {_Quality = value;}
        }
        
        private bool _URL = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'URL' input field enabled/disabled")]
        public bool URL
        {
            get {return _URL;}
            set {_URL = value;}
        }
        
        private bool _Alignment = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Alignment' select field enabled/disabled")]
        public bool Alignment
        {
            get {return _Alignment;}
            set {_Alignment = value;}
        }
        
        private bool _Scale = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Scale' select field enabled/disabled")]
        public bool Scale
        {
            get {return _Scale;}
            set {_Scale = value;}
        }
        
        private bool _HorizontalSpacing = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Horizontal spacing' input field enabled/disabled")]
        public bool HorizontalSpacing
        {
            get {return _HorizontalSpacing;}
            set {_HorizontalSpacing = value;}
        }
        
        private bool _VerticalSpacing = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Vertical spacing' input field enabled/disabled")]
        public bool VerticalSpacing
        {
            get {return _VerticalSpacing;}
            set {_VerticalSpacing = value;}
        }
        
        private bool _Loop = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Loop' checkbox field enabled/disabled")]
        public bool Loop
        {
            get {return _Loop;}
            set {_Loop = value;}
        }
        
        private bool _Autoplay = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Autoplay' checkbox field enabled/disabled")]
        public bool Autoplay
        {
            get {return _Autoplay;}
            set {_Autoplay = value;}
        }
        
        private bool _Transparency = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Transparency' checkbox field enabled/disabled")]
        public bool Transparency
        {
            get {return _Transparency;}
            set {_Transparency = value;}
        }
        
        private bool _BackgroundColor = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Background color' button enabled/disabled")]
        public bool BackgroundColor
        {
            get {return _BackgroundColor;}
            set {_BackgroundColor = value;}
        }
    }

    /// <summary>
    /// Switches for the media dialog, including its player options; every one starts true.
    /// </summary>
    public class EnabledMediaPropertiesClass
    {
        private bool _Width = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Width' input field enabled/disabled")]
        public bool Width
        {
            get {return _Width;}
            set {_Width = value;}
        }
        
        private bool _Height = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Height' input field enabled/disabled")]
        public bool Height
        {
            get {return _Height;}
            set {_Height = value;}
        }
    
        private bool _URL = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'URL' input field enabled/disabled")]
        public bool URL
        {
            get {return _URL;}
            set {_URL = value;}
        }
        
        private bool _Alignment = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Alignment' select field enabled/disabled")]
        public bool Alignment
        {
            get {return _Alignment;}
            set {_Alignment = value;}
        }
        
        private bool _ShowStatusBar = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Show status bar' checkbox field enabled/disabled")]
        public bool ShowStatusBar
        {
            get {return _ShowStatusBar;}
            set {_ShowStatusBar = value;}
        }
        
        private bool _ShowControls = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Show controls' checkbox field enabled/disabled")]
        public bool ShowControls
        {
            get {return _ShowControls;}
            set {_ShowControls = value;}
        }
        
        private bool _Autostart = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Autostart' controls checkbox field enabled/disabled")]
        public bool Autostart
        {
            get {return _Autostart;}
            set {_Autostart = value;}
        }
        
        private bool _ShowTracker = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Show tracker' checkbox field enabled/disabled")]
        public bool ShowTracker
        {
            get {return _ShowTracker;}
            set {_ShowTracker = value;}
        }
    }

    /// <summary>
    /// Switches for the background-image dialog: URL, Repeat, Attachment and Position, each
    /// starting true.
    /// </summary>
    public class EnabledBgImagePropertiesClass
    {
    
        private bool _URL = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'URL' input field enabled/disabled")]
        public bool URL
        {
            get {return _URL;}
            set {_URL = value;}
        }
        
        private bool _Repeat = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Repeat' select field enabled/disabled")]
        public bool Repeat
        {
            get {return _Repeat;}
            set {_Repeat = value;}
        }

        private bool _Attachment = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Attachment' select field enabled/disabled")]
        public bool Attachment
        {
            get {return _Attachment;}
            set {_Attachment = value;}
        }
        
        private bool _Position = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Position' select field enabled/disabled")]
        public bool Position
        {
            get {return _Position;}
            set {_Position = value;}
        }
    }

    /// <summary>
    /// Defaults for a table inserted by the editor: 320 px wide, no height, 3 rows, 4 columns and a
    /// 1 px solid black border. Size setters cap a value at 100 while the unit is percent. Each
    /// colour is kept twice, as a design-time Color and as a #RRGGBB string.
    /// </summary>
    public class DefaultTableClass
    {
        /// <summary>
        /// Unit for Width and Height; percent turns on the 100 cap.
        /// </summary>
        public enum SizeUnit {px, percent};
        public enum BorderStyles {none, dotted, dashed, solid};
        
        private int _Width = 320;
        [DefaultValue(320), NotifyParentProperty(true), Description("Table's width")]
        public int Width
        {
            get {return _Width;}
            // Caps only in percent mode and only from above: Width 150 becomes 100 with percent
            // but stays 150 with px. Negative values are kept.
            set {
                _Width = value;
                if(WidthUnit == SizeUnit.percent && _Width > 100) _Width = 100;
            }
        }
        
        private SizeUnit _WidthUnit = SizeUnit.px;
        [DefaultValue(SizeUnit.px), NotifyParentProperty(true), Description("Table's width unit")]
        public SizeUnit WidthUnit
        {
            get {return _WidthUnit;}
            // Switching to percent caps the current width, so the default 320 becomes 100. The
            // width therefore ends at most 100 in percent mode whichever of the two properties is
            // set first.
            set {
                _WidthUnit = value;
                if(_WidthUnit == SizeUnit.percent && Width > 100) Width = 100;
            }
        }
        
        private int _Height = 0;
        [DefaultValue(0), NotifyParentProperty(true), Description("Table's height")]
        public int Height
        {
            get {return _Height;}
            // Same rule as Width. The default 0 is well below the cap.
            set {
                _Height = value;
                if(HeightUnit == SizeUnit.percent && _Height > 100) _Height = 100;
            }
        }
        
        private SizeUnit _HeightUnit = SizeUnit.px;
        [DefaultValue(SizeUnit.px), NotifyParentProperty(true), Description("Table's height unit")]
        public SizeUnit HeightUnit
        {
            get {return _HeightUnit;}
            // Switching to percent caps the current height, as WidthUnit does for the width.
            set {
                _HeightUnit = value;
                if(_HeightUnit == SizeUnit.percent && Height > 100) Height = 100;
            }
        }
    
        /// <summary>
        /// Cell padding and cell spacing start at 0 and are not range checked.
        /// </summary>
        private int _CellPadding;
        [DefaultValue(0), NotifyParentProperty(true), Description("Cell Padding")]
        public int CellPadding
        {
            get {return _CellPadding;}
            set {_CellPadding = value;}
        }
        
        private int _CellSpacing;
        [DefaultValue(0), NotifyParentProperty(true), Description("Cell Spacing")]
        public int CellSpacing
        {
            get {return _CellSpacing;}
            set {_CellSpacing = value;}
        }
        
        /// <summary>
        /// Border width in pixels, 1 by default.
        /// </summary>
        private int _BorderWidth = 1;
        [DefaultValue(1), NotifyParentProperty(true), Description("Table's border width (px)")]
        public int BorderWidth
        {
            get {return _BorderWidth;}
            set {_BorderWidth = value;}
        }
        
        /// <summary>
        /// Backs both border colour properties: DesignBorderColor sets it directly and BorderColor
        /// parses text into it.
        /// </summary>
        private Color _BorderColor = Color.Black;
        [DefaultValue(typeof(Color), "Black"), NotifyParentProperty(true), Description("Table's border color"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Editor(typeof(ColorEditor), typeof(UITypeEditor)), TypeConverter(typeof(ColorConverter)), DesignOnly(true)]
        public Color DesignBorderColor
        {
            get {return _BorderColor;}
            set {
                _BorderColor = value;
                // X2 gives two upper-case hex digits per channel, so R 255, G 128, B 0 becomes
                // #FF8000. Alpha is not written.
                _BorderColor_ = "#" + _BorderColor.R.ToString("X2") + _BorderColor.G.ToString("X2") + _BorderColor.B.ToString("X2");
            }
        }
        
        private string _BorderColor_ = "#000000";
        [DefaultValue("#000000"), NotifyParentProperty(true), Browsable(false)]
        public string BorderColor
        {
            get {return _BorderColor_;}
            // Acts only on values starting with #. A value such as red is ignored and the old
            // colour kept. A value that does not parse, such as # alone or #GG0000, changes
            // nothing, because the parse throws before any assignment. A null value throws from
            // IndexOf, outside the try.
            set {
                string _color = value;
                if(_color.IndexOf('#') == 0)
                {
                    try {
                        _color = _color.Substring(1);
                        UInt32 rgb = UInt32.Parse(_color, System.Globalization.NumberStyles.HexNumber);
                        // FromArgb takes the top byte as alpha, which six digits leave at 0, so the
                        // colour is made opaque. The known-colour search that follows compares only
                        // R, G and B, and takes the first match.
                        _BorderColor = Color.FromArgb(255, Color.FromArgb((int)rgb));
                        // The stored string is the text after # exactly as given, so #ff8000 keeps
                        // its lower case, although the Color made from it is opaque.
                        _BorderColor_ = "#" + _color;
                        // The known colours are copied into a typed array so the loop below can
                        // turn each into a Color and compare its channels.
                        Array knownColors = Enum.GetValues(typeof(KnownColor));
                        KnownColor[] kcs = new KnownColor[knownColors.Length];
                        Array.Copy(knownColors, kcs, knownColors.Length);                            
                        for(int i = 0; i < kcs.Length; i++)
                        {
                            Color knownColor = Color.FromKnownColor(kcs[i]);
                            if(knownColor.R == _BorderColor.R && knownColor.G == _BorderColor.G && knownColor.B == _BorderColor.B)
                            {
                                // On a match the stored Color becomes that named colour; the
                                // string form is not changed.
                                _BorderColor = knownColor;
                                break;
                            }
                        }
                    }catch{}
                }
            }
        }
        
        
        /// <summary>
        /// Empty by default, meaning no background colour.
        /// </summary>
        private Color _BackgroundColor = Color.Empty;
        [DefaultValue(typeof(Color), "Empty"), NotifyParentProperty(true), Description("Table's background color"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Editor(typeof(ColorEditor), typeof(UITypeEditor)), TypeConverter(typeof(ColorConverter)), DesignOnly(true)]
        public Color DesignBackgroundColor
        {
            get {return _BackgroundColor;}
            set {
                _BackgroundColor = value;
                // Color.Empty clears the string. Any other colour becomes #RRGGBB, so Color.White
                // gives #FFFFFF.
                if(value.IsEmpty) _BackgroundColor_ = "";
                else _BackgroundColor_ = "#" + _BackgroundColor.R.ToString("X2") + _BackgroundColor.G.ToString("X2") + _BackgroundColor.B.ToString("X2");
            }
        }

        private string _BackgroundColor_ = "";
        [DefaultValue(""), NotifyParentProperty(true), Browsable(false)]
        public string BackgroundColor
        {
            get {return _BackgroundColor_;}
            // Parses the same way as BorderColor. The empty string does not start with #, so it is
            // ignored; clearing the colour goes through DesignBackgroundColor with Color.Empty.
            set {
                string _color = value;
                if(_color.IndexOf('#') == 0)
                {
                    try {
                        _color = _color.Substring(1);
                        UInt32 rgb = UInt32.Parse(_color, System.Globalization.NumberStyles.HexNumber);
                        _BackgroundColor = Color.FromArgb(255, Color.FromArgb((int)rgb));
                        // As with BorderColor, the text after # is kept exactly as written.
                        _BackgroundColor_ = "#" + _color;
                        Array knownColors = Enum.GetValues(typeof(KnownColor));
                        KnownColor[] kcs = new KnownColor[knownColors.Length];
                        Array.Copy(knownColors, kcs, knownColors.Length);                            
                        for(int i = 0; i < kcs.Length; i++)
                        {
                            Color knownColor = Color.FromKnownColor(kcs[i]);
                            if(knownColor.R == _BackgroundColor.R && knownColor.G == _BackgroundColor.G && knownColor.B == _BackgroundColor.B)
                            {
                                _BackgroundColor = knownColor;
                                break;
                            }
                        }
                    }catch{}
                }
            }
        }
        
        /// <summary>
        /// Border style for the inserted table, solid by default.
        /// </summary>
        private BorderStyles _BorderStyle = BorderStyles.solid;
        [DefaultValue(BorderStyles.solid), NotifyParentProperty(true), Description("Style of Table's border")]
        public BorderStyles BorderStyle
        {
            get {return _BorderStyle;}
            set {_BorderStyle = value;}
        }
        
        /// <summary>
        /// Background image path for the inserted table, empty by default. The setter does not
        /// check that the file exists.
        /// </summary>
        private string _BackgroundImage = "";
        [DefaultValue(""), NotifyParentProperty(true), Description("Table's background image")]
        public string BackgroundImage
        {
            get {return _BackgroundImage;}
            set {_BackgroundImage = value;}
        }
        
    
        /// <summary>
        /// Row and column counts for the inserted table, 3 and 4 by default, with no range check.
        /// </summary>
        private int _Rows = 3;
        [DefaultValue(3), NotifyParentProperty(true), Description("Table's rows number")]
        public int Rows
        {
            get {return _Rows;}
            set {_Rows = value;}
        }
        
        private int _Columns = 4;
        [DefaultValue(4), NotifyParentProperty(true), Description("Table's columns number")]
        public int Columns
        {
            get {return _Columns;}
            set {_Columns = value;}
        }
    }
    
    
    public class EnabledUrlPropertiesClass
    {
        private bool _Protocol = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Protocol' select field enabled/disabled")]
        public bool Protocol
        {
            get {return _Protocol;}
            set {_Protocol = value;}
        }
        
        private bool _URL = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'URL' input field enabled/disabled")]
        public bool URL
        {
            get {return _URL;}
            set {_URL = value;}
        }
        
        private bool _ToolTip = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'ToolTip' input field enabled/disabled")]
        public bool ToolTip
        {
            get {return _ToolTip;}
            set {_ToolTip = value;}
        }
        
        private bool _Target = true;
        [DefaultValue(true), NotifyParentProperty(true), Description("'Target' select field enabled/disabled")]
        public bool Target
        {
            get {return _Target;}
            set {_Target = value;}
        }
    }
    
    /// <summary>
    /// full is the first member, so Editor's _Appearance field, which has no initializer, starts as
    /// full. lite builds a shorter preset, and custom builds no preset buttons.
    /// </summary>
    public enum AppearanceType {full, custom, lite};
}
}
