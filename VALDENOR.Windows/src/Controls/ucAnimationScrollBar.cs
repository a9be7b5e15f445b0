/*
 * Base class for animated scroll bar controls. The constructor creates an AnimationScroller with
 * no parent window and with DrawScrollBar as its drawing callback. Scroll info, Start, Stop and
 * Scroll calls are passed on to that scroller. Assigning Parent hands the parent's window handle
 * to the scroller, or IntPtr.Zero when the bar is detached. Subclasses override DrawScrollBar to
 * react when the scroller calls back, and they do all their painting in OnPaint because background
 * erasing is suppressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;
using SelreFen.OS;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// ucAnimationScrollBar
    /// 动画滚动条基类
    /// </summary>
    internal abstract class ucAnimationScrollBar : ucBaseControl
    {
        /// <summary>
        /// Holds AnimationScroller.Empty until the constructor replaces it. Dispose sets it to
        /// null, so every member that forwards to Scroller needs an undisposed control.
        /// </summary>
        private AnimationScroller _Scroller = AnimationScroller.Empty;

        /// <summary>
        /// 滚动条
        /// </summary>
        internal AnimationScroller Scroller
        {
            get { return _Scroller; }
            private set { _Scroller = value; }
        }

        public SCROLLINFO ScrollInfo
        {
            get { return Scroller.ScrollInfo; }
        }

        /// <summary>
        /// Because this is declared with 'new', the handle hand-off happens only when Parent is
        /// assigned through this type or a subclass. Assigning through a plain Control reference
        /// reaches base.Parent directly and leaves the scroller without a parent handle.
        /// </summary>
        public new virtual Control Parent
        {
            get { return base.Parent; }
            set
            {
                base.Parent = value;
                // Reading value.Handle creates the parent's window handle if it does not exist
                // yet. A null parent gives the scroller IntPtr.Zero.
                Scroller.ParentHandle = (value != null ? value.Handle : IntPtr.Zero);
            }
        }

        #region ctor && dctor
        /// <summary>
        /// 构造函数
        /// 滚动条默认不显示
        /// </summary>
        /// <param name="isVertical">是否竖滚动条</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="nMin">最小值</param>
        /// <param name="nMax">最大值</param>
        public ucAnimationScrollBar(bool isVertical, int pageSize, int nMin, int nMax)
            : this(isVertical, pageSize, nMin, nMax, false)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isVertical">是否竖滚动条</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="nMin">最小值</param>
        /// <param name="nMax">最大值</param>
        /// <param name="scrollBarAlwaysDisplayed">是否执行显示, 其大小自动设置</param>
        public ucAnimationScrollBar(bool isVertical, int pageSize, int nMin, int nMax, bool scrollBarAlwaysDisplayed)
        {
            // The scroller starts without a window (IntPtr.Zero) until the Parent setter supplies
            // one. Passing DrawScrollBar routes the scroller's draw requests to the subclass
            // override.
            Scroller = new AnimationScroller(isVertical, IntPtr.Zero, pageSize, nMin, nMax, DrawScrollBar);
            Scroller.ScrollBarAlwaysDisplayed = scrollBarAlwaysDisplayed;
            // This goes through ucBaseControl's Visible, so VisibleReal also records the initial
            // state; with the four-argument constructor the bar starts hidden.
            Visible = scrollBarAlwaysDisplayed;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // The scroller is released only on an explicit dispose. The finally block runs
                // base.Dispose even if Scroller.Dispose throws.
                if (disposing)
                {
                    if (Scroller != null)
                    {
                        Scroller.Dispose();
                        Scroller = null;
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion

        /// <summary>
        /// 设置滚动条的内容信息
        /// </summary>
        /// <param name="nPos">滚动位置</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="nMin">最小值</param>
        /// <param name="nMax">最大值</param>
        public virtual void SetScrollInfo(int nPos, int pageSize, int nMin, int nMax)
        {
            Scroller.SetScrollInfo(nPos, pageSize, nMin, nMax);
        }

        #region Scroller Method
        /// <summary>
        /// 滚动滚动条.
        /// </summary>
        /// <param name="cmd">滚动命令</param>
        /// <param name="velocity">滚动速度</param>
        public void Start(SBCommand cmd, int velocity)
        {
            Scroller.Start(cmd, velocity);
        }

        /// <summary>
        /// 结束滚动
        /// </summary>
        public void Stop()
        {
            Scroller.Stop();
        }

        /// <summary>
        /// 控制向相关方向滚动.
        /// </summary>
        /// <param name="delta">The delta.</param>
        /// <returns></returns>
        public bool Scroll(int delta)
        {
            return Scroller.Scroll(delta);
        }
        #endregion

        /// <summary>
        /// The default does nothing, so a subclass that does not override this ignores the
        /// scroller's show, hide and position callbacks.
        /// </summary>
        protected virtual void DrawScrollBar(AnimationScroller scroller, Graphics graphics, bool bShow, int newPos)
        {
        }

        /// <summary>
        /// Left empty so no background is erased before OnPaint. The vertical subclass draws a
        /// full-size bitmap over the whole client area instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }
}
