/*
 * Bundles the indication-enable flag with the process test settings. An instance is built either
 * directly or from its stored DITTestInfo form, and the one-argument constructor turns indication
 * on.
 */
using VALDENOR.Documenting.Instruments;

namespace VALDENOR.Documenting.Base
{
    public class TTestInfo
    {
        private bool _indicationEnable = false;
        private TProcessTestSettings _processSetting = null;

        public bool IndicationEnable
        {
            get { return _indicationEnable; }
            set { _indicationEnable = value; }
        }

        public TProcessTestSettings ProcessSetting
        {
            get { return this._processSetting; }
            set { this._processSetting = value; }
        }

        public TTestInfo(TProcessTestSettings processSetting)
            : this(true, processSetting)
        { }

        public TTestInfo(bool indicationEnable, TProcessTestSettings processSetting)
        {
            this.IndicationEnable = indicationEnable;
            this.ProcessSetting = processSetting;
        }

        /// <summary>
        /// Copies both values from the stored form; ProcessSetting is taken from diInfo as it
        /// comes.
        /// </summary>
        public TTestInfo(DataInterface.Base.DITTestInfo diInfo)
        {
            this.IndicationEnable = diInfo.IndicationEnable;
            this.ProcessSetting = diInfo.ProcessSetting;
        }
    }

}
