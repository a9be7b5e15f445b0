/*
 * Shows a virtual list that asks the GetData callback for rows only when it needs them and draws
 * them through DrawItem. Rendered rows are kept in a BufferedFrames cache, which the constructor
 * creates as either the asynchronous or the synchronous kind. An AnimationScroller owns the scroll
 * position and calls back into Scrolling, which renders the visible frames and the scroll bar into
 * an off-screen bitmap and then copies that to the window. WndProc intercepts button and gesture
 * messages: a press highlights the row under the pointer, a release clears the highlight, and some
 * gesture IDs scroll the list or raise OnItemClicked. TotalItemCount must be set before the scroll
 * range covers the items, and Update drops the cache and reloads it from the current position.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

using SelreFen.OS;

using VALDENOR.Resources;
using VALDENOR.Windows.Helper;

using SelreFen.IO.Log;
namespace VALDENOR.Windows.Controls
{
    public partial class ucListBox : ucUserControl
    {
        /// <summary>
        /// OnDrawItem calls this before it draws the tail image, so the tail image paints over
        /// anything this handler draws.
        /// </summary>
        public delegate void DrawItemHandler(Graphics g, LBItem lbItem);
        public DrawItemHandler DrawItem = null;
        /// <summary>
        /// Supplies count rows starting at index. When it is left null, OnGetData returns an empty
        /// list instead.
        /// </summary>
        public delegate List<object> GetDataHandler(int index, int count);
        public GetDataHandler GetData = null;
        /// <summary>
        /// Only gesture IDs 9 to 11 raise this. A plain button release never does.
        /// </summary>
        public delegate void OnItemClickedHanlder(LBItem lbItem);
        public OnItemClickedHanlder OnItemClicked = null;

        public delegate Image GetTailImageHandler(LBItem lbItem);

        GetTailImageHandler _GetTailImage = null;
        public GetTailImageHandler GetTailImage
        {
            get { return _GetTailImage; }
            set
            {
                // Assigning null installs a default getter that reads ItemStyle each time it is
                // called. It returns the detail arrow for the Next style and null for every other
                // style. The constructor assigns null, so a default getter is always in place from
                // the start.
                if (value == null) value = delegate(LBItem lbItem)
                {
                    if (this.ItemStyle == ListItemStyle.Next) return ImagesManager.General.DetailArrow;
                    else return null;
                };
                _GetTailImage = value;
            }
        }
        /// <summary>
        /// Stops the designer from serializing the delegate property.
        /// </summary>
        bool ShouldSerializeGetTailImage()
        {
            return false;
        }

        BufferedFrames _Frames = null;
        BufferedFrames Frames
        {
            get { return _Frames; }
            set { _Frames = value; }
        }

        int _TotalItemCount = 0;
        public int TotalItemCount
        {
            get { return _TotalItemCount; }
            set
            {
                // Negative values and unchanged values are ignored. Otherwise the scroller gets
                // ItemsPerPage * ItemHeight, 0 and TotalItemCount * ItemHeight + PaddingBottom.
                // For example, 100 rows of 55 pixels give 5502 with the default padding of 2.
                if ((_TotalItemCount != value) && value>=0)
                {
                    _TotalItemCount = value;
                    Scroller.SetScrollInfo(ItemsPerPage * ItemHeight, 0, _TotalItemCount * ItemHeight + PaddingBottom);
                }
            }
        }

        internal int FramesEndPos
        {
            // Removes the bottom padding that the TotalItemCount setter adds to the scroll range.
            get { return Scroller.ScrollInfo.nMax - PaddingBottom; }
        }

        public Size FrameSize
        {
            // The frame height covers ItemCountInFrame rows. With the default constructor that is
            // 21 * 55 = 1155 pixels.
            get { return new Size(Width, ItemCountInFrame * ItemHeight); }
        }

        int _ItemCountInFrame = 30;
        public int ItemCountInFrame
        {
            get { return _ItemCountInFrame; }
            private set { _ItemCountInFrame = value; }
        }

        int _ItemsPerPage = 7;
        internal int ItemsPerPage
        {
            get { return _ItemsPerPage; }
            private set { _ItemsPerPage = value; }
        }

        int _ItemHeight = 55;
        public int ItemHeight
        {
            get { return _ItemHeight; }
            set
            {
                _ItemHeight = value;
                // Counts whole rows only, so a 400-pixel control with 55-pixel rows gets 7.
                // OnResize also recomputes this value.
                ItemsPerPage = Height / _ItemHeight;
            }
        }

        public int ItemWidth
        {
            get { return Width - PaddingLeft - PaddingRight; }
        }

        AnimationScroller _Scroller = null;
        internal AnimationScroller Scroller
        {
            get { return _Scroller; }
            set { _Scroller = value; }
        }
        public int ScrollerPos
        {
            get { return Scroller.Pos; }
            set { Scroller.Pos = value; }
        }

        /// <summary>
        /// These are the images used for unchecked and checked items. They keep these initial
        /// values until ItemStyle is given a style different from its current one.
        /// </summary>
        protected Image _Image = ImagesManager.General.DetailArrow;
        protected Image _CheckedImage = ImagesManager.Control.List_Checked;

        ListItemStyle _ItemStyle = ListItemStyle.Next;
        public virtual ListItemStyle ItemStyle
        {
            get { return _ItemStyle; }
            set
            {
                // Images are swapped only when the style actually changes. Any style other than
                // Next, Radio or Check clears both images.
                if (value != _ItemStyle)
                {
                    _ItemStyle = value;

                    if (_ItemStyle == ListItemStyle.Next)
                    {
                        _Image = ImagesManager.General.DetailArrow;
                        // The Next style uses the same arrow whether or not the item is checked.
                        _CheckedImage = _Image;
                    }
                    else if (_ItemStyle == ListItemStyle.Radio)
                    {
                        _Image = ImagesManager.Control.Radio_UnChecked;
                        _CheckedImage = ImagesManager.Control.Radio_Checked;
                    }
                    else if (_ItemStyle == ListItemStyle.Check)
                    {
                        _Image = ImagesManager.Control.List_UnChecked;
                        _CheckedImage = ImagesManager.Control.List_Checked;
                    }
                    else
                    { _Image = null; _CheckedImage = null; }
                }
            }
        }

        bool _FirstBorder = false;
        public bool FirstBorder
        {
            get { return _FirstBorder; }
            set { _FirstBorder = value; }
        }

        /// <summary>
        /// The control owns these font and brush objects, and Dispose releases them.
        /// </summary>
        internal Font _TextFont = new Font("Lucida Sans Unicode", 22, FontStyle.Bold);
        internal Font _SecondTextFont = new Font("Lucida Sans Unicode", 16, FontStyle.Bold);
        internal Brush _TextBrush = new SolidBrush(ThemesManager.Theme.ListBoxForeClr);

        /// <summary>
        /// These formats are static, so every list shares them. The static constructor sets their
        /// alignment once.
        /// </summary>
        public static readonly StringFormat MiddleLeftFormat = new StringFormat();
        public static readonly StringFormat MiddleRightFormat = new StringFormat();
        public static readonly StringFormat MiddleCenterFormat = new StringFormat();

        static ucListBox()
        {
            MiddleLeftFormat.Alignment = StringAlignment.Near;
            MiddleLeftFormat.LineAlignment = StringAlignment.Center;

            MiddleRightFormat.Alignment = StringAlignment.Far;
            MiddleRightFormat.LineAlignment = StringAlignment.Center;

            MiddleCenterFormat.Alignment = StringAlignment.Center;
            MiddleCenterFormat.LineAlignment = StringAlignment.Center;
        }

        internal int BorderWidth = 1;
        internal int PaddingLeft = 4;
        internal int PaddingRight = 2;
        internal int PaddingBottom = 2;

        /// <summary>
        /// Together with _SelectedItem, this tracks the row that is highlighted between a press and
        /// its release.
        /// </summary>
        bool _IsActived = false;
        LBItem _SelectedItem = null;

        /// <summary>
        /// Holds the last accepted gesture point, which is the origin for the next scroll delta.
        /// </summary>
        POINTS _PanStartPt = new POINTS();

        /// <summary>
        /// Stays false until the first paint after construction or after Update. That first paint
        /// then goes through Frames.Scroll instead of Frames.OnDraw.
        /// </summary>
        bool _IsLoaded = false;

        public ucListBox(bool isAsyncLoading, int itemcountInFrame, int bufferedFramesCount) : base()
        {
            BackColor = ThemesManager.Theme.ListBoxBackClr;

            // The scroller is given the window Handle, and its range stays zero until
            // TotalItemCount is assigned.
            Scroller = new AnimationScroller(true, Handle, 0, 0, 0, Scrolling);
            ItemCountInFrame = itemcountInFrame;

            GetTailImage = null;

            // The frame cache receives this control together with the OnGetData and OnDrawItem
            // hooks, and holds bufferedFramesCount frames.
            Frames = isAsyncLoading ? new AsyncBufferedFrames(this, OnGetData, OnDrawItem, bufferedFramesCount) : new BufferedFrames(this, OnGetData, OnDrawItem, bufferedFramesCount);
            
            BorderColor = ThemesManager.Theme.TableBorderClr;
        }

        /// <summary>
        /// The defaults are 21 rows per frame and 5 buffered frames. The parameterless constructor
        /// also chooses synchronous loading.
        /// </summary>
        public ucListBox(bool isAsyncLoading) : this(isAsyncLoading, 21, 5) { }
        public ucListBox() : this(false) { }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Owned drawing objects and the frame cache are released and their fields set
                    // to null, so a second Dispose skips them.
                    if (_TextFont != null)
                    {
                        _TextFont.Dispose();
                        _TextFont = null;
                    }
                    if (_SecondTextFont != null)
                    {
                        _SecondTextFont.Dispose();
                        _SecondTextFont = null;
                    }
                    if (_TextBrush != null)
                    {
                        _TextBrush.Dispose();
                        _TextBrush = null;
                    }
                    if (Frames != null)
                    {
                        Frames.Dispose();
                        Frames = null;
                    }

                    // Clearing Parent before stopping the scroller makes Scrolling return early if
                    // the scroller still calls back. Any exception during cleanup is swallowed, so
                    // base.Dispose always runs in finally.
                    Parent = null;
                    Scroller.Stop();
                }
            }
            catch
            {
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #region Public interface

        public void Update()
        {
            // The order is: drop the buffered rows, mark the list unloaded, reload frames at the
            // current scroll position, then repaint. Because the list is marked unloaded, the
            // repaint goes through Frames.Scroll.
            Clear();

            _IsLoaded = false;
            Frames.Update(Scroller.Pos);

            Refresh();
        }

        public void Clear()
        {
            Frames.Clear();
        }

        public void InvalidateLBItem(LBItem item, bool bRedraw)
        {
            if (item != null)
            {
                // Marks the item for redraw. With bRedraw the item is repainted at once in the
                // unpressed state at TotalRowIndex * ItemHeight - Scroller.Pos. For example, row
                // 10 at scroll position 400 is drawn at y = 550 - 400 = 150.
                item.Invalidate = true;

                if (bRedraw)
                {
                    Graphics g = CreateGraphics();
                    item.Frame.DrawActivedItem(g, item, item.TotalRowIndex * ItemHeight - Scroller.Pos, false);
                    g.Dispose();
                }
            }
        }

        #endregion


        #region Touch Up / Down

        protected override IntPtr WndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            bool handle = false;
            // A double click is handled as a press. A message that is handled returns zero and
            // never reaches base.WndProc.
            switch (msg)
            {
                case WM.LBUTTONDOWN:
                case WM.LBUTTONDBLCLK:
                    handle = OnLButtonDown(Native.LParamToPoint((int)lParam));
                    break;
                case WM.LBUTTONUP:
                    handle = OnLButtonUp(Native.LParamToPoint((int)lParam));
                    break;
                case WM.GESTURE:
                    handle = OnGesture(lParam);
                    break;
            }
            if (handle) return IntPtr.Zero;

            return base.WndProc(hWnd, msg, wParam, lParam);
        }

        protected bool IsActived
        {
            get { return _IsActived; }
        }

        private bool OnLButtonDown(Point pt)
        {
            int idx = 0;
            // Adds the scroll position to the client Y to get a content position, so a press at y
            // = 100 with scroll 300 looks up position 400. GetFrame also returns idx through its
            // out parameter, and idx is then used both for GetItem and for the draw offset.
            Frame f = Frames.GetFrame(Scroller.Pos + pt.Y, out idx);
            if (f != null)
            {
                _SelectedItem = f.GetItem(idx);
                if (_SelectedItem != null)
                {
                    // Only a hit on an existing item plays the sound, draws the item pressed and
                    // claims the message.
                    Utils.TouchingSound();
                    _IsActived = true;
                    Graphics g = CreateGraphics();
                    f.DrawActivedItem(g, _SelectedItem, idx * ItemHeight - Scroller.Pos, true);
                    g.Dispose();

                    return true;
                }
            }

            return false;
        }

        private bool OnLButtonUp(Point pt)
        {
            // After disposal nothing is drawn. A release with no active press clears the selection
            // and leaves the message unhandled.
            if (!IsDisposed)
            {

                if (_IsActived)
                {
                    _IsActived = false;
                    Graphics g = CreateGraphics();
                    if (_SelectedItem != null && _SelectedItem.Frame != null)
                    {
                        // Redraws the item unpressed at its current row offset, which takes into
                        // account any scrolling that happened since the press.
                        _SelectedItem.Frame.DrawActivedItem(g, _SelectedItem, _SelectedItem.TotalRowIndex * ItemHeight - Scroller.Pos, false);
                    }

                    g.Dispose();

                    _SelectedItem = null;

                    return true;
                }
                else
                {
                    _SelectedItem = null;
                    return false;
                }
            }
            else return false;
        }

        private bool OnGesture(IntPtr lParam)
        {
            bool bHandle = true;
            GESTUREINFO gi = new GESTUREINFO();
            // cbSize must be filled in before GetGestureInfo writes into the structure.
            gi.cbSize = Marshal.SizeOf(gi);
            Native.GetGestureInfo(lParam, ref gi);
            // IDs not listed here fall through to default and go on to base processing. Listed IDs
            // with empty bodies are claimed and ignored.
            switch ((int)gi.dwID)
            {
                case 4:
                    // For ID 4, a begin flag records the origin. Plain updates scroll by the
                    // distance moved, for example origin y 300 and current y 260 give a delta of
                    // 40. The origin moves only when the scroller accepts that scroll, so a
                    // rejected delta keeps growing. An end without the inertia flag applies the
                    // final delta.
                    if ((gi.dwFlags & Native.GF_BEGIN) != 0)
                    {
                        _PanStartPt = gi.ptsLocation;
                    }
                    else if (gi.dwFlags == 0)
                    {
                        int deltaY = _PanStartPt.Y - gi.ptsLocation.Y;
                        if (Scroller.Scroll(deltaY))
                        {
                            _PanStartPt = gi.ptsLocation;
                        }
                    }
                    else if ((gi.dwFlags & Native.GF_END) != 0 &&
                            ((gi.dwFlags & Native.GF_INERTIA) == 0))
                    {
                        Scroller.Scroll(_PanStartPt.Y - gi.ptsLocation.Y);
                    }
                    break;
                case 5:
                    break;
                case 8:
                    // ID 8 reads the direction and velocity from ullArguments. It starts an
                    // animated scroll only when the direction is up or down.
                    GID_SCROLL_DIR gidScrollDirection = Native.GetGIDScrollDirection(gi.ullArguments);
                    int velocity = Native.GetGIDScrollVelocity(gi.ullArguments);

                    if (gidScrollDirection == GID_SCROLL_DIR.GID_SCROLL_DIR_UP ||
                        gidScrollDirection == GID_SCROLL_DIR.GID_SCROLL_DIR_DOWN) Scroller.Start((SBCommand)(gidScrollDirection == GID_SCROLL_DIR.GID_SCROLL_DIR_UP ? 1 : 0), velocity);
                    break;
                case 9:
                case 10:
                case 11:
                    {
                        // If no press is pending, the gesture location is converted from screen to
                        // client coordinates and run through the press logic. When an item is
                        // found and OnItemClicked is set, the handler is raised and the release
                        // logic then clears the highlight.
                        if (_SelectedItem == null)
                        {
                            Point pt = PointToClient(new Point((int)gi.ptsLocation.X, (int)gi.ptsLocation.Y));
                            OnLButtonDown(pt);
                        }
                        if (_SelectedItem != null && OnItemClicked != null)
                        {
                            OnItemClicked(_SelectedItem);
                            OnLButtonUp(Point.Empty);
                        }
                        break;
                    }
                case 12:
                    break;
                default:
                    bHandle = false;
                    break;
            }
            return bHandle;
        }

        #endregion

        private bool Scrolling(AnimationScroller scroller, int newPos)
        {
            // Returns false without drawing once the control has no parent, which is the case
            // after Dispose.
            if (Parent == null) return false;
            Graphics g = CreateGraphics();
            Bitmap bmp = new Bitmap(Width, Height);
            Graphics bg = Graphics.FromImage(bmp);
            bg.Clear(BackColor);
            bool bDown = false;

            // Frames.Scroll draws the move from scroller.Pos to newPos into the buffer, and its
            // result becomes the callback's return value to the scroller. The scroll bar is then
            // drawn on top at newPos, and the whole bitmap is copied to the window in a single
            // draw.
            bDown = Frames.Scroll(bg, scroller.Pos, newPos);
            scroller.ShowScrollBar(bg, true, newPos);

            g.DrawImage(bmp, 0, 0);
            bg.Dispose();
            bmp.Dispose();
            g.Dispose();

            return bDown;
        }

        #region Events

        protected override void OnResize(EventArgs e)
        {
            // Keeps ItemsPerPage matched to the new height.
            ItemsPerPage = Height / ItemHeight;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bmp = new Bitmap(Width, Height);
            Graphics bg = Graphics.FromImage(bmp);
            bg.Clear(BackColor);
            
            // The first paint calls Frames.Scroll with the same old and new position. Later paints
            // redraw the cached frames through OnDraw.
            if (!_IsLoaded)
            {
                _IsLoaded = true;
                Frames.Scroll(bg, Scroller.Pos, Scroller.Pos);
            }
            else
                Frames.OnDraw(bg, 0, Scroller.Pos, Scroller.Pos);

            e.Graphics.DrawImage(bmp, 0, 0);
            bg.Dispose();
            bmp.Dispose();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //跳过背景色的自绘制，提高UE
        }

        protected virtual List<object> OnGetData(int index, int count)
        {
            if (GetData != null) return GetData(index, count);
            else
                return new List<object>();
        }

        protected virtual void OnDrawItem(Graphics g, LBItem lbItem)
        {
            if (DrawItem != null) DrawItem(g, lbItem);

            Image img = lbItem != null?lbItem.TailImage:null;
            // Right-aligns the tail image 2 pixels inside the item rectangle and centres it
            // vertically. For example, a 40-pixel image in a rectangle at left 0, width 400, top
            // 55 and height 55 lands at x 358, y 62.
            if (img != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, img, new Rectangle(lbItem.Rect.Left + lbItem.Rect.Width - 2 - img.Width, lbItem.Rect.Top + (lbItem.Rect.Height - img.Height) / 2, img.Width, img.Height), Alignment.MiddleCenter);
        }

        #endregion
    }
}
