/*
 * Abstract base for a test point taken while a test runs. It extends TPoint with the repeat,
 * process direction and process position the point belongs to, an auto-skip flag and an arbitrary
 * bound object. Subclasses report reading-index and tapped-state changes through the protected
 * trigger methods, which call the events only when handlers are attached. Subclasses may also
 * override Reset, ResetTapped and IsReadMulti; by default the first two do nothing and IsReadMulti
 * returns false.
 */
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Instruments;
using SelreFen.Application.Core;

namespace VALDENOR.Documenting.Base
{
    public abstract class TRunningPoint : TPoint
    {
        private int _repeatIndex;

        private ProcessDirection _processDirection;

        private int _processIndex;
        /// <summary>
        /// 该点是否允许被自动跳过，不设成只读属性，有时候希望可以更新该属性
        /// </summary>
        private bool _isAutoSkip;

        /// <summary>
        /// 加载状态改变事件
        /// </summary>
        public event RunningPointReadingIndexChangedHandler OnReadingIndexChanged;

        /// <summary>
        /// 检查节点状态改变事件
        /// </summary>
        public event TappingPointTappedStateChangedHandler OnTappedStateChanged;

        public int RepeatIndex
        {
            get { return _repeatIndex; }
            set { _repeatIndex = value; }
        }

        /// <summary>
        /// 过程测试方向
        /// </summary>
        public ProcessDirection ProcessDirection
        {
            get { return _processDirection; }
            set { _processDirection = value; }
        }

        public int ProcessIndex
        {
            get { return _processIndex; }
            set { _processIndex = value; }
        }

        /// <summary>
        /// 判断是否可以自动跳过
        /// </summary>
        public bool IsAutoSkip
        {
            get { return _isAutoSkip; }
            set { _isAutoSkip = value; }
        }

        /// <summary>
        /// Holds whatever object a point unit ties to this point; this class itself never reads the
        /// value.
        /// </summary>
        private object _bindingObject = null;

        /// <summary>
        /// Point绑定PointUnit的对象
        /// </summary>
        public object BindingObject
        {
            get
            {
                return _bindingObject;
            }
            set
            {
                _bindingObject = value;
            }
        }

        /// <summary>
        /// Reports single reading by default; subclasses may override it to return true.
        /// </summary>
        public virtual bool IsReadMulti { get { return false; } }


        /// <summary>
        /// The reference value goes to TPoint. The other arguments are stored as given, with no
        /// range checks.
        /// </summary>
        public TRunningPoint(TValue refValue, int repeatIndex, ProcessDirection processDirection, int processIndex, bool isAutoSkip)
            : base(refValue)
        {
            this.RepeatIndex = repeatIndex;
            this.ProcessDirection = processDirection;
            this.ProcessIndex = processIndex;
            this.IsAutoSkip = isAutoSkip;
        }

        public virtual void Reset()
        { }

        public virtual void ResetTapped()
        { }

        protected void TriggerReadingIndexChangedEvent(TRunningPoint point, int readingIndex, RunningPointActionType changedType)
        {
            if (OnReadingIndexChanged != null)
                OnReadingIndexChanged(point, readingIndex, changedType);
        }

        protected void TriggerTappedStateChangedEvent(TRunningPoint point, bool tapped)
        {
            if (OnTappedStateChanged != null)
                OnTappedStateChanged(point, tapped);
        }
    }
}
