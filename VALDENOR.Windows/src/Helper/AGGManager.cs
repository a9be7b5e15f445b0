using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace VALDENOR.Windows.Helper
{
    /// <summary>
    /// Stand-in for the device's anti-aliasing 2D renderer (AGG). The arcs are drawn with GDI+
    /// straight into the locked 32 bpp PArgb pixel memory the callers hand over. TransparentImage is
    /// the device's blit onto the screen DC; there is no screen DC to blit to here, so it copies nothing.
    /// </summary>
    public static class AGGManager
    {
        /// <summary>
        /// Draws the ring arc of circle (degrees, clockwise from 3 o'clock) into the 32 bpp pixels
        /// at scan0.
        /// </summary>
        public static void DrawArcLine(IntPtr scan0, int width, int height, CircleDescribe circle)
        {
            Color color = Color.FromArgb(circle.color & 0xFF, (circle.color >> 8) & 0xFF, (circle.color >> 16) & 0xFF);
            DrawArc(scan0, width, height, width * 4, PixelFormat.Format32bppPArgb, circle.Center, circle.Radius, circle.LineWidth, color,
                circle.Angle_start, circle.Angle_end - circle.Angle_start);
        }

        /// <summary>
        /// Draws the track of an arc scroll bar (angles in radians) into the 32 bpp pixels at scan0.
        /// </summary>
        public static void DrawArcScrollBarBase(IntPtr scan0, int width, int height, ArcScrollBarDescribe bar)
        {
            DrawArcScrollBar(scan0, width, height, bar);
        }

        /// <summary>
        /// Draws the thumb of an arc scroll bar (angles in radians) into the 32 bpp pixels at scan0.
        /// </summary>
        public static void DrawArcScrollBar(IntPtr scan0, int width, int height, ArcScrollBarDescribe bar)
        {
            const double toDegrees = 180.0 / Math.PI;
            DrawArc(scan0, width, height, width * 4, PixelFormat.Format32bppPArgb, bar.Center, bar.Radius, bar.LineWidth, bar.Color,
                (float)(bar.Angle_start * toDegrees), (float)((bar.Angle_end - bar.Angle_start) * toDegrees));
        }

        public static bool TransparentImage(IntPtr hdcDest, int xDest, int yDest, int widthDest, int heightDest,
            IntPtr hdcSrc, int xSrc, int ySrc, int widthSrc, int heightSrc, uint transparentColor)
        {
            return true;
        }

        static void DrawArc(IntPtr scan0, int width, int height, int stride, PixelFormat format, Point center, int radius, int lineWidth, Color color, float startAngle, float sweepAngle)
        {
            if (sweepAngle == 0 || radius <= 0) return;
            using (Bitmap bmp = new Bitmap(width, height, stride, format, scan0))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Pen pen = new Pen(color, lineWidth))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // The ring lies inside radius: the pen is centred half a line width in.
                float r = radius - lineWidth / 2f;
                g.DrawArc(pen, center.X - r, center.Y - r, 2 * r, 2 * r, startAngle, sweepAngle);
            }
        }
    }

    /// <summary>
    /// A ring arc for AGGManager.DrawArcLine: centre, outer radius, ring width, colour as 0x00BBGGRR
    /// and start and end angles in degrees.
    /// </summary>
    public class CircleDescribe
    {
        public Point Center;
        public int Radius;
        public int LineWidth;
        public int color;
        public float Angle_start;
        public float Angle_end;

        public CircleDescribe(Point center, int radius, int lineWidth, Color color, float angleStart, float angleEnd)
        {
            Center = center;
            Radius = radius;
            LineWidth = lineWidth;
            this.color = color.B << 16 | color.G << 8 | color.R;
            Angle_start = angleStart;
            Angle_end = angleEnd;
        }
    }

    /// <summary>
    /// An arc scroll bar segment for AGGManager: centre, outer radius, width, colours and start and
    /// end angles in radians. The last two values are passed through; the callers give 0.
    /// </summary>
    public class ArcScrollBarDescribe
    {
        public Point Center;
        public int Radius;
        public int LineWidth;
        public Color Color;
        public Color BackColor;
        public float Angle_start;
        public float Angle_end;
        public float Reserved1;
        public float Reserved2;

        public ArcScrollBarDescribe(Point center, int radius, int lineWidth, Color color, Color backColor, float angleStart, float angleEnd, float reserved1, float reserved2)
        {
            Center = center;
            Radius = radius;
            LineWidth = lineWidth;
            Color = color;
            BackColor = backColor;
            Angle_start = angleStart;
            Angle_end = angleEnd;
            Reserved1 = reserved1;
            Reserved2 = reserved2;
        }
    }
}
