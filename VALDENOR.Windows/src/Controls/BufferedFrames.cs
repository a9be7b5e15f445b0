/*
 * Caches rendered frames of a list box, each a bitmap of FrameCount consecutive rows keyed by the
 * index of its first row, up to FramesCapacity entries. GetFrame rounds an item index down to its
 * frame key and either returns the cached frame or, when asked, builds one from the GetData
 * delegate. When the cache is full, AddFrameInQueue evicts the frame farthest from a newcomer.
 * Draw copies the visible part of the frame under the scroll position and, if that frame ends
 * inside the control, the start of the following frame below it. Scroll builds missing frames
 * synchronously, while OnDraw uses only what is cached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using SelreFen.OS;
using Frame = VALDENOR.Windows.Controls.ucListBox.Frame;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// 列表框滚动使用的缓冲区实现类
    /// </summary>
    internal class BufferedFrames : IDisposable
    {
        protected ucListBox.DrawItemHandler DrawItem = null;
        protected ucListBox.GetDataHandler GetData = null;
        private Dictionary<int, Frame> _Frames = null;
        private bool disposed = false;

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="listBox">列表框</param>
        /// <param name="getData">数据访问</param>
        /// <param name="drawItem">绘制行的方法</param>
        public BufferedFrames(ucListBox listBox, ucListBox.GetDataHandler getData, ucListBox.DrawItemHandler drawItem, int framesCapacity)
        {
            ListBox = listBox;
            GetData = getData;
            DrawItem = drawItem;
            FramesCapacity = framesCapacity;
            Frames = new Dictionary<int, Frame>(framesCapacity);
        }

        #region IDisposable 成员
        /// <summary>
        /// 释放资源
        /// </summary>
        ~BufferedFrames()
        {
            // The finalizer passes false, so no managed frames are touched from the finalizer
            // thread.
            Dispose(false);//释放非托管资源
        }

        /// <summary>
        /// 释放此对象持有的资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);//释放托管和非托管资源
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 受保护的显式释放资源
        /// </summary>
        /// <param name="disposing">True释放托管和非托管资源;False只释放非托管资源</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so frames are disposed only once.
            if (disposed)
                return;
            if (disposing)
            {
                foreach (Frame frame in _Frames.Values) if (frame != null) frame.Dispose();
                _Frames.Clear();
                // Clearing ListBox makes FrameCount return 0 and stops AsyncBufferedFrames
                // workers, which check ListBox first.
                ListBox = null;
                GetData = null;
                DrawItem = null;
            }
            disposed = true;
        }

        #endregion IDisposable 成员

        public ucListBox ListBox { get; private set; }

        /// <summary>
        /// 列表框缓冲区总帧数
        /// </summary>
        internal int FramesCapacity { get; set; }

        /// <summary>
        /// 列表框中的缓存集合
        /// </summary>
        protected Dictionary<int, Frame> Frames
        {
            get { return _Frames; }
            private set { _Frames = value; }
        }

        /// <summary>
        /// 列表框中一个Frame的数据总行数
        /// </summary>
        public int FrameCount
        {
            // 0 once Dispose has cleared ListBox.
            get { return ListBox != null ? ListBox.ItemCountInFrame : 0; }
        }

        /// <summary>
        /// 清除现有Frames
        /// </summary>
        public void Clear()
        {
            // Disposes the frame bitmaps as well as forgetting them; the next creating draw
            // rebuilds from GetData.
            foreach (Frame frame in _Frames.Values) if (frame != null) frame.Dispose();
            _Frames.Clear();
        }

        /// <summary>
        /// 获取指定Item所在Frame中第1行的索引值
        /// </summary>
        /// <param name="index">Item 在总记录中的索引值</param>
        /// <returns>返回 Frame 的总行数的偏移值，即指定的 Item 的索引值</returns>
        protected int GetFrameOffsetTotalIndex(int index)
        {
            // Integer division rounds down to a multiple of FrameCount, e.g. item 57 with 25 rows
            // per frame gives 50; FrameCount must be above 0.
            return (index / FrameCount) * FrameCount;
        }

        /// <summary>
        /// 创建 Frame
        /// </summary>
        /// <returns></returns>
        protected Frame CreateFrame(int frameOffsetIdx)
        {
            // Synchronous call to the data source; a null or empty list, e.g. for an offset past
            // the last row, yields no frame.
            List<object> dataItemList = GetData != null ? GetData(frameOffsetIdx, FrameCount) : null;
            if (dataItemList != null && dataItemList.Count > 0)
                return new Frame(ListBox, frameOffsetIdx, dataItemList, DrawItem);
            return null;
        }

        /// <summary>
        /// 将 Frame 置入列表尾部
        /// </summary>
        /// <param name="newFrame"></param>
        protected void AddFrameInQueue(Frame newFrame)
        {
            if (newFrame != null)
            {
                // Full cache: evict the key farthest from the new frame's key, e.g. keys 0, 25 and
                // 50 with new key 75 give distances 75, 50 and 25, so frame 0 goes.
                if (Frames.Count >= FramesCapacity)
                {
                    int distance = 0;//距离
                    int keyDel = 0;//要删除的 Frame 的键
                    foreach (int key in Frames.Keys)
                    {
                        if (Math.Abs(newFrame.OffsetTotalItemIndex - key) > distance)
                        {
                            distance = Math.Abs(newFrame.OffsetTotalItemIndex - key);
                            keyDel = key;
                        }
                    }
                    //释放资源和除去列表
                    Frame frame = Frames[keyDel];
                    Frames.Remove(keyDel);
                    if (frame != null) frame.Dispose();
                }
                // Indexer assignment, so a frame already stored under this key is replaced rather
                // than rejected.
                Frames[newFrame.OffsetTotalItemIndex] = newFrame;
            }
        }

        /// <summary>
        /// 按照指定Item的索引值获取其所在的 Frame
        /// </summary>
        /// <param name="index">Item 在总记录中的索引值</param>
        /// <param name="isCreate">如果返回指定的 Frame 为 Null 则创建</param>
        /// <returns></returns>
        protected Frame GetFrame(int index, bool isCreate)
        {
            //定位指定的 Item 和 Frame 并绘制
            int frameOffsetTotalIndex = GetFrameOffsetTotalIndex(index);
            if (Frames.ContainsKey(frameOffsetTotalIndex))
                return Frames[frameOffsetTotalIndex];
            else
            {
                Frame newFrame = null;
                // On a miss without isCreate the caller gets null; with isCreate a null from
                // CreateFrame is passed on, and AddFrameInQueue ignores it.
                if (isCreate)
                {
                    newFrame = CreateFrame(frameOffsetTotalIndex);
                    AddFrameInQueue(newFrame);
                }
                return newFrame;
            }
        }

        /// <summary>
        /// 按指定的位置获取控件中的 Frame，并返回其中的第一个 Item 的索引
        /// </summary>
        /// <param name="totalPos">指定的位置</param>
        /// <param name="totalIndex">各 Item 索引值</param>
        /// <returns>返回指定的位置所在的 Frame，如果为 Null 则表示不存在</returns>
        public Frame GetFrame(int totalPos, out int totalIndex)
        {
            // totalIndex is the row under the pixel position, e.g. 130 with rows 20 high gives 6;
            // only cached frames are returned.
            totalIndex = totalPos / ListBox.ItemHeight;
            return GetFrame(totalIndex, false);
        }

        /// <summary>
        /// 前翻和后翻时调用该方法
        /// </summary>
        /// <param name="graphics">画布</param>
        /// <param name="curScrollPos">当前滚动的位置</param>
        /// <param name="newScrollPos">新的滚动位置</param>
        /// <returns>True成功;False失败</returns>
        public virtual bool Scroll(Graphics graphics, int curScrollPos, int newScrollPos)
        {
            // Scroll builds missing frames on demand, which calls GetData on the calling thread.
            return Draw(graphics, 0, curScrollPos, newScrollPos, true);
        }

        /// <summary>
        /// 更新指定位置所在的帧，下次将会重新创建
        /// </summary>
        /// <param name="curScrollPos"></param>
        public void Update(int curScrollPos)
        {
            // Drops the frame covering this position from the cache, so the next creating draw
            // asks GetData for it again.
            int index = curScrollPos / ListBox.ItemHeight;
            Frame frame = GetFrame(index, false);
            if (frame != null) Frames.Remove(frame.OffsetTotalItemIndex);
        }

        /// <summary>
        /// 滚动一个 Item 时将会调用
        /// </summary>
        /// <param name="graphics">画布</param>
        /// <param name="y">滚动开始绘制的y坐标</param>
        /// <param name="curScrollPos">当前滚动的位置</param>
        /// <param name="newScrollPos">新的滚动位置</param>
        /// <returns>True成功;False失败</returns>
        public virtual bool OnDraw(Graphics graphics, int y, int curScrollPos, int newScrollPos)
        {
            // No frame creation here, so a repaint never waits on the data source.
            return Draw(graphics, y, curScrollPos, newScrollPos, false);
        }

        /// <summary>
        /// 绘制帧的绘图Buffer
        /// </summary>
        /// <param name="graphics">画布</param>
        /// <param name="y">开始绘制的y坐标</param>
        /// <param name="curScrollPos">当前滚动的位置</param>
        /// <param name="newScrollPos">新的滚动位置</param>
        /// <returns>True成功;False失败</returns>
        private bool Draw(Graphics graphics, int y, int curScrollPos, int newScrollPos, bool isCreate)
        {
            // Row under the new position; the frame holding it is drawn first.
            int frameIndex = newScrollPos / ListBox.ItemHeight;
            Frame frame = GetFrame(frameIndex, isCreate);
            if (frame == null) return false;
            // Offset inside the frame buffer and remaining frame pixels, e.g. frame 0..500 at
            // position 120 gives offset 120 and a 380-pixel strip.
            int frameTopCliped = newScrollPos - frame.StartTotalPos;
            int frameBottomCliped = frame.EndTotalPos - newScrollPos;
            graphics.DrawImage(frame.Buffer, 0, y, new Rectangle(0, frameTopCliped, ListBox.FrameSize.Width, frameBottomCliped), GraphicsUnit.Pixel);
            //如果当前帧未绘制完整，则根据已经绘制的尺寸开始绘制下一帧，以实现无缝跳转
            if (frame.EndTotalPos < ListBox.FramesEndPos && frameBottomCliped < ListBox.Height)
            {
                // The next frame starts FrameCount rows later and is drawn directly under the
                // strip. It is only looked up when more frames exist (EndTotalPos below
                // FramesEndPos) and the strip is shorter than the control.
                Frame nextFrame = GetFrame(frame.OffsetTotalItemIndex + FrameCount, isCreate);
                if (nextFrame != null)
                {
                    // The whole next buffer is drawn at its natural size, starting where the strip
                    // ends.
                    graphics.DrawImage(nextFrame.Buffer, 0, y + frameBottomCliped);
                }
            }
            // True even when the next frame was missing, since the current frame was drawn.
            return true;
        }
    }
}
