/*
 * Supplies a theme: a named set of colors, plus images looked up in the assembly that created it.
 * ThemeResource keeps a name and the assembly captured at construction, and GetImage passes that
 * assembly and an image name to ThemeResourceManager. Every color is a virtual read-only property,
 * so a derived theme overrides only the colors it changes and inherits the rest. Several
 * properties return another property instead of a fixed value, so overriding a root such as
 * BackColor shifts every color chained to it. The shared Empty instance stands for "no theme", and
 * IsNullOrEmpty treats it the same as null.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Drawing.Imaging;

namespace VALDENOR.Resources.Themes
{
    /// <summary>
    /// Base theme whose defaults form a dark palette, with a black BackColor and a white ForeColor.
    /// The constructor is protected, so outside code cannot create instances directly: themes come
    /// from derived classes or from the Empty field.
    /// </summary>
    public class ThemeResource : IDisposable
    {
        /// <summary>
        /// Shared sentinel built once by the static initializer. Because that call runs inside this
        /// assembly, its Assembly is this assembly. IsNullOrEmpty recognizes it by reference, so a
        /// separate instance that happens to be named "Empty" is not treated as empty.
        /// </summary>
        public static ThemeResource Empty = new ThemeResource("Empty");

        /// <summary>
        /// Backing store for Name, written by the constructor and by the Name setter.
        /// </summary>
        private string name = String.Empty;
       
        /// <summary>
        /// Free-form label with a public setter, so it can change after construction, including on
        /// the shared Empty instance. No member here reads it to choose colors or images.
        /// </summary>
        public string Name
        {
            get
            {
                return name;

            }
            set
            {
                name = value;

            }
        }

        /// <summary>
        /// Written once in the constructor and never changed afterwards. GetImage passes it on as
        /// the assembly to search for images.
        /// </summary>
        private Assembly assembly = null;

        /// <summary>
        /// Read-only access to the assembly captured in the constructor; there is no setter.
        /// </summary>
        public Assembly Assembly
        {
            get {return assembly;}
        }
        /// <summary>
        /// Assembly.GetCallingAssembly returns the assembly of the method that invoked this
        /// constructor. For a derived theme, that caller is normally the derived class's
        /// constructor, so images resolve against the assembly where that theme is defined. For
        /// Empty, the caller is this class's static initializer. The name is stored as given,
        /// without any check for null.
        /// </summary>
        protected ThemeResource(string name)
        {
            this.name = name;
            this.assembly = Assembly.GetCallingAssembly();
        }

        /// <summary>
        /// Returns false only when the argument is non-null and is not the very object held in
        /// Empty. The class defines no equality operators, so the comparison is by reference.
        /// Passing null gives true and passing Empty gives true. Any derived theme gives false,
        /// even one that overrides nothing.
        /// </summary>
        public static bool IsNullOrEmpty(ThemeResource themeRes)
        {
            if (themeRes != null && themeRes != ThemeResource.Empty)
                return false;

            return true;
        }

        /// <summary>
        /// The body is empty, so disposing a theme releases nothing. Name, Assembly, every color
        /// and GetImage all stay usable afterwards.
        /// </summary>
        public void Dispose()
        {
        }


        /// <summary>
        /// Delegates to ThemeResourceManager.GetImage with this theme's captured assembly. The same
        /// imageName can therefore give different images for themes defined in different
        /// assemblies. How an unknown or null name is handled is decided by that method.
        /// </summary>
        public Image GetImage(string imageName)
        {
            return ThemeResourceManager.GetImage(Assembly, imageName);
        }

        /// <summary>
        /// Root foreground color. Color.FromArgb with three arguments sets alpha to 255, so every
        /// such color in this class is fully opaque. Each getter builds its Color value on every
        /// read, and nothing is cached.
        /// </summary>
        public virtual Color ForeColor { get { return Color.FromArgb(255, 255, 255); } }
        /// <summary>
        /// Root background. Many properties below return BackColor rather than a literal, among
        /// them FormBackColor, PanelBackClr, ListBoxBackClr, TextBoxBackClr and TitleBackClr. A
        /// derived theme that overrides only this property therefore changes all of them at once.
        /// </summary>
        public virtual Color BackColor { get { return Color.FromArgb(0, 0, 0); } }

        /// <summary>
        /// LabelBackClr returns this value. Overriding it also moves label backgrounds, unless the
        /// theme overrides LabelBackClr as well.
        /// </summary>
        public virtual Color MainScreenBackColor { get { return Color.FromArgb(3, 7, 25); } }
        public virtual Color FullScreenBackColor { get { return Color.FromArgb(26, 36, 63); } }

        public virtual Color MenuButtonBackClr { get { return Color.FromArgb(9, 27, 66); } }

        /// <summary>
        /// Same RGB as StabledTextClr, (8, 170, 108), but the two are independent properties, so
        /// overriding one leaves the other unchanged.
        /// </summary>
        public virtual Color Main3PointerClr { get { return Color.FromArgb(8, 170, 108); } }

        public virtual Color CaliSelectBtnBackClr { get { return Color.FromArgb(99, 110, 132); } }
        public virtual Color CaliSelectBtnActiveBackClr { get {return Color.FromArgb(17, 124, 254);} }
        public virtual Color MainScreenUnitClr { get { return Color.FromArgb(2, 127, 250); } }
        public virtual Color DarkLineClr { get { return Color.FromArgb(0, 0, 0); } }
        public virtual Color LineClr { get { return Color.FromArgb(220, 220, 220); } }
        public virtual Color LightLineClr { get { return Color.FromArgb(245, 239, 245); } }
        /// <summary>
        /// Chains two levels deep: ButtonBackClr returns TitleBackClr, which by default returns
        /// BackColor, giving (0, 0, 0). A theme can change button backgrounds by overriding
        /// TitleBackClr or this property directly. Overriding BackColor moves both.
        /// </summary>
        public virtual Color ButtonBackClr { get { return TitleBackClr; } }
        public virtual Color Button3DBackClr { get { return Color.FromArgb(49, 49, 49); } }
        public virtual Color ButtonBorderClr { get { return Color.FromArgb(112, 112, 112); } }
        /// <summary>
        /// Not the same property as ButtonActivedBackColor further down, which defaults to (99,
        /// 109, 132). The two names resolve separately, so controls reading one are not affected by
        /// overriding the other.
        /// </summary>
        public virtual Color ButtonActivedBackClr { get { return Color.FromArgb(190, 190, 190); } }
        /// <summary>
        /// ButtonActivedBorderClr and FocusedBorderClr both return ButtonBorderClr, (112, 112, 112)
        /// by default, so a single override of ButtonBorderClr changes all three.
        /// ButtonActivedBorderColor and ButtonFocusedBorderColor below are separate literal values
        /// and do not follow it.
        /// </summary>
        public virtual Color ButtonActivedBorderClr { get { return ButtonBorderClr; } }
        public virtual Color ButtonFocusColor { get { return Color.Blue; } }
        public virtual Color FocusedBackClr { get { return Color.FromArgb(255, 255, 255); } }
        public virtual Color FocusedBorderClr { get { return ButtonBorderClr; } }
        public virtual Color ScrollBackClr { get { return Color.FromArgb(230, 230, 230); } }
        public virtual Color ScrollHandleClr { get { return Color.FromArgb(160, 160, 160); } }

        public virtual Color InfoTextClr { get { return Color.FromArgb(150, 150, 150); } }
        public virtual Color HighlightTextClr { get { return Color.FromArgb(255, 255, 255); } }
        
        /// <summary>
        /// ActivedTextClr and HighlightTextClr are literal white; they do not follow ForeColor.
        /// </summary>
        public virtual Color ActivedTextClr { get {return Color.FromArgb(255, 255, 255);} }
         public virtual Color FocusedTextClr { get { return Color.FromArgb(3, 86, 188); } }
        /// <summary>
        /// Follows BackColor rather than ForeColor, so this text color changes whenever a theme
        /// overrides the background.
        /// </summary>
        public virtual Color ButtonUnTransTextClr { get {return BackColor;}}
        public virtual Color DisabledTextClr { get { return Color.DimGray; } }
        public virtual Color ErrorTextClr { get { return Color.Red; } }
        public virtual Color StabledTextClr { get { return Color.FromArgb(8, 170, 108); } }
        public virtual Color AlarmTextClr { get { return Color.Red; } }
        /// <summary>
        /// DynamicValueClr and the Main... unit color above are separate literals with similar
        /// blues; nothing links them.
        /// </summary>
        public virtual Color DynamicValueClr { get { return Color.FromArgb(0, 101, 255); } }
        public virtual Color ListBackClr { get { return Color.White; } }

        public virtual Color ListDarkBackClr { get { return Color.FromArgb(67, 67, 67); } }
        public virtual Color ActiveButtonColor { get { return Color.FromArgb(18, 124, 255); } }

        /// <summary>
        /// Switch chart colors are literals, so a BackColor override leaves this chart's background
        /// black.
        /// </summary>
        public virtual Color SwitchChartBackClr { get { return Color.Black; } }
        public virtual Color SwitchChartForeClr { get { return Color.White; } }
        public virtual Color SwitchChartGridClr { get { return Color.FromArgb(35, 35, 35); } }
        public virtual Color SwitchChartBorderClr { get { return Color.Gray; } }
        public virtual Color SwitchChatSplitLineClr { get { return Color.Gray; } }
        public virtual Color SwitchChartLineClr { get { return Color.FromArgb(36, 133, 251); } }
        public virtual Color SwitchChartOpenedClr { get { return Color.FromArgb(0, 255, 0); } }
        public virtual Color SwitchChartClosedClr { get { return Color.FromArgb(255, 115, 0); } }

        #region Control color

        /// <summary>
        /// The Control color region starts here and encloses the nested regions below; its closing
        /// #endregion is the last one before the class ends. Regions have no effect on compiled
        /// behavior.
        /// </summary>
        public virtual Color SBColor { get { return Color.FromArgb(90, 90, 90); } }
        public virtual Color SBThumbColor { get { return Color.FromArgb(36, 133, 251); }}
        
        /// <summary>
        /// The Actived, Focused and Normal triples give border, back and fore colors for three
        /// button states. All three borders default to (112, 112, 112) but are overridden one by
        /// one.
        /// </summary>
        public virtual Color ButtonActivedBorderColor { get { return Color.FromArgb(112, 112, 112); } }
        public virtual Color ButtonActivedBackColor { get { return Color.FromArgb(99, 109, 132); } }
        public virtual Color ButtonActivedForeColor { get { return Color.FromArgb(255, 255, 255); } }

        public virtual Color ButtonFocusedBorderColor { get { return Color.FromArgb(112, 112, 112); } }
        public virtual Color ButtonFocusedBackColor { get { return Color.FromArgb(18, 124, 255); } }
        public virtual Color ButtonFocusedForeColor { get { return Color.FromArgb(255, 255, 255); } }

        public virtual Color ButtonNormalBorderColor { get { return Color.FromArgb(112, 112, 112); } }
        /// <summary>
        /// A literal black, not BackColor, so overriding BackColor leaves normal buttons unchanged.
        /// </summary>
        public virtual Color ButtonNormalBackColor { get { return Color.FromArgb(0, 0, 0); } }
        public virtual Color ButtonNormalForeColor { get { return Color.FromArgb(255, 255, 255); } }

        public virtual Color IconButtonBorderClr { get { return Color.FromArgb(0, 3, 25); } }
        public virtual Color NumSelectForeClr { get {return Color.FromArgb(132, 138, 155);} }

        public virtual Color CheckListItemActivedBackColor { get { return Color.FromArgb(99,109,132); }}

        public virtual Color ErrorGraphBackColor { get { return Color.FromArgb(0, 0, 0); } }
        public virtual Color ErrorGraphForeColor { get { return Color.FromArgb(150, 150, 150); } }
        public virtual Color ErrorGraphAxisClr { get { return Color.FromArgb(83, 83, 83); } }
        public virtual Color ErrorGraphGridClr { get { return Color.FromArgb(49, 49, 49); } }
        public virtual Color ErrorGraphUpCurveClr { get { return Color.FromArgb(0, 0, 255); } }
        public virtual Color ErrorGraphDwonCurveClr { get { return Color.FromArgb(243, 152, 0); } }
        public virtual Color ErrorGraphActivedPointColor { get { return Color.Green; } }

        public virtual Color FlipPanelBackColor { get { return Color.FromArgb(0, 0, 0); } }
        
        /// <summary>
        /// FormBackColor follows BackColor, while FormBorderColor just below is a fixed literal.
        /// </summary>
        public virtual Color FormBackColor {get {return BackColor;}}
        public virtual Color FormBorderColor { get { return Color.FromArgb(40, 40, 40); } }

        /// <summary>
        /// FormulaKeyPadBackColor, FormulaKeyPadTextColor and FormulaKeyPadTextBackColor have the
        /// same defaults as KeyPadBackColor, KeyPadTextColor and KeyPadTextBackColor, but the two
        /// groups are independent.
        /// </summary>
        public virtual Color FormulaKeyPadBackColor { get { return Color.FromArgb(27, 27, 27); } }
        public virtual Color FormulaKeyPadBorderColor { get { return Color.Black; } }
        public virtual Color FormulaKeyPadTextSelectedColor { get {return Color.White;}}
        public virtual Color FormulaKeyPadTextColor { get { return Color.Black; } }
        public virtual Color FormulaKeyPadTextBackColor { get { return Color.FromArgb(160, 160, 160);}}

        public virtual Color GPageLstBackClr { get { return BackColor; } }
        public virtual Color GPageLstForeClr { get { return Color.FromArgb(255, 255, 255); } }
        public virtual Color GPageLstBorderClr { get { return Color.FromArgb(0, 69, 144); } }
        public virtual Color GPageLstActivedBackClr { get { return Color.FromArgb(99, 109, 132); } }

        /// <summary>
        /// IdxButtonBackClr and IdxButtonUnTransForeClr both return BackColor, so with defaults the
        /// "UnTrans" fore color equals the button background.
        /// </summary>
        public virtual Color IdxButtonBackClr { get { return BackColor;}}
        public virtual Color IdxButtonActivedBackClr {get {return Color.FromArgb(99,109,132);}}
        public virtual Color IdxButtonForeClr {get {return Color.FromArgb(255,255,255);}}
        public virtual Color IdxButtonFocusClr {get {return Color.Blue;}}
        public virtual Color IdxButtonUnTransForeClr {get {return BackColor;}}
        public virtual Color IdxButtonIdxTextClr {get {return Color.FromArgb(18, 124, 255);}}
        public virtual Color IdxButtonDesignModeBackClr {get {return Color.FromArgb(99,109,132);}}

        /// <summary>
        /// All IPTextBox colors are named literals with no chaining: white background and black
        /// text, regardless of BackColor.
        /// </summary>
        public virtual Color IPTextBoxBorderClr { get { return Color.Gray; } }
        public virtual Color IPTextBoxBackClr { get { return Color.White; } }
        public virtual Color IPTextBoxForeClr { get { return Color.Black; } }
        public virtual Color IPTextBoxSelectedBackColor { get { return Color.DarkBlue; } }
        public virtual Color IPTextBoxSelectedForeColor { get { return Color.White; } }
        public virtual Color IPTextBoxUnSelectedForeColor { get { return Color.Black; } }

        public virtual Color KeyPadBackColor { get { return Color.FromArgb(27, 27, 27); } }
        public virtual Color KeyPadTextColor { get { return Color.Black; } }
        public virtual Color KeyPadTextBackColor { get { return Color.FromArgb(160, 160, 160); } }

        /// <summary>
        /// Chains to MainScreenBackColor, not to BackColor, so label backgrounds follow the main
        /// screen color by default, (3, 7, 25).
        /// </summary>
        public virtual Color LabelBackClr { get { return MainScreenBackColor; } }
        public virtual Color LabelForeClr { get { return Color.FromArgb(255, 255, 255); } }
        public virtual Color LabelBoderClr { get { return Color.FromArgb(40, 40, 40); } }
        public virtual Color LabelDesignModeBoderClr { get { return Color.FromArgb(112, 112, 112); } }
        public virtual Color LabelActivedForeClr { get { return Color.FromArgb(5, 5, 5); } }

        public virtual Color LableTitleBackColor { get { return Color.FromArgb(26, 37, 67); } }
        public virtual Color LableTitleForeColor { get { return Color.FromArgb(150, 150, 150); } }

        public virtual Color LabelSVForeClr { get { return Color.FromArgb(150, 150, 150); } }

        /// <summary>
        /// LabelBox colors are all literals; none of them chain to BackColor or
        /// MainScreenBackColor.
        /// </summary>
        public virtual Color LabelBoxValueTextForeClr { get { return Color.FromArgb(1, 102, 253); } }
        public virtual Color LabelBoxHeadTextForeClr { get { return Color.FromArgb(192, 192, 192); } }
        public virtual Color LabelBoxTextDisabledForeClr { get { return Color.FromArgb(113,113,113); } }
        public virtual Color LabelBoxTextActivedForeClr { get { return Color.FromArgb(38,36,36); } }

        public virtual Color LabelBoxBorderClr { get { return Color.FromArgb(17, 23, 59); } }
        public virtual Color LabelBoxSelectedBorderClr { get { return Color.FromArgb(232, 130, 43); } }

        public virtual Color LabelBoxActivedBackColor { get { return Color.FromArgb(91, 88, 88); } }
        public virtual Color LabelBoxDisabledBackColor { get { return Color.FromArgb(24, 28, 24); } }
        public virtual Color LabelBoxBackColor { get { return Color.FromArgb(24, 24, 24); } }

        /// <summary>
        /// ListBoxBackClr, ListItemBackClr and ListOptItemBackClr all return BackColor, while their
        /// border and fore colors are literals.
        /// </summary>
        public virtual Color ListBoxBackClr { get { return BackColor;} }
        public virtual Color ListBoxBorderClr { get { return Color.FromArgb(40,40,40);}}
        public virtual Color ListBoxForeClr {get {return Color.FromArgb(150,150,150);}}
        public virtual Color ListBoxActivedBackClr {get {return Color.FromArgb(99, 109, 132);}}

        public virtual Color ListItemBorderClr {get {return Color.FromArgb(40,40,40);}}
        public virtual Color ListItemHalfFormBorderClr {get {return Color.FromArgb(10, 10, 10);}}
        public virtual Color ListItemBackClr { get { return BackColor; } }
        public virtual Color ListItemForeClr {get {return Color.FromArgb(255,255,255);}}
        public virtual Color ListItemDisableForeClr {get {return Color.Gray;}}
        /// <summary>
        /// ListItemActivedBackClr repeats the (99, 109, 132) used by many "Actived" backgrounds.
        /// Each one is its own property, so a shared change means overriding each.
        /// </summary>
        public virtual Color ListItemActivedBackClr {get {return Color.FromArgb(99,109,132);}}
        public virtual Color ListItemRoundClr {get {return Color.FromArgb(37,49,82);}}

        public virtual Color ListOptItemBackClr {get {return BackColor;}}
        public virtual Color ListOptItemForeClr {get {return Color.FromArgb(150,150,150);}}
        public virtual Color ListOptItemBorderClr {get {return Color.FromArgb(40,40,40);}}
        public virtual Color ListOptItemSelectedForeClr { get{return Color.FromArgb(255,255,255);} }
        public virtual Color ListOptItemActivedBackClr { get{return Color.FromArgb(99,109,132);} }

        public virtual Color MenuItemBackClr { get { return Color.FromArgb(69, 69, 69); } }
        public virtual Color MenuItemForeClr { get { return Color.FromArgb(255, 255, 255); } }
        public virtual Color MenuItemActivedBackClr { get { return Color.FromArgb(18, 124, 255); } }
        public virtual Color MenuSeparateLineClr { get { return Color.FromArgb(40, 40, 40); } }

        /// <summary>
        /// NumericLabelBackClr and the NumericUpDown label background below both return BackColor.
        /// </summary>
        public virtual Color NumericLabelForeClr {get {return Color.FromArgb(255,255,255);}}
        public virtual Color NumericLabelBackClr {get {return BackColor;}}
        public virtual Color NumericLabelBorderClr {get {return Color.FromArgb(40,40,40);}}

        public virtual Color NumericUpDowmLblBackClr { get { return BackColor; } }
        public virtual Color NumericUpDownLblForeClr {get {return Color.FromArgb(137,137,137);}}
        public virtual Color NumericUpDownLblActivedForeClr {get {return Color.FromArgb(86,110,180);}}

        /// <summary>
        /// PanelBackClr, PictureBoxBackClr and ProgressBarBackColor follow BackColor.
        /// </summary>
        public virtual Color PanelBackClr {get {return BackColor;}}
        public virtual Color PanelForeClr {get {return Color.FromArgb(150,150,150);}}
        public virtual Color PanelBorderClr { get { return Color.FromArgb(40, 40, 40); } }

        public virtual Color PictureBoxBackClr {get {return BackColor;}}

        public virtual Color ProgressBarBackColor {get {return BackColor;}}

        /// <summary>
        /// RadioButtonActivedBorderClr and RadioButtonCheckedBorderClr share the default (18, 124,
        /// 255) but are overridden separately.
        /// </summary>
        public virtual Color RadioButtonBorderClr {get {return Color.FromArgb(83,83,83);}}
        public virtual Color RadioButtonActivedBorderClr {get {return Color.FromArgb(18, 124, 255);}}
        public virtual Color RadioButtonCheckedBorderClr {get {return Color.FromArgb(18, 124, 255);}}

        public virtual Color RadioButtonForeClr {get {return Color.FromArgb(255, 255, 255);}}
        public virtual Color RadioButtonActivedForeClr {get {return Color.FromArgb(255, 255, 255);}}

        public virtual Color RadioButtonBackClr {get {return Color.FromArgb(99, 109, 132);}}
        public virtual Color RadioButtonCheckedBackClr {get {return Color.FromArgb(18,124,255);}}
        public virtual Color RoundButtonActivedBackClr {get {return Color.FromArgb(99, 109, 132);}}

        /// <summary>
        /// Tab buttons have no normal back color here; only the actived and focused states and a
        /// normal border are defined.
        /// </summary>
        public virtual Color TabButtonActivedForeClr {get {return Color.FromArgb(255, 255, 255);}}
        public virtual Color TabButtonActivedBackClr {get {return Color.FromArgb(99, 109, 132);}}
        public virtual Color TabButtonFocusedForeClr {get {return Color.FromArgb(255, 255, 255);}}
        public virtual Color TabButtonFocusedBackClr { get { return Color.FromArgb(18, 124, 255); } }
        public virtual Color TabButtonNormalBorderClr { get { return Color.FromArgb(112, 112, 112); } }

        public virtual Color TabControlForeClr {get {return Color.FromArgb(255, 255, 255);}}
        public virtual Color TabControlBackClr { get { return Color.FromArgb(49, 49, 49); } }
        public virtual Color TabControlFocusedForeClr {get {return Color.FromArgb(255, 255, 255);}}
        public virtual Color TabControlFocusedBackClr { get { return Color.FromArgb(18, 124, 255); } }

        /// <summary>
        /// TableBackClr and TableCellDafaultBackClr follow BackColor. The table borders use the
        /// literal (0, 69, 144), and cell borders use Color.DarkGray.
        /// </summary>
        public virtual Color TableBackClr {get {return BackColor;}}
        public virtual Color TableForeClr {get {return Color.White;}}
        public virtual Color TableBorderClr {get {return Color.FromArgb(0, 69, 144);}}
        public virtual Color TableHeadBorderClr {get {return Color.FromArgb(40, 40, 40);}}
        public virtual Color TableDefaultBordersClr {get {return Color.FromArgb(0, 69, 144);}}
 
        public virtual Color TableCellDafaultForeClr {get {return Color.FromArgb(150, 150, 150);}}
        public virtual Color TableCellDafaultBackClr { get{return BackColor;}}
        public virtual Color TableCellDefaultBorderClr {get{return Color.DarkGray;}}

        public virtual Color TableCellActivedForeClr {get {return Color.FromArgb(5, 5, 5);}}
        public virtual Color TableCellActivedBackClr { get{return Color.FromArgb(0,35,81);}}
        public virtual Color TableColumnHeadBorderClr {get{return Color.DarkGray;}}

        /// <summary>
        /// TextBoxBackClr and TextBoxActivedForeClr both return BackColor, so with defaults the
        /// actived text color equals the idle background.
        /// </summary>
        public virtual Color TextBoxBackClr {get {return BackColor;}}
        public virtual Color TextBoxForeClr {get {return Color.FromArgb(0, 56, 225);}}
        public virtual Color TextBoxBorderClr {get {return Color.FromArgb(69, 69, 69);}}
        public virtual Color TextBoxActivedBorderColor {get {return Color.FromArgb(0, 62, 177);}}
        public virtual Color TextBoxActivedBackClr { get { return Color.FromArgb(59, 76, 104);}}
        public virtual Color TextBoxActivedForeClr {get {return BackColor;}}

        /// <summary>
        /// TextButton colors are all literals, independent of the Button... and ButtonNormal...
        /// groups above.
        /// </summary>
        public virtual Color TextButtonForeClr {get {return Color.FromArgb(255, 255, 255);}}
        public virtual Color TextButtonBackClr {get{return Color.FromArgb(69, 69, 69);}}
        public virtual Color TextButtonBorderClr {get{return Color.FromArgb(112, 112, 112);}}
        public virtual Color TextButtonActivedBackClr {get {return Color.FromArgb(18, 124, 255);}}
        public virtual Color TextButtonActivedForeClr {get {return Color.FromArgb(5, 5, 5);}}

        public virtual Color ToolButtonActivedBackClr {get {return Color.FromArgb(99, 109, 132);}}
        
        /// <summary>
        /// UserControlBackClr follows BackColor; the fore and border colors are literals.
        /// </summary>
        public virtual Color UserControlForeClr {get {return Color.FromArgb(150,150,150);}}
        public virtual Color UserControlBackClr { get { return BackColor; } }
        public virtual Color UserControlBorderClr {get {return Color.FromArgb(40,40,40);}}

        public virtual Color LogChartBorderClr { get { return Color.Black; } }
        public virtual Color LogChartGridClr { get { return Color.FromArgb(0, 69, 144); } }

        /// <summary>
        /// ExceptionBox, MsgBox, SplashingBox and WaitingMsgBox share the back (119, 119, 237) and
        /// workspace (40, 40, 40) defaults. They are sixteen separate properties, so restyling
        /// every dialog needs overrides in each group.
        /// </summary>
        public virtual Color ExceptionBoxBackClr { get { return Color.FromArgb(119, 119, 237); } }
        public virtual Color ExceptionBoxForeClr { get { return Color.Black; } }
        public virtual Color ExceptionBoxWorkspaceBackClr { get { return Color.FromArgb(40, 40, 40); } }
        public virtual Color ExceptionBoxMsgClr { get { return Color.Red; } }
        public virtual Color ExceptionBoxErrCodeClr { get { return Color.FromArgb(255,255,255); } }

        public virtual Color MsgBoxBackClr { get { return Color.FromArgb(119, 119, 237); } }
        public virtual Color MsgBoxForeClr { get { return Color.White; } }
        public virtual Color MsgBoxWorkspaceBackClr { get { return Color.FromArgb(40, 40, 40); } }
        public virtual Color MsgBoxMsgClr { get { return Color.FromArgb(255, 255, 255); } }

        public virtual Color SplashingBoxBackClr { get { return Color.FromArgb(119, 119, 237); } }
        public virtual Color SplashingBoxForeClr { get { return Color.Black; } }
        public virtual Color SplashingBoxWorkspaceBackClr { get { return Color.FromArgb(40, 40, 40); } }
        public virtual Color SplashingBoxMsgClr { get { return Color.FromArgb(255, 255, 255); } }

        public virtual Color WaitingMsgBoxBackClr { get { return Color.FromArgb(119, 119, 237); } }
        public virtual Color WaitingMsgBoxForeClr { get { return Color.Black; } }
        public virtual Color WaitingMsgBoxWorkspaceBackClr { get { return Color.FromArgb(40, 40, 40); } }
        public virtual Color WaitingMsgBoxMsgClr { get { return Color.FromArgb(255, 255, 255); } }

        /// <summary>
        /// CalTitleBarBackClr and DtTileBackClr are literals, not tied to TitleBackClr.
        /// </summary>
        public virtual Color CalTitleBarBackClr { get { return Color.FromArgb(248,241,244); } }
        public virtual Color DtTileBackClr { get {return Color.FromArgb(160,160,160);}}
        public virtual Color LoggerChartBackClr { get { return Color.FromArgb(27, 27, 27); } }
        public virtual Color LoggerChartBorderClr { get { return Color.FromArgb(35, 35, 35); } }
        public virtual Color LoggerChartForeClr { get { return Color.Gray; } }
        public virtual Color MenuBackClr { get { return Color.FromArgb(69, 69, 69); } }
        /// <summary>
        /// ProgressButtonBackClr follows BackColor, while ProgressBarClr and ProgressBarFillClr
        /// below are literal greens.
        /// </summary>
        public virtual Color ProgressButtonBackClr { get { return BackColor; } }
        public virtual Color ProgressButtonActivedBackClr { get { return Color.FromArgb(99, 109, 132); } }
        /// <summary>
        /// Root of the button chain: ButtonBackClr returns this, and it returns BackColor.
        /// Overriding it changes title and button backgrounds together, but not other BackColor
        /// followers.
        /// </summary>
        public virtual Color TitleBackClr { get { return BackColor; } }
        public virtual Color TitleBarForeClr { get { return Color.FromArgb(150, 150, 150); } }
        public virtual Color TitleBarBorderClr { get { return Color.FromArgb(112, 112, 112); } }
        /// <summary>
        /// ToolBarBackClr follows BackColor; its border is a fixed blue.
        /// </summary>
        public virtual Color ToolBarBackClr { get {return BackColor;}}
        public virtual Color ToolBarBorderClr {get {return Color.FromArgb(0, 71, 178);}}
        public virtual Color ProgressBarClr { get { return Color.FromArgb(0, 131, 88); } }
        public virtual Color ProgressBarFillClr { get { return Color.FromArgb(12, 206, 132); } }

        /// <summary>
        /// Only UnitBackClr follows BackColor. UnitFocusedBackClr and UnitFocusedForeClr both
        /// default to (18, 124, 255).
        /// </summary>
        public virtual Color UnitBackClr {get {return BackColor;}}
        public virtual Color UnitForeClr {get {return Color.FromArgb(150, 150, 150);}}
        public virtual Color UnitBorderClr {get {return Color.FromArgb(112, 112, 112);}}
        public virtual Color UnitActivedBackClr {get {return Color.FromArgb(99, 109, 132);}}
        public virtual Color UnitActivedForeClr {get {return Color.FromArgb(5, 5, 5);}}
        public virtual Color UnitActivedBorderClr {get {return Color.FromArgb(112, 112, 112);}}
        public virtual Color UnitFocusedBackClr {get {return Color.FromArgb(18, 124, 255);}}
        public virtual Color UnitFocusedForeClr {get {return Color.FromArgb(18, 124, 255);}}
        public virtual Color UnitFocusedBorderClr {get {return Color.FromArgb(255, 255, 255);}}
        public virtual Color UnitCustomForeClr { get { return Color.DarkGreen; } }

        /// <summary>
        /// GridView colors are literals; the actived back color is darker than the normal one, (45,
        /// 45, 45) against (120, 120, 120).
        /// </summary>
        public virtual Color GridViewForeColor { get { return Color.FromArgb(255, 255, 255); } }
        public virtual Color GridViewBackColor { get { return Color.FromArgb(120, 120, 120); } }
        public virtual Color GridViewActivedForeColor { get { return Color.FromArgb(255, 255, 255); } }
        public virtual Color GridViewAcitvedBackColor { get { return Color.FromArgb(45, 45, 45); } }

        #region combo list item style
        /// <summary>
        /// The item and its options list share defaults: both backs are (43, 54, 86) and both
        /// borders (56, 70, 112). They are still separate properties.
        /// </summary>
        public virtual Color ListComboItemBackClr { get { return Color.FromArgb(43, 54, 86); } }
        public virtual Color ListComboItemActivedBackClr { get { return Color.FromArgb(0, 23, 28); } }
        public virtual Color ListComboItemForeClr { get { return Color.FromArgb(200, 200, 200); } }
        public virtual Color ListComboItemTailTextClor { get { return Color.FromArgb(1, 102, 255); } }
        public virtual Color ListComboItemBorderClr { get { return Color.FromArgb(56, 70, 112); } }
        public virtual Color ListComboItemOptionsBackColor { get { return Color.FromArgb(43, 54, 86); } }
        public virtual Color ListComboItemOptionsForeColor { get { return Color.FromArgb(255, 255, 255); } }
        public virtual Color ListComboItemOptionsBorderColor { get { return Color.FromArgb(56, 70, 112); } }
        public virtual Color ListComboItemOptionsSeparateLineColor { get { return Color.FromArgb(0, 35, 43); } }
        #endregion

        #region battery style
        /// <summary>
        /// Battery colors are literals with no chaining.
        /// </summary>
        public virtual Color BatteryChargeClr { get { return Color.FromArgb(66, 235, 173); } }
        public virtual Color BatteryHorizontalPercentClr { get { return Color.FromArgb(244, 242, 244); } }
        /// <summary>
        /// Independent of BatteryHorizontalPercentClr above; it shares the RGB (2, 127, 250) with
        /// MainScreenUnitClr but is not linked to it.
        /// </summary>
        public virtual Color BatteryHorizontalPercentClr1 { get { return Color.FromArgb(2, 127, 250); } }
        public virtual Color BatteryVerticalPercentClr { get { return Color.FromArgb(118, 214, 114); } }
        public virtual Color StartingUpBatteryPercentClr { get { return Color.FromArgb(170, 170, 170); } }
        #endregion

        #region Animation scroll bar
        /// <summary>
        /// The base and scroll colors are literals, unrelated to SBColor and SBThumbColor.
        /// </summary>
        public virtual Color VAnimationScrollBarBaseColor { get { return Color.FromArgb(7, 30, 70); } }
        public virtual Color VAnimationScrollBarScrollColor { get { return Color.FromArgb(14, 73, 160); } }
        #endregion

        #region  ArcForm circle
        /// <summary>
        /// ArcForm colors are literals and do not follow BackColor.
        /// </summary>
        public virtual Color ArcFormCircleBackClr { get { return Color.FromArgb(2,66,136); } }
        public virtual Color ArcFormCircleNormalClr { get { return Color.FromArgb(22,187,255); } }
        #endregion

        #region popmenu
        /// <summary>
        /// PopMenuItemActiveBackClr matches the (18, 124, 255) used for focused buttons, but is
        /// overridden on its own.
        /// </summary>
        public virtual Color PopMenuItemBorderClr { get { return Color.FromArgb(138, 144, 171); } }
        public virtual Color PopMenuItemBackClr { get { return Color.FromArgb(99, 109, 132); } }
        public virtual Color PopMenuItemActiveBackClr { get { return Color.FromArgb(18, 124, 255); } }
        #endregion
        #endregion
    }
}
