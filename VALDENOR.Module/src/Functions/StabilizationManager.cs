/*
 * Runs registered StabilzingTask callbacks on one background thread. Entity creates the singleton
 * on first access and starts its thread. The thread wakes every 500 ms and, holding the task-list
 * lock, runs each task whose ReadyEvent is signalled or absent. Add and Remove take the same lock,
 * so they wait while a pass is in progress. Exceptions from a task are swallowed, so one failing
 * task does not end the loop.
 */
using VALDENOR.Module.Base;
using System.Collections.Generic;
using System.Threading;

namespace VALDENOR.Module.Functions
{
    public class StabilizationManager
    {
        /// <summary>
        /// 实体对象
        /// </summary>
        public static StabilizationManager Entity
        {
            // The second check inside the lock makes two threads that race on first access create
            // and start only one instance.
            get {
                if (_Entity == null)
                    lock (_SyncObj)
                    {
                        if (_Entity == null)
                        {
                            _Entity = new StabilizationManager();
                            _Entity.Start();
                        }
                    }
                return _Entity;
            }
        }
        private static StabilizationManager _Entity = null;
        private static object _SyncObj = new object();

        /// <summary>
        /// 稳定性线程
        /// </summary>
        private Thread _StablizingThread = null;

        /// <summary>
        /// 任务列表
        /// </summary>
        private List<StabilzingTask> TaskList { get { return _TaskList; } }
        private List<StabilzingTask> _TaskList = new List<StabilzingTask>();

        #region 构造函数
        /// <summary>
        /// 默认构造函数
        /// </summary>
        private StabilizationManager() {

        }
        #endregion
        /// <summary>
        /// 添加任务
        /// </summary>
        /// <param name="task">待增加的任务</param>
        public void Add(StabilzingTask task)
        {
            lock (_TaskList)
            {
                TaskList.Add(task);
            }
        }

        /// <summary>
        /// 移除任务
        /// </summary>
        /// <param name="task">待移除的任务</param>
        public void Remove(StabilzingTask task)
        {
            lock (_TaskList)
            {
                TaskList.Remove(task);
            }
        }

        /// <summary>
        /// 启动(以线程方式运行)
        /// </summary>
        public void Start()
        {
            // Calling Start again once the thread exists does nothing.
            if (_StablizingThread == null)
            {
                _StablizingThread = new Thread(new ThreadStart(OnStabilizing));
                _StablizingThread.IsBackground = true;
                _StablizingThread.Start();
            }
        }
        /// <summary>
        /// 关闭
        /// </summary>
        private void Stop()
        {
            if (_StablizingThread != null)
            {
                try
                {
                    _StablizingThread.Abort();
                    _StablizingThread.Join(50);
                }
                catch
                {
                }
                _StablizingThread = null;
            }
        }

        /// <summary>
        /// 内部执行
        /// </summary>
        private void OnStabilizing()
        {
            while (true)
            {
                Thread.Sleep(500);
                lock (_TaskList)
                {
                    // Iterating a snapshot lets a callback add or remove tasks on this thread
                    // without breaking the loop, since the lock is re-entrant.
                    foreach (StabilzingTask task in TaskList.ToArray())
                    {
                        if (task != null)
                        {
                            try
                            {
                                bool taskReady = true;
                                if (task.ReadyEvent != null)
                                {
                                    // A zero timeout polls without blocking. A successful wait
                                    // resets the AutoResetEvent, so each Set on it yields exactly
                                    // one execution.
                                    taskReady = task.ReadyEvent.WaitOne(0, false);
                                }
                                if (taskReady)
                                    task.ExecuteHandle();
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

    }
}
