using System;
using System.Threading;

namespace VALDENOR.Module.Functions
{
    /// <summary>
    /// Pairs a readiness event with the callback the stabilization loop runs; it does not register
    /// itself with the manager.
    /// </summary>
    public class StabilzingTask : IDisposable
    {
        /// <summary>
        /// 准备工作的锁定
        /// </summary>
        public AutoResetEvent ReadyEvent { get; private set; }
        /// <summary>
        /// 执行处理的回调委托
        /// </summary>
        public Action ExecuteHandle { get; private set; }

        private bool disposed = false;

        /// <summary>
        /// readyEvent may be null, in which case the loop runs the callback on every pass.
        /// </summary>
        public StabilzingTask(AutoResetEvent readyEvent, Action executeHandle)
        {
            ReadyEvent = readyEvent;
            ExecuteHandle = executeHandle;
        }

        /// <summary>
        /// 析构函数 (如果 Dispose 未被用户调用的话)
        /// </summary>
        ~StabilzingTask()
        {
            Dispose(false); //也调用 Dispose ，但多了可以继承的 virtul 函数
        }

        /// <summary>
        /// Dispose() 让垃圾回收器来调用可被继承的 Dispose(bool disposing)
        /// </summary>
        public void Dispose()
        {
            Dispose(true); //第一个参数 true 表示调用来自用户
            //向垃圾回收器提出，请不要调用类的析构函数了
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose 的可继承函数（protected 是可访问性）
        /// </summary>
        /// <param name="disposing">Optional. A boolean value reporting whether disposing was caused by a direct call to the Dispose method. </param>
        /// <remarks>
        /// Any of the events and call-back functions that belong to the object and the managed objects  inside the object too, should be disconnected or changed to null at the first step of Dispose function
        /// Destructors of managed objects inside the object will be called in a random order by the system automatically. So don't worry about the order.
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            //同一个对象可重复掉用 Dispose 函数
            if (disposed) return;
            // Only an explicit Dispose closes the event and clears the callback. The finalizer
            // path touches neither, since those objects may already have been finalized.
            if (disposing)  //来自用户
            {
                //删除事件连接

                if (ReadyEvent != null) {
                    ReadyEvent.Close();
                    ReadyEvent = null;
                }

                if(ExecuteHandle!=null)
                {
                    ExecuteHandle = null;
                }
            }
        }        
    }
}
