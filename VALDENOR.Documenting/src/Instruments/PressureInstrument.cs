/*
 * Abstract instrument that adds a pressure type, ABS by default, to the base instrument record.
 * Each constructor passes its arguments to the matching Instrument constructor and then sets PType
 * from the argument, from the copied device or from the stored data-interface value. Edit takes
 * the type only when the source is also a pressure instrument and then applies the base edit.
 */
namespace VALDENOR.Documenting.Instruments
{
    using VALDENOR.Documenting.Base;
    using VALDENOR.Documenting.Common;
    using VALDENOR.Documenting.DataInterface.Instruments;
    using VALDENOR.Documenting.Error;
    using VALDENOR.Documenting.Search;
    using VALDENOR.Module;
    using VALDENOR.Module.Common;
    using VALDENOR.Module.Functions;
    using System;
    using SelreFen.Application.Core;
    
    public abstract class PressureInstrument : Instrument
    {
        #region Property
        /// <summary>
        /// ABS until a constructor or Edit assigns another value.
        /// </summary>
        PressureType _pType = PressureType.ABS;
        /// <summary>
        /// 压力类型
        /// </summary>
        public PressureType PType
        {
            get { return _pType; }
            set { _pType = value; }
        }
        #endregion
        public PressureInstrument(String name, string sn, String note, string owner, string location, String model, CreationFlag creationFlag,
            TRange input, TRange output, TXferFunction xferFunction, TError error, TTestInfo testInfo, Guid groupID, Int32 resultCount, TaskFuzzySearchKey searchKey,
            PressureType pType)
            : base(name, sn, note, owner, location, model, creationFlag, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey)
        {
            // Set after the base constructor has filled every shared field.
            PType = pType;
        }

        /// <summary>
        /// 复制一份用于操作
        /// </summary>
        /// <param name="device"></param>
        /// <param name="name"></param>
        public PressureInstrument(PressureInstrument device, String name, String sn)
            : base(device, name, sn)
        {
            // The copy keeps the source device's pressure type, along with the base fields the
            // Instrument copy constructor carries over.
            PType = device.PType;
        }

        #region Methods
        public override void Edit(Instrument srcInstrument)
        {
            // A source that is not a pressure instrument leaves PType unchanged but still updates
            // every base field.
            PressureInstrument pressteInstr = srcInstrument as PressureInstrument;
            if (pressteInstr != null)
                PType = pressteInstr.PType;
            base.Edit(srcInstrument);
        }
        #endregion

        internal PressureInstrument(DIPressureInstrument diInstrument)
            : base(diInstrument)
        {
            PType = PressureType.ABS;
            // The stored type is cast to the enum; a C# enum cast does no range check, so an
            // unknown number stays as an unnamed PressureType value.
            PType = (PressureType)diInstrument.PType;
        }
    }
}
