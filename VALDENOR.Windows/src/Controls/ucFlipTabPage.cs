/*
 * A page of a flipping tab control that registers itself with its ucFlipTabControl parent and
 * turns pages from touch gestures. OnParentChanged keeps the owner's TabPages list and the page
 * size in step with the current parent. DefWndProc routes gesture messages to OnGesture: a BEGIN
 * records the start point and clears _IsPageTurning, after which pan or inertia input may ask the
 * owner to scroll until a scroll call returns true. While ScreenLocker reports the screen locked,
 * gestures go to the default handling.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.OS;
namespace VALDENOR.Windows.Controls
{
    public class ucFlipTabPage : ucPanel
    {
        /// <summary>
        /// Last ucFlipTabControl parent; it is not cleared when the page moves to another kind of
        /// parent.
        /// </summary>
        internal ucFlipTabControl _owner = null;
        private POINTS _PanStartPt = new POINTS();
        /// <summary>
        /// True when no gesture is in progress or the current gesture has already turned a page,
        /// which blocks PAN and INERTIA handling until the next BEGIN; starting true ignores moves
        /// that arrive without a BEGIN.
        /// </summary>
        private bool _IsPageTurning = true;
        public ucFlipTabPage()
            : base()
        {
        }
        protected override void OnParentChanged(EventArgs e)
        {
            if (_owner != null)
            {
                // Leaves the previous owner's list first so the page is not listed twice; IndexOf
                // returning -1 covers a page already gone.
                var index = _owner.TabPages.IndexOf(this);
                if (index != -1)
                    _owner.TabPages.RemoveAt(index);
            }
            if (Parent is ucFlipTabControl)
            {
                _owner = Parent as ucFlipTabControl;
                _owner.TabPages.Add(this);
                this.Location = new Point(0, 0);
                // Fills the owner except for its footer strip.
                this.Size = new Size(_owner.Width, _owner.Height - _owner.FooterHeight);
                // When the owner reports two pages, the first page is given the same size.
                if (_owner.TabpageCount == 2)
                    _owner.TabPages[0].Size = new Size(_owner.Width, _owner.Height - _owner.FooterHeight);
            }
            base.OnParentChanged(e);
        }
        protected override IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            bool handled = false;
            switch (msg)
            {
                case WM.WM_LBUTTONDOWN:
                case WM.WM_LBUTTONUP:
                case WM.WM_LBUTTONDBLCLK:
                    break;
                case WM.WM_GESTURE:
                    handled = OnGesture(lParam);
                    break;
            }
            // IntPtr.Zero marks a consumed gesture; every other message, the left-button ones
            // included, goes to the base handling.
            return handled ? IntPtr.Zero : base.DefWndProc(hWnd, msg, wParam, lParam);
        }
        private bool OnGesture(IntPtr lParam)
        {
            if (!ScreenLocker.Entity.Locked)
            {
                bool handled = true;
                GESTUREINFO gi = new GESTUREINFO();
                // cbSize must be set before GetGestureInfo, which the Win32 call needs to fill the
                // structure.
                gi.cbSize = Marshal.SizeOf(gi);
                Native.GetGestureInfo(lParam, ref gi);
                switch (gi.dwID)
                {
                    case (uint)GID.BEGIN:
                        {
                            // Opens a gesture: from here until a page turns, pan and inertia
                            // messages may scroll.
                            _IsPageTurning = false;
                            _PanStartPt = gi.ptsLocation;
                            break;
                        }
                    case (uint)GID.END:
                        {
                            if (!_IsPageTurning)
                            {
                                _IsPageTurning = true;
                                // The gesture ended without a page turn, so the owner's PanPage is
                                // called with 0.
                                _owner.PanPage(0);
                            }
                            break;
                        }
                    case (uint)GID.PAN:
                        {
                            if (!_IsPageTurning)
                            {
                                bool scrolled = false;
                                // Only horizontal movement counts. Example: TransitionAreaWidth
                                // 100, start X 50, current X 180 gives away 130, clamped to 100,
                                // calling ScrollPage(false, 100); current X -80 gives -130,
                                // clamped to -100, calling ScrollPage(true, -100). Moves within
                                // ±100 do nothing.
                                int away = gi.ptsLocation.X - _PanStartPt.X;
                                if (Math.Abs(away) > _owner.TransitionAreaWidth)
                                {
                                    scrolled = true;
                                    away = away > 0 ? _owner.TransitionAreaWidth : -_owner.TransitionAreaWidth;
                                }
                                if (scrolled)
                                {
                                    if (away > 0)
                                        _IsPageTurning = _owner.ScrollPage(false, away);
                                    else
                                        _IsPageTurning = _owner.ScrollPage(true, away);
                                }
                            }
                            break;
                        }
                    case (uint)GID.INERTIA:
                        {
                            if (!_IsPageTurning)
                            {
                                var dir = Native.GetGIDScrollDirection(gi.ullArguments);
                                var velocity = Native.GetGIDScrollVelocity(gi.ullArguments);
                                // Only a flick faster than 100, in the units GetGIDScrollVelocity
                                // returns, turns a page, with offset 0; directions other than left
                                // or right are ignored.
                                if (velocity > 100)
                                {
                                    if (dir == GID_SCROLL_DIR.RIGHT)
                                        _IsPageTurning = _owner.ScrollPage(false, 0);
                                    else if (dir == GID_SCROLL_DIR.LEFT)
                                        _IsPageTurning = _owner.ScrollPage(true, 0);
                                }
                            }
                            break;
                        }
                    default:
                        // Other gesture IDs go on to the base handling.
                        handled = false;
                        break;
                }
                return handled;
            }
            return false;
        }
    }
}
