/*
 * Runs a background thread that regularly reports changes in one shared exception collection
 * through static callback fields. Callers record exceptions with Add, Remove and
 * AddNotifyExceptions. On each cycle the thread takes the lock on the current-exception dictionary
 * and builds prompt and log lists from new additions and flagged notify exceptions. It then
 * reports removals, raises the diagnosing-status callback when the state changes, and clears the
 * pending buffers. Initialize must run first, because the loop waits on the event it creates.
 * Suspend and Resume switch that wait between no timeout and the saved interval, and Uninitialize
 * signals the loop to exit.
 */
using System.Collections;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

namespace SelreFen.Application.ExceptionV2
{
    static public class ExceptionManager
    {
        #region constructor

        /// <summary>
        /// Clamps the interval to at least 300 ms, so 100 becomes 300 and 1500 stays 1500. Any
        /// existing event is closed and replaced, and a thread is started only when none exists, so
        /// repeated calls reuse the running loop.
        /// </summary>
        static public void Initialize(int intervalMillseconds)
        {
            // exit
            _ExitThreadFlag = false;
            // 测试时间间隔
            _IntervalMillseconds = intervalMillseconds < 300 ? 300 : intervalMillseconds;

            if (_SuspendEvent != null)
                _SuspendEvent.Close();

            _SuspendEvent = new AutoResetEvent(false);

            if (_ExceptionMgrThread == null)
            {
                //检测线程
                _ExceptionMgrThread = new Thread(OnExceptonMgrRunning);
                _ExceptionMgrThread.IsBackground = true;
                _ExceptionMgrThread.Start();
            }
        }

        /// <summary>
        /// The exit flag is set before the signal so the woken loop breaks instead of running
        /// another cycle. The thread is joined for up to 100 ms and then aborted. Exceptions are
        /// swallowed, and the field is cleared so a later Initialize starts a new thread.
        /// </summary>
        static public void Uninitialize()
        {
            try
            {
                if (_ExceptionMgrThread != null)
                {
                    if (_SuspendEvent != null)
                    {
                        _ExitThreadFlag = true;
                        _SuspendEvent.Set();
                        _ExceptionMgrThread.Join(100);
                    }
                    _ExceptionMgrThread.Abort();
                }
            }
            catch
            { }
            finally
            {
                _ExceptionMgrThread = null;
            }
        }

        static public void Suspend()
        {
            // A second Suspend before Resume keeps the interval saved by the first.
            if (_IntervalMillseconds != -1)
                _LastIntervalMillseconds = _IntervalMillseconds;
            // With -1 as the timeout, WaitOne blocks indefinitely, so cycling stops until the
            // event is set.
            _IntervalMillseconds = -1;
            if (_SuspendEvent != null)
                _SuspendEvent.Reset();
        }

        /// <summary>
        /// Sets the event, so the waiting loop wakes with the exit flag still false, runs one cycle
        /// at once, and then waits with the restored interval.
        /// </summary>
        static public void Resume()
        {
            _IntervalMillseconds = _LastIntervalMillseconds;
            if (_SuspendEvent != null)
                _SuspendEvent.Set();
        }

        #endregion

        #region mgr running
        /// <summary>
        /// Every callback runs on this thread while the collection's lock is held, so Add, Remove
        /// and Clear on other threads wait until the handlers return.
        /// </summary>
        static void OnExceptonMgrRunning()
        {
            // Starts false, so the status callback first fires only once a diagnosable exception
            // exists.
            bool oldDiagnosising = false;
            while (true)
            {
                lock (((ICollection)_ExceptionCollection.CurrentExistingDics).SyncRoot)
                {
                    var promptExceptions = new List<TException>(_ExceptionCollection.ToAddingDics.Count);
                    var logExceptions = new List<TException>(_ExceptionCollection.ToAddingDics.Count);
                    // The property takes the same monitor again inside this lock, which is allowed
                    // because Monitor locks are reentrant on the owning thread.
                    var diagnosableExceptions = DiagnosableExceptions;

                    // A flagged notify exception is always prompted, whatever its Promptable
                    // option, and logged only if Logable. Clearing its flag makes each raise
                    // report once, and entries that are not TNotifyException are skipped.
                    foreach (var item in _ExceptionCollection.NotifyExceptionDiscs)
                    {
                        if (item.Value is TNotifyException)
                        {
                            if ((item.Value as TNotifyException).Notifyable)
                            {
                                if (item.Value.Option.Logable)
                                    logExceptions.Add(item.Value);
                                (item.Value as TNotifyException).Notifyable = false;
                                promptExceptions.Add(item.Value);
                            }
                        }
                    }

                    // Holds only codes that first appeared since the last cycle, so an exception
                    // replaced under an existing code is not reported again.
                    foreach (var item in _ExceptionCollection.ToAddingDics)
                    {
                        if (item.Value.Option.Logable)
                            logExceptions.Add(item.Value);
                        if (item.Value.Option.Promptable)
                            promptExceptions.Add(item.Value);
                    }

                    if (promptExceptions.Count > 0)
                    {
                        if (OnExceptionPromptedBefore != null)
                            OnExceptionPromptedBefore(promptExceptions);
                        if (OnExceptionPrompted != null)
                            OnExceptionPrompted(promptExceptions);
                    }

                    if (logExceptions.Count > 0)
                    {
                        if (LogException != null)
                            LogException(logExceptions, true);
                    }

                    // An exception added and removed within one interval shows up in both log
                    // calls of the same cycle.
                    if (_ExceptionCollection.ToRemovingDics.Count > 0)
                    {
                        if (LogException != null)
                            LogException(_ExceptionCollection.ToRemovingDics.Values.ToList(), false);
                    }

                    // Fires only on a change, for example false to true when the first diagnosable
                    // exception appears.
                    bool newDiagnosing = false;
                    if (diagnosableExceptions.Count > 0)
                        newDiagnosing = true;
                    if (oldDiagnosising != newDiagnosing)
                    {
                        oldDiagnosising = newDiagnosing;
                        if (OnExceptionDiagnosingStatusChanged != null)
                            OnExceptionDiagnosingStatusChanged(newDiagnosing);
                    }

                    // Unlike the status callback, this one fires on every cycle, with an empty
                    // list when nothing is diagnosable.
                    if (OnExceptionDiagnosed != null)
                        OnExceptionDiagnosed(diagnosableExceptions);

                    // Runs after the callbacks and still under the lock, so each pending add or
                    // remove is delivered in one cycle only.
                    _ExceptionCollection.ClearBuffer();
                }

                // A timeout starts the next cycle. A signal from Resume also loops again; only a
                // signal with the exit flag set breaks out.
                if (_SuspendEvent.WaitOne(_IntervalMillseconds, false))
                {
                    if (_ExitThreadFlag)
                        break;
                }
            }

            // The exiting thread closes and clears the shared event, so later Suspend and Resume
            // calls find it null and skip signaling.
            if (_SuspendEvent != null)
            {
                _SuspendEvent.Close();
                _SuspendEvent = null;
            }
        }
        #endregion

        #region private fields
        static private Thread _ExceptionMgrThread = null;
        static private bool _ExitThreadFlag = false;
        static private AutoResetEvent _SuspendEvent = null;
        static private int _IntervalMillseconds = 1000;
        static private int _LastIntervalMillseconds = 1000;
        #endregion

        #region  public properties

        /// <summary>
        /// Copies the current values into a new list, so callers can enumerate it without touching
        /// the stored set.
        /// </summary>
        public static List<TException> Exceptions
        {
            get { return _ExceptionCollection.CurrentExistingDics.Values.ToList(); }
        }

        public static List<TException> DiagnosableExceptions
        {
            get { return _ExceptionCollection.CurrentDiagnosableExistingDics.Values.ToList(); }
        }
        #endregion

        #region private fields
        /// <summary>
        /// Shared by callers and the worker thread; the SyncRoot of its current dictionary is the
        /// lock for every buffer.
        /// </summary>
        private static readonly TExceptionCollection _ExceptionCollection = new TExceptionCollection();
        #endregion

        #region public methods

        public static TException Find(ushort errorCode)
        {
            return _ExceptionCollection.Find(errorCode);
        }

        public static void Add(TException exception)
        {
            _ExceptionCollection.Add(exception);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException for an ErrorCode that is already registered. The
        /// entry is reported only after its Notifyable flag is set to true.
        /// </summary>
        public static void AddNotifyExceptions(TException exception)
        {
            lock (((ICollection)_ExceptionCollection.CurrentExistingDics).SyncRoot)
                _ExceptionCollection.NotifyExceptionDiscs.Add(exception.ErrorCode, exception);
        }

        public static void Remove(ushort errorCode)
        {
            _ExceptionCollection.Remove(errorCode);
        }

        /// <summary>
        /// Clears current exceptions without queuing them as removals, so no removal log follows.
        /// </summary>
        public static void Clear()
        {
            lock (((ICollection)_ExceptionCollection.CurrentExistingDics).SyncRoot)
                _ExceptionCollection.CurrentExistingDics.Clear();
        }
        #endregion

        #region events

        /// <summary>
        /// 当需要记录异常时触发
        /// </summary>
        static public LogExceptionHandler LogException = null;
        /// <summary>
        /// 异常进入prompted之前触发
        /// </summary>
        static public OnExceptionPromptedHandler OnExceptionPromptedBefore = null;
        /// <summary>
        /// 当出现异常时触发
        /// </summary>
        static public OnExceptionPromptedHandler OnExceptionPrompted = null;
        /// <summary>
        /// 异常诊断完成后出发
        /// </summary>
        static public OnExceptionDiagnosedHandler OnExceptionDiagnosed = null;
        /// <summary>
        /// 异常诊断状态(开启或关闭)发生变更时触发
        /// </summary>
        static public OnExeptionDiagnosingStatusChangedHandlder OnExceptionDiagnosingStatusChanged = null;
        #endregion
    }
}
