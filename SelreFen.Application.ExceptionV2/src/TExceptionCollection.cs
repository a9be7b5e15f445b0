/*
 * Holds the current exceptions keyed by ErrorCode, buffers of additions and removals not yet
 * reported, and a separate set of notify exceptions. Add and Remove change the current dictionary
 * and record the change under its SyncRoot, which is the same lock the manager holds while it
 * reports and calls ClearBuffer.
 */
using System.Collections;
using System.Collections.Generic;

namespace SelreFen.Application.ExceptionV2
{
    public class TExceptionCollection
    {
        #region Properties

        /// <summary>
        /// 通知类型的异常
        /// </summary>
        public Dictionary<ushort, TException> NotifyExceptionDiscs
        {
            get { return _NotifyExceptionDiscs; }
        }

        /// <summary>
        /// 异常集合，这里包括所有的异常，包括用诊断接口公开的异常和非诊断异常
        /// </summary>
        public Dictionary<ushort, TException> CurrentExistingDics
        {
            get { return _CurrentExistingDics; }
        }

        /// <summary>
        /// 异常集合，这里包括所有可诊断的异常
        /// </summary>
        public Dictionary<ushort, TException> CurrentDiagnosableExistingDics
        {
            // With codes 1 and 2 current and only 2 Diagnosable, each access returns a new
            // dictionary holding only 2.
            get
            {
                var retDic = new Dictionary<ushort, TException>(CurrentExistingDics.Count);
                lock (((ICollection)_CurrentExistingDics).SyncRoot)
                {
                    foreach (var item in CurrentExistingDics)
                    {
                        if (item.Value.Option.Diagnosable)
                            retDic[item.Key] = item.Value;
                    }
                }
                return retDic;
            }
        }

        public Dictionary<ushort, TException> ToAddingDics
        {
            get { return _ToAddingDics; }
        }

        public Dictionary<ushort, TException> ToRemovingDics
        {
            get { return _ToRemovingDics; }
        }
        #endregion

        #region private fields

        /// <summary>
        /// Neither Remove nor ClearBuffer touches this dictionary, so a notify exception stays
        /// registered after it is reported.
        /// </summary>
        private readonly Dictionary<ushort, TException> _NotifyExceptionDiscs = new Dictionary<ushort, TException>(16);

        private readonly Dictionary<ushort, TException> _CurrentExistingDics = new Dictionary<ushort, TException>(16);

        private readonly Dictionary<ushort, TException> _ToAddingDics = new Dictionary<ushort, TException>(8);

        private readonly Dictionary<ushort, TException> _ToRemovingDics = new Dictionary<ushort, TException>(8);
        #endregion

        #region methods
        private object syncObj = new object();
        /// <summary>
        /// Null is ignored. An existing code is overwritten but not queued again, so only the first
        /// appearance of a code is reported as added.
        /// </summary>
        public void Add(TException exception)
        {
            if (exception != null)
            {
                bool isNew = false;
                if (!_CurrentExistingDics.ContainsKey(exception.ErrorCode))
                    isNew = true;
                lock (((ICollection)_CurrentExistingDics).SyncRoot)
                {
                    _CurrentExistingDics[exception.ErrorCode] = exception;
                    if (isNew)
                        _ToAddingDics[exception.ErrorCode] = exception;
                }
            }
        }

        /// <summary>
        /// Unknown codes are ignored; a removed exception is queued so the manager can log it with
        /// isAdded false.
        /// </summary>
        public void Remove(ushort errorCode)
        {
            lock (((ICollection)_CurrentExistingDics).SyncRoot)
            {
                if (_CurrentExistingDics.ContainsKey(errorCode))
                {
                    _ToRemovingDics[errorCode] = _CurrentExistingDics[errorCode];
                    _CurrentExistingDics.Remove(errorCode);
                }
            }
        }

        public TException Find(ushort errorCode)
        {
            return (_CurrentExistingDics.ContainsKey(errorCode)) ? _CurrentExistingDics[errorCode] : null;
        }

        /// <summary>
        /// Called by the manager after each cycle, so every queued change is reported in one cycle
        /// only.
        /// </summary>
        internal void ClearBuffer()
        {
            lock (((ICollection)_CurrentExistingDics).SyncRoot)
            {
                _ToAddingDics.Clear();
                _ToRemovingDics.Clear();
            }
        }
        #endregion


    }
}
