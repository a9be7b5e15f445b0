/*
 * Represents a pressure switch instrument by adding a set point, set action type, switch category
 * and a deadband minimum and maximum to the pressure instrument base. The base receives the one
 * input range as both the input and output ranges, along with a switch transfer function. Four
 * paths fill the switch-specific settings: the full constructor, the copy constructor, Edit and
 * the data interface constructor. In each path the base handles the shared instrument data, and
 * ConvertToDIInstrument turns the switch back into its data interface form.
 */
using System;
using VALDENOR.Documenting.Common;
using SelreFen.Conversion;
using SelreFen.Application.Core;
using VALDENOR.Documenting.Search;
using VALDENOR.Module.Common;
using VALDENOR.Documenting.Base;
using VALDENOR.Module.Functions;
using VALDENOR.Documenting.Error;

namespace VALDENOR.Documenting.Instruments
{
    public class PressureSwitch : PressureInstrument
    {
        /// <summary>
        /// Holds six accuracy values, from 0.5 to 4.0 in ascending order.
        /// </summary>
        public static readonly float[] AccuracyArray = new float[] { 0.5F, 1.0F, 1.5F, 2.0F, 2.5F, 4.0F };

        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.PressureSwitch; }
        }

        #region Private Members

        private TValue _setPoint;
        private SwitchSetActionType _setActionType;
        private SwitchCategory _switchCategory;
        /// <summary>
        /// Both deadband values default to 0 until a constructor or Edit assigns them.
        /// </summary>
        private double _deadbandMin = 0;
        private double _deadbandMax = 0;

        #endregion //Private Members

        #region Public Properties

        public TValue SetPoint
        {
            get { return _setPoint; }
            set { _setPoint = value; }
        }
        public SwitchSetActionType SetActionType
        {
            get { return _setActionType; }
            set { _setActionType = value; }
        }
        public SwitchCategory SwitchCategory
        {
            get { return _switchCategory; }
            set { _switchCategory = value; }
        }
        public double DeadbandMin
        {
            get { return _deadbandMin; }
            set { _deadbandMin = value; }
        }
        public double DeadbandMax
        {
            get { return _deadbandMax; }
            set { _deadbandMax = value; }
        }
        #endregion //Public Properties

        /// <summary>
        /// input is passed twice because a switch has no separate output range, so the base uses
        /// the same range on both sides.
        /// </summary>
        public PressureSwitch(string name, string sn, string note, string owner, string location, string model, CreationFlag creationFlag,
            TRange input, TError error, TTestInfo testInfo, Guid groupID,
            int resultCount, TaskFuzzySearchKey searchKey, PressureType pType,
            TValue setpoint, SwitchSetActionType setActionType, SwitchCategory switchCategory, double dbMin, double dbMax)
            : base(name, sn, note, owner, location, model, creationFlag, input, input, new TSwitchXferFunction(), error, testInfo, groupID, resultCount, searchKey, pType)
        {
            SetPoint = setpoint;
            SetActionType = setActionType;
            SwitchCategory = switchCategory;
            DeadbandMin = dbMin;
            DeadbandMax = dbMax;
        }

        /// <summary>
        /// The base copies the shared data under the new name and serial number, then this copies
        /// the five switch settings from the source device.
        /// </summary>
        public PressureSwitch(PressureSwitch device, string name, string sn): base(device, name, sn)
        {
            SetPoint = device.SetPoint;
            SetActionType = device.SetActionType;
            SwitchCategory = device.SwitchCategory;
            DeadbandMin = device.DeadbandMin;
            DeadbandMax = device.DeadbandMax;
        }

        /// <summary>
        /// If the source is not a PressureSwitch, the switch settings stay unchanged, but base.Edit
        /// still copies the shared instrument data. The switch fields are set first, and the base
        /// edit runs afterwards in both cases.
        /// </summary>
        public override void Edit(Instrument srcInstrument)
        {
            PressureSwitch sourceInstrument = srcInstrument as PressureSwitch;
            if(sourceInstrument != null)
            {
                SetPoint = sourceInstrument.SetPoint;
                SetActionType = sourceInstrument.SetActionType;
                SwitchCategory = sourceInstrument.SwitchCategory;
                DeadbandMin = sourceInstrument.DeadbandMin;
                DeadbandMax = sourceInstrument.DeadbandMax;
            }
            base.Edit(srcInstrument);
        }

        #region DataInterface

        internal PressureSwitch(VALDENOR.Documenting.DataInterface.Instruments.DIPressureSwitch diInstrument)
            : base(diInstrument)
        {
            // The data interface set point is cast to double and then assigned to the TValue
            // property, which depends on a conversion from double to TValue.
            SetPoint = (double)diInstrument.SetPoint;
            SetActionType = diInstrument.SetActionType;
            SwitchCategory = diInstrument.SwitchCategory;
            DeadbandMin = diInstrument.DeadbandMin;
            DeadbandMax = diInstrument.DeadbandMax;
        }

        /// <summary>
        /// Builds the data interface object from this instance, the reverse of the internal
        /// constructor above.
        /// </summary>
        public override VALDENOR.Documenting.DataInterface.Instruments.DIInstrument ConvertToDIInstrument()
        {
            return new VALDENOR.Documenting.DataInterface.Instruments.DIPressureSwitch(this);
        }

        #endregion
    }
}
