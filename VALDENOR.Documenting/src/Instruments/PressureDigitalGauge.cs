/*
 * Concrete pressure instrument that reports the PressureDigitalGauge category. Its main
 * constructor uses the given input range as the output range too and ties the two with a linear
 * standard transfer function. Other constructors copy a gauge under a new name and serial number
 * or rebuild one from its stored form, and ConvertToDIInstrument goes the other way. AccuracyArray
 * lists the accuracy values the gauge offers, in ascending order.
 */
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataInterface.XFerFunction;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Search;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using System;
using SelreFen.Application.Core;

namespace VALDENOR.Documenting.Instruments
{
    public class PressureDigitalGauge : PressureInstrument
    {

        #region Fields
        /// <summary>
        /// 压力数字真空计的精度值
        /// </summary>
        public readonly static float[] AccuracyArray = new float[] { 0.025f, 0.05f, 0.1f, 0.16f, 0.25f, 0.4f, 1, 1.6f, 2.5f, 4 };

        #endregion Fields

        public override InstrumentCategory InstrumentCategory
        {
            get { return InstrumentCategory.PressureDigitalGauge; }
        }

        #region Constructors

        /// <summary>
        /// The input range is passed twice, once as the input range and once as the output range,
        /// and the transfer function is built over that same pair.
        /// </summary>
        public PressureDigitalGauge(string name, string sn, string note, string owner, string location, string model, CreationFlag creationFlag, TRange input,
                                        TError error, TTestInfo testInfo, Guid groupID, int resultCount, TaskFuzzySearchKey searchKey,
                                        PressureType pType)
            : base(name, sn, note, owner, location, model, creationFlag, input, input, new TStandardXferFunction(XferFunType.Linear, input, input), error, testInfo, groupID, resultCount, searchKey, pType)
        {
        }

        public PressureDigitalGauge(PressureDigitalGauge device, string name, string sn)
            : base(device, name, sn)
        {
        }

        /// <summary>
        /// Internal, so that only code in this assembly, such as
        /// DIPressureDigitalGauge.ConvertToInstrument, rebuilds a gauge from stored data.
        /// </summary>
        internal PressureDigitalGauge(VALDENOR.Documenting.DataInterface.Instruments.DIPressureDigitalGauge diInstrument)
            : base(diInstrument)
        {
        }
        #endregion Constructors

        #region Constructors(数据接口)

        public override DataInterface.Instruments.DIInstrument ConvertToDIInstrument()
        {
            return new VALDENOR.Documenting.DataInterface.Instruments.DIPressureDigitalGauge(this);
        }

        #endregion Constructors(数据接口)
    }
}
