/*
 * A paged grid control that lays out a fixed RowCount × ColumnCount page of items and asks the
 * GetPageData callback for one page's items at a time, while OnDrawItem paints each item's
 * content. Setting TotalItemCount derives TotalPageCount, which in turn clamps CurrentPageIndex,
 * and every change to either raises OnPageIndexChanged. All painting goes through DrawPage: it
 * composes the page into an off-screen bitmap that is wider than the control by a transition strip
 * on each side, then either blits it in one step or slides it in. Presses in WndProc are
 * hit-tested against the same cell geometry, the pressed cell is repainted on its own, and a
 * release on the same cell toggles its check state and raises OnItemClicked. Touch gestures turn
 * pages on a long pan or a fast scroll, and turn hold and select gestures into a simulated press
 * and release.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

using SelreFen.OS;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using System.Threading;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// TValue is the per-item data handed to the callbacks. TCheckedValue is what is stored for
    /// each checked item, produced by GetCheckedDictionaryValue. Derived grids customise the
    /// control by overriding DrawPage, DrawItem, DrawItemContent, DrawActiveItem or OnLButtonDown.
    /// </summary>
    public class ucGenericPageGrid<TValue, TCheckedValue> : ucUserControl
    {
        /// <summary>
        /// Shared formats for vertically centred text that is left-aligned, right-aligned or
        /// centred. Because these are static fields of a generic class, each closed
        /// TValue/TCheckedValue combination gets its own set, and the static constructor configures
        /// that set once.
        /// </summary>
        public static readonly StringFormat MiddleLeftFormat = new StringFormat();
        public static readonly StringFormat MiddleRightFormat = new StringFormat();
        public static readonly StringFormat MiddleCenterFormat = new StringFormat();

        static ucGenericPageGrid()
        {
            MiddleLeftFormat.Alignment = StringAlignment.Near;
            MiddleLeftFormat.LineAlignment = StringAlignment.Center;

            MiddleRightFormat.Alignment = StringAlignment.Far;
            MiddleRightFormat.LineAlignment = StringAlignment.Center;

            MiddleCenterFormat.Alignment = StringAlignment.Center;
            MiddleCenterFormat.LineAlignment = StringAlignment.Center;

        }

        /// <summary>
        /// Each instance owns this font and brush. They are passed to every DrawItem and OnDrawItem
        /// call and are released in Dispose.
        /// </summary>
        protected Font _textFont = new Font("Lucida Sans Unicode", 12F, FontStyle.Regular);
        protected Brush _textBrush = new SolidBrush(ThemesManager.Theme.InfoTextClr);

        /// <summary>
        /// The border colour and width are only used when ItemBorder is true, in DrawItem and
        /// DrawItemContent.
        /// </summary>
        protected Color _borderColor = ThemesManager.Theme.LightLineClr;
        protected int _borderWidth = 1;
        private bool _itemBorder = false;
        public bool ItemBorder
        {
            get
            {
                return _itemBorder;
            }

            set
            {
                _itemBorder = value;
            }
        }

        /// <summary>
        /// Width in pixels of the hidden strip on each side of DrawPage's bitmap. Cells are shifted
        /// right by this amount and the bitmap is blitted at -150, so the strips fall outside the
        /// control. OnGesture also uses it as the pan distance needed to turn a page.
        /// </summary>
        protected int _TransitionAreaWidth = 150; // 拖动区域宽度
        /// <summary>
        /// These flip arrows are drawn into the side strips, so they only come into view while a
        /// page slides in.
        /// </summary>
        protected Image _leftImage = ImagesManager.Control.Flip_Left;
        protected Image _rightImage = ImagesManager.Control.Flip_Right;

        #region 边距

        /// <summary>
        /// None of the margin or gap setters repaint the control. New values take effect on the
        /// next draw, and hit-testing uses them at once, because both compute cell rectangles from
        /// these fields.
        /// </summary>
        private int _topMargin = 6;
        public int TopMargin
        {
            get
            {
                return _topMargin;
            }
            set
            {
                _topMargin = value;
            }
        }

        private int _bottomMargin = 6;
        public int BottomMargin
        {
            get
            {
                return _bottomMargin;
            }
            set
            {
                _bottomMargin = value;
            }
        }

        private int _leftMargin = 15;
        public int LeftMargin
        {
            get
            {
                return _leftMargin;
            }
            set
            {
                _leftMargin = value;
            }
        }

        private int _rightMargin = 15;
        public int RightMargin
        {
            get
            {
                return _rightMargin;
            }
            set
            {
                _rightMargin = value;
            }
        }

        private int _horizonGap = 10;
        public int HorizonGap
        {
            get
            {
                return _horizonGap;
            }
            set
            {
                _horizonGap = value;
            }
        }

        private int _verticalGap = 6;
        public int VerticalGap
        {
            get
            {
                return _verticalGap;
            }
            set
            {
                _verticalGap = value;
            }
        }

        #endregion

        #region 行、列、项数量

        /// <summary>
        /// RowCount and ColumnCount must be positive, because ItemHeight and ItemWidth divide by
        /// them. Changing either one does not recompute TotalPageCount, which is only derived when
        /// TotalItemCount is assigned.
        /// </summary>
        private int _rowCount = 4;
        public int RowCount
        {
            get
            {
                return _rowCount;
            }
            set
            {
                _rowCount = value;
            }
        }

        private int _columnCount = 3;
       
        public int ColumnCount
        {
            get
            {
                return _columnCount;
            }
            set
            {
                _columnCount = value;
            }
        }

        /// <summary>
        /// Integer division spreads the remaining height across the rows. Example: Height 300 with
        /// margins 6+6, gap 6 and 4 rows gives (300-12-18)/4 = 67. With the page indicator shown,
        /// another 15 is removed first: 255/4 = 63.
        /// </summary>
        public int ItemHeight
        {
            get
            {
                if (IsPageIndicator)
                {
                    return (this.Height - TopMargin - BottomMargin - VerticalGap * (RowCount - 1) - PageIndicatorHeight) / RowCount;
                }
                else
                    return (this.Height - TopMargin - BottomMargin - VerticalGap * (RowCount - 1)) / RowCount;
            }
        }

        public virtual int ItemWidth
        {
            get
            {
                // Example: Width 480 with margins 15+15, gap 10 and 3 columns gives (480-30-20)/3
                // = 143. Any leftover pixels stay unused at the right edge.
                return (this.Width - LeftMargin - RightMargin - HorizonGap * (ColumnCount - 1)) / ColumnCount;
            }
        }

        public int ItemsPerPage
        {
            get
            {
                // This is also the stride that turns an in-page position into a global item index:
                // page*ItemsPerPage + position.
                return RowCount * ColumnCount;
            }
        }

        protected int _totalItemCount = 0;
        public int TotalItemCount
        {
            get
            {
                return _totalItemCount;
            }
            set
            {
                // Negative counts and unchanged values are ignored. The page count is a ceiling
                // division. Example: 13 items at 12 per page gives (13+11)/12 = 2 pages. A count
                // of 0 computes 0 pages, which the TotalPageCount setter raises to 1.
                if (_totalItemCount != value && value >= 0)
                {
                    _totalItemCount = value;
                    TotalPageCount = (_totalItemCount + ItemsPerPage - 1) / ItemsPerPage;
                }
            }
        }

        private int _totalPageCount = 1;
        public int TotalPageCount
        {
            get
            {
                return _totalPageCount;
            }
            private set
            {
                // The page count is kept at 1 or more. The current index is pulled back onto the
                // last page if it now lies beyond it, and listeners are told both values.
                if (_totalPageCount != value)
                {
                    _totalPageCount = (value <= 0) ? 1 : value;

                    if (_currentPageIndex >= _totalPageCount) _currentPageIndex = _totalPageCount - 1;

                    if (OnPageIndexChanged != null) OnPageIndexChanged(_currentPageIndex, _totalPageCount);
                }
            }
        }

        private int _currentPageIndex = 0;
        public int CurrentPageIndex
        {
            get
            {
                return _currentPageIndex;
            }
            private set
            {
                // Any value up to the last page, or 0, is accepted. The setter itself does not
                // reject negative values; SetCurrentPage and the UpdatePage overloads that take an
                // index check the lower bound before assigning.
                if (_currentPageIndex != value && (value <= TotalPageCount - 1 || value == 0))
                {
                    _currentPageIndex = value;

                    if (OnPageIndexChanged != null) OnPageIndexChanged(_currentPageIndex, (_totalPageCount == 0) ? 1 : _totalPageCount);
                }
            }
        }
        #endregion

        #region 项样式

        /// <summary>
        /// _image is drawn on unchecked items and on every item in the Next and Radio styles.
        /// _checkedImage is drawn on checked items in the Check style. _checkedImageActive replaces
        /// it while a checked item is pressed.
        /// </summary>
        protected ListItemStyle _itemStyle = ListItemStyle.None;
        protected Image _image = null;

        protected Image _checkedImage = ImagesManager.Control.List_Checked;
        protected Image _checkedImageActive = ImagesManager.Control.List_Checked_Actived;

        /// <summary>
        /// Keys are global item indexes (page*ItemsPerPage + position), so the keys only match
        /// items while RowCount and ColumnCount stay the same.
        /// </summary>
        protected Dictionary<int, TCheckedValue> _checkedItems = new Dictionary<int, TCheckedValue>(0);
        /// <summary>
        /// Height reserved at the bottom for the page dots. ItemHeight subtracts it only when
        /// IsPageIndicator is true.
        /// </summary>
        protected int PageIndicatorHeight = 15;

        public bool IsPageIndicator = false;
        public virtual ListItemStyle ItemStyle
        {
            get
            {
                return _itemStyle;
            }
            set
            {
                // The images are swapped only when the style actually changes. Assigning the same
                // style again keeps the current images and check states.
                if (value != _itemStyle)
                {
                    _itemStyle = value;

                    switch (_itemStyle)
                    {
                        case ListItemStyle.Next:
                            _image = ImagesManager.General.DetailArrow;
                            _checkedImage = _image;
                            break;
                        case ListItemStyle.Radio:
                            _image = ImagesManager.Control.Radio_UnChecked;
                            _checkedImage = ImagesManager.Control.Radio_Checked;
                            break;
                        case ListItemStyle.Check:
                            // Entering the Check style replaces the dictionary, so any earlier
                            // check states are dropped. The item count only serves as the initial
                            // capacity.
                            _checkedItems = new Dictionary<int, TCheckedValue>(_totalItemCount);
                            _image = ImagesManager.Control.List_UnChecked;
                            _checkedImage = ImagesManager.Control.List_Checked;
                            break;
                        default:
                            _image = null;
                            _checkedImage = null;
                            break;
                    }
                }
            }
        }

        #region 圆角绘制

        private bool _IsRoundItem = false;
        public bool IsRoundItem
        {
            // The setters of IsRoundItem, RoundDiameter and the round colours call Refresh only
            // when the value changes, which repaints the whole page through OnPaint.
            get { return _IsRoundItem; }
            set
            {
                if (_IsRoundItem != value)
                {
                    _IsRoundItem = value;
                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// A ShouldSerialize method that returns false tells the WinForms designer not to write
        /// this property into generated code, so the runtime default is kept.
        /// </summary>
        private bool ShouldSerializeIsRoundItem()
        {
            return false;
        }

        /// <summary>
        /// Corner diameter passed as both the width and height of the rounded corners in
        /// Native.RoundRect.
        /// </summary>
        private int _RoundDiameter = 8;
        public int RoundDiameter
        {
            get { return _RoundDiameter; }
            set
            {
                if (_RoundDiameter != value)
                {
                    _RoundDiameter = value;
                    this.Refresh();
                }
            }
        }
        private bool ShouldSerializeRoundDiameter()
        {
            return false;
        }

        private Color _RoundItemBackColor = ThemesManager.Theme.FullScreenBackColor;
        public System.Drawing.Color RoundItemBackColor
        {
            get { return _RoundItemBackColor; }
            set
            {
                if (_RoundItemBackColor != value)
                {
                    _RoundItemBackColor = value;
                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// 取消颜色属性的Internet属性设置后不显示问题。
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeRoundItemBackColor() { return false; }

        /// <summary>
        /// Fill colour of a round item at rest. The Actived colour below replaces it while the item
        /// is pressed, in DrawActiveItem.
        /// </summary>
        private Color _RoundItemButtonBackColor = ThemesManager.Theme.FullScreenBackColor;
        public System.Drawing.Color RoundItemButtonBackColor
        {
            get { return _RoundItemButtonBackColor; }
            set
            {
                if (_RoundItemButtonBackColor != value)
                {
                    _RoundItemButtonBackColor = value;
                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// 取消颜色属性的Internet属性设置后不显示问题。
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeRoundItemButtonBackColor() { return false; }

        private Color _RoundItemButtonActivedBackColor = ThemesManager.Theme.ButtonActivedBackColor;
        public System.Drawing.Color RoundItemButtonActivedBackColor
        {
            get { return _RoundItemButtonActivedBackColor; }
            set
            {
                if (_RoundItemButtonActivedBackColor != value)
                {
                    _RoundItemButtonActivedBackColor = value;
                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// 取消颜色属性的Internet属性设置后不显示问题。
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeRoundItemButtonActivedBackColor() { return false; }

        #endregion

        #endregion

        #region 绘制界面事件

        /// <summary>
        /// GetPageData must return the items of the given page in display order. Element 0 is
        /// global item pageIndex*ItemsPerPage. A null list makes DrawPage draw nothing and makes
        /// presses select nothing.
        /// </summary>
        public delegate List<TValue> GetPageDataHandler(int pageIndex);
        /// <summary>
        /// Called after the cell background is filled and before the border and style image are
        /// drawn, so it paints only the item's own content.
        /// </summary>
        public delegate void OnDrawItemHandler(Graphics g, TValue obj, Rectangle itemRect, Font textFont, Brush textBrush);

        /// <summary>
        /// Receives the zero-based page index and the page count, which the setters keep at 1 or
        /// more.
        /// </summary>
        public delegate void OnPageIndexChangedHandler(int currentPageIndex, int Count);
        /// <summary>
        /// Raised from OnLButtonUp with the released item, after any check toggle has been applied.
        /// </summary>
        public delegate void OnItemClickedHandler(TValue bindingObj);

        public OnDrawItemHandler OnDrawItem = null;
        public OnItemClickedHandler OnItemClicked = null;
        public GetPageDataHandler GetPageData = null;
        public OnPageIndexChangedHandler OnPageIndexChanged = null;

        #endregion

        #region 项点击状态维护

        /// <summary>
        /// Press state. OnLButtonDown sets it only when the press lands on a cell that has data.
        /// OnLButtonUp consumes and clears it, and a gesture page turn also clears the selection.
        /// </summary>
        protected bool _IsListItemDown = false;
        protected TValue _selectedItemBindObj = default(TValue);
        protected int _selectedIndexInPage = -1;

        #endregion

        #region 手势维护

        /// <summary>
        /// Values compared against GESTUREINFO.dwID in OnGesture. Any other ID falls to the default
        /// case, which returns false so base.WndProc handles the message.
        /// </summary>
        private const int GID_BEGIN = 1;
        private const int GID_END = 2;
        private const int GID_PAN = 4;
        private const int GID_SCROLL = 8;
        private const int GID_HOLD = 9;
        private const int GID_SELECT = 10;
        private const int GID_DOUBLESELECT = 11;

        /// <summary>
        /// Location recorded at GID_BEGIN. Each GID_PAN measures its horizontal distance from this
        /// point.
        /// </summary>
        POINTS _PanStartPt = new POINTS();
        /// <summary>
        /// When true, GID_PAN and GID_SCROLL are ignored. It starts true, so nothing turns until a
        /// GID_BEGIN clears it. A successful turn sets it again, so one gesture turns at most one
        /// page.
        /// </summary>
        bool _IsPageTurning = true;

        #endregion

        #region 重构

        public ucGenericPageGrid()
        {
            this.BackColor = ThemesManager.Theme.MainScreenBackColor;
            ItemBorder = false;
        }

        #region 更新页

        public bool SetCurrentPage(int pageIndex)
        {
            // The page must exist. The direction is true when moving forward and false when moving
            // back, and is passed to UpdatePage.
            if (pageIndex < 0 || (pageIndex >= TotalPageCount && TotalPageCount != 0)) return false;    // 如果下一页不存在，返回

            if (pageIndex < CurrentPageIndex) return UpdatePage(pageIndex, false);
            else return UpdatePage(pageIndex, true);
        }

        /// <summary>
        /// 更新当前页
        /// </summary>
        public void UpdateCurrentPage()
        {
            // Pulls the index back to the last page, for example after items were removed, and
            // then redraws without animation.
            int endPageIndex = (TotalPageCount == 0) ? 0 : TotalPageCount - 1;

            if (CurrentPageIndex >= endPageIndex) CurrentPageIndex = endPageIndex;
            UpdatePage();
        }

        /// <summary>
        /// 移动到第一页
        /// </summary>
        public void UpdateFirstPage()
        {
            // Index 0 is always accepted by the setter, so this always shows the first page. The
            // event fires only if the index actually changes.
            CurrentPageIndex = 0;
            UpdatePage();
        }

        /// <summary>
        /// 移动到最后一页
        /// </summary>
        public void UpdateLastPage()
        {
            CurrentPageIndex = (TotalPageCount == 0) ? 0 : TotalPageCount - 1;
            UpdatePage();
        }

        /// <summary>
        /// 更新界面
        /// </summary>
        private void UpdatePage()
        {
            // Draws straight onto a Graphics created for the control, outside the normal paint
            // cycle, and disposes it right afterwards.
            if (GetPageData != null)
            {
                Graphics g = this.CreateGraphics();
                DrawPage(g, CurrentPageIndex, GetPageData(CurrentPageIndex), new Point(0, 0), false, false);
                g.Dispose();
                g = null;
            }
        }

        private void UpdatePage(Point location)
        {
            if (GetPageData != null)
            {
                Graphics g = this.CreateGraphics();
                // The given location is handed to DrawPage as the blit offset. DrawPage then draws
                // its wide bitmap at location.X - _TransitionAreaWidth.
                DrawPage(g, CurrentPageIndex, GetPageData(CurrentPageIndex), location, false, false);
                g.Dispose();
                g = null;
            }
        }

        /// <summary>
        /// 更新界面
        /// </summary>
        /// <param name="pageIndex">新的界面的索引值</param>
        /// <param name="direction">true:从右向左滑动　false:从左向右滑动</param>
        /// <returns></returns>
        private bool UpdatePage(int pageIndex, bool direction)
        {
            if (GetPageData != null)
            {
                // Returns false when there is no GetPageData or no such page. OnGesture relies on
                // this to leave _IsPageTurning false, so a continuing pan can still try again.
                if (pageIndex < 0 || (pageIndex >= TotalPageCount && TotalPageCount != 0)) return false; // 如果下一页不存在，返回

                CurrentPageIndex = pageIndex;
                Graphics g = this.CreateGraphics();
                DrawPage(g, CurrentPageIndex, GetPageData(CurrentPageIndex), new Point(0, 0), false, direction);
                g.Dispose();
                g = null;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 更新界面
        /// </summary>
        /// <param name="pageIndex">新的界面的索引值</param>
        /// <param name="direction">true:从右向左滑动　false:从左向右滑动</param>
        /// <returns></returns>
        private bool UpdatePageSlowly(int pageIndex, bool direction)
        {
            if (GetPageData != null)
            {
                if (pageIndex < 0 || (pageIndex >= TotalPageCount && TotalPageCount != 0)) return false; // 如果下一页不存在，返回

                CurrentPageIndex = pageIndex;
                Graphics g = this.CreateGraphics();
                // Same as UpdatePage(int, bool), except that slowly is true, so DrawPage runs the
                // blocking slide animation before returning.
                DrawPage(g, CurrentPageIndex, GetPageData(CurrentPageIndex), new Point(0, 0), true, direction);
                g.Dispose();
                g = null;
                return true;
            }
            else
                return false;
        }

        #endregion

        /// <summary>
        /// 选取界面上的所有项
        /// </summary>
        public void CheckCurrentPageItems(bool isChecked)
        {
            int endPageIndex = (TotalPageCount == 0) ? 0 : TotalPageCount - 1;

            // Clamps the index the same way as UpdateCurrentPage, so the checks apply to the page
            // that is actually shown.
            if (CurrentPageIndex >= endPageIndex) CurrentPageIndex = endPageIndex;

            if (GetPageData != null)
            {
                List<TValue> dataList = GetPageData(CurrentPageIndex);

                if (dataList != null && dataList.Count > 0)
                {
                    // Global index of the first item on this page, used as the base dictionary
                    // key. Example: page 2 at 12 per page starts at key 24.
                    int startIndex = CurrentPageIndex * ItemsPerPage;
                    int dataCount = dataList.Count;

                    if (isChecked)
                    {
                        for (int i = 0; i < ItemsPerPage && i < dataCount; i++)
                        {
                            // Stored regardless of ItemStyle. Check marks are only painted in the
                            // Check style, though.
                            _checkedItems[startIndex + i] = GetCheckedDictionaryValue(dataList[i]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < ItemsPerPage && i < dataCount; i++)
                        {
                            _checkedItems.Remove(startIndex + i);
                        }
                    }

                    // Repaints the whole page so that every cell shows its new check image.
                    UpdatePage();
                }
            }
        }

        /// <summary>
        /// 获取选择的值列表
        /// </summary>
        /// <returns></returns>
        public TCheckedValue[] GetCheckedValues()
        {
            // Values come out in the dictionary's enumeration order, which is not guaranteed to
            // follow item index.
            TCheckedValue[] ReturnObj = new TCheckedValue[_checkedItems.Count];

            int i = 0;
            foreach (KeyValuePair<int, TCheckedValue> kv in _checkedItems)
            {
                ReturnObj[i++] = kv.Value;
            }

            return ReturnObj;
        }

        /// <summary>
        /// 清除所有选择项
        /// </summary>
        public void ClearCheckedItems()
        {
            // Nothing is repainted here, so check marks stay on screen until the next redraw.
            _checkedItems.Clear();
        }

        /// <summary>
        /// Hook that maps an item to the value stored when it is checked. The base version stores
        /// default(TCheckedValue), so GetCheckedValues returns only defaults unless a derived class
        /// overrides it.
        /// </summary>
        protected virtual TCheckedValue GetCheckedDictionaryValue(TValue value)
        {
            return default(TCheckedValue);
        }

        #region 绘制函数

        /// <summary>
        /// 绘制界面
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // With no GetPageData the control is only cleared. Because OnPaintBackground is empty,
            // this is the only erase the control gets.
            if (GetPageData != null)
                DrawPage(e.Graphics, CurrentPageIndex, GetPageData(CurrentPageIndex), new Point(0, 0), false, false);
            else
                e.Graphics.Clear(this.BackColor);
        }

        /// <summary>
        /// 绘制界面
        /// </summary>
        /// <param name="g">画面设备</param>
        /// <param name="pageIndex">页索引</param>
        /// <param name="dataList">各项数据 null表示忽略参数pageIndex所指定的数据</param>
        /// <param name="slowly">是否需要缓慢移动效果</param>
        /// <param name="direction">滑动方向</param>
        protected virtual void DrawPage(Graphics g, int pageIndex, List<TValue> dataList, Point location, bool slowly, bool direction)
        {
            // An out-of-range page or a null list leaves the surface untouched, including any
            // earlier contents.
            if (pageIndex < 0 || pageIndex >= TotalPageCount || dataList == null) return;  // 如果页不存在，返回

            // The bitmap is the control plus one transition strip on each side. Example: Width 480
            // gives 480 + 300 = 780 pixels.
            Bitmap bitMap = new Bitmap(Width + _TransitionAreaWidth * 2, Height);
            Graphics newG = Graphics.FromImage(bitMap);
            newG.Clear(this.BackColor);

            // Example: 13 items at 12 per page leaves 1 item on page 1. The loop is also bounded
            // by the list length and by ItemsPerPage.
            int itemsInPage = TotalItemCount - pageIndex * ItemsPerPage;
            if (itemsInPage < 0) itemsInPage = 0;

            int firstIndex = pageIndex * ItemsPerPage;

            for (int i = 0; i < itemsInPage && i < dataList.Count && i < ItemsPerPage; i++)
            {
                TValue bindObj = dataList[i];
                // Example: with ItemWidth 143, ItemHeight 67 and 3 columns, i = 4 sits in column
                // 1, row 1 at x = 150+15+153 = 318 and y = 6+73 = 79.
                int x = _TransitionAreaWidth + LeftMargin + (i % ColumnCount) * (ItemWidth + HorizonGap);
                int y = TopMargin + (i / ColumnCount) * (ItemHeight + VerticalGap);

                Rectangle rect = new Rectangle(x, y, ItemWidth, ItemHeight);
                DrawItem(newG, firstIndex + i, bindObj, rect, _textFont, _textBrush);
            }

            // 绘制左右区域指示图片
            GraphicsHelper.DrawImage(newG, _leftImage, new Rectangle(0, (Height - _leftImage.Height) / 2,
                _leftImage.Width, _leftImage.Height), Alignment.MiddleCenter);
            // The right arrow goes into the right strip, which starts at Width +
            // _TransitionAreaWidth in bitmap coordinates.
            GraphicsHelper.DrawImage(newG, _rightImage, new Rectangle(Width + _TransitionAreaWidth, (Height - _rightImage.Height) / 2,
                _rightImage.Width, _rightImage.Height), Alignment.MiddleCenter);
            // Dots are drawn only when there are at least two pages. They are composed in a
            // separate bitmap 15 pixels per page wide, each 10×10 at x = 5 + i*15, with the active
            // page using a different image.
            if (IsPageIndicator && TotalPageCount > 1)
            {
                Bitmap Indicator_bmp = new Bitmap(TotalPageCount * 15, PageIndicatorHeight);
                Graphics Indicator_g = Graphics.FromImage(Indicator_bmp);
                Indicator_g.Clear(this.BackColor);
                for (int i = 0; i < TotalPageCount; i++)
                {
                    Image img = (i == pageIndex) ? ImagesManager.Control.Point_Active : ImagesManager.Control.Point_Normal;
                    GraphicsHelper.DrawImageWithDefaultColorKey(Indicator_g, img, new Rectangle(5 + i * 15, 2, 10, 10));
                }
                // Centred across the wide bitmap. Since that bitmap is later shifted by
                // -_TransitionAreaWidth, the dots end up centred on the control, inside the
                // reserved bottom band.
                GraphicsHelper.DrawImageWithDefaultColorKey(newG, Indicator_bmp, new Rectangle((Width + _TransitionAreaWidth * 2 - Indicator_bmp.Width) / 2, Height - PageIndicatorHeight, Indicator_bmp.Width, Indicator_bmp.Height));
                Indicator_bmp.Dispose();
                Indicator_g.Dispose();
            }
            // 缓慢移动效果
            if (slowly)
            {
                // Forward slide. The new page enters from the right, and the right arrow is drawn
                // into the left strip, which trails along the page's left edge.
                if (direction) // 向左移动
                {
                    GraphicsHelper.DrawImage(newG, _rightImage, new Rectangle(0, (Height - _leftImage.Height) / 2,
                        _leftImage.Width, _leftImage.Height), Alignment.MiddleCenter);

                    // The offset steps down by 30 pixels each frame with a 5 ms pause. Example:
                    // Width 480 gives frames at 480, 450, …, 30, which is 16 frames. The UI thread
                    // is blocked for the whole loop.
                    location = new Point(Width, 0);
                    while (location.X > 0)
                    {
                        g.Clear(this.BackColor);
                        g.DrawImage(bitMap, location.X - _TransitionAreaWidth, location.Y);

                        location.X -= 30;
                        Thread.Sleep(5);
                    }
                }
                else          // 向右移动
                {
                    GraphicsHelper.DrawImage(newG, _leftImage, new Rectangle(Width + _TransitionAreaWidth, (Height - _rightImage.Height) / 2,
                        _rightImage.Width, _rightImage.Height), Alignment.MiddleCenter);

                    // Backward slide, mirroring the forward one: the page enters from the left,
                    // and the left arrow is drawn into the right strip.
                    location = new Point(-Width, 0);
                    while (location.X < 0)
                    {
                        g.Clear(this.BackColor);
                        g.DrawImage(bitMap, location.X - _TransitionAreaWidth, location.Y);

                        location.X += 30;
                        Thread.Sleep(5);
                    }
                }

                // 绘制最终界面
                GraphicsHelper.DrawImage(newG, _leftImage, new Rectangle(0, (Height - _leftImage.Height) / 2,
                    _leftImage.Width, _leftImage.Height), Alignment.MiddleCenter);
                // The normal arrows are restored before the final blit at -_TransitionAreaWidth.
                // That blit hides both strips and leaves the page exactly in place.
                GraphicsHelper.DrawImage(newG, _rightImage, new Rectangle(Width + _TransitionAreaWidth, (Height - _rightImage.Height) / 2,
                    _rightImage.Width, _rightImage.Height), Alignment.MiddleCenter);

                g.DrawImage(bitMap, -_TransitionAreaWidth, location.Y);
            }
            else
                g.DrawImage(bitMap, location.X - _TransitionAreaWidth, location.Y);

            // The bitmap and its Graphics are created on every call and released here.
            newG.Dispose();
            bitMap.Dispose();

            newG = null;
            bitMap = null;
        }

        /// <summary>
        /// 绘制每一项的界面
        /// </summary>
        /// <param name="g">绘图设备</param>
        /// <param name="itemIndex">项的全局索引值 可以用于获取图片以及项状态</param>
        /// <param name="bindingObj">与项绑定的数据</param>
        /// <param name="itemRect">项的矩形区域</param>
        protected virtual void DrawItem(Graphics g, int itemIndex, TValue bindingObj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // The checked image is shown only in the Check style when this global index has a
            // dictionary entry. Otherwise _image is used, which is null for the None style, so no
            // image is drawn.
            Image itemStyleImage = null;
            if (ItemStyle == ListItemStyle.Check && _checkedItems.ContainsKey(itemIndex))
                itemStyleImage = _checkedImage;
            else
                itemStyleImage = _image;

            // 绘制背景
            if (IsRoundItem)
            {
                // For round items the cell is first filled with the control's BackColor so the
                // corners blend in, and then the rounded button shape is drawn over it.
                SolidBrush b = new SolidBrush(this.BackColor);
                g.FillRectangle(b, itemRect);
                b.Dispose();

                SelreFen.OS.Native.RoundRect(g, System.Drawing.Drawing2D.DashStyle.Solid, 1, RoundItemButtonBackColor, RoundItemButtonBackColor, itemRect, RoundDiameter, RoundDiameter);
            }
            else
            {
                SolidBrush b = new SolidBrush(ThemesManager.Theme.ButtonBackClr);
                g.FillRectangle(b, itemRect);
                b.Dispose();
            }

            // OnDrawItem paints content over the background, so the border and style image drawn
            // afterwards stay on top of it.
            if (OnDrawItem != null) OnDrawItem(g, bindingObj, itemRect, textFont, textBrush);

            if (ItemBorder)
            {
                Pen borderPen = new Pen(_borderColor, _borderWidth);
                g.DrawRectangle(borderPen, itemRect);
            }

            // 绘制选择图片
            if (itemStyleImage != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, itemStyleImage, new Rectangle(
                    itemRect.Right - 5 - itemStyleImage.Size.Width, itemRect.Top + 10,
                    itemStyleImage.Width, itemStyleImage.Height), Alignment.MiddleCenter);
        }

        /// <summary>
        /// 绘制每一项的界面（去掉背景）以便提高效率
        /// </summary>
        /// <param name="g">绘图设备</param>
        /// <param name="itemIndex">项的全局索引值 可以用于获取图片以及项状态</param>
        /// <param name="bindingObj">与项绑定的数据</param>
        /// <param name="itemRect">项的矩形区域</param>
        protected virtual void DrawItemContent(Graphics g, int itemIndex, TValue bindingObj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // Draws the content in its resting state. Only the overload below, called with active
            // true from DrawActiveItem, uses the pressed check image.
            DrawItemContent(g, itemIndex, bindingObj, itemRect, textFont, textBrush, false);
        }

        /// <summary>
        /// 绘制每一项的界面（去掉背景）以便提高效率
        /// </summary>
        /// <param name="g">绘图设备</param>
        /// <param name="itemIndex">项的全局索引值 可以用于获取图片以及项状态</param>
        /// <param name="bindingObj">与项绑定的数据</param>
        /// <param name="itemRect">项的矩形区域</param>
        protected virtual void DrawItemContent(Graphics g, int itemIndex, TValue bindingObj, Rectangle itemRect, Font textFont, Brush textBrush, bool active)
        {
            // Same choice as in DrawItem, except that a checked item uses _checkedImageActive
            // while it is pressed.
            Image itemStyleImage = null;
            if (ItemStyle == ListItemStyle.Check && _checkedItems.ContainsKey(itemIndex)) //是否被选取
                if (active)
                    itemStyleImage = _checkedImageActive;
                else
                    itemStyleImage = _checkedImage;
            else
                itemStyleImage = _image;

            // No background is drawn here; the caller must have filled the cell already, as
            // DrawActiveItem does.
            if (OnDrawItem != null) OnDrawItem(g, bindingObj, itemRect, textFont, textBrush);

            if (ItemBorder)
            {
                Pen borderPen = new Pen(_borderColor, _borderWidth);
                g.DrawRectangle(borderPen, itemRect);
            }

            // 绘制选择图片
            if (itemStyleImage != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, itemStyleImage, new Rectangle(
                    itemRect.Right - 5 - itemStyleImage.Size.Width, itemRect.Top + 10,
                    itemStyleImage.Width, itemStyleImage.Height), Alignment.MiddleCenter);
        }

        /// <summary>
        /// Repaints a single cell directly on screen in its pressed or resting look, without
        /// rebuilding the page. OnLButtonDown calls it with active true and OnLButtonUp with false.
        /// </summary>
        protected virtual void DrawActiveItem(int itemIndexInPage, TValue bindObj, bool active)
        {
            Graphics g1 = CreateGraphics();

            // The cell is composed in its own bitmap at (0,0) and then copied to its screen
            // position in one DrawImage call.
            Bitmap bm = new Bitmap(ItemWidth, ItemHeight);//绘制ItemStyle的图标
            Graphics g = Graphics.FromImage(bm);
            Color c;
            Rectangle rect = new Rectangle(0, 0, ItemWidth, ItemHeight);
            if (IsRoundItem)
            {
                g.Clear(this.BackColor);
                c = active ? RoundItemButtonActivedBackColor : RoundItemButtonBackColor;
                Native.RoundRect(g, System.Drawing.Drawing2D.DashStyle.Solid, 1, c, c, rect, RoundDiameter, RoundDiameter);
            }
            else
            {
                c = active ? ThemesManager.Theme.ButtonActivedBackClr : ThemesManager.Theme.ButtonBackClr;
                g.Clear(c);
            }

            // Converts the in-page position to the global index so that the check state is looked
            // up under the same key DrawPage uses.
            DrawItemContent(g, CurrentPageIndex * ItemsPerPage + itemIndexInPage, bindObj, rect, _textFont, _textBrush, active);

            // This is the DrawPage formula without the _TransitionAreaWidth offset, because here
            // the target is the control's own surface.
            int x = LeftMargin + (itemIndexInPage % ColumnCount) * (ItemWidth + HorizonGap);
            int y = TopMargin + (itemIndexInPage / ColumnCount) * (ItemHeight + VerticalGap);

            g1.DrawImage(bm, x, y);
            bm.Dispose();
            g.Dispose();
            g1.Dispose();

            bm = null;
            g = null;
            g1 = null;
        }


        /// <summary>
        /// Left empty so the background is never erased separately. DrawPage's single bitmap blit,
        /// or OnPaint's Clear, covers the client area instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        #endregion

        #region 析构

        /// <summary>
        /// Releases the per-instance font and brush and clears the fields so a second Dispose skips
        /// them, then lets the base class finish.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_textFont != null)
            {
                _textFont.Dispose();
                _textFont = null;
            }
            if (_textBrush != null)
            {
                _textBrush.Dispose();
                _textBrush = null;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region 处理手势等消息

        /// <summary>
        /// Handles left-button presses and gestures itself. Returning IntPtr.Zero for a handled
        /// message skips base.WndProc; everything else is passed on.
        /// </summary>
        protected override IntPtr WndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            bool rct = false;
            switch (msg)
            {
                case WM.LBUTTONDOWN:
                case WM.LBUTTONDBLCLK:
                    // While the screen is locked and a prompt handler is set, a press only shows
                    // the prompt. A locked screen with no handler falls through to normal
                    // handling.
                    if (ScreenLocker.Entity.Locked && ScreenLocker.Entity.OnScreentLockPrompt != null)
                    {
                        if (ScreenLocker.Entity.OnScreentLockPrompt != null)
                            ScreenLocker.Entity.OnScreentLockPrompt();
                    }
                    else
                    {
                        // Presses and releases are ignored until Utils.TouchEnabled is true. The
                        // point decoded from lParam is hit-tested against client-area cell
                        // rectangles.
                        if (Utils.TouchEnabled) rct = this.OnLButtonDown(Native.LParamToPoint(lParam.ToInt32()));
                    }
                    break;
                case WM.LBUTTONUP:
                    if (Utils.TouchEnabled) rct = this.OnLButtonUp(Native.LParamToPoint(lParam.ToInt32()));
                    break;
                case WM.GESTURE:
                    rct = this.OnGesture(lParam);
                    break;
                default:
                    break;
            }

            if (rct)
                return IntPtr.Zero;

            return base.WndProc(hWnd, msg, wParam, lParam);
        }

        /// <summary>
        /// 处理鼠标按下事件
        /// </summary>
        protected virtual bool OnLButtonDown(Point pt)
        {
            int i = -1;     // 项的索引值

            // Linear hit-test over every cell of the page. The first rectangle that contains the
            // point wins, and points in margins or gaps leave i at -1.
            for (int item = 0; item < ItemsPerPage; item++)
            {
                int x = LeftMargin + (item % ColumnCount) * (ItemWidth + HorizonGap);
                int y = TopMargin + (item / ColumnCount) * (ItemHeight + VerticalGap);

                Rectangle rect = new Rectangle(x, y, ItemWidth, ItemHeight);

                if (rect.Contains(pt))
                {
                    i = item;
                    break;
                }
            }

            // A hit on any cell returns true and consumes the message, even when that cell has no
            // data. Only cells backed by a list element become pressed.
            if (i >= 0 && i < ItemsPerPage)
            {
                if (GetPageData != null)
                {
                    _selectedIndexInPage = i;
                    List<TValue> list = GetPageData(CurrentPageIndex);

                    if (list != null && _selectedIndexInPage >= 0 && _selectedIndexInPage < list.Count)
                    {
                        _IsListItemDown = true;
                        _selectedItemBindObj = list[_selectedIndexInPage];

                        // Paints the cell in its pressed look at once, ahead of any page repaint.
                        DrawActiveItem(_selectedIndexInPage, _selectedItemBindObj, true);
                    }
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 处理鼠标松开事件
        /// </summary>
        private bool OnLButtonUp(Point pt)
        {
            // Handles a release only after a press landed on an item. Otherwise it just clears the
            // selection and returns false.
            if (_IsListItemDown && _selectedItemBindObj != null)
            {
                int i = -1;     // 项的索引值

                for (int item = 0; item < ItemsPerPage; item++)
                {
                    int x = LeftMargin + (item % ColumnCount) * (ItemWidth + HorizonGap);
                    int y = TopMargin + (item / ColumnCount) * (ItemHeight + VerticalGap);

                    Rectangle rect = new Rectangle(x, y, ItemWidth, ItemHeight);

                    if (rect.Contains(pt))
                    {
                        i = item;
                        break;
                    }
                }

                // A click counts only when the release lands in the same cell as the press.
                // Releasing elsewhere just restores the cell's look.
                if (i == _selectedIndexInPage)
                {
                    Utils.TouchingSound(); // 触碰声

                    // 选择项处理
                    if (ItemStyle == ListItemStyle.Check)
                    {
                        // Toggles the entry for this item's global index. Example: page 1,
                        // position 4 at 12 per page toggles key 16.
                        int index = CurrentPageIndex * ItemsPerPage + _selectedIndexInPage;

                        if (!_checkedItems.ContainsKey(index))
                            _checkedItems[index] = GetCheckedDictionaryValue(_selectedItemBindObj);
                        else
                            _checkedItems.Remove(index);
                    }

                    // Raised after the toggle, so the handler already sees the new check state
                    // through GetCheckedValues.
                    if (OnItemClicked != null) OnItemClicked(_selectedItemBindObj);
                }

                _IsListItemDown = false;
                // The resting repaint runs after the toggle and the callback, so it shows the
                // updated check image.
                DrawActiveItem(_selectedIndexInPage, _selectedItemBindObj, false);

                _selectedIndexInPage = -1;
                _selectedItemBindObj = default(TValue);
                return true;
            }
            else
            {
                _selectedIndexInPage = -1;
                _selectedItemBindObj = default(TValue);
                return false;
            }
        }

        /// <summary>
        /// 处理手势
        /// </summary>
        private bool OnGesture(IntPtr lParam)
        {
            // While the screen is locked, gestures return false and go to base.WndProc
            // unprocessed.
            if (ScreenLocker.Entity.Locked) return false;

            bool bReturn = true;
 
            GESTUREINFO gi = new GESTUREINFO();
            // cbSize must hold the struct size before GetGestureInfo fills in the structure.
            gi.cbSize = Marshal.SizeOf(gi);

            Native.GetGestureInfo(lParam, ref gi);

            switch (gi.dwID)
            {
                // A new gesture re-arms page turning and records where it began.
                case GID_BEGIN:
                    _IsPageTurning = false;
                    _PanStartPt = gi.ptsLocation;
                    break;
                case GID_END:
                    // A gesture that ended without turning a page redraws the current page,
                    // restoring the resting view.
                    if (_IsPageTurning == false)
                    {
                        _IsPageTurning = true;
                        UpdateCurrentPage();
                    }
                    break;
                case GID_PAN:
                    if (_IsPageTurning == false)
                    {
                        bool bProcessedPan = false;
                        // Only horizontal movement counts. Example: starting at X 200, a pan at X
                        // 380 gives dX 180, which exceeds 150 and turns to the previous page; a
                        // pan at X 300 gives dX 100 and does nothing yet.
                        int dX = gi.ptsLocation.X - _PanStartPt.X;

                        if (Math.Abs(dX) > (this._TransitionAreaWidth))
                        {
                            bProcessedPan = true;
                            dX = (dX > 0 ? (this._TransitionAreaWidth) : (-(this._TransitionAreaWidth)));
                        }

                        if (bProcessedPan)
                        {
                            // Dragging right shows the previous page and dragging left shows the
                            // next one. If that page does not exist, UpdatePage returns false and
                            // the gesture stays armed.
                            if (dX > 0)
                                _IsPageTurning = UpdatePage(CurrentPageIndex - 1, false);
                            else
                                _IsPageTurning = UpdatePage(CurrentPageIndex + 1, true);

                            // A turn cancels any item pressed during the gesture, so the later
                            // release does not click an item on the new page.
                            _selectedIndexInPage = -1;
                            _selectedItemBindObj = default(TValue);
                        }
                    }
                    break;
                case GID_SCROLL:
                    if (_IsPageTurning == false)
                    {
                        // 向右滚动 左翻页  向左滚动 右翻页
                        GID_SCROLL_DIR scrollDir = Native.GetGIDScrollDirection(gi.ullArguments);
                        int velocity = Native.GetGIDScrollVelocity(gi.ullArguments);

                        // Only a fast scroll, with velocity over 100, turns a page. A rightward
                        // scroll goes back and a leftward scroll goes forward, through
                        // SetCurrentPage with its bounds check.
                        if (velocity > 100)
                        {
                            if (scrollDir == GID_SCROLL_DIR.RIGHT)
                                _IsPageTurning = SetCurrentPage(CurrentPageIndex - 1);
                            else if (scrollDir == GID_SCROLL_DIR.LEFT)
                                _IsPageTurning = SetCurrentPage(CurrentPageIndex + 1);

                            _selectedIndexInPage = -1;
                            _selectedItemBindObj = default(TValue);
                        }
                    }
                    break;
                case GID_HOLD:
                case GID_SELECT:
                case GID_DOUBLESELECT:
                    // When touch is enabled, these gestures are turned into a press and release at
                    // the gesture point, converted with PointToClient. The release runs only if
                    // the press selected an item and a click handler exists. When touch is
                    // disabled, the gesture only enables it, so later button messages are
                    // processed.
                    if (Utils.TouchEnabled)
                    {
                        Point DownPt;
                        if (_selectedItemBindObj == null)
                        {
                            DownPt = this.PointToClient(new Point((int)gi.ptsLocation.X, (int)gi.ptsLocation.Y));
                            this.OnLButtonDown(DownPt);
                        }
                        if (_selectedItemBindObj != null && OnItemClicked != null)
                        {
                            DownPt = this.PointToClient(new Point((int)gi.ptsLocation.X, (int)gi.ptsLocation.Y));
                            this.OnLButtonUp(DownPt);
                        }
                    }
                    else Utils.TouchEnabled = true;
                    break;
                default:
                    // Unlisted gesture IDs return false so base.WndProc can handle them.
                    bReturn = false;
                    break;
            }
            return bReturn;
        }
        #endregion

        #endregion
    }
}
