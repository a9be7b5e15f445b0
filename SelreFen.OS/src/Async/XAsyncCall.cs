using System;

namespace SelreFen.OS.Async
{
    /// <summary> What one run of a call reports. </summary>
    public enum XAsyncCallResult
    {
        None = 0,
        Success = 1,
        Succeed = Success,
        Successed = Success,
        Failure = 2,
        Failed = Failure
    }

    /// <summary> The work of a call; it runs on the worker's thread. </summary>
    public delegate void XAsyncCallBack(XAsyncCall call, out XAsyncCallResult callResult);

    /// <summary>
    /// A piece of work queued on an XAsyncWorker: the callback with its parameter, run again on
    /// each pass of the worker until it has succeeded <c>times</c> times or failed (any result but
    /// Success) <c>failTimes</c> times; -1 means no limit.
    /// </summary>
    public class XAsyncCall
    {
        private int _Times;
        private int _FailTimes;

        /// <summary> Runs once, whatever it reports. </summary>
        public XAsyncCall(object param, XAsyncCallBack callBack)
            : this(param, callBack, 1, 1, null)
        {
        }

        /// <summary> Runs until it has succeeded <paramref name="times"/> times. </summary>
        public XAsyncCall(object param, XAsyncCallBack callBack, int times)
            : this(param, callBack, times, -1, null)
        {
        }

        public XAsyncCall(object param, XAsyncCallBack callBack, int times, object tag)
            : this(param, callBack, times, -1, tag)
        {
        }

        public XAsyncCall(object param, XAsyncCallBack callBack, int times, int failTimes, object tag)
        {
            Param = param;
            CallBack = callBack;
            _Times = times;
            _FailTimes = failTimes;
            Tag = tag;
            Result = XAsyncCallResult.None;
        }

        public object Param { get; private set; }

        public XAsyncCallBack CallBack { get; private set; }

        public object Tag { get; set; }

        /// <summary> What the last run reported. </summary>
        public XAsyncCallResult Result { get; private set; }

        /// <summary> True while the call still has runs to go. </summary>
        public bool RequiredToCall
        {
            get { return _Times != 0 && _FailTimes != 0; }
        }

        /// <summary> Runs the callback once and counts the run. </summary>
        internal void Invoke()
        {
            XAsyncCallResult result = XAsyncCallResult.None;
            try
            {
                CallBack(this, out result);
            }
            finally
            {
                Result = result;
                if (result == XAsyncCallResult.Success)
                {
                    if (_Times > 0) _Times--;
                }
                else if (_FailTimes > 0) _FailTimes--;
            }
        }
    }
}
