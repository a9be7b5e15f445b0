/*
 * Extends the frame cache so that scrolling onto a frame that is not yet cached does not block.
 * Scroll draws what is cached, asks the data source for the missing frame on a thread-pool thread
 * and returns false, while OnDraw only ever draws cached frames. IsLoading allows one load at a
 * time: Draw sets it and only GetDataCompleted clears it. GetDataCompleted runs the result through
 * UIHelper.UIThreadSafe, stores the new frame or restores the scroll position on an empty result,
 * hides the waiting animation and invalidates the list box so the next paint finds the frame. The
 * request and its result travel between threads in an AsynCreator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

using SelreFen.OS;
using Frame = VALDENOR.Windows.Controls.ucListBox.Frame;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// 异步数据访问的列表控件使用的滚动缓存实现
    /// </summary>
    internal class AsyncBufferedFrames : BufferedFrames
    {
        private ucAnimation WaittingAnimator
        {
            get { return _WaittingAnimator; }
            set { _WaittingAnimator = value; }
        }
        /// <summary>
        /// True from the moment a load is queued until GetDataCompleted finishes; both places in
        /// Draw that start a load check it first, so at most one request is outstanding.
        /// </summary>
        private bool IsLoading
        {
            get { return _IsLoading; }
            set { _IsLoading = value; }
        }
        /// <summary>
        /// Callback that GetDataProc calls after fetching; set on every load and cleared by
        /// Dispose, so a worker that checks it after disposal finds null and skips the completion
        /// step.
        /// </summary>
        private Action<AsynCreator> GetDataCompletedHandle = null;

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="listBox">列表框</param>
        /// <param name="getData">数据访问</param>
        /// <param name="drawItem">绘制行的方法</param>
        public AsyncBufferedFrames(ucListBox listBox, ucListBox.GetDataHandler getData, ucListBox.DrawItemHandler drawItem, int framesCapacity)
            : base(listBox, getData, drawItem, framesCapacity)
        {
            //初始化等待动画
            WaittingAnimator = new ucAnimation();
            // The spinner is a square one row high; ShowWaittingImage later centres it
            // horizontally at the top or bottom edge.
            WaittingAnimator.Size = new Size(ListBox.ItemHeight, ListBox.ItemHeight);
            WaittingAnimator.Visible = false;
            // Parenting it to the list box makes it a child control drawn over the list; it stays
            // hidden until a load starts.
            WaittingAnimator.Parent = listBox;
        }

        /// <summary>
        /// 受保护的显式释放资源
        /// </summary>
        /// <param name="disposing">True释放托管和非托管资源;False只释放非托管资源</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Exceptions while disposing the spinner are swallowed so that base.Dispose in the
                // finally block still runs and the cached frames are released.
                if (disposing)
                {
                    if (WaittingAnimator != null) { WaittingAnimator.Dispose(); WaittingAnimator = null; }
                    GetDataCompletedHandle = null;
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

        #region BufferedFrames 成员
        /// <summary>
        /// 按指定矩离进行滚动
        /// </summary>
        /// <param name="graphics">画布</param>
        /// <param name="curScrollPos">当前滚动的位置</param>
        /// <param name="newScrollPos">新的滚动位置</param>
        /// <returns>True成功;False失败</returns>
        public override bool Scroll(Graphics graphics, int curScrollPos, int newScrollPos)
        {
            // Scroll never builds frames synchronously (isCreate is false) but may start an async
            // load for a missing frame.
            return Draw(graphics, 0, curScrollPos, newScrollPos, false, true);
        }

        /// <summary>
        /// 滚动一个 Item 时将会调用
        /// </summary>
        /// <param name="graphics">画布</param>
        /// <param name="y">滚动开始绘制的y坐标</param>
        /// <param name="curScrollPos">当前滚动的位置</param>
        /// <param name="newScrollPos">新的滚动位置</param>
        /// <returns>True成功;False失败</returns>
        public override bool OnDraw(Graphics graphics, int y, int curScrollPos, int newScrollPos)
        {
            // OnDraw reads only cached frames and never starts a load; a missing frame makes it
            // return false without drawing.
            return Draw(graphics, y, curScrollPos, newScrollPos, false, false);
        }

        /// <summary>
        /// 绘制视区，可异步加载数据
        /// </summary>
        /// <param name="graphics">画布</param>
        /// <param name="y">开始绘制的y坐标</param>
        /// <param name="curScrollPos">当前滚动的位置</param>
        /// <param name="newScrollPos">新的滚动位置</param>
        /// <returns>True成功;False失败</returns>
        private bool Draw(Graphics graphics, int y, int curScrollPos, int newScrollPos, bool isCreate, bool isAsyncLoading)
        {
            // Item index under the new scroll position, e.g. position 820 with rows 20 pixels high
            // gives item 41; GetFrame maps it to the frame holding that item.
            int newIndex = newScrollPos / ListBox.ItemHeight;
            Frame frame = GetFrame(newIndex, isCreate);
            // The target frame is not cached, so the new position cannot be drawn and every path
            // below returns false.
            if (frame == null)
            {
                if (isAsyncLoading)
                {
                    Frame drawFrame = null;
                    // First miss: start a load. The current frame is looked up only to anchor the
                    // fallback position; with no cached frame the anchor is 0.
                    if (!IsLoading)
                    {
                        IsLoading = true;
                        int curIndex = curScrollPos / ListBox.ItemHeight;
                        drawFrame = GetFrame(curIndex, isCreate);
                        if (drawFrame != null) curScrollPos = drawFrame.StartTotalPos;
                        else curScrollPos = 0;
                        // The request records the anchored curScrollPos, which GetDataCompleted
                        // restores if the data source returns nothing; the one-row shift below
                        // comes after this call, so it is not part of that fallback.
                        AsyncreateFrame(curIndex, newIndex, curScrollPos, newScrollPos);
                        // While loading, the scroller sits one row above the current frame's
                        // start, e.g. frame start 400 and row height 20 gives 380.
                        curScrollPos -= ListBox.ItemHeight;
                        ListBox.Scroller.Pos = curScrollPos;
                    }
                    else
                    {
                        // A load is already running: adding one row height undoes the shift made
                        // when it started, e.g. when curScrollPos is the 380 set above, (380 + 20)
                        // / 20 = item 20, the first row of the frame that was showing.
                        int curIndex = (curScrollPos + ListBox.ItemHeight) / ListBox.ItemHeight;
                        drawFrame = GetFrame(curIndex, isCreate);
                    }
                    if (drawFrame != null)
                    {
                        // Keeps the previously visible frame on screen while the missing one
                        // loads.
                        DrawSingleFrame(graphics, y, curScrollPos, drawFrame);
                    }
                }
                return false;
            }
            //绘制当前帧
            int clipedBottom = DrawSingleFrame(graphics, y, newScrollPos, frame);
            //如果当前帧未绘制完整，则根据已经绘制的尺寸开始绘制下一帧，以实现无缝跳转
            if (frame.EndTotalPos < ListBox.FramesEndPos && clipedBottom < ListBox.Height)
            {
                // First item of the following frame, e.g. offset 50 with 25 rows per frame gives
                // 75.
                int index = frame.OffsetTotalItemIndex + FrameCount;
                Frame drawFrame = GetFrame(index, isCreate);
                if (drawFrame != null)
                {
                    // Copies only the top of the next frame that still fits: the control height
                    // minus the pixels the current frame filled.
                    graphics.DrawImage(drawFrame.Buffer, 0, y + clipedBottom, new Rectangle(0, 0, ListBox.FrameSize.Width, ListBox.Height - clipedBottom), GraphicsUnit.Pixel);
                }
                else if (isAsyncLoading)
                {
                    //异步创建读取数据
                    if (!IsLoading)
                    {
                        IsLoading = true;
                        // The next frame is missing: curIndex is below index, so the spinner goes
                        // to the bottom. The fallback position EndTotalPos - Height aligns the
                        // current frame's last row with the control's bottom, e.g. 1000 - 300 =
                        // 700.
                        AsyncreateFrame(newIndex, index, frame.EndTotalPos - ListBox.Height, newScrollPos);
                        // Scrolls one row further as the load starts; if a load is already
                        // running, the position is left as it is.
                        newScrollPos += ListBox.ItemHeight;
                        ListBox.Scroller.Pos = newScrollPos;
                    }
                    // Redraws the current frame at the possibly advanced position and reports the
                    // view as incomplete.
                    DrawSingleFrame(graphics, y, newScrollPos, frame);
                    return false;
                }
            }
            // Also reached when the next frame is missing during OnDraw, or when the current frame
            // already fills the control or is the last one.
            return true;
        }

        /// <summary>
        /// 绘制单一帧展示内容
        /// </summary>
        /// <param name="graphics">画布</param>
        /// <param name="y">y坐标</param>
        /// <param name="scrollPos">滚动坐标</param>
        /// <param name="frame">数据帧</param>
        /// <returns></returns>
        private int DrawSingleFrame(Graphics graphics, int y, int scrollPos, Frame frame)
        {
            // Offset of scrollPos inside the frame's buffer, and the frame pixels from there to
            // its end, e.g. frame 500..1000 at position 820 gives 320 and 180; the 180 is returned
            // so the caller can place the next frame below it.
            int frameTopCliped = scrollPos - frame.StartTotalPos;
            int frameBottomCliped = frame.EndTotalPos - scrollPos;
            graphics.DrawImage(frame.Buffer, 0, y, new Rectangle(0, frameTopCliped, ListBox.FrameSize.Width, frameBottomCliped), GraphicsUnit.Pixel);
            return frameBottomCliped;
        }

        #endregion BufferedFrames 成员

        #region 异步加载数据帧
        /// <summary>
        /// 是否正在加载数据中
        /// </summary>
        private bool _IsLoading = false;

        /// <summary>
        /// 在异步视图中使用到的等待动画
        /// </summary>
        private ucAnimation _WaittingAnimator = null;

        /// <summary>
        /// 显示或隐藏等待动画
        /// </summary>
        /// <param name="bShow">True显示;False隐藏</param>
        /// <param name="isBottom">True底部显示下一帧时的等待动画;False底部显示上一帧时的等待动画</param>
        private void ShowWaittingImage(bool bShow, bool isBottom)
        {
            if (bShow)
            {
                // Centred horizontally; at the bottom edge for forward loads, otherwise 2 pixels
                // below the top.
                WaittingAnimator.Location = new Point((ListBox.Width - WaittingAnimator.Width) / 2, isBottom ? ListBox.Height - WaittingAnimator.Height : 2);
            }
            WaittingAnimator.Visible = bShow;
        }

        /// <summary>
        /// 异步滚动加载数据
        /// </summary>
        /// <param name="curIndex">当前滚动索引位置</param>
        /// <param name="newIndex">新滚动索引位置</param>
        /// <param name="curScrollPos">当前滚动的位置</param>
        /// <param name="newScrollPos">新的滚动位置</param>
        private void AsyncreateFrame(int curIndex, int newIndex, int curScrollPos, int newScrollPos)
        {
            // Both callers set IsLoading just before calling, so the spinner is shown here.
            bool bShow = IsLoading;
            // Loading a frame after the current one puts the spinner at the bottom; loading an
            // earlier one puts it at the top.
            bool isBottom = curIndex > newIndex ? false : true;
            ShowWaittingImage(bShow, isBottom);

            // Count is the number of rows per frame, read here on the UI thread.
            AsynCreator creator = new AsynCreator(curIndex, newIndex, FrameCount, curScrollPos, newScrollPos);
            GetDataCompletedHandle = GetDataCompleted;
            // GetDataProc runs on a thread-pool thread; this method returns at once.
            ThreadPool.QueueUserWorkItem(GetDataProc, creator);
        }

        /// <summary>
        /// 获取数据的方法委托
        /// </summary>
        /// <param name="state">参数集合</param>
        private void GetDataProc(object state)
        {
            // Runs off the UI thread; does nothing once Dispose has cleared ListBox.
            if (ListBox != null)
            {
                AsynCreator creator = state as AsynCreator;
                if (GetData != null)
                {
                    // Requests a whole frame starting at the frame-aligned index of NewIndex, e.g.
                    // item 57 with 25 rows per frame asks for 25 rows from 50; the result is
                    // stored on the request for the completion step.
                    creator.List = GetData(GetFrameOffsetTotalIndex(creator.NewIndex), creator.Count);
                    if (GetDataCompletedHandle != null) GetDataCompletedHandle(creator);
                }
            }
        }

        /// <summary>
        /// 处理异步加载对象完成后的回调处理
        /// </summary>
        /// <param name="dl">实际需要获取数据所要的参数及获取的数据</param>
        private void GetDataCompleted(AsynCreator dl)
        {
            // Work touching the control is handed to UIHelper.UIThreadSafe with the list box; the
            // lambda re-checks ListBox and IsDisposed because the control may be gone by the time
            // it runs.
            if (ListBox != null) UIHelper.UIThreadSafe(ListBox, () =>
            {
                if (ListBox != null && !ListBox.IsDisposed)
                {
                    Frame frame = null;
                    // A null or empty result builds no frame, so a request past the end of the
                    // data adds nothing to the cache.
                    if (dl.List != null && dl.List.Count > 0)
                        frame = new Frame(ListBox, GetFrameOffsetTotalIndex(dl.NewIndex), dl.List, DrawItem);
                    if (frame != null)
                    {
                        // May evict the cached frame farthest from the new one when the cache is
                        // full.
                        AddFrameInQueue(frame);
                    }
                    else
                    {
                        // No data: return the scroller to the position recorded when the load
                        // began, undoing the one-row shift made by Draw.
                        ListBox.Scroller.Pos = dl.CurScollPos;
                    }
                    // Cleared only here, which lets Draw start the next load.
                    IsLoading = false;
                    ShowWaittingImage(false, false);
                    // The repaint runs Draw again, which now finds the frame in the cache.
                    ListBox.Invalidate();
                }
            });
        }

        /// <summary>
        /// 加载数据的参数
        /// </summary>
        private class AsynCreator
        {
            /// <summary>
            /// 静态实例
            /// </summary>
            public static AsynCreator Entity = new AsynCreator(0, 0, 0, 0, 0);

            /// <summary>
            /// 当前索引位置
            /// </summary>
            public int CurIndex;
            /// <summary>
            /// 新索引位置
            /// </summary>
            public int NewIndex;
            /// <summary>
            /// 每帧显示的数据
            /// </summary>
            public int Count;
            /// <summary>
            /// 当前滚动的位置
            /// </summary>
            public int CurScollPos;
            /// <summary>
            /// 新的滚动位置
            /// </summary>
            public int NewScrollPos;

            #region 产生的数据
            /// <summary>
            /// Filled by GetDataProc on the worker thread and read by GetDataCompleted; null or
            /// empty means no frame is built.
            /// </summary>
            public List<object> List;
            #endregion 产生的数据

            /// <summary>
            /// 实例化
            /// </summary>
            /// <param name="curIndex">当前索引位置</param>
            /// <param name="newIndex">新索引位置</param>
            /// <param name="count">每帧显示的数据行数</param>
            /// <param name="curScrollPos">旧帧第一行显示起点</param>
            /// <param name="newScrollPos">新帧第一行显示起点</param>
            public AsynCreator(int curIndex, int newIndex, int count, int curScrollPos, int newScrollPos)
            {
                CurIndex = curIndex;
                NewIndex = newIndex;
                Count = count;
                CurScollPos = curScrollPos;
                NewScrollPos = newScrollPos;
            }
        }
        #endregion 异步加载数据帧
    }
}
