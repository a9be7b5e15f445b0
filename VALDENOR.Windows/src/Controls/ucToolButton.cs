/*
 * Paints a tool-style button by composing its whole face in an off-screen bitmap and copying that
 * bitmap to the control in one DrawImage call. When the button is enabled and not grayed, an
 * active or focused state gets a fixed activated background and prefers ActiveImage over Image;
 * otherwise the usual background is drawn. When disabled, it draws a gray copy of Image and uses a
 * disabled text colour. The image layout helper also returns the area where the text is placed,
 * and the font can be shrunk to fit while the number of text lines is estimated. Four border flags
 * are exposed as designer properties.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using static VALDENOR.Resources.ThemesManager;
using SelreFen.OS;

using ImageConverter = VALDENOR.Windows.Helper.ImageConverter;
using TextImageRelation = VALDENOR.Windows.Helper.TextImageRelation;

namespace VALDENOR.Windows.Controls
{
    public class ucToolButton : ucButton
    {
        private bool _isUpBorder = false;
        private bool _isDownBorder = false;
        private bool _isLeftBorder = false;
        private bool _isRightBorder = false;

        public ucToolButton() : base()
        {

        }

        public bool IsUpBorder
        {
            get
            {
                return _isUpBorder;
            }
            set
            {
                _isUpBorder = value;
            }
        }
        /// <summary>
        /// Follows the Windows Forms designer convention: the flag is written to designer code only
        /// while true, so false acts as the default; the other three flags work the same way.
        /// </summary>
        private bool ShouldSerializeIsUpBorder()
        {
            return this.IsUpBorder;
        }

        public bool IsDownBorder
        {
            get
            {
                return _isDownBorder;
            }
            set
            {
                _isDownBorder = value;
            }
        }
        private bool ShouldSerializeIsDownBorder()
        {
            return this.IsDownBorder;
        }

        public bool IsLeftBorder
        {
            get
            {
                return _isLeftBorder;
            }
            set
            {
                _isLeftBorder = value;
            }
        }
        private bool ShouldSerializeIsLeftBorder()
        {
            return this.IsLeftBorder;
        }

        public bool IsRightBorder
        {
            get
            {
                return _isRightBorder;
            }
            set
            {
                _isRightBorder = value;
            }
        }
        private bool ShouldSerializeIsRightBorder()
        {
            return this.IsRightBorder;
        }

        /// <summary>
        /// Both colours are read from the theme once, when the type is initialised, so a later
        /// theme change does not reach them.
        /// </summary>
        static readonly Color activedBackClr = ThemesManager.Theme.ToolButtonActivedBackClr;
        static readonly Color disabledForeClr = ThemesManager.Theme.DisabledTextClr;

        protected override void OnPaint(PaintEventArgs e)
        {
            // All drawing goes to this bitmap, clipped to the client area; the bitmap, its
            // Graphics and the region are disposed after the final copy.
            Bitmap bmp = new Bitmap(this.Width, this.Height);
            var g = Graphics.FromImage(bmp);
            Region restoreRegion = new Region(this.ClientRectangle);
            g.Clip = restoreRegion;

            Color foreClr = this.ForeColor;
            // Stays the full client area when no image is drawn; otherwise the layout helper
            // replaces it with the area left for the text.
            Rectangle imageRect = this.ClientRectangle;

            if (this.Enabled && !isGrayed)
            {
                if (Active || this.Focused)
                {
                    g.Clear(activedBackClr);
                }
                else
                {
                    GraphicsHelper.DrawBackground(g, this);
                }

                if (Active || this.Focused)
                {
                    if (ActiveImage != null)
                    {
                        // The returned rectangle is where the image is drawn, and the out
                        // parameter becomes the text area used further down.
                        Rectangle rectText = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, this.ClientRectangle, this.ActiveImage, out imageRect);
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, this.ActiveImage, rectText, this.Alignment);
                    }
                    else if (Image != null)
                    {
                        Rectangle rectText = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, this.ClientRectangle, this.Image, out imageRect);
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, this.Image, rectText, this.Alignment);
                    }
                }
                else
                {
                    if (Image != null)
                    {
                        Rectangle rectText = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, this.ClientRectangle, this.Image, out imageRect);
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, this.Image, rectText, this.Alignment);
                    }
                }
            }
            else
            {
                // Disabled
                if (TransParent)
                    GraphicsHelper.DrawBackground(g, this);
                else
                    g.Clear(this.BackColor);

                foreClr = disabledForeClr;

                if (Image != null)
                {
                    // The gray copy is a new image created here and disposed right after drawing;
                    // layout still measures the original image.
                    Image grayImage = ImageConverter.ConvertToGrayWithoutDefaultKeyColor(this.Image);
                    Rectangle rectText = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, this.ClientRectangle, this.Image, out imageRect);
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, grayImage, rectText, this.Alignment);
                    grayImage.Dispose();
                }
            }

            string text = this.Text;

            if (TextVisible && !String.IsNullOrEmpty(text))
            {
                bool rebuildFont = false;
                Font font = this.Font;
                // Measurement uses the control's paint Graphics, not the bitmap's.
                var size = e.Graphics.MeasureString(text, font);
                if (AutoAdjustmentFont)
                {
                    // Shrinks the font one point at a time while the text is wider than 95% of the
                    // text area, so a 120-pixel area gives a limit of 114. Once the font is under
                    // 10 points, shrinking stops and a native measurement against the 95% width is
                    // taken instead.
                    while (size.Width > imageRect.Width * 0.95)
                    {
                        if (font.Size < 10.0f)
                        {
                            var sizeNative = Native.MeasureString(this.Handle, text, new Rectangle(imageRect.Left, imageRect.Top, (int)(imageRect.Width * 0.95f), imageRect.Height), font);
                            size = new SizeF(sizeNative.Width, sizeNative.Height);
                            break;
                        }
                        else
                        {
                            font = new Font(font.Name, font.Size - 1.0f, font.Style);
                            size = e.Graphics.MeasureString(text, font);
                            // Records that the font is a new instance created here, so only that
                            // instance is disposed at the end and the control's own Font is left
                            // alone.
                            rebuildFont = true;
                        }
                    }
                }

                float offsetX;
                float offsetY;

                float height = size.Height;
                float width = size.Width;
                // Estimates the line count by taking off one usable width (area minus 4) for each
                // extra line: width 250 in a 100-pixel area steps through 250, 154 and 58, giving
                // three line heights. The width check stops the loop when a step would not shrink
                // the width.
                while (imageRect.Width > 4 && width > imageRect.Width - 4)
                {
                    height += size.Height;
                    width -= imageRect.Width - 4;
                }

                
                var framFormat = new StringFormat();
                // NoWrap keeps GDI+ from breaking the text into lines; the estimated height only
                // sizes the layout rectangle.
                framFormat.FormatFlags = StringFormatFlags.NoWrap;

                var horizontalAlignment = GraphicsHelper.HorizonAlign(Alignment);
                if (horizontalAlignment == HorizontalAlignment.Center)
                {
                    framFormat.Alignment = StringAlignment.Center;
                    offsetX = (imageRect.Width - size.Width) / 2;
                }
                else if (horizontalAlignment == HorizontalAlignment.Left)
                {
                    framFormat.Alignment = StringAlignment.Near;
                    offsetX = 2;
                }
                else
                {
                    framFormat.Alignment = StringAlignment.Far;
                    offsetX = imageRect.Width - size.Width - 2;
                }

                // Text never starts closer than 2 pixels to the left edge, even when centred or
                // right-aligned text is wider than the area.
                if (offsetX < 2)
                    offsetX = 2;

                framFormat.LineAlignment = StringAlignment.Near;
                var verticalAlignment = GraphicsHelper.VerticalAlign(Alignment);
                if (verticalAlignment == VerticalAlignment.Middle)
                {
                    // Vertical centring uses the estimated multi-line height, not the single-line
                    // measurement.
                    offsetY = (imageRect.Height - height) / 2;
                }
                else if (verticalAlignment == VerticalAlignment.Top)
                {
                    offsetY = 2;
                }
                else
                {
                    offsetY = imageRect.Height - height - 2;
                }

                SolidBrush myBrush = new SolidBrush(foreClr);

                // The width is capped at the area minus 4 pixels of padding, so the layout
                // rectangle never exceeds the padded area.
                RectangleF myRectangle = new RectangleF(imageRect.Left + offsetX, imageRect.Top + offsetY, imageRect.Width - 4 > size.Width ? size.Width : imageRect.Width - 4, height);
                g.DrawString(text, font, myBrush, myRectangle, framFormat);

                if (rebuildFont)
                    font.Dispose();
            }

            // Copies the finished bitmap onto the control at its origin before the drawing objects
            // are released.
            e.Graphics.DrawImage(bmp, 0, 0);
            g.Dispose();
            bmp.Dispose();
            restoreRegion.Dispose();
        }
    }
}
