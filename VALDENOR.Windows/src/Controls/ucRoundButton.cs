/*
 * Draws a button by stretching a round-button bitmap from ImagesManager over the whole control. It
 * uses the active bitmap while the button is Active or focused, and grayscale copies of the bitmap
 * and image when it is disabled or grayed. The optional image is placed by TextImageRelationStyle,
 * which also narrows drawableRect to the space left for the caption. The caption is then aligned
 * and can shrink its font to fit. All drawing goes into an off-screen bitmap clipped to the client
 * rectangle. In design mode a dashed rounded outline takes the place of the bitmap, but the
 * caption is still drawn.
 */
using System;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;
using System.Windows.Forms;
using System.Drawing;
using SelreFen.OS;
using System.Drawing.Drawing2D;

using ImageConverter = VALDENOR.Windows.Helper.ImageConverter;
using TextImageRelation = VALDENOR.Windows.Helper.TextImageRelation;

namespace VALDENOR.Windows.Controls
{
    public class ucRoundButton : ucButton
    {
        /// <summary>
        /// This is static, so the colour is read from the theme once, when the class is first
        /// initialized.
        /// </summary>
        private static Color activedBackColor = ThemesManager.Theme.RoundButtonActivedBackClr;
        
        public ucRoundButton()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bufbmp = new Bitmap(Width, Height);
            Graphics bufgfx = Graphics.FromImage(bufbmp);
            Region rgn = new Region(ClientRectangle);
            bufgfx.Clip = rgn;

            bufgfx.Clear(BackColor);

            Color textFontColor = ForeColor;
            Rectangle drawableRect = ClientRectangle;
            if (IsDesignMode)
            {
                Native.RoundRect(bufgfx, DashStyle.Dash, 1, ucRoundButton.activedBackColor, ucRoundButton.activedBackColor, ClientRectangle, 6, 6);
            }
            else
            {
                if (Enabled && !this.isGrayed)
                {
                    Image bg = null;
                    if (Active || Focused)
                    {
                        bg = ImagesManager.Windows.RoundButton_Active;
                    }
                    else
                    {
                        bg = ImagesManager.Windows.RoundButton;
                    }
                    // The whole source bitmap is stretched to fill the client rectangle.
                    bufgfx.DrawImage(bg, ClientRectangle, new Rectangle(0, 0, bg.Width, bg.Height), GraphicsUnit.Pixel);

                    #region Draw Image & String

                    if (Active || Focused)
                    {
                        Rectangle imgrect;
                        // While the button is active, ActiveImage is drawn if it is set, with
                        // Image as the fallback.
                        if (ActiveImage != null)
                        {
                            imgrect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, ActiveImage, out drawableRect);
                            GraphicsHelper.DrawImageWithDefaultColorKey(bufgfx, ActiveImage, imgrect, Alignment);
                        }
                        else if (Image != null)
                        {
                            imgrect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image, out drawableRect);
                            GraphicsHelper.DrawImageWithDefaultColorKey(bufgfx, Image, imgrect, Alignment);
                        }
                    }
                    else
                    {
                        if (Image != null)
                        {
                            Rectangle imgrect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image, out drawableRect);
                            GraphicsHelper.DrawImageWithDefaultColorKey(bufgfx, Image, imgrect, Alignment);
                        }
                    }

                    #endregion
                }
                else
                {
                    textFontColor = ThemesManager.Theme.DisabledTextClr;

                    #region Draw Image & String

                    Image bg = ImagesManager.Windows.RoundButton;
                    if (bg != null)
                    {
                        // The grayscale copies are new images, and each one is disposed right
                        // after it is drawn.
                        Image grayImg = ImageConverter.ConvertToGrayWithoutDefaultKeyColor(bg);
                        GraphicsHelper.DrawImageWithDefaultColorKey(bufgfx, grayImg, ClientRectangle, Alignment);
                        grayImg.Dispose();
                    }

                    if (Image != null)
                    {
                        Image grayImg = ImageConverter.ConvertToGrayWithoutDefaultKeyColor(Image);
                        Rectangle imgrect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image, out drawableRect);
                        GraphicsHelper.DrawImageWithDefaultColorKey(bufgfx, grayImg, imgrect, Alignment);
                        grayImg.Dispose();
                    }
                    #endregion
                }
            }


            String drawableText = Text;
            if (TextVisible && !String.IsNullOrEmpty(drawableText))
            {
                bool bChange = false;
                Font drawableFont = Font;
                // Measures with the paint Graphics. Unlike ucProgressButton, only the width is
                // compared with 95% of the text area here.
                SizeF size = e.Graphics.MeasureString(drawableText, drawableFont);
                if (AutoAdjustmentFont)
                {
                    while (size.Width > drawableRect.Width * 0.95f)
                    {
                        // Once the font is below 10 points, the size is measured again against a
                        // rectangle 95% as wide as the text area and the loop stops. bChange
                        // records that the current font is one created by this loop.
                        if (drawableFont.Size < 10f)//没有更小的字体了退出
                        {
                            size = Native.MeasureString(this.Handle, drawableText, new Rectangle(drawableRect.Left, drawableRect.Top, (Int32)(drawableRect.Width * 0.95f), drawableRect.Height), drawableFont);
                            break;
                        }
                        drawableFont = new Font(drawableFont.Name, drawableFont.Size - 1F, drawableFont.Style);
                        size = e.Graphics.MeasureString(drawableText, drawableFont);
                        bChange = true;
                    }
                }

                Single rX, rY; StringFormat strfmt = new StringFormat();
                strfmt.FormatFlags = StringFormatFlags.NoWrap;
                HorizontalAlignment horzAlignment = GraphicsHelper.HorizonAlign(Alignment);
                if (horzAlignment == HorizontalAlignment.Center)
                {
                    strfmt.Alignment = StringAlignment.Center;
                    // Centre alignment splits the spare width, Left uses 2 pixels, and Right
                    // leaves 2 pixels at the right edge. rX is then raised to at least 2 pixels.
                    rX = (drawableRect.Width - size.Width) / 2f;
                }
                else if (horzAlignment == HorizontalAlignment.Left)
                {
                    strfmt.Alignment = StringAlignment.Near;
                    rX = 2;
                }
                else
                {
                    strfmt.Alignment = StringAlignment.Far;
                    rX = drawableRect.Width - size.Width - 2f;
                }

                if (rX < 2f) rX = 2f;
                strfmt.LineAlignment = StringAlignment.Near;
                VerticalAlignment vertAlignment = GraphicsHelper.VerticalAlign(Alignment);
                // Middle alignment splits the spare height, Top uses 2 pixels, and Bottom leaves 2
                // pixels at the bottom edge.
                if (vertAlignment == VerticalAlignment.Middle)
                {
                    rY = (drawableRect.Height - size.Height) / 2f;
                }
                else if (vertAlignment == VerticalAlignment.Top)
                {
                    rY = 2f;
                }
                else
                {
                    rY = (drawableRect.Height - size.Height - 2f);
                }

                SolidBrush brush = new SolidBrush(textFontColor);
                // The text width is the measured width, limited to drawableRect.Width - 4. Unlike
                // ucProgressButton, no extra 5-pixel shift is added.
                RectangleF textRect = new RectangleF(drawableRect.Left + rX, drawableRect.Top + rY, (drawableRect.Width - 4 > size.Width) ? size.Width : drawableRect.Width - 4, size.Height);
                bufgfx.DrawString(drawableText, drawableFont, brush, textRect, strfmt);

                // Only a font created by the shrink loop is disposed.
                if (bChange) drawableFont.Dispose();
            }

            e.Graphics.DrawImage(bufbmp, 0, 0);
            bufgfx.Dispose();
            bufbmp.Dispose();
            // The clip region is released after the Graphics object that used it.
            rgn.Dispose();
        }
    }
}
