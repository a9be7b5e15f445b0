/*
 * Shows a looping sequence of images on a control, scaled to fit with the aspect ratio kept and
 * one colour keyed out as transparent. A background thread drives the frame rate. It waits on two
 * Win32 auto-reset events with a timeout of _Period, advances index on a timeout or on the start
 * event, and asks the control to repaint; OnPaint then draws images[index] into desRec.
 * FrameInterval and Visible affect that thread only by changing _Period and signalling the start
 * event. Dispose signals the exit event, and the thread itself then closes both handles and
 * releases the image list.
 */
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using SelreFen.IO.Log;
using SelreFen.OS;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// 循环播放图像序列的动画控件
    /// </summary>
    public class ucAnimation : ucUserControl
    {
        /// <summary>
        /// 表示动画播放的间隔时间，单位毫秒，默认为500
        /// </summary>
        public int FrameInterval
        {
            get { return this.frameInterval; }
            set
            {
                // Setting the same value does nothing. A new value is used at the thread's next
                // wait, and signalling the start event ends the current wait at once, which also
                // advances one frame.
                if (this.frameInterval != value)
                {
                    this.frameInterval = value;
                    this._Period = value;
                    Native.SetEvent(this._StartEvent);
                }
            }
        }
        protected bool ShouldSerializeFrameInterval()
        {
            // Designer hook: the interval is written to generated code only when it differs from
            // the 500 ms default.
            return this.frameInterval != 500;
        }
        /// <summary>
        /// 显示时从第一帧开始播放，隐藏时暂停播放
        /// </summary>
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
                // Every set, whether showing or hiding, restarts from the first frame.
                this.index = 0;
                if (value)
                {
                    this._Period = this.FrameInterval;
                    Native.SetEvent(this._StartEvent);
                }
                else
                {
                    // -1 is the Win32 value for an infinite wait, so once the current wait ends
                    // the thread blocks until an event is signalled, which pauses the animation.
                    this._Period = -1;
                }
            }
        }
        /// <summary>
        /// Background thread that advances frames; despite its name it is a plain Thread, not a
        /// timer.
        /// </summary>
        private Thread showingTimer = null;
        private IntPtr _ExitEvent = IntPtr.Zero;
        private IntPtr _StartEvent = IntPtr.Zero;
        //动画播放的间隔时间，单位毫秒
        private int _Period = 500;
        //动画播放的间隔时间，单位毫秒
        private int frameInterval = 500;
        /// <summary>
        /// 动画播放的集合
        /// </summary>
        public Image[] Images
        {
            // Returns a copy, so changing the returned array does not change the frames.
            get { return images.ToArray(); }
            set
            {
                this.images.Clear();
                if (value != null)
                {
                    this.images.AddRange(value);
                    // The drawing rectangle depends on the first frame's proportions, so it is
                    // recomputed whenever the frame set changes.
                    this.desRec = this.CalculateRectangle();
                }
            }
        }
        private List<Image> images = new List<Image>();

        private int index = 0;
        /// <summary>
        /// 初始化Image列表和计时器
        /// </summary>
        public ucAnimation()
        {
            // Starts with the library's default animation frames.
            images.AddRange(ImagesManager.Control.Animations);

            // Arguments follow Win32 CreateEvent: no security attributes, auto-reset, initially
            // not signalled, unnamed. Each successful wait clears the event again.
            _ExitEvent = Native.CreateEvent(IntPtr.Zero, false, false, null);
            _StartEvent = Native.CreateEvent(IntPtr.Zero, false, false, null);

            showingTimer = new Thread(TimerCallbackProc);
            showingTimer.IsBackground = true;
            // As a background thread it does not keep the process alive if Dispose is never
            // called.
            showingTimer.Start();

            // Yields the rest of the time slice, giving the new thread a chance to start waiting.
            Thread.Sleep(0);
        }

        /// <summary>
        /// 初始化Image列表和计时器
        /// </summary>
        /// <param name="images"></param>
        public ucAnimation(Image[] images)
        {
            // Goes through the Images setter, so null leaves an empty list, and the drawing
            // rectangle is computed from the control's size at this moment.
            this.Images = images;

            _ExitEvent = Native.CreateEvent(IntPtr.Zero, false, false, null);
            _StartEvent = Native.CreateEvent(IntPtr.Zero, false, false, null);

            showingTimer = new Thread(TimerCallbackProc);
            showingTimer.IsBackground = true;
            showingTimer.Start();

            Thread.Sleep(0);
        }

        /// <summary>
        /// 重写Dispose方法，通知后台线程退出
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (showingTimer != null)
                    {
                        // Only the exit event is signalled here. Closing the handles is left to
                        // the thread's finally block, so they are not closed while the thread may
                        // still be waiting on them.
                        if (_ExitEvent != IntPtr.Zero) Native.SetEvent(_ExitEvent);
                        showingTimer = null;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // base.Dispose runs even if signalling fails, since any exception above is
                // swallowed.
                base.Dispose(disposing);
            }
        }
        /// <summary>
        /// 后台线程代理
        /// </summary>
        private void TimerCallbackProc()
        {
            uint result;
            UIThreadDelegate threadDelegate = null;

            try
            {
                while (true)
                {
                    // Result 0 means the exit event fired; that result and any other unlisted one,
                    // such as a failed wait, end the loop.
                    result = Native.WaitForMultipleObjects(2, new IntPtr[] { _ExitEvent, _StartEvent }, false, _Period);
                    // 1：启动事件被触发；258：等待超时
                    if (result == 1u || result == 258u)
                    {
                        if (images != null && images.Count > 0)
                        {
                            // Wraps to the first frame after the last, so with 3 frames the index
                            // runs 0, 1, 2, 0.
                            if (index + 1 < images.Count)
                                index++;
                            else
                                index = 0;

                            if (this != null && !this.IsDisposed)
                            {
                                // The repaint delegate is built once and reused on later ticks. It
                                // checks IsDisposed again because the control can be disposed
                                // between queuing the call and running it.
                                UIHelper.UIThreadSafe(this, threadDelegate ?? (threadDelegate = () =>
                                {
                                    if (this != null && !this.IsDisposed)
                                        this.Invalidate(this.ClientRectangle);
                                }));
                            }
                        }
                    }
                    else break;
                }
            }
            catch (Exception ex)
            {
                // An exception ends the thread, so the animation stops; the finally block still
                // releases the handles.
                LogHelper.WriteFatal(typeof(System.Threading.Thread), ex.ToString());
            }
            finally
            {
                if (_ExitEvent != IntPtr.Zero)
                {
                    Native.CloseHandle(_ExitEvent);
                    _ExitEvent = IntPtr.Zero;
                }
                if (_StartEvent != IntPtr.Zero)
                {
                    Native.CloseHandle(_StartEvent);
                    _StartEvent = IntPtr.Zero;
                }
                if (images != null)
                {
                    // After the thread exits the list is gone, so the control shows no frame from
                    // then on.
                    images.Clear();
                    images = null;
                }
            }
        }

        /// <summary>
        /// 表示动画播放的区域
        /// </summary>
        private Rectangle desRec = new Rectangle();
        protected override void OnResize(EventArgs e)
        {
            desRec = CalculateRectangle();
            base.OnResize(e);
        }
        /// <summary>
        /// 计算拉伸后的位置
        /// </summary>
        /// <returns></returns>
        private Rectangle CalculateRectangle()
        {
            if (images != null && images.Count > 0)
            {
                // Compares width-to-height ratios. For example, a 400x200 control (2.0) with a
                // 100x100 frame (1.0) gives a 200x200 rectangle at x 100, centred horizontally.
                float screenScale = (float)this.Width / this.Height;
                float imageScale = (float)Images[0].Width / Images[0].Height;

                int width;
                int height = 0;

                if (screenScale > imageScale)
                {
                    width = (int)(this.Height * imageScale);
                    height = this.Height;
                    return new Rectangle((this.Width - width) / 2, 0, width, height);
                }
                else if (screenScale < imageScale)
                {
                    // The control is taller in proportion than the frame, so the frame fills the
                    // width and is centred vertically.
                    width = this.Width;
                    height = (int)(this.Width / imageScale);
                    return new Rectangle(0, (this.Height - height) / 2, width, height);
                }
            }
            // Reached when the ratios are equal or there are no frames, and fills the whole client
            // area.
            return new Rectangle(0, 0, this.Width, this.Height);
        }
        /// <summary>
        /// 在缓冲图像中绘制当前帧，再一次性绘制到控件上，保证不发生闪烁
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (Bitmap bitmap = new Bitmap(this.Width, this.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // Without a parent the buffer keeps the fully transparent pixels a new Bitmap
                    // starts with.
                    if (this.Parent != null) graphics.Clear(this.Parent.BackColor);

                    // Guards against an index left beyond the list after Images was replaced with
                    // fewer frames.
                    if (images != null && index + 1 <= images.Count)
                    {
                        Image image = images[index];
                        if (image != null)
                        {
                            ImageAttributes attr = new ImageAttributes();

                            // SetColorKey gets equal low and high bounds, so only the exact colour
                            // ImageHelper returns becomes transparent.
                            System.Drawing.Color transColor = ImageHelper.BackgroundKeyColor(image);

                            attr.SetColorKey(transColor, transColor);
                            graphics.DrawImage(image, desRec, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attr);
                        }
                    }
                    // The finished frame reaches the screen in a single DrawImage call.
                    e.Graphics.DrawImage(bitmap, 0, 0);
                }
            }
        }
        /// <summary>
        /// 重写父类的OnPaintBackground事件，屏蔽掉背景擦除
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }
    }
}
