/*
 * Draws a button that keeps a strip of _progressAreaHeight pixels at the bottom for a progress bar
 * with a "value/max" caption. The button's image and text are drawn in the area above that strip.
 * All drawing goes into an off-screen bitmap that is copied to the screen at the end, and in
 * design mode only the background is cleared. ProgressValue clamps each new value into the range 0
 * to ProgressMax and repaints at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using VALDENOR.Windows.Helper;
using SelreFen.OS;
using VALDENOR.Resources;

using TextImageRelation = VALDENOR.Windows.Helper.TextImageRelation;

namespace VALDENOR.Windows.Controls
{
    public class ucProgressButton : ucButton
    {
        /// <summary>
        /// The bar is _progressHeight tall and centred inside this strip, so with 40 and 26 it
        /// starts 7 pixels below the top of the strip.
        /// </summary>
        private int _progressAreaHeight = 40;
        private int _progressHeight = 26;
        /// <summary>
        /// Used as the divisor for the fill width. Changing it neither re-clamps ProgressValue nor
        /// repaints.
        /// </summary>
        private int _progressMax = 100;
        private int _progressValue;

        public ucProgressButton()
        {
        }

        public int ProgressMax
        {
            get { return _progressMax; }
            set { _progressMax = value; }
        }
        /// <summary>
        /// Stops the designer from serializing ProgressMax.
        /// </summary>
        private bool ShouldSerializeProgressMax()
        {
            return false;
        }

        public int ProgressValue
        {
            get { return _progressValue; }
            set
            {
                // The value is compared before it is clamped. With a maximum of 100, 150 stores
                // 100 and -5 stores 0, and Refresh repaints even when the clamped result equals
                // the old value.
                if (value != _progressValue)
                {
                    if (value < 0)
                        _progressValue = 0;
                    else if (value > ProgressMax)
                        _progressValue = ProgressMax;
                    else
                        _progressValue = value;

                    Refresh();
                }
            }
        }
        /// <summary>
        /// Stops the designer from serializing ProgressValue.
        /// </summary>
        private bool ShouldSerializeProgressValue()
        {
            return false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bufbmp = new Bitmap(Width, Height);
            Graphics bufgfx = Graphics.FromImage(bufbmp);

            if (IsDesignMode)
            {
                bufgfx.Clear(BackColor);
            }
            else
            {
                Color foreColor = this.ForeColor;
                // Only enabled, non-grayed buttons get a background fill here. For disabled or
                // grayed ones the buffer is left as created and the text colour switches to the
                // theme's disabled colour.
                if (Enabled && !this.isGrayed)
                {
                    if (Active || Focused)
                        bufgfx.Clear(ActivedBackColor);
                    else
                    {
                        if (TransParent)
                            GraphicsHelper.DrawBackground(bufgfx, this);
                        else
                            bufgfx.Clear(BackColor);
                    }
                }
                else
                    foreColor = ThemesManager.Theme.DisabledTextClr;

                if (Round)
                {
                    // Draws the background through GraphicsHelper, then a rounded rectangle with
                    // 8-pixel corners whose border and fill use the active or the normal back
                    // colour.
                    GraphicsHelper.DrawBackground(bufgfx, this);
                    Color borderclr = Active ? ActivedBackColor : BackColor;
                    Native.RoundRect(bufgfx, System.Drawing.Drawing2D.DashStyle.Solid, 1, borderclr, borderclr, new Rectangle(0, 0, Width, Height), 8, 8);
                }

                // The text area leaves out the progress strip. When there is an image, it is
                // placed before the text in a region starting 10 pixels from the left, and
                // drawableRect comes back as the space that remains for the text.
                Rectangle drawableRect = new Rectangle(0, 0, Width, Height - this._progressAreaHeight);
                Rectangle imgrect;
                if (Image != null)
                {
                    imgrect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle.ImageBeforeText, new Rectangle(10, 0, Width, Height - this._progressAreaHeight), Image, out drawableRect);
                    GraphicsHelper.DrawImageWithDefaultColorKey(bufgfx, Image, imgrect, Alignment.MiddleCenter);
                }

                // The bar has 10-pixel side margins. A 200 by 100 button gets the rectangle (10,
                // 67, 180, 26), and a value of 33 out of 100 fills 180 * 33 / 100 = 59 pixels.
                // Multiplying before dividing keeps the integer result close.
                Rectangle progressRect = new Rectangle(10, Height - this._progressAreaHeight + (this._progressAreaHeight - this._progressHeight) / 2, Width - 20, this._progressHeight);
                Brush fillBrush = new SolidBrush(ThemesManager.Theme.ProgressBarFillClr);
                Brush backBrush = new SolidBrush(ThemesManager.Theme.ProgressBarClr);
                Brush fontBrush = new SolidBrush(foreColor);
                bufgfx.FillRectangle(backBrush, progressRect);
                bufgfx.FillRectangle(fillBrush, new Rectangle(10, Height - this._progressAreaHeight + (this._progressAreaHeight - this._progressHeight) / 2, (Width - 20) * this.ProgressValue / ProgressMax, this._progressHeight));

                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;

                // The caption is measured and then centred horizontally inside the bar's vertical
                // band.
                String progressText = String.Format("{0}/{1}", ProgressValue, ProgressMax);
                Size TextSize = Native.MeasureString(bufgfx, progressText, progressRect, new Font("Lucida Sans Unicode", 16, FontStyle.Regular));

                bufgfx.DrawString(progressText,
                    new Font("Lucida Sans Unicode", 16, FontStyle.Regular),
                    fontBrush,
                    new Rectangle((Width - TextSize.Width) / 2,
                     Height - this._progressAreaHeight + (this._progressAreaHeight - this._progressHeight) / 2,
                     TextSize.Width,
                     this._progressHeight
                    ));
                fillBrush.Dispose();
                backBrush.Dispose();
                fontBrush.Dispose();


                String drawableText = Text;
                if (TextVisible && !String.IsNullOrEmpty(drawableText))
                {
                    bool bChange = false;
                    Font drawableFont = Font;
                    Size size = Native.MeasureString(this.Handle, drawableText, drawableRect, drawableFont);
                    // Shrinks the font one point at a time while the text is wider than 95% of the
                    // area or taller than it. The loop stops once the font is below 10 points, so
                    // 12 points can go down to 9. bChange marks that the current font was created
                    // here and not taken from the control, so only created fonts are disposed.
                    if (AutoAdjustmentFont)
                    {
                        while (size.Width > drawableRect.Width * 0.95f || size.Height > drawableRect.Height)
                        {
                            if (drawableFont.Size < 10f)//没有更小的字体了退出
                            {
                                break;
                            }
                            Font oldFont = drawableFont;
                            drawableFont = new Font(oldFont.Name, oldFont.Size - 1F, oldFont.Style);
                            if (bChange)
                            {
                                oldFont.Dispose();
                                oldFont = null;
                            }
                            else
                                bChange = true;

                            size = Native.MeasureString(this.Handle, drawableText, drawableRect, drawableFont);
                        }
                    }

                    Single rX, rY; StringFormat strfmt = new StringFormat();
                    strfmt.FormatFlags = StringFormatFlags.NoWrap;
                    HorizontalAlignment horzAlignment = GraphicsHelper.HorizonAlign(Alignment);
                    // Centre alignment splits the spare width, Left uses 2 pixels, and Right
                    // leaves 2 pixels at the right edge. rX is then raised to at least 2 pixels.
                    if (horzAlignment == HorizontalAlignment.Center)
                    {
                        strfmt.Alignment = StringAlignment.Center;
                        rX = (drawableRect.Width - size.Width) / 2;
                    }
                    else if (horzAlignment == HorizontalAlignment.Left)
                    {
                        strfmt.Alignment = StringAlignment.Near;
                        rX = 2;
                    }
                    else
                    {
                        strfmt.Alignment = StringAlignment.Far;
                        rX = drawableRect.Width - size.Width - 2;
                    }

                    if (rX < 2f) rX = 2f;
                    strfmt.LineAlignment = StringAlignment.Near;
                    VerticalAlignment vertAlignment = GraphicsHelper.VerticalAlign(Alignment);
                    // Middle alignment splits the spare height, Top uses 2 pixels, and Bottom
                    // leaves 2 pixels at the bottom edge.
                    if (vertAlignment == VerticalAlignment.Middle)
                        rY = (drawableRect.Height - size.Height) / 2;
                    else if (vertAlignment == VerticalAlignment.Top)
                        rY = 2;
                    else
                        rY = (drawableRect.Height - size.Height - 2);

                    SolidBrush brush = new SolidBrush(foreColor);
                    // The text is moved 5 pixels further right. Its width is the measured width,
                    // limited to drawableRect.Width - 4.
                    RectangleF textRect = new RectangleF(drawableRect.Left + rX + 5, drawableRect.Top + rY, (drawableRect.Width - 4 > size.Width) ? size.Width : drawableRect.Width - 4, size.Height);
                    bufgfx.DrawString(drawableText, drawableFont, brush, textRect, strfmt);

                    // Only a font created by the shrink loop is disposed.
                    if (bChange) drawableFont.Dispose();
                }
            }

            e.Graphics.DrawImage(bufbmp, 0, 0);
            bufgfx.Dispose();
            bufbmp.Dispose();
        }
    }

}
