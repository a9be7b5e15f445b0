/*
 * Holds one contact test result: a switch status and an action value, added to the set value,
 * repeat index, direction and process index kept by the base result point. It can be built from a
 * running contact point, from raw fields, or from its data-interface form, and
 * ConverToDITResultPoint converts it back to that form.
 */
namespace VALDENOR.Documenting.Base
{
    using VALDENOR.Documenting.Common;
    using VALDENOR.Documenting.DataInterface.Base;
    using VALDENOR.Module.Common;
    using SelreFen.Application.Core;

    public class TResultContactPoint : TResultPoint
    {
        #region Properties
        private SwitchStatus _swStatus;
        /// <summary>
        /// 开关状态
        /// </summary>
        public SwitchStatus SwStatus
        {
            get { return _swStatus; }
            set { _swStatus = value; }
        }

        private TValue _actionValue;
        /// <summary>
        /// 动作值
        /// </summary>
        public TValue ActionValue
        {
            get { return _actionValue; }
            set { _actionValue = value; }
        }
        #endregion

        /// <summary>
        /// Takes the set value, repeat index, direction and process index from the running point,
        /// then chains to the field constructor.
        /// </summary>
        public TResultContactPoint(TContactRunningPoint runningPoint, SwitchStatus status, TValue actionValue)
            : this(runningPoint.SetValue, runningPoint.RepeatIndex, runningPoint.ProcessDirection, runningPoint.ProcessIndex, status, actionValue)
        { }

        public TResultContactPoint(TValue setValue, int repeatIndex, ProcessDirection processDirection, int processIndex, SwitchStatus status, TValue actionValue)
            : base(setValue, repeatIndex, processDirection, processIndex)
        {
            SwStatus = status;
            ActionValue = actionValue;
        }

        public TResultContactPoint(DITResultContactPoint resultPoint)
            : base(resultPoint)
        {
            // The stored switch status is cast to the enum, and the action value is rebuilt from
            // its number and its decimal count.
            SwStatus = (SwitchStatus)resultPoint.SwStatus;
            ActionValue = new TValue(resultPoint.ActionValue, resultPoint.ActionValueDecimal);
        }

        public override DITResultPoint ConverToDITResultPoint()
        {
            return new DITResultContactPoint(this);
        }
    }
}
