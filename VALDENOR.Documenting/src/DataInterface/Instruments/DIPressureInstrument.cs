/*
 * Abstract serialized base for pressure instruments that adds only the pressure type to
 * DIInstrument. The ProtoInclude tags let protobuf-net record and restore which of the four
 * concrete subclasses an instance was, so each tag must stay tied to its type.
 * DIPressureDigitalGauge is one such subclass. It passes every constructor argument up unchanged
 * and turns back into a PressureDigitalGauge through ConvertToInstrument, which calls that class's
 * internal constructor.
 */
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataInterface.Base;
using VALDENOR.Documenting.DataInterface.Error;
using VALDENOR.Documenting.DataInterface.Search;
using VALDENOR.Documenting.DataInterface.XFerFunction;
using VALDENOR.Documenting.Instruments;
using System;

namespace VALDENOR.Documenting.DataInterface.Instruments
{
    [ProtoBuf.ProtoContract]
    [ProtoBuf.ProtoInclude(200, typeof(DIPressureDialGauge))]
    [ProtoBuf.ProtoInclude(201, typeof(DIPressureTransmitter))]
    [ProtoBuf.ProtoInclude(202, typeof(DIPressureDigitalGauge))]
    [ProtoBuf.ProtoInclude(203, typeof(DIPressureSwitch))]
    public abstract class DIPressureInstrument : DIInstrument
    {
        #region Fileds

        /// <summary>
        /// 压力类型
        /// </summary>
        private DIPressureType _pType = DIPressureType.G;

        #endregion Fileds
        #region Properties

        /// <summary>
        /// 压力类型
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public DIPressureType PType
        {
            get { return _pType; }
            set { _pType = value; }
        }

        #endregion Properties
        #region Constructors

        /// <summary>
        /// Used by protobuf-net. PType then stays G unless the stored data sets it.
        /// </summary>
        public DIPressureInstrument()
        {
        }

        /// <summary>
        /// Instrument settings are not among the arguments; a fresh default InstrumentSettings is
        /// passed to the base every time.
        /// </summary>
        public DIPressureInstrument(Guid id, string name, string sn, string note, string owner, string location, string model, CreationFlag creationFlag, InstrumentCategory category,
                                     DITRange input, DITRange output, DIXferFunction xferFunction, DITError error, DITTestInfo testInfo, Guid groupID, 
                                    int resultCount, DITaskFuzzySearchKey searchKey, DateTime createTime, DateTime updateTime,
                                    DIPressureType pType)
            : base(id, name, sn, note, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, createTime, updateTime, new InstrumentSettings())
        {
            this.PType = pType;
        }

        /// <summary>
        /// The cast from the working pressure type relies on both enums sharing the same numeric
        /// values.
        /// </summary>
        public DIPressureInstrument(PressureInstrument instrument)
            : base(instrument)
        {
            this._pType = DIPressureType.G;
            this.PType = (DIPressureType)instrument.PType;
        }

        #endregion Constructors
    }

    [ProtoBuf.ProtoContract]
    public class DIPressureDigitalGauge : DIPressureInstrument
    {
        /// <summary>
        /// Parameterless constructor for protobuf-net.
        /// </summary>
        public DIPressureDigitalGauge()
        {
        }

        public DIPressureDigitalGauge(Guid id, string name, string sn, string note, string owner, string location, string model, CreationFlag creationFlag, InstrumentCategory category,
                                     DITRange input, DITRange output, DIXferFunction xferFunction, DITError error, DITTestInfo testInfo, Guid groupID, int resultCount, DITaskFuzzySearchKey searchKey, DateTime createTime, DateTime updateTime,
                                    DIPressureType pType)
            : base(id, name, sn, note, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, createTime, updateTime, pType)
        {
        }

        public DIPressureDigitalGauge(PressureDigitalGauge instrument)
            : base(instrument)
        {
        }

        /// <summary>
        /// Builds the working gauge from this stored form.
        /// </summary>
        public override VALDENOR.Documenting.Instruments.Instrument ConvertToInstrument()
        {
            return new PressureDigitalGauge(this);
        }
    }   
}
