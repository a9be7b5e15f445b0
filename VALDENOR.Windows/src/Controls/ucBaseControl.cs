/*
 * Base control with a bold 12-point Arial font, a Text that can come from a localization keyword,
 * and gesture events. The control owns the fonts assigned to it and disposes the one it replaces,
 * but never the font it inherits from its parent. Outside design mode, once the handle exists it
 * replaces its own window procedure with DefWndProc. That procedure filters left clicks through
 * Utils.IsClickEventHandled, turns WM_GESTURE into Panning, Tapped, DoubleTapped and Holding
 * events or forwards it to the parent, and restores the original procedure on WM_DESTROY. Messages
 * it does not handle go to the original procedure through CallWindowProc. A static constructor
 * puts a DarkTheme in place at design time when no theme is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Resources.Themes;
using VALDENOR.Windows.Helper;
using SelreFen.OS;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// ucBaseControl
    /// 基类控件
    /// </summary>
    public class ucBaseControl : Control
    {
        /// <summary>
        /// 是否处于设计时
        /// </summary>
        protected static readonly Boolean IsDesignMode = Utility.IsDesignTime;
        /// <summary>
        /// Original window procedure captured by Subclass. DefWndProc passes unhandled messages to
        /// it, and it is IntPtr.Zero again after Unsubclass.
        /// </summary>
        protected IntPtr prevWndProc;      // 原先的WndProc
        /// <summary>
        /// Keeping the delegate in a field keeps it reachable. A delegate held only in a local
        /// could be garbage-collected while Windows still calls its function pointer.
        /// </summary>
        protected WndProcDelegate newWndProc = null;

        /// <summary>
        /// Compared against GESTUREINFO.dwID in GestureProc to pick the event to raise.
        /// </summary>
        private const Int32 GID_PAN = 4;
        private const Int32 GID_HOLD = 9;
        private const Int32 GID_TAP = 10;
        private const Int32 GID_DOUBLETAP = 11;

        /// <summary>
        /// Runs once, before the type is first used, so the theme check comes before any instance
        /// is built.
        /// </summary>
        static ucBaseControl()
        {
            //设计时验证主题是否存在,避免其他控件查找主题时出现NullReferenceException异常,导致设计器无法使用
            if (IsDesignMode && ThemeResource.IsNullOrEmpty(ThemeResourceManager.CurrentThemeResource))
                ThemeResourceManager.CurrentThemeResource = new DarkTheme();
        }
        /// <summary>
        /// Backs the hidden Enabled property. Only that setter changes it, together with
        /// base.Enabled.
        /// </summary>
        private Boolean enabled = true;
        private Boolean _VisibleReal = true;
        /// <summary>
        /// Raw text. Text returns it only when the localization keyword gives no string.
        /// </summary>
        protected String text = String.Empty;
        private String localKeyword = String.Empty;

        private Boolean locked = false;
        private bool isVacateArc = true;
        private Color keyColor = Color.Black;
        private Boolean _IsForwardingClickToParent = false;

        /// <summary>
        /// ucBaseControl
        /// 基类控件构造函数
        /// </summary>
        protected ucBaseControl()
            : base()
        {
            // This goes through the overridden Font setter. At design time the assignment is
            // ignored. At runtime the replaced font is the default font (no parent exists yet),
            // which counts as inherited and is not disposed.
            Font = new Font("Arial", 12, FontStyle.Bold);
        }

        /// <summary>
        /// Dispose(Boolean disposing)
        /// 释放控件:释放对应资源
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            // Text, keyword and own font are cleared only on an explicit dispose, not from the
            // finalizer.
            if (disposing)
            {
                this.text = String.Empty;
                this.localKeyword = String.Empty;
                // The font is left alone at design time, matching the Font setter, which ignores
                // assignments in the designer, and when it is the one inherited from the parent.
                if (!IsDesignMode && base.Font != null && base.Font != (Parent != null ? Parent.Font : DefaultFont))
                {
                    base.Font.Dispose();
                    // Setting base.Font to null resets the property, so later reads fall back to
                    // the ambient font instead of the disposed object.
                    base.Font = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The getter returns the stored field, not base.Enabled. A control inside a disabled
        /// parent therefore still reports true here.
        /// </summary>
        public new virtual Boolean Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // Only a real change updates the base property and forces a synchronous repaint.
                if (enabled != value)
                {
                    enabled = value;
                    base.Enabled = value;
                    this.Refresh();
                }
            }
        }

        public new Boolean Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
                // VisibleReal keeps the requested value even when base.Visible reads false because
                // an ancestor is hidden.
                this.VisibleReal = value;
            }
        }

        /// <summary>
        /// Last visibility value set through Visible
        /// </summary>
        public Boolean VisibleReal
        {
            get
            {
                return _VisibleReal;
            }
            private set
            {
                _VisibleReal = value;
            }
        }

        public override Font Font
        {
            get { return base.Font; }
            set
            {
                // Outside design mode the control owns its font. The previous font is disposed
                // after the new one is in place, so a Font handed to this setter must not be
                // shared or reused elsewhere; a font inherited from the parent is not disposed.
                // Design-time assignments are ignored.
                if (!IsDesignMode)
                {
                    // Assigning the current instance again does nothing. Without this check the
                    // font being assigned would be disposed.
                    if (base.Font != value)
                    {
                        Font temp = base.Font;
                        // Decided before the assignment, because afterwards base.Font would return
                        // the new value. For example, if the control has no font of its own,
                        // base.Font returns Parent.Font, so temp equals it and it is kept.
                        bool inherited = temp == (Parent != null ? Parent.Font : DefaultFont);
                        base.Font = value;
                        if (temp != null && !inherited) { temp.Dispose(); temp = null; }
                    }
                }
            }
        }

        /// <summary>
        /// Returning false keeps the designer from writing Font into generated code.
        /// </summary>
        private Boolean ShouldSerializeFont()
        {
            return false;
        }

        /// <summary>
        /// The localized string is looked up on every read. Text falls back to the stored text when
        /// the keyword is empty or the lookup returns null or an empty string.
        /// </summary>
        public override String Text
        {
            get
            {
                if (!String.IsNullOrEmpty(LocalizableTextKeyword))
                {
                    String keyValue = StringsManager.GetString(LocalizableTextKeyword);
                    if (!String.IsNullOrEmpty(keyValue))
                        return keyValue;
                }
                return text;
            }
            set
            {
                // Always stores the raw text, even while a keyword overrides what Text returns.
                text = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Tests the resolved Text, so a non-empty localized value alone is enough to make the
        /// designer serialize it.
        /// </summary>
        private Boolean ShouldSerializeText()
        {
            return !String.IsNullOrEmpty(Text);
        }

        public String LocalizableTextKeyword
        {
            get
            {
                return localKeyword;
            }
            set
            {
                localKeyword = value;
                this.Refresh();
            }
        }

        private Boolean ShouldSerializeLocalizableTextKeyword()
        {
            return !String.IsNullOrEmpty(LocalizableTextKeyword);
        }

        /// <summary>
        /// Locked
        /// </summary>
        [DefaultValue(false)]
        public virtual Boolean Locked
        {
            // Locked feeds Utils.IsClickEventHandled for mouse clicks and blocks Tapped in OnTap.
            // The setter repaints even when the value is unchanged.
            get { return locked; }
            set
            {
                locked = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// IsVacateArc
        /// </summary>
        public bool IsVacateArc
        {
            get { return isVacateArc; }
            set { isVacateArc = value; }
        }

        /// <summary>
        /// IsVacateArc, KeyColor and ForeColor are never written by the designer.
        /// </summary>
        private bool ShouldSerializeIsVacateArc() { return false; }

        /// <summary>
        /// 透明色
        /// </summary>
        public Color KeyColor
        {
            get { return keyColor; }
            set { keyColor = value; }
        }
        private Boolean ShouldSerializeKeyColor() { return false; }

        private new bool ShouldSerializeForeColor() { return false; }

        /// <summary>
        /// 触击时是否将手势消息交给Parent处理
        /// </summary>
        public Boolean IsForwardingClickToParent
        {
            get { return _IsForwardingClickToParent; }
            set
            {
                _IsForwardingClickToParent = value;
            }
        }

        /// <summary>
        /// Serialized only when true, since false is the field's initial value.
        /// </summary>
        private Boolean ShouldSerializeIsForwardingClickToParent()
        {
            return IsForwardingClickToParent;
        }

        /// <summary>
        /// 向上查找父Form.
        /// </summary>
        /// <returns></returns>
        internal Form FindFormInternal()
        {
            // Walks up the Parent chain from this control. The result is null when no ancestor is
            // a Form, because casting null to Form is allowed.
            Control control = this;

            while (control != null && !(control is Form))
                control = control.Parent;

            return ((Form)control);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Each time a handle is created at runtime, that new handle is subclassed.
            if (!IsDesignMode) Subclass();
        }

        /// <summary>
        /// Subclass()
        /// 子类化并记录原先的WndProc
        /// </summary>
        private void Subclass()
        {
            // The delegate is stored before its pointer is taken, and the old procedure is read
            // before it is replaced, so DefWndProc can always pass messages on to it.
            newWndProc = DefWndProc;
            prevWndProc = (IntPtr)Native.GetWindowLong(this.Handle, GWL.WNDPROC);
            Native.SetWindowLong(this.Handle, GWL.WNDPROC,
                    Marshal.GetFunctionPointerForDelegate(newWndProc));
        }

        //恢复WndProc
        private void Unsubclass()
        {
            // Makes a second call, or a call before subclassing, do nothing.
            if (prevWndProc == IntPtr.Zero) return;
            Native.SetWindowLong(Handle, GWL.WNDPROC, (Int32)prevWndProc);
            prevWndProc = IntPtr.Zero;
        }

        /// <summary>
        /// DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        /// 控件处理Windows消息处理:鼠标按下时处理相应动作
        /// </summary>
        /// <param name="hWnd">控件的句柄</param>
        /// <param name="msg">CWindows消息</param>
        /// <param name="wParam">消息使用的参数wParam指定了一个补充消息的信息。该参数的值取决于消息的值。每个消息的wParam参数可以指定几种值或者位标志的组合，而且可以使用它们的特殊格式。</param>
        /// <param name="lParam">消息使用的参数lParam指定了一个补充消息的信息，该参数的值取决于消息的值。</param>
        /// <returns></returns>
        protected virtual IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            Boolean fHandled = false;
            // Copied before the switch because WM_DESTROY runs Unsubclass, which zeroes the field,
            // yet the destroy message still has to reach the original procedure.
            IntPtr ret = prevWndProc;

            switch (msg)
            {
                case WM.DESTROY:
                    // Restores the original procedure so the window no longer calls into this
                    // delegate after destruction.
                    Unsubclass();
                    break;
                case WM.LBUTTONDOWN:
                case WM.LBUTTONDBLCLK:
                    // When the helper reports the click as handled, for example according to
                    // Locked, the original procedure never sees the button press.
                    fHandled = Utils.IsClickEventHandled(Locked);
                    break;
                case WM.GESTURE:
                    // The gesture is swallowed: it returns zero without reaching the original
                    // procedure or raising any event.
                    if (Utils.SplashParentUnEnable)
                        return IntPtr.Zero;
                    if (IsForwardingClickToParent && Parent != null)
                    {
                        // SendMessage delivers the same wParam and lParam to the parent
                        // synchronously, and the gesture then counts as handled here.
                        Native.SendMessage(Parent.Handle, msg, wParam, lParam);
                        fHandled = true;
                    }
                    else
                        fHandled = GestureProc(lParam);
                    break;
                default:
                    break;
            }
            // Handled messages return zero. Everything else, including the forwarded WM_DESTROY,
            // goes to the original procedure.
            if (fHandled)
                return IntPtr.Zero;
            else
                return Native.CallWindowProc(ret, hWnd, msg, wParam, lParam);
        }

        /// <summary>
        /// Returns true for tap, double-tap and hold so that DefWndProc swallows them. Pan and
        /// unknown gesture ids return false and still reach the original procedure.
        /// </summary>
        private Boolean GestureProc(IntPtr lParam)
        {
            Boolean result = true;
            GESTUREINFO gi = new GESTUREINFO();

            // cbSize has to be set before GetGestureInfo fills the structure.
            gi.cbSize = Marshal.SizeOf(gi);
            Native.GetGestureInfo(lParam, ref gi);

            // Tap, double-tap and hold report client coordinates, while pan passes the raw screen
            // coordinates from ptsLocation.
            Point point = this.PointToClient(new Point(gi.ptsLocation.X, gi.ptsLocation.Y));

            switch (gi.dwID)
            {
                case GID_PAN:
                    if (Native.IsPanning(ref gi))
                        this.OnPan(new GestureEventArgs(gi.ptsLocation.X, gi.ptsLocation.Y));
                    result = false;
                    break;
                case GID_TAP:
                    // While touch is off, the first tap only switches it on and raises no Tapped
                    // event.
                    if (!Utils.TouchEnabled)
                        Utils.TouchEnabled = true;
                    else
                        this.OnTap(new GestureEventArgs(point.X, point.Y));
                    break;
                case GID_DOUBLETAP:
                    this.OnDoubleTap(new GestureEventArgs(point.X, point.Y));
                    break;
                case GID_HOLD:
                    this.OnHold(new GestureEventArgs(point.X, point.Y));
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        protected virtual void OnPan(GestureEventArgs e)
        {
            if (Panning != null)
                Panning(this, e);
        }

        protected virtual void OnTap(GestureEventArgs e)
        {
            // Tapped is suppressed while Locked. Tap, double-tap and hold handlers receive
            // EventArgs.Empty rather than the gesture position.
            if (Tapped != null && !Locked)
                Tapped(this, EventArgs.Empty);
        }

        protected virtual void OnDoubleTap(GestureEventArgs e)
        {
            if (DoubleTapped != null)
                DoubleTapped(this, EventArgs.Empty);
        }

        protected virtual void OnHold(GestureEventArgs e)
        {
            if (Holding != null)
                Holding(this, EventArgs.Empty);
        }

        public event EventHandler Tapped = null;

        public event EventHandler DoubleTapped = null;

        public event EventHandler Holding = null;

        /// <summary>
        /// Only Panning receives a GestureEventArgs with a position, given in screen coordinates.
        /// </summary>
        public event GestureEventHandler Panning = null;
    }
}
