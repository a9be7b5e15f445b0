using System;
using System.Collections.Generic;
using System.Threading;

namespace SelreFen.OS.Async
{
    /// <summary>
    /// One background thread that runs the queued calls one after another, in the order they were
    /// added; a call that has runs left goes to the back of the queue.
    /// </summary>
    public class XAsyncWorker
    {
        private readonly List<XAsyncCall> _Calls = new List<XAsyncCall>();
        private readonly ThreadPriority _Priority;
        private readonly AutoResetEvent _Wakeup = new AutoResetEvent(false);
        private readonly ManualResetEvent _Running = new ManualResetEvent(true);
        private Thread _Thread = null;
        private volatile bool _Stopping = false;
        // Counts ClearList calls, so a call that was running while the list was cleared is not put back.
        private int _Generation = 0;

        public XAsyncWorker()
            : this(ThreadPriority.Normal)
        {
        }

        public XAsyncWorker(ThreadPriority priority)
        {
            _Priority = priority;
        }

        public bool IsStart
        {
            get { return _Thread != null; }
        }

        public void Add(XAsyncCall call)
        {
            lock (_Calls)
            {
                _Calls.Add(call);
            }
            _Running.Set();
            _Wakeup.Set();
        }

        public void ClearList()
        {
            lock (_Calls)
            {
                _Calls.Clear();
                _Generation++;
            }
        }

        public void Start()
        {
            if (_Thread != null) return;
            _Stopping = false;
            _Running.Set();
            _Thread = new Thread(Run);
            _Thread.IsBackground = true;
            _Thread.Priority = _Priority;
            _Thread.Start();
        }

        /// <summary> Ends the thread after the call now running; the queue stays. </summary>
        public void Stop()
        {
            Thread thread = _Thread;
            if (thread == null) return;
            _Stopping = true;
            _Running.Set();
            _Wakeup.Set();
            if (thread != Thread.CurrentThread) thread.Join();
            _Thread = null;
        }

        /// <summary>
        /// Holds the thread before its next call until RestartThread or the next Add: the HART
        /// communicator pauses the reading, then its session's commands and the reading it restarts
        /// after are added.
        /// </summary>
        public void PauseThread()
        {
            _Running.Reset();
        }

        public void RestartThread()
        {
            _Running.Set();
        }

        private void Run()
        {
            while (!_Stopping)
            {
                _Running.WaitOne();
                if (_Stopping) break;

                XAsyncCall call = null;
                int generation;
                lock (_Calls)
                {
                    generation = _Generation;
                    if (_Calls.Count > 0)
                    {
                        call = _Calls[0];
                        _Calls.RemoveAt(0);
                    }
                }
                if (call == null)
                {
                    _Wakeup.WaitOne();
                    continue;
                }

                try
                {
                    call.Invoke();
                }
                catch (Exception)
                {
                    // A failing callback does not end the worker.
                }

                if (call.RequiredToCall)
                {
                    lock (_Calls)
                    {
                        if (generation == _Generation) _Calls.Add(call);
                    }
                }
            }
        }
    }
}
