/*
 * Paints a centered row of page dots, one image per page, with the active image at the selected
 * index. Each paint goes to an off-screen bitmap over a background from ParentBackGround, from
 * GraphicsHelper.DrawBackground when Transparent, or from BackColor, and the bitmap is then copied
 * to the screen. SetSelectedPage checks an index against TotalPageNo and calls OnPageIndexChanged;
 * the properties only change state and repaint.
 */
using System.Windows.Forms;
using System.Drawing;
using VALDENOR.Windows.Helper;

namespace VALDENOR.Windows.Controls
{
    public class ucPageIndicator : ucBaseControl
    {
        private Image pointActive = Resources.ImagesManager.Control.Point_Active;
        private Image pointNormal = Resources.ImagesManager.Control.Point_Normal;

        private const int Point_Gap = 10;
        private const int Point_Height = 20;
        private Image parentBackGroundImage = null;

        public Image ParentBackGround
        {
            get { return parentBackGroundImage; }
            set { parentBackGroundImage = value; }
        }
        public int TotalPageNo
        {
            get { return _TotalPageNo; }
            set
            {
                // Zero, negative and unchanged values are ignored, so the count stays at least 1
                // and Refresh runs only on a real change.
                if (_TotalPageNo != value && value > 0)
                {
                    _TotalPageNo = value;
                    Refresh();
                }
            }
        }

        public int SelectedPageIndex
        {
            get { return _SelectedPageIndex; }
            set
            {
                // Only negative and unchanged values are rejected here; SetSelectedPage is the
                // path that also bounds the index by TotalPageNo and calls OnPageIndexChanged.
                if (_SelectedPageIndex != value && value >= 0)
                {
                    _SelectedPageIndex = value;
                    Refresh();
                }
            }
        }

        public delegate void OnPageIndexChangedHandler(int currentPageIndex, int Count);
        private int _TotalPageNo = 1;
        private int _SelectedPageIndex = 0;


        /// <summary>
        /// Called with (SelectedPageIndex, TotalPageNo) after SetSelectedPage changes the page;
        /// setting SelectedPageIndex directly does not call it.
        /// </summary>
        public OnPageIndexChangedHandler OnPageIndexChanged = null;

        public ucPageIndicator()
        {
            BackColor = VALDENOR.Resources.ThemesManager.Theme.BackColor;
        }

        private bool _transparent = true;


        [System.ComponentModel.DefaultValue(true)]
        public bool Transparent
        {
            get { return _transparent; }
            set
            {
                _transparent = value;
            }
        }

        /// <summary>
        /// 序列化时，检测指定的属性是否应该被序列化。
        /// </summary>
        private bool ShouldSerializeTransparent()
        {
            // Under the designer's ShouldSerialize naming rule, Transparent is written out only
            // when false, matching its DefaultValue of true.
            return !Transparent;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Bitmap surface = new Bitmap(Width, Height);
            Graphics graphicsOfSurface = System.Drawing.Graphics.FromImage(surface);
            int pageNo = this.TotalPageNo;

            if (parentBackGroundImage != null)
            {
                // Copies the part of ParentBackGround under this control, taking Location as a
                // position inside that image, so the image has to be laid out in the parent's
                // coordinates.
                graphicsOfSurface.DrawImage(parentBackGroundImage, 0, 0, new Rectangle(this.Location.X, this.Location.Y, Width, this.Height), GraphicsUnit.Pixel);
            }
            else
            {
                if (Transparent)
                    GraphicsHelper.DrawBackground(graphicsOfSurface, this as Control);
                else
                    graphicsOfSurface.Clear(BackColor);
            }

            int pos_X, x;
            if (pageNo > 1)
            {
                // pageNo dots need pageNo widths plus pageNo − 1 gaps; with 3 pages, a 10-pixel
                // dot and Width 100 the row is 2 × 20 + 10 = 50 wide, so pos_X = 25 and the dots
                // start at 25, 45 and 65.
                pos_X = (Width - ((pageNo - 1) * (pointNormal.Width + Point_Gap) + pointNormal.Width)) / 2;
                for (x = 0; x < pageNo; x++)
                {
                    if (x == SelectedPageIndex)
                    {
                        // Both images step by the normal image's width and are centered vertically
                        // by the active image's height.
                        graphicsOfSurface.DrawImage(pointActive, pos_X + x * (pointNormal.Width + Point_Gap), (Height - pointActive.Height) / 2);
                    }
                    else
                    {
                        graphicsOfSurface.DrawImage(pointNormal, pos_X + x * (pointNormal.Width + Point_Gap), (Height - pointActive.Height) / 2);
                    }

                }
            }
            //显示到主界面上
            e.Graphics.DrawImage(surface, 0, 0);
            //释放资源
            surface.Dispose();
            surface = null;
            graphicsOfSurface.Dispose();
            graphicsOfSurface = null;
        }

        /// <summary>
        /// Left empty because OnPaint fills the whole surface itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// 设置选择的页面，如果参数错误，则返回false
        /// </summary>
        public bool SetSelectedPage(int pageIndex)
        {
            // An out-of-range index returns false with nothing changed; choosing the current page
            // returns true but raises no callback.
            if (pageIndex < 0 || pageIndex >= TotalPageNo) return false;
            if (SelectedPageIndex != pageIndex)
            {
                SelectedPageIndex = pageIndex;
                if (OnPageIndexChanged != null) OnPageIndexChanged(SelectedPageIndex, TotalPageNo);
            }
            return true;
        }
    }
}
