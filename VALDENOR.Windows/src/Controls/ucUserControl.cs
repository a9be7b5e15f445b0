/*
 * A base user control with theme colors, an optional border of chosen width and an optional
 * background image. Painting goes into a bitmap that may be drawn with a key color. When its
 * handle is created outside the designer, it replaces the window procedure so it can intercept
 * destroy, left button and gesture messages. Select gestures become OnTap, which raises Tapped
 * unless the control is locked. Gestures can instead be forwarded to the parent. SuspendLayout and
 * ResumeLayout switch window redraw off and on through WM_SETREDRAW.
 */
namespace VALDENOR.Windows.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using VALDENOR.Resources;
    using VALDENOR.Resources.Themes;
    using VALDENOR.Windows.Helper;
    using SelreFen.OS;

    public class ucUserControl : UserControl
    {
        /// <summary>
        /// Computed once in the static constructor and shared by every instance.
        /// </summary>
        protected static readonly bool IsDesignMode;

        /// <summary>
        /// The gesture id that GestureProc turns into a tap.
        /// </summary>
        private const int GestureIdSelect = 10;

        protected IntPtr prevWndProc;
        /// <summary>
        /// Holding the delegate in a field keeps it from being garbage collected while native code
        /// still calls through its function pointer.
        /// </summary>
        protected WndProcDelegate newWndProc;

        static ucUserControl()
        {
            // In the designer, a DarkTheme is installed when no theme resource is set, so the
            // theme colors read by constructors are available.
            IsDesignMode = Utility.IsDesignTime;
            if (IsDesignMode && ThemeResource.IsNullOrEmpty(ThemeResourceManager.CurrentThemeResource))
                ThemeResourceManager.CurrentThemeResource = new DarkTheme();
        }

        #region 成员字段
        private bool locked = false;
        private bool border = true;
        private Color borderColor = Color.Empty;
        private Image _backgroundImage = null;
        private int borderWidth = 1;
        private Boolean _IsForwardingClickToParent = false;
        private bool isVacateArc = true;
        private Color keyColor = Color.Black;
        #endregion

        #region 成员事件
        private EventHandler tapped;
        #endregion

        #region 属性方法

        [DefaultValue(false)]
        public virtual bool Locked
        {
            get { return locked; }
            // Always refreshes, even when the value is unchanged.
            set
            {
                locked = value;
                Refresh();
            }
        }

        public bool Border
        {
            get
            {
                return border;
            }
            set
            {
                if (border != value)
                {
                    border = value;
                    Refresh();
                }
            }
        }

        private bool ShouldSerializeBorder()
        {
            // Border defaults to true, so it is written only when turned off.
            return !Border;
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        public Image BackgroundImage
        {
            get { return _backgroundImage; }
            set { _backgroundImage = value; }
        }
        private bool ShouldSerializeBackgroundImage()
        {
            return false;
        }

        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; }
        }

        private bool ShouldSerializeBorderWidth()
        {
            return false;
        }

        public Boolean IsForwardingClickToParent
        {
            get { return _IsForwardingClickToParent; }
            set { _IsForwardingClickToParent = value; }
        }
        private bool ShouldSerializeIsForwardingClickToParent()
        {
            return IsForwardingClickToParent;
        }
        public Boolean IsVacateArc
        {
            get
            {
                return isVacateArc;
            }
            set
            {
                isVacateArc = value;
            }
        }

        /// <summary>
        /// 是否定义边距处理
        /// </summary>
        private bool ShouldSerializeIsVacateArc()
        {
            return false;
        }

        public Color KeyColor
        {
            get
            {
                return keyColor;
            }
            set
            {
                keyColor = value;
            }
        }

        /// <summary>
        /// 是否定义关键颜色的处理
        /// </summary>
        private bool ShouldSerializeKeyColor()
        {
            return false;
        }

        /// <summary>
        /// 是否定义背景画笔的处理
        /// </summary>
        private bool ShouldSerializeForeColor()
        {
            // ForeColor, BackColor, BorderColor, KeyColor and several other properties are never
            // written by the designer. Their values come from the theme or field defaults each
            // time a control is constructed.
            return false;
        }
        /// <summary>
        /// 是否定义背景画笔的处理
        /// </summary>
        private bool ShouldSerializeBackColor()
        {
            return false;
        }
        /// <summary>
        /// 是否定义边缘画笔的处理
        /// </summary>
        private bool ShouldSerializeBorderColor()
        {
            return false;
        }
        #endregion

        #region 成员方法
        public ucUserControl()
        {
            ForeColor = ThemesManager.Theme.UserControlForeClr;
            BackColor = ThemesManager.Theme.UserControlBackClr;
            BorderColor = ThemesManager.Theme.UserControlBorderClr;
        }

        /// <summary>
        /// 挂起重绘
        /// </summary>
        public void SuspendLayout()
        {
            // WM_SETREDRAW with a zero wParam stops the window from redrawing until ResumeLayout
            // sends 1.
            Native.SendMessage(Handle, WM._SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }
        /// <summary>
        /// 恢复重绘
        /// </summary>
        public virtual void ResumeLayout()
        {
            // Resuming always repaints through the performLayout overload.
            ResumeLayout(true);
        }
        /// <summary>
        /// 恢复重绘
        /// </summary>
        public virtual void ResumeLayout(bool performLayout)
        {
            Native.SendMessage(Handle, WM._SETREDRAW, new IntPtr(1), IntPtr.Zero);
            if (performLayout)
            {
                // Invalidate marks the client area dirty, and the PAINT message is then sent
                // synchronously.
                Invalidate(ClientRectangle);
                //不要使用Refresh()方法
                Native.SendMessage(Handle, WM.PAINT, IntPtr.Zero, IntPtr.Zero);
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Drops the reference without disposing the image.
                    BackgroundImage = null;
                    // The Font is disposed on disposal outside design time, unless it is the one
                    // inherited from the parent. A Font shared with other controls would become unusable.
                    if (!IsDesignMode)
                        if (Font != null && Font != (Parent != null ? Parent.Font : DefaultFont))
                        {
                            Font.Dispose();
                            Font = null;
                        }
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

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap buffer;
            Graphics g;
            // With a background image, the buffer is a copy at the image's own size rather than
            // the control's size, and the border is drawn onto that copy.
            if (BackgroundImage != null)
            {
                buffer = new Bitmap(BackgroundImage);
                g = Graphics.FromImage(buffer);
            }
            else
            {
                buffer = new Bitmap(Width, Height);
                g = Graphics.FromImage(buffer);
                // Only the buffer built without a background image is filled with BackColor.
                g.Clear(BackColor);
            }
            if (Border)
            {
                Pen pen = new Pen(BorderColor, BorderWidth);
                GraphicsHelper.DrawRectangle(g, pen, ClientRectangle);
                pen.Dispose();
            }
            // At run time with IsVacateArc set, the buffer is drawn through the helper with
            // KeyColor (black by default) as the key color. In the designer or with IsVacateArc
            // off, it is copied directly.
            if (IsVacateArc && !Utility.IsDesignTime)
                GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, buffer, ClientRectangle, ClientRectangle, KeyColor);
            else
                e.Graphics.DrawImage(buffer, 0, 0);
            g.Dispose();
            buffer.Dispose();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The window procedure is replaced only at run time, never in the designer.
            if (!IsDesignMode)
                Subclass();
        }

        protected void Subclass()
        {
            newWndProc = new WndProcDelegate(WndProc);
            // Saves the previous window procedure so WndProc can pass messages on to it and
            // Unsubclass can restore it.
            prevWndProc = (IntPtr)Native.GetWindowLong(Handle, GWL.GWL_WNDPROC);
            Native.SetWindowLong(Handle, GWL.GWL_WNDPROC,
                Marshal.GetFunctionPointerForDelegate(newWndProc));
        }

        protected void Unsubclass()
        {
            // The zero guard makes a second call do nothing.
            if (prevWndProc == IntPtr.Zero)
                return;
            Native.SetWindowLong(Handle, GWL.GWL_WNDPROC, (int)prevWndProc);
            prevWndProc = IntPtr.Zero;
        }

        protected virtual IntPtr WndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            bool handled = false;
            // Saved before Unsubclass sets prevWndProc to zero, so WM_DESTROY still reaches the
            // previous procedure.
            IntPtr res = prevWndProc;
            if (msg == WM.DESTROY)
            {
                Unsubclass();
            }
            else if (msg == WM._LBUTTONDOWN || msg == WM._LBUTTONDBLCLK)
            {
                // For left button down and double click, Utils decides from Locked whether to
                // swallow the message.
                handled = Utils.IsClickEventHandled(Locked);
            }
            else if (msg == WM.GESTURE)
            {
                // While this Utils flag is set, gestures are swallowed without reaching this
                // control or its parent.
                if (Utils.SplashParentUnEnable) return IntPtr.Zero;
                if (IsForwardingClickToParent && Parent != null)
                {
                    // Passes the raw gesture message to the parent, which then handles it instead
                    // of this control.
                    Native.SendMessage(Parent.Handle, msg, wParam, lParam);
                    handled = true;
                }
                else
                    handled = GestureProc(lParam);
            }
            // Handled messages return zero, and all others go to the previous procedure.
            if (handled) return IntPtr.Zero;
            return Native.CallWindowProc(res, hWnd, msg, wParam, lParam);
        }

        protected virtual bool GestureProc(IntPtr lParam)
        {
            bool handled = true;
            var gi = new GESTUREINFO();
            // cbSize must be set before GetGestureInfo, as Win32 requires.
            gi.cbSize = Marshal.SizeOf(gi);
            Native.GetGestureInfo(lParam, ref gi);
            // Gesture coordinates are in screen space and are converted to client coordinates for
            // the tap.
            Point pt = PointToClient(new Point((int)gi.ptsLocation.X, (int)gi.ptsLocation.Y));
            switch (gi.dwID)
            {
                case GestureIdSelect:
                    // While TouchEnabled is false, a select gesture only sets it to true and does
                    // not raise a tap.
                    if (Utils.TouchEnabled)
                        OnTap(new GestureEventArgs(pt.X, pt.Y));
                    else
                        Utils.TouchEnabled = true;
                    break;
                default:
                    // Other gesture ids go to the previous window procedure.
                    handled = false;
                    break;
            }
            return handled;
        }

        /// <summary>
        /// 单击事件
        /// </summary>
        protected virtual void OnTap(EventArgs e)
        {
            // A locked control gives no sound and raises no event.
            if (Locked) return;
            Utils.TouchingSound();
            // Handlers always receive EventArgs.Empty, not the e passed in, even when e carries
            // the gesture position.
            if (tapped != null)
                tapped(this, EventArgs.Empty);
        }

        public event EventHandler Tapped
        {
            add { tapped += value; }
            remove { tapped -= value; }
        }
        #endregion
    }
}
