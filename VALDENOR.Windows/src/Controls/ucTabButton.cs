/*
 * Draws a tab-strip button whose background image depends on whether it is the left, middle or
 * right tab and on whether it is active or focused. OnPaint composes everything into an off-screen
 * bitmap and copies it to the screen in one step: first background and image for the enabled
 * active or focused, enabled normal, or disabled or grayed state, then the text, which can shrink
 * its font to fit and is placed by Alignment. Images and colors come from static fields read once
 * from ImagesManager and the theme.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using VALDENOR.Windows;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using static VALDENOR.Resources.ThemesManager;
using SelreFen.OS;
using ImageConverter = VALDENOR.Windows.Helper.ImageConverter;
using TextImageRelation = VALDENOR.Windows.Helper.TextImageRelation;

namespace VALDENOR.Windows.Controls
{
    public class ucTabButton : ucButton
    {
        /// <summary>
        /// Selects which of the three background image sets is used; any value other than Left or
        /// Right uses the middle images.
        /// </summary>
        public TabButtonType TabButtonType
        {
            get => _tabButtonType;
            set => _tabButtonType = value;
        }
        /// <summary>
        /// Following the WinForms ShouldSerialize naming rule, returning false keeps the designer
        /// from writing this property into generated code.
        /// </summary>
        bool ShouldSerializeTabButtonType()
        {
            return false;
        }
        private Image BackgroundImage
        {
            get
            {
                switch (this.TabButtonType)
                {
                    case TabButtonType.Left:
                        return LeftBackgroundImage;
                    case TabButtonType.Right:
                        return RightBackgroundImage;
                    default:
                        return MiddleBackgroundImage;
                }
            }
        }
        private Image ActiveBackgroundImage
        {
            get
            {
                switch (this.TabButtonType)
                {
                    case TabButtonType.Left:
                        return LeftActiveBackgroundImage;
                    case TabButtonType.Right:
                        return RightActiveBackgroundImage;
                    default:
                        return MiddleActiveBackgroundImage;
                }
            }
        }

        #region staticMember
        /// <summary>
        /// Static fields are set once, when the type is first used, so all tab buttons share these
        /// images and colors and do not see later theme changes.
        /// </summary>
        static Image LeftBackgroundImage = ImagesManager.Windows.Tab_Left;
        static Image LeftActiveBackgroundImage = ImagesManager.Windows.Tab_LeftActive;
        static Image MiddleBackgroundImage = ImagesManager.Windows.Tab_Middle;
        static Image MiddleActiveBackgroundImage = ImagesManager.Windows.Tab_MiddleActive;
        static Image RightBackgroundImage = ImagesManager.Windows.Tab_Right;
        static Image RightActiveBackgroundImage = ImagesManager.Windows.Tab_RightActive;
        static Color activedForeColor = Theme.TabButtonActivedForeClr;
        static Color activeBackColor = Theme.TabButtonActivedBackClr;
        static Color focusedForeColor = Theme.TabButtonFocusedForeClr;
        static Color focusedBackColor = Theme.TabButtonFocusedBackClr;
        static Color normalBorderColor = Theme.TabButtonNormalBorderClr;
        static Color disabledForeColor = Theme.DisabledTextClr;
        #endregion staticMember

        private TabButtonType _tabButtonType = TabButtonType.Middle;

        public ucTabButton()
           : base()
        {
            // Every tab button starts with this bold 14-point font; AutoAdjustmentFont may draw
            // with smaller copies, but Font itself stays as set.
            this.Font = new Font("Lucida Sans Unicode", 14, FontStyle.Bold);
        }

        ~ucTabButton()
        {
            // Calls Dispose(false), the finalizer side of the standard dispose pattern.
            this.Dispose(false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // All drawing goes to this bitmap and is copied to the screen at the end, so the
            // button appears in one step; the graphics, bitmap and clip region are disposed after
            // that copy.
            Bitmap backg = new Bitmap(this.Width, Height);
            Graphics g = Graphics.FromImage(backg);
            Region clip = new Region(this.ClientRectangle);
            g.Clip = clip;
            Color foreClr = System.Drawing.Color.Empty;
            Color backClr = System.Drawing.Color.Empty;
            // Stays the full client area unless an image is drawn, in which case
            // CalculateTextImageRelationRectangle returns the part left for text.
            Rectangle textRect = this.ClientRectangle;
            if (Enabled && !this.IsGrayed)
            {
                // Active outranks Focused for colors, but both states use the active background
                // image.
                if (Active || Focused)
                {
                    if (Active)
                    {
                        foreClr = activedForeColor;
                        // The back color comes from the ActivedBackColor property and is used only
                        // to invert the plain Image below.
                        backClr = ActivedBackColor;
                    }
                    else
                    {
                        foreClr = focusedForeColor;
                        backClr = focusedBackColor;
                    }
                    if (ActiveBackgroundImage != null)
                    {
                        Image bgimg = ActiveBackgroundImage;
                        g.DrawImage(bgimg, this.ClientRectangle, new Rectangle(0, 0, bgimg.Width, bgimg.Height), GraphicsUnit.Pixel);
                    }
                    // ActiveImage, when set, is drawn unchanged; otherwise the plain Image is
                    // drawn, inverted against the back color only when Active, not when merely
                    // focused.
                    if (this.ActiveImage != null)
                    {
                        var imageRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, this.ClientRectangle, ActiveImage, out textRect);
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, ActiveImage, imageRect, this.Alignment);
                    }
                    else if (this.Image != null)
                    {
                        var image = Active ? ImageConverter.InvertImage(Image, backClr) : Image;
                        var imageRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, this.ClientRectangle, Image, out textRect);
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, image, imageRect, this.Alignment);
                        // Only the inverted copy made here is disposed; the button's own Image is
                        // kept.
                        if (image != Image)
                            image.Dispose();
                    }
                }
                else
                {
                    foreClr = this.ForeColor;
                    // Normal state: helper background, then one-pixel lines at the left and right
                    // edges that separate neighbouring tabs.
                    GraphicsHelper.DrawBackground(g, this);
                    var borderPen = new Pen(normalBorderColor, 1);
                    g.DrawLine(borderPen, 0, 0, 0, this.Height);
                    g.DrawLine(borderPen, this.Width - 1, 0, this.Width - 1, this.Height);
                    if (this.Image != null)
                    {
                        var imageRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, this.ClientRectangle, Image, out textRect);
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, this.Image, imageRect, this.Alignment);
                    }
                }
            }
            else
            {
                foreClr = disabledForeColor;
                // A gray background is drawn only when focused; otherwise null is passed and the
                // result is checked before use.
                Bitmap gray = ImageConverter.ConvertToGray(Focused ? ActiveBackgroundImage : null);
                if (gray != null)
                {
                    g.DrawImage(gray, this.ClientRectangle, new Rectangle(0, 0, gray.Width, gray.Height), GraphicsUnit.Pixel);
                    gray.Dispose();
                }
                if (this.Image != null)
                {
                    // The gray copy is drawn at the image rectangle's top-left using the source
                    // image's full size, then disposed.
                    Bitmap img = ImageConverter.ConvertToGray(Image);
                    var imageRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, this.ClientRectangle, Image, out textRect);
                    g.DrawImage(img, imageRect.Left, imageRect.Top, new Rectangle(0, 0, Image.Width, Image.Height), GraphicsUnit.Pixel);
                    img.Dispose();
                }
            }

            //text
            string text = Text;
            if (TextVisible && !string.IsNullOrEmpty(text))
            {
                // Marks that font is a copy made here, so the control's own Font is never
                // disposed.
                bool disposeFont = false;
                Font font = Font;
                var textSz = e.Graphics.MeasureString(text, font);
                // Shrinks the font one point at a time until the text fits within 95% of the text
                // area. Example: text 120 wide at 14 points in a 100-wide area must reach 95 or
                // less, so 13, 12 and so on are tried. Once the size falls below 10 points,
                // shrinking stops and the size comes from Native.MeasureString within the 95%
                // width.
                if (AutoAdjustmentFont)
                {
                    while (textSz.Width > textRect.Width * 0.95f)
                    {
                        if (font.Size < 10)
                        {
                            var size = Native.MeasureString(Handle, text, new Rectangle(textRect.Left, textRect.Top, (int)(textRect.Width * .95f), textRect.Height), font);
                            textSz = new SizeF(size.Width, size.Height);
                            break;
                        }
                        font = new Font(font.Name, font.Size - 1, font.Style);
                        textSz = e.Graphics.MeasureString(text, font);
                        disposeFont = true;
                    }
                }
                // Estimates the lines needed at textRect.Width - 4 per line, adding one line
                // height each pass. Example: usable width 100, text 250 wide and 20 high goes 250,
                // 150, 50, giving colheight 60. The textRect.Width > 4 check ends the loop when
                // there is no usable width.
                float colheight = textSz.Height;
                float linewidth = textSz.Width;
                while (textRect.Width > 4 && linewidth > textRect.Width - 4)
                {
                    colheight += textSz.Height;
                    linewidth -= textRect.Width - 4;
                }
                StringFormat format = new StringFormat();
                format.FormatFlags = StringFormatFlags.NoWrap;
                float left;
                var halign = GraphicsHelper.HorizonAlign(Alignment);
                if (halign == HorizontalAlignment.Center)
                {
                    format.Alignment = StringAlignment.Center;
                    // Centered text starts half the spare width in: width 100 and text 60 give 20.
                    // Left alignment uses a 2-pixel inset, and right alignment leaves 2 pixels at
                    // the right.
                    left = (textRect.Width - textSz.Width) * 0.5f;
                }
                else if (halign == HorizontalAlignment.Left)
                {
                    format.Alignment = StringAlignment.Near;
                    left = 2;
                }
                else
                {
                    format.Alignment = StringAlignment.Far;
                    left = textRect.Width - textSz.Width - 2;
                }
                // Text wider than the area, e.g. 120 centered in 100 giving -10, is moved to 2 so
                // it starts inside the button.
                if (left < 2) left = 2;
                format.LineAlignment = StringAlignment.Near;
                float top;
                var valign = GraphicsHelper.VerticalAlign(Alignment);
                if (valign == VerticalAlignment.Middle)
                {
                    // Vertical placement uses the estimated colheight, not one line height, and is
                    // not clamped like left, so tall text placed Middle or Bottom can start above
                    // the area.
                    top = (textRect.Height - colheight) * 0.5f;
                }
                else if (valign == VerticalAlignment.Top)
                {
                    top = 2;
                }
                else
                {
                    top = textRect.Height - colheight - 2;
                }

                SolidBrush drawBrush = new SolidBrush(foreClr);
                // The rectangle is no wider than textRect.Width - 4, and with NoWrap set the text
                // is clipped to it rather than wrapped.
                RectangleF rect = new RectangleF(textRect.Left + left, textRect.Top + top, ((textRect.Width - 4) > textSz.Width) ? textSz.Width : (textRect.Width - 4), colheight);
                g.DrawString(text, font, drawBrush, rect, format);
                if (disposeFont)
                    font.Dispose();
            }
            // Copies the finished bitmap onto the control at its origin.
            e.Graphics.DrawImage(backg, 0, 0);
            g.Dispose();
            backg.Dispose();
            clip.Dispose();
        }
    }
}
