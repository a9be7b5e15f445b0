/*
 * Pressure transmitter instrument: PressureInstrument plus a transmitter type and a HART process
 * type, which decide the output range and transfer function. ResetOutputInfo derives OutputRange
 * from these two settings and rebuilds XferFunction from InputRange and the new range. The
 * data-interface constructor calls it after restoring both settings, so a loaded HART or PA
 * transmitter gets a recomputed output range. Edit and the copy constructor copy the two settings
 * but do not call it themselves.
 */
using System;
using VALDENOR.Module.Functions;
using VALDENOR.Module.Common;

using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Base;

using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Helper;
using VALDENOR.Documenting.DataInterface;
using VALDENOR.Documenting.DataInterface.Error;
using VALDENOR.Documenting.DataInterface.Base;

using VALDENOR.Documenting.DataInterface.XFerFunction;
using System.Data.SQLite;
using SelreFen.Application.Core;
using VALDENOR.Documenting.Search;
using VALDENOR.Documenting.DataInterface.Instruments;

namespace VALDENOR.Documenting.Instruments
{
    public class PressureTransmitter : PressureInstrument
    {
        /// <summary>
        /// Static, so one array of eight accuracy values is shared by every instance.
        /// </summary>
        public static readonly float[] AccuracyArray = new float[] { 0.05f, 0.1f, 0.2f, 0.5f, 1f, 1.5f, 2f, 2.5f };

        /// <summary>
        /// Default type is Analog. ResetOutputInfo makes no change for Analog, so output info stays
        /// as given.
        /// </summary>
        private TransmitterType _transmitterType = TransmitterType.Analog;
        private HARTProcessType _hartProcessType = HARTProcessType.PV;

        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.PressureTransmitter; }
        }

        /// <summary>
        /// 压力变送器类型，包括：模拟变送器、HART变送器和SCPI通讯HART变送器。
        /// </summary>
        public TransmitterType TransmitterType
        {
            get { return _transmitterType; }
            set { _transmitterType = value; }
        }

        /// <summary>
        /// HART通讯协议标准，当量程类型为HART时有意义。
        /// </summary>
        public HARTProcessType HartProcessType
        {
            get { return _hartProcessType; }
            set { _hartProcessType = value; }
        }

        public PressureTransmitter(string name, string sn, string note,
            string owner, string location, string model, CreationFlag creationFlag, TRange input, TRange output,
            TXferFunction xferFunction, TError error, TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey, PressureType pType,
            TransmitterType transmitterType,HARTProcessType hartProcessType)
            : base(name, sn, note, owner, location, model, creationFlag, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, pType)
        {
            TransmitterType = transmitterType;
            HartProcessType = hartProcessType;
        }

        /// <summary>
        /// Copies an existing transmitter under a new name and serial number; the base copies the
        /// shared instrument data and the two transmitter settings are copied here.
        /// </summary>
        public PressureTransmitter(PressureTransmitter device, String name, string sn)
            : base(device, name, sn)
        {
            TransmitterType = device.TransmitterType;
            HartProcessType = device.HartProcessType;
        }

        /// <summary>
        /// base.Edit runs first. The transmitter settings are copied only when the source is also a
        /// PressureTransmitter; otherwise they keep their current values.
        /// </summary>
        public override void Edit(Instrument srcInstrument)
        {
            base.Edit(srcInstrument);

            PressureTransmitter srcTransmitter = srcInstrument as PressureTransmitter;
            if (srcTransmitter!=null)
            {
                TransmitterType = srcTransmitter.TransmitterType;
                HartProcessType = srcTransmitter.HartProcessType;
            }
        }

        /// <summary>
        /// 当选择变送器类型发生变化时，需要重置量程等key-pair项
        /// </summary>
        public void ResetOutputInfo()
        {
            // Only HART and PA are handled; for any other type, OutputRange and XferFunction stay
            // as they are. XferFunction must already be set, because its FunType is reused.
            if (TransmitterType == TransmitterType.HART)
            {
                switch (HartProcessType)
                {
                    case HARTProcessType.PV:                        
                        // For PV the output range is a copy of the input range.
                        this.OutputRange = new TRange(this.InputRange);
                        break;
                    case HARTProcessType.PERCENT:
                        // PERCENT gets a fixed "0%~100%" range in % units.
                        this.OutputRange = new TRange("0%~100%", 6, 0, 100, -10, 110, new TextualUnit("%"), "");
                        break;
                    // Any other HART process type falls back to a fixed "4~20mA" range in mA.
                    default:
                        this.OutputRange = new TRange("4~20mA", 6, 4, 20, 0, 24, ElectricUnit.mA, "");
                        break;                        
                }
                // Rebuilt after OutputRange changes, so the standard function maps InputRange to
                // the new OutputRange while keeping the previous function type.
                this.XferFunction = new TStandardXferFunction(this.XferFunction.FunType, InputRange, OutputRange);
            }
            else if (TransmitterType == TransmitterType.PA)
            {
                // PA outputs in the same range as the input, as HART PV does, and the function is
                // rebuilt to match.
                this.OutputRange = new TRange(this.InputRange);
                this.XferFunction = new TStandardXferFunction(this.XferFunction.FunType, InputRange, OutputRange);
            }
        }

        internal PressureTransmitter(DIPressureTransmitter diInstrument)
            : base(diInstrument)
        {
            this.TransmitterType = diInstrument.TransmitterType;
            this.HartProcessType = diInstrument.HartProcessType;

            // Must run after both settings are assigned, because it switches on them. For HART and
            // PA it replaces the output range and function restored by base(diInstrument).
            this.ResetOutputInfo();
        }

        public override DIInstrument ConvertToDIInstrument()
        {
            return new DIPressureTransmitter(this);
        }
    }
}
