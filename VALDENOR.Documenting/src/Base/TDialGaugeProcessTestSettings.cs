/*
 * Dial-gauge process test settings: the shared process-test settings plus a readout format and a
 * tap flag. Each constructor runs the base constructor first for the shared values, then sets the
 * two dial-gauge fields. ConvertToDITProcessTestSettings and the DITDialGaugeProcessTestSettings
 * constructor move the settings into and out of the data-interface form.
 */
using System;
using System.Collections.Generic;
using VALDENOR.Documenting.DataInterface;
using VALDENOR.Documenting.DataInterface.Base;
using VALDENOR.Module.Common;
using VALDENOR.Documenting.Common;

namespace VALDENOR.Documenting.Base
{
    public class TDialGaugeProcessTestSettings : TProcessTestSettings
    {
        /// <summary>
        /// Defaults are Value and false, but both constructors overwrite them.
        /// </summary>
        private ReadoutFormatType _readoutFormat = ReadoutFormatType.Value;
        private Boolean _tapEnable = false;

        public ReadoutFormatType ReadoutFormat
        {
            get { return _readoutFormat; }
            set { _readoutFormat = value; }
        }

        public Boolean TapEnable
        {
            get { return _tapEnable; }
            set { _tapEnable = value; }
        }

        public TDialGaugeProcessTestSettings(UInt16 repeats, Stroke processMode, UInt16 readingTimes, UInt16 dwellTimeSeconds, UInt16 readingIntervalSeconds, 
            ReadoutFormatType readoutFormat, Boolean tapEnable, List<TPoint> testPoints)
            : base(repeats, processMode, readingTimes, dwellTimeSeconds, readingIntervalSeconds, testPoints)
        {
            this.ReadoutFormat = readoutFormat;
            this.TapEnable = tapEnable;
        }

        /// <summary>
        /// Rebuilds from the data-interface form. base(diSetting) restores the shared settings, and
        /// the two dial-gauge values are copied here.
        /// </summary>
        public TDialGaugeProcessTestSettings(DITDialGaugeProcessTestSettings diSetting)
            :base(diSetting)
        {
            this.ReadoutFormat = diSetting.ReadoutFormat;
            this.TapEnable = diSetting.TapEnable;
        }

        /// <summary>
        /// Passes this object to the dial-gauge data-interface constructor, so a caller holding
        /// only the base type still gets the dial-gauge form back.
        /// </summary>
        public override DITProcessTestSettings ConvertToDITProcessTestSettings()
        {
            return new DITDialGaugeProcessTestSettings(this);
        }
    }
}
