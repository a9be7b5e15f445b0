/*
 * Wraps a diagnosis callback with a millisecond repeat interval. Execute runs the callback on the
 * item itself, moves NextExecutingTime forward by the interval and returns the DiagResult the
 * callback left.
 */
using System;
using SelreFen.Application.ExceptionV2;

namespace VALDENOR.Diagnosis
{
    public class DiagnosisItem: IDiagnosisable
    {
        private  Func<DiagnosisItem, bool> _executeMethod;
        public Func<DiagnosisItem, bool> ExecuteMethod { get { return _executeMethod; } set { _executeMethod = value; } }

        private int _executingInterval;
        // 毫秒
        public int ExecutingInterval { get { return _executingInterval; } set { _executingInterval = value; } }

        private DateTime _nextExecutingTime;
        public DateTime NextExecutingTime { get { return _nextExecutingTime; } set { _nextExecutingTime = value; } }

        private IDiagnosisResult _diagResult = null;
        public IDiagnosisResult DiagResult { get { return _diagResult; } set { _diagResult = value; } }
        public DiagnosisItem(int executingInterval, Func<DiagnosisItem, bool> method )
        {
            _executeMethod = method;
            _executingInterval = executingInterval;
            // Starting at the current time makes a new item due at once.
            _nextExecutingTime = DateTime.Now;
        }

        public IDiagnosisResult Execute()
        {
            // The callback's bool return is ignored. Its result reaches callers only through
            // DiagResult, which stays null, or keeps its last value, if nothing sets it.
            if (ExecuteMethod != null)
                ExecuteMethod.Invoke( this);
            NextExecutingTime = DateTime.Now.AddMilliseconds(ExecutingInterval);
            return DiagResult;
        }
    }
}
