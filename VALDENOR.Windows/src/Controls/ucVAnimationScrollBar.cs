/*
 * Vertical scroll bar placed against the right edge of its parent, drawn in one of two modes. In
 * plain mode it draws a rectangular track with a thumb. When IsArcBar is set, it draws a stretch
 * of a circle of radius 380 whose centre sits at screen point (400, 400). In arc mode, the Parent
 * setter and ReSize size the bar from how far the circle reaches in at the parent's top.
 * DrawBaseBmp renders the disc and arc track once into a cached bitmap through AGGManager, setting
 * the angle range at the same time. OnPaint copies that bitmap, draws the thumb arc over a share
 * of the angle range equal to its share of the track, and blits the result with black as the
 * transparent key. IsArcBar has to be set before Parent for the arc geometry to apply.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// 竖直动画滚动条
    /// </summary>
    internal class ucVAnimationScrollBar : ucAnimationScrollBar
    {
        /// <summary>
        /// 圆弧半径
        /// </summary>
        private const int Radius = 380;
        /// <summary>
        /// 圆心在屏幕上的坐标
        /// </summary>
        private const int Center = 400;

        /// <summary>
        /// Read by the Parent setter, ReSize, OnPaint and DrawScrollBar; changing it later does not
        /// recompute the bounds.
        /// </summary>
        private bool isArcBar = false;
        /// <summary>
        /// Width of the arc-mode bar, always made even; zero until a parent is assigned in arc
        /// mode.
        /// </summary>
        private int arcBarWidth = 0;
        public bool IsArcBar
        {
            get { return isArcBar; }
            set { isArcBar = value; }
        }
        public override Control Parent
        {
            get { return base.Parent; }
            set
            {
                base.Parent = value;
                if (Parent != null)
                {
                    if (isArcBar)
                    {
                        // Vertical distance from the circle centre to 5 pixels below the parent's
                        // top, in screen pixels. E.g. a parent top at y 100 gives 295; sqrt(380² −
                        // 295²) = 239, so arcBarWidth = 400 − 239 = 161.
                        double TR__YY = Center - Parent.PointToScreen(new System.Drawing.Point(0, 0)).Y - 5;
                        // Math.Max keeps the square root's argument non-negative when the parent's
                        // top lies beyond the radius; the width is then the full 400.
                        arcBarWidth = Center - (int)Math.Sqrt(Math.Max(0, Radius * Radius - TR__YY * TR__YY));
                        // Odd widths are rounded up, for example 161 becomes 162.
                        arcBarWidth = arcBarWidth % 2 == 0 ? arcBarWidth : arcBarWidth + 1;
                        Location = new Point(Parent.Width - 1 - arcBarWidth, 0);
                        Size = new Size(arcBarWidth, Parent.Height);
                    }
                    else
                    {
                        // In plain mode the bar is SBWidth wide, one pixel in from the parent's
                        // right edge and inset 2 pixels at top and bottom.
                        Location = new Point(Parent.Width - 1 - Scroller.SBWidth, 2);
                        Size = new Size(Scroller.SBWidth, Parent.Height - 4);
                    }
                }
            }
        }

        #region Constructor && Destructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageSize">页面大小</param>
        /// <param name="nMin">最小位置值</param>
        /// <param name="nMax">最大位置值</param>
        public ucVAnimationScrollBar(int pageSize, int nMin, int nMax)
            : base(true, pageSize, nMin, nMax)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageSize">页面大小</param>
        /// <param name="nMin">最小位置值</param>
        /// <param name="nMax">最大位置值</param>
        /// <param name="scrollBarAlwaysDisplayed">是否执行显示, 其大小自动设置</param>
        public ucVAnimationScrollBar(int pageSize, int nMin, int nMax, bool scrollBarAlwaysDisplayed)
            : base(true, pageSize, nMin, nMax, scrollBarAlwaysDisplayed)
        {
        }

        #endregion

        #region ArcScrollBar 计算用参数
        /// <summary>
        /// 圆弧的线宽
        /// </summary>
        private int LineWidth = 7;

        /// <summary>
        /// Start and end of the arc's angle range in radians, set by DrawBaseBmp and read by
        /// OnPaint.
        /// </summary>
        private double Angle_start = 0;
        private double Angle_end = 0;
        /// <summary>
        /// 底层背景色
        /// </summary>
        public Color beBackColor = Color.White;
        /// <summary>
        /// ArcScrollBarBase颜色
        /// </summary>
        private Color BaseColor = ThemesManager.Theme.VAnimationScrollBarBaseColor;
        /// <summary>
        /// ArcScrollBar颜色
        /// </summary>
        private Color ScrollColor = ThemesManager.Theme.VAnimationScrollBarScrollColor;
        /// <summary>
        /// 缓存
        /// </summary>
        private Bitmap bmpBack = null;
        #endregion

        /// <summary>
        /// Builds the cached base bitmap on first use and after ReSize has dropped it.
        /// </summary>
        private Bitmap BMP
        {
            get
            {
                if (bmpBack == null)
                {
                    DrawBaseBmp();
                }
                return bmpBack;
            }
        }

        /// <summary>
        /// Replaces the cache with a bitmap of the current size and recomputes Angle_start and
        /// Angle_end. Inside this method BMP already returns the new bitmap, so the getter does not
        /// recurse.
        /// </summary>
        private void DrawBaseBmp()
        {
            if (bmpBack != null)
            {
                bmpBack.Dispose();
                bmpBack = null;
            }
            bmpBack = new Bitmap(Width, Height);

            Graphics g = Graphics.FromImage(BMP);
            // Black is the colour OnPaint later treats as transparent.
            g.Clear(Color.Black);
            Brush brush = new SolidBrush(beBackColor);
            // Despite its name, this is the screen position of this control's top-left corner.
            Point parentCenter = Parent.PointToScreen(Location);
            // Fills a disc of radius 389 around screen point (400, 400), expressed in bitmap
            // coordinates.
            g.FillEllipse(brush, new Rectangle(11 - parentCenter.X, 11 - parentCenter.Y, (Center - 11) * 2, (Center - 11) * 2));

            // The start angle is the arctangent of the vertical distance from the centre to 3
            // pixels below the control's top, divided by Center − arcBarWidth + 10.
            Angle_start = (Center - parentCenter.Y - 3d) / (Center - arcBarWidth + 10d);
            Angle_start = Math.Atan(Angle_start);//开始边线角度

            float TR__XX = Center - parentCenter.X;
            float TR__YY = Center - parentCenter.Y;
            // True when the control's bottom-left corner lies inside the circle. The end angle is
            // then taken from the bottom edge; otherwise it is taken from the point where the
            // circle meets the control's left edge. 0.01 radians is then trimmed off the end.
            Boolean Angle2_end = (TR__XX * TR__XX + (this.Height - TR__YY) * (this.Height - TR__YY) <= Radius * Radius);
            Angle_end = Angle2_end ? (parentCenter.Y + this.Height - Center) / Math.Sqrt(Radius * Radius - (this.Height - TR__YY) * (this.Height - TR__YY)) : Math.Sqrt(Radius * Radius - TR__XX * TR__XX) / (Center - arcBarWidth + 10d);
            Angle_end = Math.Atan(Angle_end) - 0.01;

            // Angles are placed around 2π, with the start above the horizontal through the centre
            // and the end below it.
            Angle_start = 6.2831853 - Angle_start;
            Angle_end = 6.2831853 + Angle_end;

            BitmapData bitdata;
            Rectangle rect = new Rectangle(0, 0, bmpBack.Width, bmpBack.Height);
            // AGG draws straight into the locked 32 bpp pixel memory; UnlockBits must follow
            // before the bitmap is used again.
            bitdata = bmpBack.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppPArgb);
            IntPtr srcScanPtr = bitdata.Scan0;

            // Draws the track in BaseColor over beBackColor straight into the locked pixels.
            AGGManager.DrawArcScrollBarBase(srcScanPtr, bmpBack.Width, bmpBack.Height,
                new ArcScrollBarDescribe(new Point(Center - parentCenter.X, Center - parentCenter.Y), Radius, LineWidth, BaseColor,
                beBackColor, (float)Angle_start, (float)Angle_end, 0f, 0f));

            bmpBack.UnlockBits(bitdata);
        }

        /// <summary>
        /// Repeats the Parent setter's geometry and needs a non-null Parent. In arc mode it also
        /// drops the cached bitmap so the next paint rebuilds it for the new position.
        /// </summary>
        public void ReSize()
        {
            if (isArcBar)
            {
                double TR__YY = Center - Parent.PointToScreen(new System.Drawing.Point(0, 0)).Y - 5;
                arcBarWidth = Center - (int)Math.Sqrt(Math.Max(0, Radius * Radius - TR__YY * TR__YY));
                arcBarWidth = arcBarWidth % 2 == 0 ? arcBarWidth : arcBarWidth + 1;
                Location = new Point(Parent.Width - 1 - arcBarWidth, 0);
                Size = new Size(arcBarWidth, Parent.Height);
                if (bmpBack != null)
                {
                    bmpBack.Dispose();
                    bmpBack = null;
                }
            }
            else
            {
                Location = new Point(Parent.Width - 1 - Scroller.SBWidth, 2);
                Size = new Size(Scroller.SBWidth, Parent.Height - 4);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The thumb is laid out in a track nPage pixels long. For example, with nMin 0, nMax
            // 1000, nPage 200 and nPos 400, pos = 400·200/1000 = 80 and height = 200·200/1000 =
            // 40.
            int nMax_Sub_nMin = Scroller.ScrollInfo.nMax - Scroller.ScrollInfo.nMin;
            // Prevents division by zero when nMax equals nMin.
            nMax_Sub_nMin = nMax_Sub_nMin == 0 ? 1 : nMax_Sub_nMin;
            int rectHeight_Sub_nMax_Sub_nMin = Scroller.ScrollInfo.nPage;
            int rectHeight_Sub_nMax_Sub_nMin_Mul_nPos = Scroller.ScrollInfo.nPos * rectHeight_Sub_nMax_Sub_nMin;
            int rectHeight = Scroller.ScrollInfo.nPage * rectHeight_Sub_nMax_Sub_nMin;
            int pos = rectHeight_Sub_nMax_Sub_nMin_Mul_nPos / nMax_Sub_nMin;
            int height = rectHeight / nMax_Sub_nMin;

            Bitmap bmp;
            Graphics g;

            if (isArcBar)
            {
                // Draws on a copy so the thumb never lands in the cache. Reading BMP first also
                // guarantees that the angles read below have been computed.
                bmp = new Bitmap(BMP);
                g = Graphics.FromImage(bmp);

                Point parentCenter = Parent.PointToScreen(Location);

                double begin = Angle_start;
                // With the example above, the thumb spans 40/200 = 0.2 of the angle range,
                // starting 80/200 = 0.4 of the way from Angle_start.
                double end = height * 1d / rectHeight_Sub_nMax_Sub_nMin;
                double begin_plus = (Angle_end - Angle_start) * end;
                begin = pos * 1d / rectHeight_Sub_nMax_Sub_nMin * (Angle_end - Angle_start) + Angle_start;
                end = begin + begin_plus;

                BitmapData bitdata;
                Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
                bitdata = bmp.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppPArgb);
                IntPtr srcScanPtr = bitdata.Scan0;
                AGGManager.DrawArcScrollBar(srcScanPtr, bmp.Width, bmp.Height, new ArcScrollBarDescribe(new Point(Center - parentCenter.X, Center - parentCenter.Y), Radius, LineWidth, ScrollColor,
                    ScrollColor, (float)begin, (float)end, 0f, 0f));
                bmp.UnlockBits(bitdata);

                // Black pixels are skipped, so only the disc and the arcs cover what lies
                // underneath.
                GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, bmp, new Rectangle(0, 0, Width, Height), new Rectangle(0, 0, Width, Height), Color.Black);
                g.Dispose();
                bmp.Dispose();
            }
            else
            {
                // A new bitmap is built on each paint. The thumb is centred horizontally within
                // SBWidth and drawn at pos with height taken from the scroller's info.
                bmp = new Bitmap(Width, Height);
                g = Graphics.FromImage(bmp);
                g.Clear(Scroller.SBColor);
                Brush brush = new SolidBrush(Scroller.SBThumbColor);
                g.FillRectangle(brush, new Rectangle((Scroller.SBWidth - Scroller.SBThumbWidth) / 2, pos, Scroller.SBThumbWidth, height));
                brush.Dispose();
                e.Graphics.DrawImage(bmp, 0, 0);
                g.Dispose();
                bmp.Dispose();
            }
        }

        /// <summary>
        /// Called back by the scroller; it does nothing while the bar has no parent. Showing the
        /// bar moves it back to the parent's right edge. Setting Visible also updates VisibleReal.
        /// </summary>
        protected override void DrawScrollBar(AnimationScroller scroller, Graphics graphics, bool bShow, int newPos)
        {
            if (Parent != null)
            {
                if (bShow)
                {
                    if (isArcBar)
                    {
                        Location = new Point(Parent.Width - 1 - arcBarWidth, 0);
                    }
                    else
                        Location = new Point(Parent.Width - 2 - Scroller.SBWidth, 2);
                }
                Visible = bShow;
            }
        }
    }
}
