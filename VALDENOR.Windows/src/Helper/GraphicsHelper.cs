/*
 * Static GDI+ drawing helpers for the custom controls. A nine-way Alignment is split into separate
 * horizontal and vertical parts, and the text and image routines use these to place content inside
 * a target rectangle. Text can be drawn through Graphics.DrawString or through Native.DrawText
 * with integer flags, and either way the font can optionally be shrunk until the text fits. Other
 * helpers offset lines and rectangles for pen width, draw images with one colour keyed out through
 * a few core overloads, paint a control's background from its parent, draw an anti-aliased ellipse
 * pixel by pixel on a Bitmap, and bring a form to the foreground.
 */
namespace VALDENOR.Windows.Helper
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using VALDENOR.Windows.Controls;
    using VALDENOR.Windows.Forms;
    using SelreFen.OS;

    public static class GraphicsHelper
    {
        /// <summary>
        /// TopLeft, TopRight and TopCenter map to Top, the three Middle values to Middle and the
        /// three Bottom values to Bottom; any other value falls back to Middle.
        /// </summary>
        public static VerticalAlignment VerticalAlign(Alignment align)
        {
            switch (align)
            {
                case Alignment.TopLeft:
                case Alignment.TopRight:
                case Alignment.TopCenter:
                    return VerticalAlignment.Top;

                case Alignment.MiddleLeft:
                case Alignment.MiddleRight:
                case Alignment.MiddleCenter:
                    return VerticalAlignment.Middle;

                case Alignment.BottomLeft:
                case Alignment.BottomCenter:
                case Alignment.BottomRight:
                    return VerticalAlignment.Bottom;
            }
            return VerticalAlignment.Middle;
        }

        /// <summary>
        /// The Left column maps to Left, the Right column to Right and the three Center values to
        /// Center; any other value falls back to Left.
        /// </summary>
        public static HorizontalAlignment HorizonAlign(Alignment align)
        {
            switch (align)
            {
                case Alignment.TopLeft:
                case Alignment.MiddleLeft:
                case Alignment.BottomLeft:
                    return HorizontalAlignment.Left;

                case Alignment.TopRight:
                case Alignment.MiddleRight:
                case Alignment.BottomRight:
                    return HorizontalAlignment.Right;

                case Alignment.MiddleCenter:
                case Alignment.TopCenter:
                case Alignment.BottomCenter:
                    return HorizontalAlignment.Center;
            }
            return HorizontalAlignment.Left;
        }

        public static void DrawString(Graphics g, string text, Font textFont, Color textColor, Rectangle rc,
                                      Alignment align, bool bFontAutoAdjustment)
        {
            // Null or empty text draws nothing.
            if (string.IsNullOrEmpty(text)) return;
            var fontChanged = false;
            var realStrSize = g.MeasureString(text, textFont);
            // While the measured width exceeds 95% of rc.Width, the font is rebuilt one point
            // smaller, using the size truncated to an integer. The loop stops once the size drops
            // below 9, so 8 is the smallest size it produces. Example: rc.Width 100 gives a limit
            // of 95, and a 12.5-pt font becomes 11, then 10, and so on.
            if (bFontAutoAdjustment)
            {
                while ((int) realStrSize.Width > rc.Width*0.95f)
                {
                    if ((int) textFont.Size < 9)
                    {
                        break;
                    }
                    textFont = new Font(textFont.Name, (int) textFont.Size - 1, textFont.Style);
                    realStrSize = g.MeasureString(text, textFont);
                    fontChanged = true;
                }
            }
            var horzAlign = HorizonAlign(align);
            var vertAlign = VerticalAlign(align);
            var beginX = 0;
            var beginY = 0;
            var stringFormat = new StringFormat {FormatFlags = StringFormatFlags.NoWrap};
            if (horzAlign == HorizontalAlignment.Center)
            {
                stringFormat.Alignment = StringAlignment.Center;
                // Centres using the measured width. Example: rc.Width 100 and text width 60 give
                // beginX 20. Text wider than rc gives a negative value, which is raised to 1
                // below.
                beginX = (rc.Width - (int) realStrSize.Width)/2;
            }
            else if (horzAlign == HorizontalAlignment.Left)
            {
                stringFormat.Alignment = StringAlignment.Near;
                // Left and right alignment keep a fixed 2-pixel margin from the matching edge.
                beginX = 2;
            }
            else
            {
                stringFormat.Alignment = StringAlignment.Far;
                beginX = rc.Width - (int) realStrSize.Width - 2;
            }
            if (beginX < 1) beginX = 1;
            // Vertical placement is done by hand through beginY, so the format keeps near line
            // alignment so that it does not shift the text again.
            stringFormat.LineAlignment = StringAlignment.Near;
            if (vertAlign == VerticalAlignment.Middle)
            {
                beginY = (rc.Height - (int) realStrSize.Height)/2;
            }
            else if (vertAlign == VerticalAlignment.Top)
            {
                beginY = 2;
            }
            else
            {
                beginY = rc.Height - (int) realStrSize.Height - 2;
            }
            if (beginY < 1) beginY = 1;
            var stringAreaWidth = rc.Width - beginX;
            var stringAreaHeight = rc.Height - beginY;
            // The bounds start after the margins and take the smaller of the text size and the
            // remaining space, and with NoWrap any overflow is clipped rather than wrapped.
            // Example: rc (0,0,100,30) with text 60x14 at MiddleCenter gives (20,8,60,14).
            var bounds = new Rectangle(rc.Left + beginX, rc.Top + beginY,
                                       stringAreaWidth > (int) realStrSize.Width
                                           ? (int) realStrSize.Width
                                           : stringAreaWidth,
                                       stringAreaHeight > (int) realStrSize.Height
                                           ? (int) realStrSize.Height
                                           : stringAreaHeight);
            var strBrush = new SolidBrush(textColor);
            g.DrawString(text, textFont, strBrush, bounds, stringFormat);
            strBrush.Dispose();
            // Only a font created by the shrink loop is disposed here; the caller's font is left
            // alone.
            if (fontChanged) textFont.Dispose();
        }

        public static void DrawString(Graphics g, string text, Font textFont, Color textColor, Color backColor,
                                      Rectangle rc, Alignment align, bool bFontAutoAdjustment)
        {
            if (string.IsNullOrEmpty(text)) return;
            var fontChanged = false;
            // Measures through Native against rc, and unlike the overload above it shrinks using
            // the font's float size. Example: 9.5 becomes 8.5, and the loop then stops because 8.5
            // is below 9.
            var realStrSize = Native.MeasureString(g, text, rc, textFont);
            if (bFontAutoAdjustment)
            {
                while (realStrSize.Width > rc.Width*0.95f)
                {
                    if (textFont.Size < 9)
                    {
                        break;
                    }
                    textFont = new Font(textFont.Name, textFont.Size - 1, textFont.Style);
                    realStrSize = Native.MeasureString(g, text, rc, textFont);
                    fontChanged = true;
                }
            }
            // Starts from the no-prefix and word-break flags; the branches below then add a
            // horizontal alignment flag.
            var format = DrawTextNoPrefix | DrawTextWordBreak;
            var horzAlign = HorizonAlign(align);
            var vertAlign = VerticalAlign(align);
            var beginX = 0;
            var beginY = 0;
            var stringFormat = new StringFormat {FormatFlags = StringFormatFlags.NoWrap};
            if (horzAlign == HorizontalAlignment.Center)
            {
                stringFormat.Alignment = StringAlignment.Center;
                beginX = (rc.Width - realStrSize.Width)/2;
                // The centre flag is added only when the text fits with at least one pixel to
                // spare. Otherwise the text starts at beginX 1 and is drawn left-aligned, because
                // the left flag is zero.
                if (beginX >= 1)
                    format |= DrawTextCenter;
            }
            else if (horzAlign == HorizontalAlignment.Left)
            {
                stringFormat.Alignment = StringAlignment.Near;
                beginX = 2;
                format = format | DrawTextLeft;
            }
            else
            {
                stringFormat.Alignment = StringAlignment.Far;
                beginX = rc.Width - realStrSize.Width - 2;
                format = format | DrawTextRight;
            }
            if (beginX < 1) beginX = 1;
            stringFormat.LineAlignment = StringAlignment.Near;
            if (vertAlign == VerticalAlignment.Middle)
            {
                beginY = (rc.Height - realStrSize.Height)/2;
            }
            else if (vertAlign == VerticalAlignment.Top)
            {
                beginY = 2;
            }
            else
            {
                beginY = rc.Height - realStrSize.Height - 2;
            }
            if (beginY < 1) beginY = 1;
            var stringAreaWidth = rc.Width - beginX;
            var stringAreaHeight = rc.Height - beginY;
            var bounds = new Rectangle(rc.Left + beginX, rc.Top + beginY,
                                       stringAreaWidth > realStrSize.Width
                                           ? realStrSize.Width
                                           : stringAreaWidth,
                                       stringAreaHeight > realStrSize.Height
                                           ? realStrSize.Height
                                           : stringAreaHeight);
            // The text is drawn inside the computed bounds by Native.DrawText using the combined
            // format flags.
            Native.DrawText(g, text, textFont, textColor, bounds, format);
            if (fontChanged) textFont.Dispose();
        }

        public static void DrawHLine(Graphics g, Pen pen, int x0, int x1, int y)
        {
            // The pen width is truncated to an integer, and the line moves down by half of it
            // rounded up. Example: a 1-px pen moves 1 and a 3-px pen moves 2. DrawVLine applies
            // the same offset horizontally.
            var penWidth = (int) pen.Width;
            var offset = (penWidth + 1)/2;
            g.DrawLine(pen, x0, y + offset, x1, y + offset);
        }

        public static void DrawVLine(Graphics g, Pen pen, int x, int y0, int y1)
        {
            var penWidth = (int) pen.Width;
            var offset = (penWidth + 1)/2;
            g.DrawLine(pen, x + offset, y0, x + offset, y1);
        }

        /// <summary>
        /// Insets the outline so a wide stroke stays inside rc. Example: with a 1-px pen, rc is
        /// drawn at its own position, 1 pixel smaller in width and height; a 2-px pen insets by 1
        /// and shrinks by 3, and a 3-px pen insets by 1 and shrinks by 3.
        /// </summary>
        public static void DrawRectangle(Graphics g, Pen pen, Rectangle rc)
        {
            var penWidth = (int) pen.Width;
            var offsetLeftOrTop = penWidth/2;
            var offsetWidthOrHeight = (penWidth + 1)/2 + penWidth/2 + (penWidth + 1)%2;
            g.DrawRectangle(pen,
                            new Rectangle(rc.Left + offsetLeftOrTop,
                                          rc.Top + offsetLeftOrTop,
                                          rc.Width - offsetWidthOrHeight,
                                          rc.Height - offsetWidthOrHeight));
        }

        /// <summary>
        /// Uses the same colour as both the low and high key, so only pixels of exactly the key
        /// colour given by ImageHelper.BackgroundKeyColor are left undrawn. A null graphics or
        /// image draws nothing.
        /// </summary>
        public static void DrawImageWithDefaultColorKey(Graphics g, Image image, Rectangle destRect, Rectangle srcRect)
        {
            if ((null != g) && (null != image))
            {
                var imgAttr = new ImageAttributes();
                var colorKey = ImageHelper.BackgroundKeyColor(image);
                imgAttr.SetColorKey(colorKey, colorKey);
                g.DrawImage(image, destRect, srcRect.Left,
                            srcRect.Top, srcRect.Width, srcRect.Height,
                            GraphicsUnit.Pixel, imgAttr);
            }
        }

        /// <summary>
        /// Extension form that takes the key colour from the caller instead of working it out from
        /// the image.
        /// </summary>
        public static void DrawImageWithDefaultColorKey(this Graphics g, Image image, Rectangle destRect, Rectangle srcRect,
                                                        Color keyColor)
        {
            if ((null != g) && (null != image))
            {
                var imgAttr = new ImageAttributes();
                imgAttr.SetColorKey(keyColor, keyColor);
                g.DrawImage(image, destRect, srcRect.Left,
                            srcRect.Top, srcRect.Width, srcRect.Height,
                            GraphicsUnit.Pixel, imgAttr);
            }
        }

        /// <summary>
        /// Draws the whole image scaled into destRect; the x,y overloads below draw it at its own
        /// size.
        /// </summary>
        public static void DrawImageWithDefaultColorKey(Graphics g, Image image, Rectangle destRect)
        {
            if (null != image)
                DrawImageWithDefaultColorKey(g, image, destRect, new Rectangle(0, 0, image.Width, image.Height));
        }

        public static void DrawImageWithDefaultColorKey(Graphics g, Image image, int x, int y)
        {
            if (null != image)
                DrawImageWithDefaultColorKey(g, image, new Rectangle(x, y, image.Width, image.Height),
                                             new Rectangle(0, 0, image.Width, image.Height));
        }

        public static void DrawImageWithDefaultColorKey(Graphics g, Image image, int x, int y, Color keyColor)
        {
            if (null != image)
                DrawImageWithDefaultColorKey(g, image, new Rectangle(x, y, image.Width, image.Height),
                                             new Rectangle(0, 0, image.Width, image.Height), keyColor);
        }

        public static void DrawImageWithDefaultColorKey(Graphics g, Image image, Rectangle destRect, Alignment align)
        {
            if (null != image)
                DrawImageWithDefaultColorKey(g, image, destRect, new Rectangle(0, 0, image.Width, image.Height), align);
        }

        /// <summary>
        /// Positions the unscaled source region by alignment, with the image's default key colour
        /// applied.
        /// </summary>
        public static void DrawImageWithDefaultColorKey(Graphics g, Image image, Rectangle destRect, Rectangle srcRect,
                                                        Alignment align)
        {
            if ((null != g) && (null != image))
            {
                var imgAttr = new ImageAttributes();
                var colorKey = ImageHelper.BackgroundKeyColor(image);
                imgAttr.SetColorKey(colorKey, colorKey);
                DrawImage(g, image, destRect, srcRect, align, imgAttr);
            }
        }

        /// <summary>
        /// The image must not be null, because its size is read here before the core overload
        /// checks for null.
        /// </summary>
        public static void DrawImage(Graphics g, Image image, Rectangle destRect, Alignment align)
        {
            DrawImage(g, image, destRect, new Rectangle(0, 0, image.Width, image.Height), align, null);
        }

        /// <summary>
        /// Draws srcRect at its own size, using destRect only to position it. Example: destRect
        /// (0,0,100,50) with a 40x20 source at MiddleCenter gives a top-left of (30,15). A source
        /// larger than destRect extends past its edges.
        /// </summary>
        public static void DrawImage(Graphics g, Image image, Rectangle destRect, Rectangle srcRect,
                                     Alignment align, ImageAttributes imageAttr)
        {
            if ((null != g) && (null != image))
            {
                int l;
                var horzAlign = HorizonAlign(align);
                if (horzAlign == HorizontalAlignment.Center)
                {
                    l = destRect.Left + (destRect.Width - srcRect.Width)/2;
                }
                else if (horzAlign == HorizontalAlignment.Right)
                {
                    l = destRect.Right - srcRect.Width;
                }
                else
                {
                    l = destRect.Left;
                }
                int t;
                var vertAlign = VerticalAlign(align);
                if (vertAlign == VerticalAlignment.Middle)
                {
                    t = destRect.Top + (destRect.Height - srcRect.Height)/2;
                }
                else if (vertAlign == VerticalAlignment.Bottom)
                {
                    t = destRect.Bottom - srcRect.Height;
                }
                else
                {
                    t = destRect.Top;
                }
                // Without attributes the plain rectangle overload is used; with attributes the
                // overload that accepts ImageAttributes is needed.
                if (null == imageAttr)
                    g.DrawImage(image, new Rectangle(l, t, srcRect.Width, srcRect.Height), srcRect,
                                GrafUnit);
                else
                    g.DrawImage(image, new Rectangle(l, t, srcRect.Width, srcRect.Height),
                                srcRect.Left, srcRect.Top, srcRect.Width, srcRect.Height,
                                GraphicsUnit.Pixel, imageAttr);
            }
        }

        public static void DrawBackground(Graphics g, Control control)
        {
            DrawBackground(g, control, new Rectangle(0, 0, control.Width, control.Height));
        }

        /// <summary>
        /// Copies the area of the parent's background image that lies under the control's bounds
        /// into dstRect, so the control blends with its parent. Without an image the parent's
        /// BackColor is used, and a control with no parent is left unpainted.
        /// </summary>
        public static void DrawBackground(Graphics g, Control control, Rectangle dstRect)
        {
            // ucForm is checked first and reads its Background property, while ucUserControl reads
            // BackgroundImage.
            if (control.Parent is ucForm)
            {
                var parent = control.Parent as ucForm;
                if (null != parent.Background)
                {
                    g.DrawImage(parent.Background, dstRect, control.Bounds, GrafUnit);
                }
                else
                {
                    g.Clear(parent.BackColor);
                }
            }
            else if (control.Parent is ucUserControl)
            {
                var parent = control.Parent as ucUserControl;
                if (null != parent.BackgroundImage)
                {
                    g.DrawImage(parent.BackgroundImage, dstRect, control.Bounds, GrafUnit);
                }
                else
                {
                    g.Clear(parent.BackColor);
                }
            }
            else if (control.Parent != null)
            {
                g.Clear(control.Parent.BackColor);
            }
        }

        /// <summary>
        /// A and B are the half-width and half-height. Each curve point and its mirror through the
        /// centre are blended into two neighbouring pixels, and the resulting colours are opaque.
        /// The ellipse plus a one-pixel fringe must lie inside bm, because GetPixel and SetPixel
        /// reject coordinates outside it.
        /// </summary>
        public static void DrawEllipse(Bitmap bm, int x1, int y1, int x2, int y2, Color color)
        {
            var cx = (x1 + x2)/2; //中心点
            var cy = (y1 + y2)/2;
            var dx = x2 - x1;
            var dy = y2 - y1;
            var A = (int) (Math.Abs(dx)/2.0f);
            var B = (int) (Math.Abs(dy)/2.0f);
            // Limits the second loop to |yy| ≤ B/m, which equals B²/√(A²+B²). Example: A = B = 10
            // gives m ≈ 1.414 and rows −7 to 7.
            var m = (float) Math.Sqrt((float) (A*A + B*B))/B;
            Color ca;
            int x;
            if (x2 < x1)
            {
                x = x1;
                x1 = x2;
                x2 = x;
                x = y1;
                y1 = y2;
                y2 = x;
            }
            for (var xx = -A; xx <= A; xx++) //0
            {
                //y轴椭圆的左右两半，
                //左半部分x轴负方向，
                //右半部分x轴正方向。
                var yy = (float) (B*Math.Sqrt(1.0f - xx*xx/(float) (A*A)));

                // v is the fractional part of the curve position. The pixel at the floor gets
                // (1−v) of the colour and the next pixel outward gets v. Example: v 0.25 gives 75%
                // and 25%.
                var v = yy - (int) yy;
                ca = bm.GetPixel(cx + xx, cy + (int) yy);
                var r = (int) (v*ca.R) + (int) ((1 - v)*color.R);
                var g = (int) (v*ca.G) + (int) ((1 - v)*color.G);
                var b = (int) (v*ca.B) + (int) ((1 - v)*color.B);
                bm.SetPixel(cx + xx, cy + (int) yy, Color.FromArgb(r, g, b));
                ca = bm.GetPixel(cx + xx, cy + (int) yy + 1);
                r = (int) ((1 - v)*ca.R) + (int) (v*color.R);
                g = (int) ((1 - v)*ca.G) + (int) (v*color.G);
                b = (int) ((1 - v)*ca.B) + (int) (v*color.B);
                bm.SetPixel(cx + xx, cy + (int) yy + 1, Color.FromArgb(r, g, b));
                ca = bm.GetPixel(cx - xx, cy - (int) yy);
                r = (int) (v*ca.R) + (int) ((1 - v)*color.R);
                g = (int) (v*ca.G) + (int) ((1 - v)*color.G);
                b = (int) (v*ca.B) + (int) ((1 - v)*color.B);
                bm.SetPixel(cx - xx, cy - (int) yy, Color.FromArgb(r, g, b));
                ca = bm.GetPixel(cx - xx, cy - (int) yy - 1);
                r = (int) ((1 - v)*ca.R) + (int) (v*color.R);
                g = (int) ((1 - v)*ca.G) + (int) (v*color.G);
                b = (int) ((1 - v)*ca.B) + (int) (v*color.B);
                bm.SetPixel(cx - xx, cy - (int) yy - 1, Color.FromArgb(r, g, b));
            }
            // Steps vertically and blends horizontally, so parts of the curve that a
            // column-by-column pass leaves with gaps are also covered.
            for (var yy = -(int) (B/m); yy <= (int) (B/m); yy++) //90
            {
                var xx = (float) (A*Math.Sqrt(1.0f - yy*yy/(float) (B*B)));
                var v = xx - (int) xx;
                ca = bm.GetPixel(cx + (int) xx, cy + yy);
                var r = (int) (v*ca.R) + (int) ((1 - v)*color.R);
                var g = (int) (v*ca.G) + (int) ((1 - v)*color.G);
                var b = (int) (v*ca.B) + (int) ((1 - v)*color.B);
                bm.SetPixel(cx + (int) xx, cy + yy, Color.FromArgb(r, g, b));
                ca = bm.GetPixel(cx + (int) xx + 1, cy + yy);
                r = (int) ((1 - v)*ca.R) + (int) (v*color.R);
                g = (int) ((1 - v)*ca.G) + (int) (v*color.G);
                b = (int) ((1 - v)*ca.B) + (int) (v*color.B);
                bm.SetPixel(cx + (int) xx + 1, cy + yy, Color.FromArgb(r, g, b));

                ca = bm.GetPixel(cx - (int) xx, cy - yy);
                r = (int) (v*ca.R) + (int) ((1 - v)*color.R);
                g = (int) (v*ca.G) + (int) ((1 - v)*color.G);
                b = (int) (v*ca.B) + (int) ((1 - v)*color.B);
                bm.SetPixel(cx - (int) xx, cy - yy, Color.FromArgb(r, g, b));
                ca = bm.GetPixel(cx - (int) xx - 1, cy - yy);
                r = (int) ((1 - v)*ca.R) + (int) (v*color.R);
                g = (int) ((1 - v)*ca.G) + (int) (v*color.G);
                b = (int) ((1 - v)*ca.B) + (int) (v*color.B);
                bm.SetPixel(cx - (int) xx - 1, cy - yy, Color.FromArgb(r, g, b));
            }
        }

        /// <summary>
        /// Returns false for a null form or a zero handle; otherwise returns the result of
        /// Native.SetForegroundWindow.
        /// </summary>
        public static bool Activate(Form form)
        {
            var result = false;
            if ((null != form) && (form.Handle != IntPtr.Zero))
            {
                result = Native.SetForegroundWindow(form.Handle);
            }
            return result;
        }

        /// <summary>
        /// Pixel unit shared by the image and background drawing calls that take a source
        /// rectangle.
        /// </summary>
        private const GraphicsUnit GrafUnit = GraphicsUnit.Pixel;

        /// <summary>
        /// Bit flags combined with | into the format for Native.DrawText; the left flag is zero, so
        /// left alignment is simply the absence of the centre and right flags.
        /// </summary>
        private const int DrawTextLeft = 0x0;
        private const int DrawTextCenter = 0x1;
        private const int DrawTextRight = 0x2;
        private const int DrawTextWordBreak = 0x10;
        private const int DrawTextNoPrefix = 0x800;
    }
}
