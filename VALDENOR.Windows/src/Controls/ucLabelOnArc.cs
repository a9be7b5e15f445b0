/*
 * Extends the label with a split layout. An optional background image, with a separate one for the
 * active state, fills the control; the image sits at a fixed or computed rectangle; and text is
 * drawn right-aligned in the right half. When both Text and AdditionalText are set, AdditionalText
 * takes the upper half and Text the lower half, and each shrinks its own font under
 * AutoAdjustmentFont. OnPaint replaces the base painting entirely and calls the public DrawText,
 * which draws in TextColor rather than the base state colours.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Drawing.Text;
using SelreFen.OS;

using VALDENOR.Windows.Helper;
using VALDENOR.Resources;

namespace VALDENOR.Windows.Controls
{
    public class ucLabelOnArc : ucLabel
    {
        /// <summary>
        /// Copied from ForeColor in the constructor and changed afterwards only through TextColor.
        /// Both text lines are drawn with it.
        /// </summary>
        private Color textColor;
        /// <summary>
        /// A non-empty value overrides the computed image position in OnPaint; it is set through
        /// ImageRect or InitImagePosition.
        /// </summary>
        private Rectangle imageRect = Rectangle.Empty;
        /// <summary>
        /// When true, BackGroundImage is treated as the parent's full background and the slice at
        /// this control's Location is copied; when false, the image is drawn at the control origin.
        /// </summary>
        public bool IsParentBackGround = false;
        private Image backGroundImage = null;
        private Image backGroundActiveImage = null;

        private string additionalText = null;
        /// <summary>
        /// Owned by the control: the setter disposes the previous font, and Dispose disposes the
        /// current one.
        /// </summary>
        private Font additionaTextFont = new Font("Arial", 22f, FontStyle.Bold);

        public ucLabelOnArc()
            : base()
        {
            textColor = ForeColor;
        }

        #region Properties
        public Rectangle ImageRect
        {
            get { return this.imageRect; }
            set { this.imageRect = value; }
        }

        private Boolean ShouldSerializeImageRect()
        {
            return false; // 不行列入性能属性列表里面
        }

        public Image BackGroundImage
        {
            get { return this.backGroundImage; }
            set { this.backGroundImage = value; }
        }

        private Boolean ShouldSerializeBackGroundImage()
        {
            return false; // 不行列入性能属性列表里面
        }

        public Image BackGroundActiveImage
        {
            get { return this.backGroundActiveImage; }
            set { this.backGroundActiveImage = value; }
        }

        private Boolean ShouldSerializeBackGroundActiveImage()
        {
            return false; // 不行列入性能属性列表里面
        }

        public string AdditionalText
        {
            get { return additionalText; }
            set { additionalText = value; }
        }

        public Font AdditionaTextFont
        {
            get
            {
                return additionaTextFont;
            }
            set
            {
                // Ignored in design mode. On a real change, the old font is disposed after the
                // swap, so a font handed in here should not be reused elsewhere once it is
                // replaced.
                if (!ucBaseControl.IsDesignMode)
                {
                    if (additionaTextFont != value)
                    {
                        Font old = additionaTextFont;
                        additionaTextFont = value;
                        if (old != null)
                        {
                            old.Dispose();
                            old = null;
                        }
                    }
                }
            }
        }

        private Boolean ShouldSerializeAdditionaTextFont()
        {
            return false;
        }

        public Color TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
            }
        }

        private Boolean ShouldSerializeTextColor()
        {
            return false; // 不行列入性能属性列表里面
        }
        #endregion

        /// <summary>
        /// Does nothing when there is no image or when the image is taller than the control. Top
        /// places it at y 1, Middle centres it ((60 - 32) / 2 = 14 for a 60 px label and a 32 px
        /// image), and any other value puts it flush with the bottom; x is used as given.
        /// </summary>
        public void InitImagePosition(int x, VerticalAlignment position)
        {
            if (this.Image == null || this.Image.Height > Height) return;
            if (position == VerticalAlignment.Top)
            {
                imageRect = new Rectangle(x, 1, this.Image.Width, this.Image.Height);
            }
            else
                if (position == VerticalAlignment.Middle)
                    imageRect = new Rectangle(x, (Height - this.Image.Height) / 2, this.Image.Width, this.Image.Height);
                else
                    imageRect = new Rectangle(x, Height - this.Image.Height, this.Image.Width, this.Image.Height);
        }

        /// <summary>
        /// Uses the same bitmap composition as the base label, but a background image takes
        /// precedence over the transparent and parent handling, and text is drawn through DrawText.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap TempImage = new Bitmap(Width, Height);
            Graphics gImage = Graphics.FromImage(TempImage);
            Region rg = new Region(this.ClientRectangle);
            gImage.Clip = rg;

            Rectangle backRectangle = this.ClientRectangle;
            // This local shadows the field; the field is only read into it below.
            Rectangle imageRect = Rectangle.Empty;

            #region 绘制背景
            if (backGroundImage != null)
            {
                Image image = backGroundImage;
                // Active switches to the active background when one is set; otherwise the normal
                // background is kept.
                if (this.Active && this.backGroundActiveImage != null)
                {
                    image = backGroundActiveImage;
                }
                if (IsParentBackGround)
                {
                    gImage.DrawImage(image, new Rectangle(0, 0, Width, Height), new Rectangle(this.Location.X, this.Location.Y, Width, Height), GraphicsUnit.Pixel);
                }
                else
                    gImage.DrawImage(image, 0, 0);
            }
            #region 对父窗口的背景进行处理
            else if (Transparent)
            {
                if (Parent is ucPanel)
                {
                    ucPanel parent = Parent as ucPanel;
                    if (parent != null && parent.Image != null)
                    {
                        Bitmap bit = new Bitmap(parent.Width, parent.Height);
                        Graphics gbit = Graphics.FromImage(bit);
                        gbit.DrawImage(parent.Image, new Rectangle(0, 0, parent.Width, parent.Height), new Rectangle(0, 0, parent.Image.Width, parent.Image.Height), GraphicsUnit.Pixel);
                        gImage.DrawImage(bit, 0, 0, this.Bounds, GraphicsUnit.Pixel);
                        gbit.Dispose();
                        bit.Dispose();
                    }
                    else
                        gImage.Clear(parent.BackColor);
                }
                else
                {
                    gImage.Clear(Parent.BackColor);
                }
            }
            else
            {
                gImage.Clear(this.BackColor);
            }
            #endregion
            #endregion

            /////////////////////修改标签的显示状态的位置///////////////////|
            if (Image != null)
            {
                // A fixed ImageRect wins. Otherwise the relation layout is computed, with its text
                // rectangle returned into backRectangle.
                if (this.imageRect != Rectangle.Empty)
                {
                    imageRect = this.imageRect;
                }
                else
                {
                    imageRect = Helper.TextImageRelation.CalculateTextImageRelationRectangle(this.TextImageRelationStyle, this.ClientRectangle, Image, out backRectangle);
                }
                if (this.TextImageRelationStyle == VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText)
                {
                    backRectangle = new Rectangle(backRectangle.X + WidthInImageText - 4, backRectangle.Y, backRectangle.Width - WidthInImageText + 4, backRectangle.Height);
                }
            }
            else
                imageRect = Rectangle.Empty;

            #region 绘制边框
            if (ucBaseControl.IsDesignMode)
            {
                Rectangle borderRectangle = new Rectangle(0, 0, Width - 1, Height - 1);
                Pen pTempDesignMode = new Pen(this.BorderColor, 1f);
                pTempDesignMode.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                gImage.DrawRectangle(pTempDesignMode, borderRectangle);
                pTempDesignMode.Dispose();
            }
            else if (Border)
            {
                // Only the full rectangle is drawn here; the base class's side flags and
                // DashBorder are not consulted.
                Pen pTempBorder = new Pen(this.BorderColor, 1f);
                Rectangle borderRectangle = new Rectangle(0, 0, Width - 1, Height - 1);
                gImage.DrawRectangle(new Pen(this.BorderColor, 1f), borderRectangle);
                pTempBorder.Dispose();
            }
            #endregion

            // Text is drawn before the image, so the image covers it where the two overlap.
            DrawText(gImage);

            if (Image != null)
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(gImage, Image, imageRect, Helper.Alignment.MiddleCenter);
            }

            if (IsVacateArc)
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, TempImage, this.ClientRectangle, new Rectangle(0, 0, Width, Height), KeyColor);
            }
            else
            {
                e.Graphics.DrawImage(TempImage, 0, 0);
            }

            TempImage.Dispose(); TempImage = null;
            gImage.Dispose(); gImage = null;
            rg.Dispose();
        }

        /// <summary>
        /// Drops the background image references without disposing them, but disposes
        /// AdditionaTextFont, which the control owns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    backGroundImage = null;
                    backGroundActiveImage = null;

                    this.additionaTextFont.Dispose();
                    this.additionaTextFont = null;

                }
            }
            catch { }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Public, so it can draw the text onto any Graphics. The text area always starts at half
        /// the width and ends 10 px before the right edge, so a 200 px control uses x 100 to 190.
        /// One string gets the full height; with both, AdditionalText takes the top half from y 4
        /// and Text takes the bottom half minus 4 px.
        /// </summary>
        public void DrawText(Graphics gImage)
        {
            bool hasText = !String.IsNullOrEmpty(Text);
            bool hasAdditionalText = !String.IsNullOrEmpty(additionalText);

            int textImageDivide = Width / 2;
            int width = Width - 10;
            // Returns before allocating the brush when there is nothing to draw.
            if (!hasText && !hasAdditionalText)
                return;
            Rectangle rect = Rectangle.Empty;
            Rectangle additionalRect = Rectangle.Empty;
            Brush brush = new SolidBrush(textColor);

            if (!hasAdditionalText)
                rect = new Rectangle(textImageDivide, 0, width - textImageDivide, Height);
            else if (!hasText)
                additionalRect = new Rectangle(textImageDivide, 0, width - textImageDivide, Height);
            else
            {
                additionalRect = new Rectangle(textImageDivide, 4, width - textImageDivide, Height / 2);
                rect = new Rectangle(textImageDivide, Height / 2, width - textImageDivide, Height / 2 - 4);
            }

            // Both strings are right-aligned and vertically centred within their rectangles.
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Far;
            format.LineAlignment = StringAlignment.Center;

            if (hasText)
            {
                Font font = Font;
                bool isDiposeFont = false;
                SizeF retSize = gImage.MeasureString(Text, font);
                if (AutoAdjustmentFont)
                {
                    // Shrinks the font 1 point at a time in regular style until the text fits in
                    // 95% of its rectangle; a 90 px rectangle allows 85.5 px. Under 9 points it
                    // stops shrinking and widens the rectangle to start at x 4, without measuring
                    // again.
                    while (retSize.Width > rect.Width * 0.95f)
                    {
                        if (font.Size < 9)
                        {
                            rect.X = 4;
                            rect.Width = width - rect.X;
                            break;
                        }
                        // Each intermediate font from the loop is disposed once replaced. The
                        // control's own Font is never disposed, because isDiposeFont is still
                        // false on the first step.
                        Font tempFont = font;
                        font = new Font(tempFont.Name, tempFont.Size - 1f, FontStyle.Regular);
                        if (isDiposeFont)
                        {
                            tempFont.Dispose();
                            tempFont = null;
                        }
                        else
                        {
                            isDiposeFont = true;
                        }
                        retSize = gImage.MeasureString(Text, font);
                    }
                }
                // Both branches draw in TextColor; the theme comparison only chooses between the
                // shared brush and a new one.
                if (TextColor == ThemesManager.Theme.ListItemForeClr)
                    gImage.DrawString(Text, font, brush, rect, format);
                else
                    gImage.DrawString(Text, font, new SolidBrush(TextColor), rect, format);

                if (isDiposeFont)
                {
                    font.Dispose();
                    font = null;
                }
            }
            if (hasAdditionalText)
            {
                // AdditionalText goes through the same shrink loop, starting from
                // AdditionaTextFont; that font is kept, since only fonts created by the loop are
                // disposed.
                Font font = AdditionaTextFont;
                bool isDiposeFont = false;
                SizeF retSize = gImage.MeasureString(AdditionalText, font);
                if (AutoAdjustmentFont)
                {
                    while (retSize.Width > additionalRect.Width * 0.95f)
                    {
                        if (font.Size < 9)
                        {
                            additionalRect.X = 4;
                            additionalRect.Width = width - additionalRect.Left;
                            break;
                        }
                        Font tempFont = font;
                        font = new Font(tempFont.Name, tempFont.Size - 1f, FontStyle.Regular);
                        if (isDiposeFont)
                        {
                            tempFont.Dispose();
                            tempFont = null;
                        }
                        else
                        {
                            isDiposeFont = true;
                        }
                        retSize = gImage.MeasureString(additionalText, font);
                    }
                }
                // Drawn with the shared brush, so it also uses TextColor.
                gImage.DrawString(additionalText, font, brush, additionalRect, format);

                if (isDiposeFont)
                {
                    font.Dispose();
                    font = null;
                }
            }
            brush.Dispose();
        }
    }
}
