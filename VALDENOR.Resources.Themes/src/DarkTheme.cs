/*
 * Supplies the dark colour scheme as a ThemeResource subclass whose property getters each return a
 * System.Drawing.Color. Most getters build a colour from a literal red, green and blue triple.
 * Several instead return another property of this class, such as BackColor, MainScreenBackColor or
 * FullScreenBackColor, so those shades follow the property they read. No state is stored and there
 * is no required call order, because every read computes its value afresh.
 */
using System.Drawing;
using VALDENOR.Resources.Themes;

namespace VALDENOR.Resources.Themes
{
    /// <summary>
    /// A subclass can override any of these getters, and the linked getters call through properties
    /// rather than literals. So overriding a source property such as MainScreenBackColor also
    /// changes every property that returns it.
    /// </summary>
    public class DarkTheme : ThemeResource
    {
        /// <summary>
        /// Takes no arguments; the fixed theme name is the only thing handed to the base
        /// constructor, and the body does no further setup.
        /// </summary>
        public DarkTheme()
            : base("Dark")
        {


        }

        public override Color ForeColor
        {
            get
            {
                // Color.FromArgb with three arguments sets alpha to 255, so this and every other
                // literal colour in the class is fully opaque; 255,255,255 is white.
                return Color.FromArgb(255, 255, 255);
            }
        }
        public override Color BackColor
        {
            get
            {
                return Color.FromArgb(0, 0, 0);
            }
        }

        public override Color MainScreenBackColor
        {
            get
            {
                // ButtonNormalBackColor, PanelBackClr, TableBackClr, TableCellDafaultBackClr and
                // ListItemBackClr all return this property, so changing this triple recolours all
                // of them at once.
                return Color.FromArgb(3, 7, 25);
            }
        }

        public override Color FullScreenBackColor
        {
            get
            {
                // MsgBoxBackClr returns this property, so message boxes share this background.
                return Color.FromArgb(26, 36, 63);
            }
        }

        public override Color MainScreenUnitClr
        {
            get 
            {
                // Same triple as BatteryHorizontalPercentClr1, but written as a separate literal,
                // so changing one leaves the other as it is.
                return Color.FromArgb(2, 127, 250);
            }
        }

        public override Color MenuButtonBackClr
        {
            get
            {
                return Color.FromArgb(9, 27, 66);
            }
        }

        #region Form
        public override Color FormBackColor
        {
            get
            {
                // Reads BackColor through the property rather than repeating its literal, so a
                // subclass that overrides BackColor also changes the form background.
                return BackColor;
            }
        }

        public override Color FormBorderColor
        {
            get
            {
                // Same triple as PanelBorderClr and MsgBoxWorkspaceBackClr, each kept as its own
                // literal.
                return Color.FromArgb(40, 40, 40);
            }
        }
        #endregion

        #region ArcForm
        public override Color ArcFormCircleBackClr
        {
            get
            {
                return Color.FromArgb(2, 66, 136);
            }
        }

        public override Color ArcFormCircleNormalClr
        {
            get
            {
                return Color.FromArgb(22, 187, 255);
            }
        }

        public override Color BatteryChargeClr
        {
            get
            {
                return Color.FromArgb(66, 235, 173);
            }
        }
        public override Color BatteryHorizontalPercentClr
        {
            get
            {
                return Color.FromArgb(244, 242, 244);
            }
        }
        /// <summary>
        /// Declared virtual rather than override, so it is introduced by this class and not reached
        /// by a call that only knows the ThemeResource type; callers need a DarkTheme reference,
        /// and subclasses may override it.
        /// </summary>
        public virtual Color BatteryHorizontalPercentClr1
        {
            get
            {
                return Color.FromArgb(2, 127, 250);
            }
        }
        public override Color BatteryVerticalPercentClr
        {
            get
            {
                return Color.FromArgb(118, 214, 114);
            }
        }
        public override Color StartingUpBatteryPercentClr
        {
            get
            {
               
               return Color.FromArgb(170, 170, 170);
            }
        }

        #endregion

        #region Button

        public override Color ButtonActivedBorderColor
        {
            get
            {
                // The actived, focused and normal button states all use this grey border and a
                // white foreground. Only the back colour tells the states apart: 65,65,65 when
                // actived, 85,111,181 when focused, and MainScreenBackColor when normal.
                return Color.FromArgb(112, 112, 112);
            }
        }
        public override Color ButtonActivedBackColor
        {
            get 
            {
            return Color.FromArgb(65, 65, 65);
            }
        }
        public override Color ButtonActivedForeColor
        {
            get
            {
                return Color.FromArgb(255, 255, 255);
            }
        }

        public override Color ButtonFocusedBorderColor
        {
            get
            {
                return Color.FromArgb(112, 112, 112);
            }
        }
        public override Color ButtonFocusedBackColor
        {
            get 
            {
                return Color.FromArgb(85, 111, 181);
            }
        }
        public override Color ButtonFocusedForeColor
        {
            get
            {
                return Color.FromArgb(255, 255, 255);
            }
        }

        public override Color ButtonNormalBorderColor
        {
            get
            {
                return Color.FromArgb(112, 112, 112);
            }
        }
        public override Color ButtonNormalBackColor
        {
            get 
            {
                // Normal buttons take the main screen background, so with the values here they
                // show 3,7,25.
                return MainScreenBackColor;
            }
        }
        public override Color ButtonNormalForeColor
        {
            get
            {
                return Color.FromArgb(255, 255, 255);
            }
        }


        public override Color IconButtonBorderClr
        {
            get 
            {
                return Color.FromArgb(0, 3, 25);
            }
        }

        #endregion

        public override Color NumSelectForeClr
        {
            get 
            {
                return Color.FromArgb(132, 138, 155);
            }
        }



        #region Panel

        public override Color PanelBackClr
        {
            get
            {
                return MainScreenBackColor;
            }
        }
        public override Color PanelForeClr
        {
            get 
            {
                return Color.FromArgb(150, 150, 150);
            }
        }
        public override Color PanelBorderClr
        {
            get
            {
                return Color.FromArgb(40, 40, 40);
            }
        }

        #endregion

        #region Table

        public override Color TableBackClr
        {
            get
            {
                return MainScreenBackColor;
            }
        }
        public override Color TableForeClr
        {
            get 
            {
                return Color.White;
            }
        }
        public override Color TableBorderClr
        {
            get 
            {
                // The 0,69,144 blue recurs as a literal in the table border, head border, default
                // borders, cell border and list item border. Each copy must be edited separately
                // to keep them matching.
                return Color.FromArgb(0, 69, 144);
            }
        }

        public override Color TableHeadBorderClr
        {
            get 
            {
                return Color.FromArgb(0, 69, 144);
            }
        }
        public override Color TableDefaultBordersClr
        {
            get 
            {
                return Color.FromArgb(0, 69, 144);
            }
        }

        public override Color TableCellDafaultForeClr
        {
            get
            {
                return Color.White;
            }
        }
        public override Color TableCellDafaultBackClr
        {
            get
            {
                return MainScreenBackColor;
            }
        }
        public override Color TableCellDefaultBorderClr
        {
            get
            {
                return Color.FromArgb(0, 69, 144);
            }
        }

        public override Color TableCellActivedForeClr
        {
            get
            {
                return Color.White;
            }
        }
        public override Color TableCellActivedBackClr
        {
            get
            {
                // An actived cell differs from a default cell only by this back colour, since both
                // foregrounds are white.
                return Color.FromArgb(0, 35, 81);
            }
        }

        public override Color TableColumnHeadBorderClr
        {
            get 
            {
                // Uses the named DarkGray colour instead of an RGB triple, so column heads differ
                // from the blue used by the other table borders.
                return Color.DarkGray;
            }
        }
        #endregion

        #region ListItem

        public override Color ListItemBorderClr
        {
            get
            {
                return Color.FromArgb(0, 69, 144);
            }
        }
        public override Color ListItemHalfFormBorderClr
        {
            get
            {
                return Color.FromArgb(10, 10, 10);
            }
        }
        public override Color ListItemBackClr
        {
            get
            {
                return MainScreenBackColor;
            }
        }
        public override Color ListItemForeClr
        {
            get 
            {
                return Color.FromArgb(255, 255, 255);
            }
        }
        public override Color ListItemDisableForeClr
        {
            get 
            {
                // Named Gray, distinct from the white ListItemForeClr, so disabled items are drawn
                // in a different foreground from enabled ones.
                return Color.Gray;
            }
        }
        public override Color ListItemActivedBackClr
        {
            get 
            {
                // Selected items swap the MainScreenBackColor background for this blue while
                // keeping the white foreground.
                return Color.FromArgb(18, 124, 255);
            }
        }

        #endregion

        #region Animation

        public override Color VAnimationScrollBarBaseColor
        {
            get
            {
                // The bar's base is the darker of the two scroll bar blues; the moving part uses
                // 14,73,160 so it stands out against it.
                return Color.FromArgb(7, 30, 70);
            }
        }
        public override Color VAnimationScrollBarScrollColor
        {
            get
            {
                return Color.FromArgb(14, 73, 160);
            }
        }

        #endregion

        #region MsgBox
        public override Color MsgBoxBackClr
        {
            get
            {
                // Returns FullScreenBackColor, so with the values here a message box background is
                // 26,36,63 unless a subclass overrides that property.
                return FullScreenBackColor;
            }
        }
        public override Color MsgBoxForeClr
        {
            get 
            {
                return Color.White;
            }
        }

        public override Color MsgBoxWorkspaceBackClr
        {
            get 
            {
                // The workspace reuses the 40,40,40 grey of the form and panel borders as a
                // literal.
                return Color.FromArgb(40, 40, 40);
            }
        }

        public override Color MsgBoxMsgClr
        {
            get
            {
                return Color.FromArgb(255, 255, 255);
            }
        }

        #endregion

    }
}
