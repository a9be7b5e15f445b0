using System;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.OS;
using VALDENOR.Resources;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// Scroll position (a SCROLLINFO) of a list or panel, with flick animation: Start sets a
    /// velocity that decays on each 50 ms tick. Every move goes through the scrolling callback,
    /// which draws the content at the new position and may refuse it, or else moves the children
    /// of the scrolled window; a scroll bar owner is asked to show its bar while moving and to
    /// hide it again once the scroller rests.
    /// </summary>
    public class AnimationScroller : IDisposable
    {
        public delegate bool ScrollingHandler(AnimationScroller scroller, int newPos);
        public delegate void DrawScrollBarHandler(AnimationScroller scroller, Graphics graphics, bool bShow, int newPos);

        public static readonly AnimationScroller Empty = new AnimationScroller(true, IntPtr.Zero, 0, 0, 0, (ScrollingHandler)null);

        const int TickInterval = 50;
        const float DecelerationFactor = 0.9f;
        // The bar of a scroll bar owner is hidden this long after the last move.
        const int HideBarDelay = 1000;

        SCROLLINFO _ScrollInfo;
        ScrollingHandler _Scrolling;
        DrawScrollBarHandler _DrawScrollBar;
        Timer _AnimatorTimer;
        Timer _HideTimer;
        SBCommand _Command = SBCommand.LineDown;
        int _Velocity;

        public AnimationScroller(bool isVertical, IntPtr parentHandle, int pageSize, int nMin, int nMax, ScrollingHandler scrolling)
        {
            IsVertical = isVertical;
            ParentHandle = parentHandle;
            _ScrollInfo = new SCROLLINFO(0, pageSize, nMin, nMax);
            _Scrolling = scrolling;
            SBWidth = 8;
            SBThumbWidth = 6;
            SBColor = ThemesManager.Theme.SBColor;
            SBThumbColor = ThemesManager.Theme.SBThumbColor;
        }

        public AnimationScroller(bool isVertical, IntPtr parentHandle, int pageSize, int nMin, int nMax, DrawScrollBarHandler drawScrollBar)
            : this(isVertical, parentHandle, pageSize, nMin, nMax, (ScrollingHandler)null)
        {
            _DrawScrollBar = drawScrollBar;
        }

        public bool IsVertical { get; private set; }
        public IntPtr ParentHandle { get; set; }
        public bool ScrollBarAlwaysDisplayed { get; set; }
        public int SBWidth { get; set; }
        public int SBThumbWidth { get; set; }
        public Color SBColor { get; set; }
        public Color SBThumbColor { get; set; }

        public SCROLLINFO ScrollInfo
        {
            get { return _ScrollInfo; }
        }

        /// <summary>
        /// Setting the position moves it without drawing, clamped to nMin..nMax.
        /// </summary>
        public int Pos
        {
            get { return _ScrollInfo.nPos; }
            set
            {
                if (value > _ScrollInfo.nMax) value = _ScrollInfo.nMax;
                if (value < _ScrollInfo.nMin) value = _ScrollInfo.nMin;
                _ScrollInfo.nPos = value;
            }
        }

        /// <summary>
        /// True when the range is longer than one page.
        /// </summary>
        public bool Scrollable
        {
            get { return _ScrollInfo.nPage < _ScrollInfo.nMax - _ScrollInfo.nMin; }
        }

        public void SetScrollInfo(int pageSize, int nMin, int nMax)
        {
            _ScrollInfo.nPage = pageSize;
            _ScrollInfo.nMin = nMin;
            _ScrollInfo.nMax = nMax;
            Pos = _ScrollInfo.nPos;
        }

        public void SetScrollInfo(int nPos, int pageSize, int nMin, int nMax)
        {
            _ScrollInfo = new SCROLLINFO(nPos, pageSize, nMin, nMax);
            Pos = nPos;
        }

        /// <summary>
        /// Moves by delta pixels (positive scrolls down). Returns false when the callback refused
        /// the move.
        /// </summary>
        public bool Scroll(int delta)
        {
            Stop();
            return SetScrollPos(_ScrollInfo.nPos + delta);
        }

        /// <summary>
        /// Starts a flick: Up commands decrease the position, Down commands increase it.
        /// </summary>
        public void Start(SBCommand cmd, int velocity)
        {
            if (this == Empty) return;
            _Command = cmd;
            _Velocity = Math.Abs(velocity);
            if (_AnimatorTimer == null)
            {
                _AnimatorTimer = new Timer();
                _AnimatorTimer.Interval = TickInterval;
                _AnimatorTimer.Tick += AnimatorTimer_Tick;
            }
            _AnimatorTimer.Enabled = true;
        }

        public void Stop()
        {
            if (_AnimatorTimer != null) _AnimatorTimer.Enabled = false;
        }

        /// <summary>
        /// Shows or hides the scroll bar at newPos: a scroll bar owner gets its callback; otherwise
        /// the thumb is painted at the right (or bottom) edge of graphics.
        /// </summary>
        public void ShowScrollBar(Graphics graphics, bool bShow, int newPos)
        {
            if (_DrawScrollBar != null)
            {
                _DrawScrollBar(this, graphics, bShow || ScrollBarAlwaysDisplayed, newPos);
                return;
            }
            if (graphics == null || !Scrollable || !(bShow || ScrollBarAlwaysDisplayed)) return;

            RectangleF bounds = graphics.VisibleClipBounds;
            int length = (int)(IsVertical ? bounds.Height : bounds.Width);
            int range = _ScrollInfo.nMax - _ScrollInfo.nMin;
            int thumbLength = Math.Max(SBThumbWidth, length * _ScrollInfo.nPage / range);
            int thumbPos = (length - thumbLength) * (newPos - _ScrollInfo.nMin) / Math.Max(1, range - _ScrollInfo.nPage);

            using (Brush back = new SolidBrush(SBColor), thumb = new SolidBrush(SBThumbColor))
            {
                if (IsVertical)
                {
                    int x = (int)bounds.Right - SBWidth;
                    graphics.FillRectangle(back, x, (int)bounds.Top, SBWidth, length);
                    graphics.FillRectangle(thumb, x + (SBWidth - SBThumbWidth) / 2, (int)bounds.Top + thumbPos, SBThumbWidth, thumbLength);
                }
                else
                {
                    int y = (int)bounds.Bottom - SBWidth;
                    graphics.FillRectangle(back, (int)bounds.Left, y, length, SBWidth);
                    graphics.FillRectangle(thumb, (int)bounds.Left + thumbPos, y + (SBWidth - SBThumbWidth) / 2, thumbLength, SBThumbWidth);
                }
            }
        }

        void AnimatorTimer_Tick(object sender, EventArgs e)
        {
            _Velocity = (int)(_Velocity * DecelerationFactor);
            int delta = _Velocity * TickInterval / 1000;
            if (delta <= 0)
            {
                Stop();
                return;
            }
            bool up = _Command == SBCommand.LineUp || _Command == SBCommand.PageUp;
            int newPos = _ScrollInfo.nPos + (up ? -delta : delta);
            // Reaching either end, or a refused move, ends the flick.
            if (!SetScrollPos(newPos) || _ScrollInfo.nPos != newPos) Stop();
        }

        /// <summary>
        /// Clamps newPos to nMin..nMax - nPage, lets the callback draw it and stores it when the
        /// callback accepts it.
        /// </summary>
        bool SetScrollPos(int newPos)
        {
            if (!Scrollable) return false;
            if (newPos > _ScrollInfo.nMax - _ScrollInfo.nPage) newPos = _ScrollInfo.nMax - _ScrollInfo.nPage;
            if (newPos < _ScrollInfo.nMin) newPos = _ScrollInfo.nMin;

            bool accepted = _Scrolling != null ? _Scrolling(this, newPos) : ScrollChildren(newPos);
            if (!accepted) return false;
            _ScrollInfo.nPos = newPos;

            if (_DrawScrollBar != null)
            {
                ShowScrollBar(null, true, newPos);
                if (_HideTimer == null)
                {
                    _HideTimer = new Timer();
                    _HideTimer.Interval = HideBarDelay;
                    _HideTimer.Tick += HideTimer_Tick;
                }
                _HideTimer.Enabled = false;
                _HideTimer.Enabled = true;
            }
            return true;
        }

        /// <summary>
        /// Without a scrolling callback the window it scrolls (ParentHandle) moves its children by
        /// the change and is drawn again, as ScrollWindowEx with SW_SCROLLCHILDREN and
        /// SW_INVALIDATE does; a scroll bar among them is put back by its owner when it is shown.
        /// </summary>
        bool ScrollChildren(int newPos)
        {
            Control parent = ParentHandle != IntPtr.Zero ? Control.FromHandle(ParentHandle) : null;
            if (parent == null) return true;
            int delta = _ScrollInfo.nPos - newPos;
            foreach (Control child in parent.Controls)
            {
                if (IsVertical) child.Top += delta;
                else child.Left += delta;
            }
            parent.Invalidate(true);
            return true;
        }

        void HideTimer_Tick(object sender, EventArgs e)
        {
            _HideTimer.Enabled = false;
            if (_AnimatorTimer != null && _AnimatorTimer.Enabled) return;
            ShowScrollBar(null, false, _ScrollInfo.nPos);
        }

        public void Dispose()
        {
            Stop();
            if (_AnimatorTimer != null)
            {
                _AnimatorTimer.Dispose();
                _AnimatorTimer = null;
            }
            if (_HideTimer != null)
            {
                _HideTimer.Dispose();
                _HideTimer = null;
            }
            _Scrolling = null;
            _DrawScrollBar = null;
            ParentHandle = IntPtr.Zero;
        }
    }
}
