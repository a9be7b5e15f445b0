/*
 * A themed panel that paints itself through an off-screen bitmap and replaces WinForms auto-scroll
 * with its own ucVAnimationScrollBar driven by touch gestures. At run time, once the handle
 * exists, the window procedure is subclassed so DefWndProc can see destroy, left-click and gesture
 * messages before passing unhandled ones to the previous procedure. Pan and scroll gestures move
 * the scroll bar, whose range InitializeScrollBar rebuilds from the children's extent on resize,
 * parent change and arc-bar change. OnPaint draws the stretched Image, the parent background or
 * BackColor, then an optional border, and copies the result with or without a colour key. In
 * design mode the base AutoScroll is used and nothing is subclassed.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using SelreFen.OS;
using VALDENOR.Windows.Helper;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// 面板控件：替代 System.Windows.Forms.Panel
    /// </summary>
    public class ucPanel : System.Windows.Forms.Panel
    {
        /// <summary>
        /// Window procedure that was in place before Subclass ran; zero when not subclassed, which
        /// makes Unsubclass a no-op.
        /// </summary>
        protected IntPtr prevWndProc;
        /// <summary>
        /// Held in a field so the delegate handed to native code stays referenced while the window
        /// can still call it; a delegate kept only in a local could be garbage-collected.
        /// </summary>
        protected WndProcDelegate newWndProc;

        protected static readonly bool IsDesignMode = Utility.IsDesignTime;

        //边框
        private bool border = false;
        private Color borderColor = Resources.ThemesManager.Theme.PanelBorderClr;

        public ucPanel()
        {
            // The ForeColor set here is this class's hiding property, not Control.ForeColor.
            this.BackColor = Resources.ThemesManager.Theme.PanelBackClr;
            ForeColor = Resources.ThemesManager.Theme.PanelForeClr;
            BorderColor = Resources.ThemesManager.Theme.PanelBorderClr;
            // At run time this turns base AutoScroll off and stores true in _AutoScroll.
            AutoScroll = true;
            // Setting Parent adds the bar to this panel's Controls, which is why later loops over
            // Controls skip VScrollBar.
            _VScrollBar.Parent = this;
        }

        public bool Border
        {
            get { return border; }
            set
            {
                if (border == value) return;
                border = value;
                this.Refresh();
            }
        }

#pragma warning disable CS0169 // 从不使用该字段“ucPanel.ShouldSerializeBorder()”
        /// <summary>
        /// Designer serialization writes Border only when it is true.
        /// </summary>
        private bool ShouldSerializeBorder() { return this.Border; }
#pragma warning restore CS0169 // 从不使用该字段“ucPanel.ShouldSerializeBorder()”

        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                if (borderColor != value)
                {
                    borderColor = value;
                    this.Refresh();
                }
            }
        }

#pragma warning disable CS0169 // 从不使用该字段“ucPanel.ShouldSerializeBorderColor()”
        /// <summary>
        /// Written only when the colour differs from the current theme's panel border colour.
        /// </summary>
        private bool ShouldSerializeBorderColor() { return this.BorderColor != Resources.ThemesManager.Theme.PanelBorderClr; }
#pragma warning restore CS0169 // 从不使用该字段“ucPanel.ShouldSerializeBorderColor()”

        private bool ShouldSerializeFont() { return false; }

        //禁止操作
        private bool locked = false;

        [DefaultValue(false)]
        public virtual bool Locked
        {
            get
            {
                return locked;
            }
            set
            {
                // The value is stored and the panel repainted even when it has not changed;
                // DefWndProc passes it to Utils.IsClickEventHandled for clicks.
                locked = value;
                Refresh();
            }
        }

        //图形
        private Image image = null;

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                this.Refresh();
            }
        }

#pragma warning disable CS0169 // 从不使用该字段“ucPanel.ShouldSerializeImage()”
        private bool ShouldSerializeImage() { return this.Image != null; }
#pragma warning restore CS0169 // 从不使用该字段“ucPanel.ShouldSerializeImage()”

        //字体颜色，因无实际意义而隐藏 IsBrowsable = false
        private Color foreColor = Color.Empty;
#pragma warning disable CS0108 // “ucPanel.ForeColor”隐藏继承的成员“Control.ForeColor”。若要使当前成员隐藏该继承成员，请使用 new 关键字。
        /// <summary>
        /// Hides Control.ForeColor with a plain stored value; OnPaint does not read it.
        /// </summary>
        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }
#pragma warning restore CS0108 // “ucPanel.ForeColor”隐藏继承的成员“Control.ForeColor”。若要使当前成员隐藏该继承成员，请使用 new 关键字。

#pragma warning disable CS0169 // 从不使用该字段“ucPanel.ShouldSerializeBackColor()”
        /// <summary>
        /// BackColor is not written when TransParent is on, since painting then uses the parent
        /// background instead.
        /// </summary>
        private bool ShouldSerializeBackColor() { if (TransParent) return false; return true; }
#pragma warning restore CS0169 // 从不使用该字段“ucPanel.ShouldSerializeBackColor()”

        //透明 - 不被双缓冲绘制影响
        private bool transparent = false;
        public bool TransParent
        {
            get { return transparent; }
            // No repaint here; the change shows on the next paint.
            set { transparent = value; }
        }

#pragma warning disable CS0169 // 从不使用该字段“ucPanel.ShouldSerializeTransParent()”
        private bool ShouldSerializeTransParent() { return transparent; }
#pragma warning restore CS0169 // 从不使用该字段“ucPanel.ShouldSerializeTransParent()”

        protected override void Dispose(Boolean disposing)
        {
            try
            {
                if (disposing)
                {
                    if (image != null)
                    {
                        // The image is only unreferenced, not disposed.
                        image = null;
                    }
                    if (VScrollBar != null)
                    {
                        // The scroll bar is removed from Controls before disposal and the field is
                        // nulled; any exception is swallowed and base.Dispose still runs in
                        // finally.
                        base.Controls.Remove(VScrollBar);
                        VScrollBar.Dispose();
                        VScrollBar = null;
                    }
                    this.Parent = null;
                }
            }
            catch { }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #region 布局

        public new void SuspendLayout()
        {
            // Stops redraw with WM_SETREDRAW 0 instead of suspending WinForms layout; reading
            // Handle creates the window if it does not exist yet.
            Native.SendMessage(this.Handle, WM.SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }

        public new void ResumeLayout()
        {
            ResumeLayout(true);
        }

        /// <summary>
        /// Redraw is turned back on with WM_SETREDRAW 1, and the panel is invalidated and a WM_PAINT
        /// sent at once rather than any layout pass.
        /// </summary>
        public new void ResumeLayout(bool performLayout)
        {
            Native.SendMessage(this.Handle, WM.SETREDRAW, new IntPtr(1), IntPtr.Zero);
            // With false, redraw is enabled again but nothing repaints until the next
            // invalidation.
            if (performLayout)
            {
                Invalidate(ClientRectangle);
                Native.SendMessage(this.Handle, WM.PAINT, IntPtr.Zero, IntPtr.Zero);
            }
        }

        #endregion

        #region 绘制

        protected override void OnPaint(PaintEventArgs e)
        {
            // A new bitmap the size of the panel is made on each paint; a zero width or height
            // makes the Bitmap constructor throw.
            Bitmap buffer = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(buffer);

            if (Image == null)
            {
                if (TransParent)
                    GraphicsHelper.DrawBackground(g, this);
                else
                    g.Clear(this.BackColor);
            }
            else
            {
                // The whole Image is stretched onto the buffer, so a 50x50 image on a 200x100
                // panel is scaled four times wide and twice high.
                IntPtr hdcDest = g.GetHdc();
                // Graphics.FromImage throws for images with an indexed pixel format.
                using (Graphics imageGraphics = Graphics.FromImage(Image))
                {
                    IntPtr hdcSrc = imageGraphics.GetHdc();
                    // SRCCOPY
                    Native.StretchBlt(hdcDest, 0, 0, this.Width, this.Height, hdcSrc, 0, 0, Image.Width, Image.Height, 0x00CC0020);
                    imageGraphics.ReleaseHdc(hdcSrc);
                }
                // The buffer's HDC must be released before g draws the border, since g cannot be
                // drawn on while it is held.
                g.ReleaseHdc(hdcDest);
            }

            if (Border)
            {
                Pen pen = new Pen(BorderColor, 2f);
                // A 2-pixel pen is centred on its path, so on a 100x50 panel the rectangle from
                // (1,1) to (98,48) covers pixels 0 to 99 across and 0 to 49 down.
                g.DrawRectangle(pen, 1, 1, this.Width - 3, this.Height - 3);
                pen.Dispose();
            }

            // IsVacateArc defaults to true, so the colour-key path is the usual one.
            if (IsVacateArc)
                GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, buffer, this.ClientRectangle, this.ClientRectangle, KeyColor);
            else
                e.Graphics.DrawImage(buffer, 0, 0);

            g.Dispose();
            buffer.Dispose();
        }

        /// <summary>
        /// Left empty because OnPaint draws the background into its buffer and covers the whole
        /// client area.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        #endregion

        #region 滚动条

        /// <summary>
        /// Backing value used only at run time; design time reads and writes base.AutoScroll.
        /// </summary>
        private bool _AutoScroll = true;
        /// <summary>
        /// 在有子控件不能完全显示时，是否可以通过手势在区域内滚动
        /// 
        /// //备注：通过 Parent 来调用该属性无效，始终返回 AutoSize = true
        /// </summary>
        public bool AutoScroll
        {
            get
            {
                if (IsDesignMode) return base.AutoScroll;
                return _AutoScroll;
            }
            set
            {
                // In the designer the base property is used directly and the custom bar is hidden.
                if (IsDesignMode)
                {
                    base.AutoScroll = value;
                    VScrollBar.Visible = false;
                }
                else
                {
                    // At run time base AutoScroll stays off so the standard scroll bars never
                    // appear, and the flag only gates InitializeScrollBar.
                    base.AutoScroll = false;
                    _AutoScroll = value;
                }
            }
        }
#pragma warning disable CS0169 // 从不使用该字段“ucPanel.ShouldSerializeAutoScroll()”
        /// <summary>
        /// The default is true, so only false is written.
        /// </summary>
        private bool ShouldSerializeAutoScroll() { return !AutoScroll; }
#pragma warning restore CS0169 // 从不使用该字段“ucPanel.ShouldSerializeAutoScroll()”

        /******
            设计器 - 不支持代理设置内置滚动条的 Visible 属性
            运行时 - 始终设计 false
                * AutoScroll 设为 false，内置滚动条无需关心 Visible 的变化
         ******/
        private ucVAnimationScrollBar _VScrollBar = new ucVAnimationScrollBar(0, 0, 0, true);
        private ucVAnimationScrollBar VScrollBar
        {
            get { return _VScrollBar; }
            set { _VScrollBar = value; }
        }

        private bool isArcScrollBar = false;
        public bool IsArcScrollBar
        {
            get { return isArcScrollBar; }
            set
            {
                if (isArcScrollBar == value) return;
                isArcScrollBar = value;
                // When turned on, the bar takes the panel's current BackColor; later BackColor
                // changes are not copied to it.
                _VScrollBar.IsArcBar = value;
                if (value)
                {
                    _VScrollBar.beBackColor = this.BackColor;
                }
                // The range is rebuilt after the bar's look changes.
                InitializeScrollBar();
            }
        }

        /// <summary>
        /// Base OnResize runs first, then the scroll range is rebuilt
        /// from the new height.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The scroll range is rebuilt from the new height.
            InitializeScrollBar();
        }

        protected override void OnParentChanged(EventArgs e)
        {
            // Base OnParentChanged is not called here; only the scroll range is rebuilt.
            InitializeScrollBar();
        }

        /// <summary>
        /// Nothing happens in design mode or when AutoScroll is off.
        /// </summary>
        public void InitializeScrollBar()
        {
            if (IsDesignMode || !AutoScroll) return;

            int bottom = 0;
            int top = 0;
            int count = this.Controls.Count;
            for (int index = count - 1; index >= 0; index--)
            {
                Control child = this.Controls[index];
                // Only children that are ucBaseControl with VisibleReal set count toward bottom;
                // other controls and the bar itself never extend the range.
                if (child.Bottom > bottom && child != VScrollBar)
                {
                    ucBaseControl baseControl = child as ucBaseControl;
                    if (baseControl != null && baseControl.VisibleReal) bottom = child.Bottom;
                }
                // Every child, the bar included, can lower top, and top never goes above 0 because
                // it starts there.
                if (top > child.Top) top = child.Top;
            }
            // Example: a child at Top -40 and another with Bottom 300 in a 200-high panel give
            // position 40, page 200, range 0 to 340.
            SetScrollInfo(-top, this.Height, 0, bottom - top);
            VScrollBar.ReSize();
        }

        private void SetScrollInfo(int nPos, int nPage, int nMin, int nMax)
        {
            // Read before the update so children can be moved back by the old offset if scrolling
            // turns off.
            int oldPos = VScrollBar.ScrollInfo.nPos;
            VScrollBar.SetScrollInfo(nPos, nPage, nMin, nMax);
            if (VScrollBar.Scroller.Scrollable)
            {
                VScrollBar.Visible = true;
                VScrollBar.BringToFront();
            }
            else
            {
                // When the bar reports it cannot scroll, the position resets to 0 and children
                // move down by the old position, so a child at -40 with oldPos 40 returns to 0.
                VScrollBar.SetScrollInfo(0, nPage, nMin, nMax);
                ResetControlsLocation(-oldPos);
                VScrollBar.Visible = false;
            }
        }

        public void SetScrollInfo(SCROLLINFO scrollInfo)
        {
            SetScrollInfo(scrollInfo.nPos, scrollInfo.nPage, scrollInfo.nMin, scrollInfo.nMax);
        }

        public void SetScrollInfo(int y)
        {
            // Passes y to the same Scroll call that pan gestures use with a pixel delta.
            VScrollBar.Scroll(y);
        }

        public SCROLLINFO GetScrollInfo()
        {
            return VScrollBar.Scroller.ScrollInfo;
        }

        private void ResetControlsLocation(int delta)
        {
            foreach (Control child in this.Controls)
            {
                // Every child except the bar moves by -delta.
                if (child != VScrollBar) child.Top -= delta;
            }
        }

        #endregion

        #region 消息与手势

        /// <summary>
        /// Screen point where the current pan segment began; it moves only when a scroll succeeds,
        /// so deltas build up from it.
        /// </summary>
        private POINTS _PanStartPt = default(POINTS);

        public event EventHandler Tapped;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Runs after base.OnHandleCreated so Handle is valid; the designer is never
            // subclassed.
            if (!IsDesignMode) Subclass();
        }

        private void Subclass()
        {
            // Binds to this class's DefWndProc overload that matches WndProcDelegate, not
            // Control.DefWndProc(ref Message).
            newWndProc = new WndProcDelegate(DefWndProc);
            prevWndProc = (IntPtr)Native.GetWindowLong(this.Handle, GWL.WNDPROC);
            Native.SetWindowLong(this.Handle, GWL.WNDPROC, Marshal.GetFunctionPointerForDelegate(newWndProc));
        }

        private void Unsubclass()
        {
            if (prevWndProc == IntPtr.Zero) return;
            Native.SetWindowLong(this.Handle, GWL.WNDPROC, (int)prevWndProc);
            prevWndProc = IntPtr.Zero;
        }

        protected virtual IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            bool handled = false;
            // Captured first because Unsubclass zeroes prevWndProc on destroy, and that message
            // must still reach the old procedure.
            IntPtr oldWndProc = prevWndProc;

            if (msg == WM.DESTROY)
            {
                Unsubclass();
            }
            else if (msg == WM.LBUTTONDOWN || msg == WM.LBUTTONDBLCLK)
            {
                handled = Utils.IsClickEventHandled(Locked);
            }
            else if (msg == WM.GESTURE)
            {
                handled = GestureProc(lParam);
            }

            // Handled messages return zero and never reach the previous procedure.
            if (handled) return IntPtr.Zero;
            return Native.CallWindowProc(oldWndProc, hWnd, msg, wParam, lParam);
        }

        private bool GestureProc(IntPtr lParam)
        {
            bool handled = true;
            GESTUREINFO info = default(GESTUREINFO);
            // cbSize must be set before GetGestureInfo fills the structure.
            info.cbSize = Marshal.SizeOf(info);
            Native.GetGestureInfo(lParam, ref info);
            // Gesture positions arrive in screen coordinates and are converted to client ones for
            // the tap event.
            Point location = this.PointToClient(new Point(info.ptsLocation.X, info.ptsLocation.Y));

            switch (info.dwID)
            {
                case 4:
                    // At the start of id 4 only the start point is stored.
                    if ((info.dwFlags & Native.GF_BEGIN) != 0)
                    {
                        _PanStartPt = info.ptsLocation;
                    }
                    else if (info.dwFlags == 0)
                    {
                        // Moving a finger from screen y 500 to 460 gives a delta of 40; if Scroll
                        // returns false the start point stays, so the next delta is still measured
                        // from 500.
                        int delta = _PanStartPt.Y - info.ptsLocation.Y;
                        if (VScrollBar.Scroll(delta))
                        {
                            _PanStartPt = info.ptsLocation;
                        }
                    }
                    else if ((info.dwFlags & Native.GF_END) != 0 && (info.dwFlags & Native.GF_INERTIA) == 0)
                    {
                        VScrollBar.Scroll(_PanStartPt.Y - info.ptsLocation.Y);
                    }
                    break;
                case 5:
                    // Ids 5, 9, 11 and 12 are marked handled with no action, so they never reach
                    // the previous procedure.
                    break;
                case 8:
                    GID_SCROLL_DIR direction = Native.GetGIDScrollDirection(info.ullArguments);
                    int velocity = Native.GetGIDScrollVelocity(info.ullArguments);
                    if (direction == GID_SCROLL_DIR.Up || direction == GID_SCROLL_DIR.Down)
                        VScrollBar.Start(direction == GID_SCROLL_DIR.Up ? SBCommand.Down : SBCommand.Up, velocity);
                    break;
                case 9:
                    break;
                case 10:
                    // While Utils.TouchEnabled is false, this id only sets it to true and raises
                    // no tap.
                    if (Utils.TouchEnabled)
                        OnTap(new GestureEventArgs(location.X, location.Y));
                    else
                        Utils.TouchEnabled = true;
                    break;
                case 11:
                    break;
                case 12:
                    break;
                // Only unlisted ids fall through to the previous window procedure.
                default:
                    handled = false;
                    break;
            }
            return handled;
        }

        protected virtual void OnTap(EventArgs e)
        {
            // The coordinates in e are not forwarded; handlers receive EventArgs.Empty.
            if (Tapped != null) Tapped(this, EventArgs.Empty);
        }

        #endregion

        #region WS_EX_LAYERED 优化背景色被覆盖的问题

        /// <summary>
        /// 是否去除所有图片的白色背景
        /// 
        /// false - 语音界面将覆盖图片的白色背景
        /// true - 需要配合系统注册表的开启才会去除Alpha通道的背景：REGEDIT4
        ///                                                 [HKEY_LOCAL_MACHINE\SYSTEM\GDI\SupportAlpha]
        ///                                                 "SupportAlpha"=dword:00000001
        /// </summary>
        private bool isVacateArc = true;
        public bool IsVacateArc
        {
            // Read on each paint; setting it does not repaint.
            get { return isVacateArc; }
            set { isVacateArc = value; }
        }

#pragma warning disable CS0169 // 从不使用该字段“ucPanel.ShouldSerializeIsVacateArc()”
        private bool ShouldSerializeIsVacateArc() { return false; }
#pragma warning restore CS0169 // 从不使用该字段“ucPanel.ShouldSerializeIsVacateArc()”

        /// <summary>
        /// 需要透明去除掉的颜色
        /// 
        /// 备注：默认使用黑色去除，该参数可在启动时进行设置...
        /// </summary>
        private Color keyColor = Color.Black;
        public Color KeyColor
        {
            // Read on each paint with IsVacateArc; setting it does not repaint.
            get { return keyColor; }
            set { keyColor = value; }
        }

#pragma warning disable CS0169 // 从不使用该字段“ucPanel.ShouldSerializeKeyColor()”
        private bool ShouldSerializeKeyColor() { return false; }
#pragma warning restore CS0169 // 从不使用该字段“ucPanel.ShouldSerializeKeyColor()”

        #endregion
    }
}
