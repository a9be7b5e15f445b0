/*
 * Runs registered diagnosis checks on a background thread and feeds their results into
 * ExceptionManager. Callers register lists of IDiagnosisable as groups; on each pass the loop
 * takes the group lock and runs every item whose NextExecutingTime has passed. An active result
 * becomes an Add, and an inactive one becomes a Remove by error code. Between passes the thread
 * waits on a shared AutoResetEvent: Suspend makes that wait unbounded, Resume signals an early
 * pass, and Uninitialize sets the exit flag before signalling. Initialize creates the handle the
 * loop waits on, so it comes before anything else.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

namespace SelreFen.Application.ExceptionV2
{
    static public class DiagnosisManager
    {
        #region constructor

        /// <summary>
        /// Intervals below 300 ms are raised to 300; checks still run only once their
        /// NextExecutingTime has passed.
        /// </summary>
        static public void Initialize(int intervalMillseconds)
        {
            // exit
            _ExitThreadFlag = false;
            // 测试时间间隔
            _IntervalMillseconds = intervalMillseconds < 300 ? 300 : intervalMillseconds;

            // A repeat call keeps the running thread, which reads this field on its next wait and
            // so picks up the new handle.
            if (_SuspendEvent != null)
                _SuspendEvent.Close();

            _SuspendEvent = new AutoResetEvent(false);

            // The thread is started only once; later calls only reset the flag, interval and
            // handle.
            if (_DiagnosisMgrThread == null)
            {
                //检测线程
                _DiagnosisMgrThread = new Thread(OnDiagnosisMgrRunning);
                // A background thread does not keep the process alive at shutdown.
                _DiagnosisMgrThread.IsBackground = true;
                _DiagnosisMgrThread.Start();
            }
        }

        /// <summary>
        /// Tears the thread down by signalling, waiting briefly, then aborting; any exception is
        /// swallowed.
        /// </summary>
        static public void Uninitialize()
        {
            try
            {
                if (_DiagnosisMgrThread != null)
                {
                    if (_SuspendEvent != null)
                    {
                        // The flag is set before Set so that the woken loop sees it and breaks
                        // instead of running another pass.
                        _ExitThreadFlag = true;
                        _SuspendEvent.Set();
                        _DiagnosisMgrThread.Join(100);
                    }
                    // Runs even if the loop already exited within the 100 ms join.
                    _DiagnosisMgrThread.Abort();
                }
            }
            catch
            { }
            finally
            {
                // Clearing the field lets a later Initialize start a fresh thread.
                _DiagnosisMgrThread = null;
            }
        }

        static public void Suspend()
        {
            // A second Suspend before Resume would otherwise save -1. For example, with an
            // interval of 1000, Suspend twice and then Resume restores 1000.
            if (_IntervalMillseconds != -1)
                _LastIntervalMillseconds = _IntervalMillseconds;
            // -1 makes the wait block with no timeout until Resume or Uninitialize signals the
            // handle.
            _IntervalMillseconds = -1;
            // Drops any pending signal so the unbounded wait really blocks.
            if (_SuspendEvent != null)
                _SuspendEvent.Reset();
        }

        static public void Resume()
        {
            // Set wakes the loop at once, so a pass runs right after resuming.
            _IntervalMillseconds = _LastIntervalMillseconds;
            if (_SuspendEvent != null)
                _SuspendEvent.Set();
        }

        #endregion

        #region Diag Item Management
        /// <summary>
        /// Each registered list is held by reference, so items the caller adds to it are checked
        /// from the next pass on.
        /// </summary>
        static private List<List<IDiagnosisable>> _DiagItemLists = new List<List<IDiagnosisable>>(4);
        static private object diagItemListLocker = new object();

        /// <summary>
        /// Registering the same list instance again is a no-op; identity is compared, not contents.
        /// </summary>
        static public void Register(List<IDiagnosisable> list)
        {
            bool exist = false;
            lock (diagItemListLocker)
            {
                // Lists are compared by reference, so two lists with equal contents are both kept.
                exist = _DiagItemLists.Exists(lt => list == lt);
                if (!exist)
                    _DiagItemLists.Add(list);
            }
        }

        static public void UnRegister(List<IDiagnosisable> list)
        {
            lock (diagItemListLocker)
            {
                // A list that was never registered is ignored.
                _DiagItemLists.Remove(list);
            }
        }

        static public void UnRegisterAll()
        {
            lock (diagItemListLocker)
            {
                // Only the groups are dropped; faults they already reported stay in
                // ExceptionManager.
                _DiagItemLists.Clear();
            }
        }
        #endregion

        #region mgr running
        static private Thread _DiagnosisMgrThread = null;
        /// <summary>
        /// Read only after the wait is signalled.
        /// </summary>
        static private bool _ExitThreadFlag = false;
        static private AutoResetEvent _SuspendEvent = null;
        /// <summary>
        /// In milliseconds, or -1 while suspended.
        /// </summary>
        static private int _IntervalMillseconds = 1000;
        /// <summary>
        /// Restored by Resume.
        /// </summary>
        static private int _LastIntervalMillseconds = 1000;
        /// <summary>
        /// Runs every registered check that is due and turns its result into Add for active faults
        /// or Remove for inactive ones.
        /// </summary>
        static void OnDiagnosisMgrRunning()
        {
            while (true)
            {
                try
                {
                    // The lock is held during every Execute call, so Register and UnRegister wait
                    // until the pass ends.
                    lock (diagItemListLocker)
                    {
                        //遍历组
                        foreach (var list in _DiagItemLists)
                        {
                            // Null groups are skipped. Each group is copied to an array before
                            // iterating, so changes to it during Execute do not break the loop.
                            if (list != null)
                            {
                                //遍历诊断项
                                foreach (var diag in list.ToArray())
                                {
                                    //符合条件执行相应诊断项
                                    if (diag.NextExecutingTime <= DateTime.Now)
                                    {
                                        // A check that throws reports nothing; the checks after it still run.
                                        IDiagnosisResult result = null;
                                        try
                                        {
                                            result = diag.Execute();
                                        }
                                        catch
                                        { }
                                        // A null result, or one of any other type, reports
                                        // nothing.
                                        if (result is SingleDiagnosisResult)
                                        {
                                            var retValue = result as SingleDiagnosisResult;
                                            // A result without an exception leaves the current
                                            // faults unchanged.
                                            if (retValue.Exception != null)
                                            {
                                                // ExceptionManager.Add buffers only codes not yet
                                                // held, so a fault that stays active across passes
                                                // is prompted once.
                                                if (retValue.Exception.Active)
                                                    ExceptionManager.Add(retValue.Exception);
                                                else
                                                    ExceptionManager.Remove(retValue.Exception.ErrorCode);
                                            }
                                        }
                                        else if (result is MultiDiagnosisResult)
                                        {
                                            var retValue = result as MultiDiagnosisResult;
                                            if (retValue.Exceptions != null)
                                            {
                                                foreach (var exception in retValue.Exceptions)
                                                {
                                                    // Null entries in a multi-result are skipped; the
                                                    // others are still applied.
                                                    if (exception != null)
                                                    {
                                                        if (exception.Active)
                                                            ExceptionManager.Add(exception);
                                                        else
                                                            ExceptionManager.Remove(exception.ErrorCode);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                { }

                // A timeout or a signal without the exit flag (from Resume) both lead to the next
                // pass.
                if (_SuspendEvent.WaitOne(_IntervalMillseconds, false))
                {
                    if (_ExitThreadFlag)
                        break;
                }
            }

            // After the loop exits, the thread disposes the handle itself and nulls the field.
            if (_SuspendEvent != null)
            {
                _SuspendEvent.Close();
                _SuspendEvent = null;
            }
        }
        #endregion
    }
}
