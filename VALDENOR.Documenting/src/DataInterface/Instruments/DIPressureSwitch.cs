/*
 * Adds pressure-switch data to the serializable pressure instrument: a setpoint split into a value
 * and a decimal count, the set action type, the switch category and the deadband limits. There are
 * three constructors. The parameterless one is for deserialization. The long one forwards all
 * general instrument fields to DIPressureInstrument and keeps the last six arguments. The third
 * copies from a domain PressureSwitch. ConvertToInstrument goes the other way, building a
 * PressureSwitch from this object.
 */
namespace VALDENOR.Documenting.DataInterface.Instruments
{
    using System;

    using ProtoBuf;

    using VALDENOR.Documenting.Base;
    using VALDENOR.Documenting.Instruments;
    using VALDENOR.Documenting.Common;
    using VALDENOR.Documenting.DataInterface.XFerFunction;
    using VALDENOR.Documenting.DataInterface.Base;
    using VALDENOR.Documenting.DataInterface.Error;
    using VALDENOR.Documenting.DataInterface.Search;
    using VALDENOR.Module.Common;

    [ProtoContract]
    public class DIPressureSwitch : DIPressureInstrument
    {
        private double _setPoint;
        private int _setpointDecimals;
        private SwitchSetActionType _setActionType;
        private SwitchCategory _switchCategory;
        /// <summary>
        /// Both deadband limits start at 0 until a constructor or deserialization sets them.
        /// </summary>
        private double _deadbandMin = 0;
        private double _deadbandMax = 0;

        /// <summary>
        /// These tag numbers belong to this class's own members; the base class's members are
        /// declared on the base.
        /// </summary>
        [ProtoMember(1)]
        public double SetPoint
        {
            get { return _setPoint; }
            set { _setPoint = value; }
        }

        [ProtoMember(2)]
        public int SetpointDecimals
        {
            get{ return _setpointDecimals; }
            set{ _setpointDecimals = value; }
        }

        [ProtoMember(3)]
        public SwitchSetActionType SetActionType
        {
            get { return _setActionType; }
            set { _setActionType = value; }
        }

        [ProtoMember(4)]
        public SwitchCategory SwitchCategory
        {
            get { return _switchCategory; }
            set { _switchCategory = value; }
        }

        [ProtoMember(5)]
        public double DeadbandMin
        {
            get { return _deadbandMin; }
            set { _deadbandMin = value; }
        }

        [ProtoMember(6)]
        public double DeadbandMax
        {
            get { return _deadbandMax; }
            set { _deadbandMax = value; }
        }

        public DIPressureSwitch()
        {}

        /// <summary>
        /// Every argument up to pType is passed unchanged to the base constructor; only setpoint
        /// through dbMax fill this class's fields.
        /// </summary>
        public DIPressureSwitch(Guid id, string name, string sn, string note, string owner, string location, string model, CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output, VALDENOR.Documenting.DataInterface.XFerFunction.DIXferFunction xferFunction, VALDENOR.Documenting.DataInterface.Error.DITError error, DITTestInfo testInfo, Guid groupID, int resultCount, DITaskFuzzySearchKey searchKey, DateTime createTime, DateTime updateTime, DIPressureType pType, double setpoint, int setpointDecimals, SwitchSetActionType setActionType, SwitchCategory switchCategory, double dbMin, double dbMax) : base(id, name, sn, note, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, createTime, updateTime, pType)
        {
            SetPoint = setpoint;
            SetpointDecimals = setpointDecimals;
            SetActionType = setActionType;
            SwitchCategory = switchCategory;
            DeadbandMin = dbMin;
            DeadbandMax = dbMax;
        }

        public DIPressureSwitch(PressureSwitch instrument) : base(instrument)
        {
            // The domain setpoint is split into its Value and its Decimals so the display
            // precision survives serialization.
            SetPoint = instrument.SetPoint.Value;
            SetpointDecimals = instrument.SetPoint.Decimals;
            SetActionType = instrument.SetActionType;
            SwitchCategory = instrument.SwitchCategory;
            DeadbandMin = instrument.DeadbandMin;
            DeadbandMax = instrument.DeadbandMax;
        }

        /// <summary>
        /// Returns a new PressureSwitch built from this object, typed as the Instrument base so
        /// callers can handle any instrument the same way.
        /// </summary>
        public override VALDENOR.Documenting.Instruments.Instrument ConvertToInstrument()
        {
            return new VALDENOR.Documenting.Instruments.PressureSwitch(this);
        }
    }
}
