/*
 * Holds the profile-bound run settings for a pressure dial gauge on top of what the base class
 * keeps, and exposes one shared default instance.
 */
using VALDENOR.Documenting.Common;
using VALDENOR.Module.Common;
using SelreFen.IO.Profile;

namespace VALDENOR.UI.Documenting.RunInfoProfile
{
    public class DialGaugeRunInfoSettings : RunInfoSettings
    {
        private int _setPointsCount;
        [iProfileBinding]
        public int SetPointsCount
        {
            get { return _setPointsCount; }
            set { _setPointsCount = value; }
        }
        private Stroke _stroke;
        [iProfileBinding]
        public Stroke Stroke
        {
            get { return _stroke; }
            set { _stroke = value; }
        }
        private ReadoutFormatType _readoutFormat;
        [iProfileBinding]
        public ReadoutFormatType ReadoutFormat
        {
            get { return _readoutFormat; }
            set { _readoutFormat = value; }
        }
        private bool _tapping;
        [iProfileBinding]
        public bool Tapping
        {
            get { return _tapping; }
            set { _tapping = value; }
        }

        /// <summary>
        /// The category passed to the base is always PressureDialGauge, so callers cannot choose
        /// it. Because repeat is a ushort, it cannot be negative.
        /// </summary>
        public DialGaugeRunInfoSettings(ushort repeat, int setpointsCount, Stroke stroke,
            ReadoutFormatType readoutFormat, bool tapping)
            : base(InstrumentCategory.PressureDialGauge, repeat)
        {
            this.SetPointsCount = setpointsCount;
            this.Stroke = stroke;
            this.ReadoutFormat = readoutFormat;
            this.Tapping = tapping;
        } 

        /// <summary>
        /// A single shared default: 1 repeat, 5 set points, increasing stroke, value readout and no
        /// tapping. The properties are writable, so a change made through this field is seen by
        /// every reader of it.
        /// </summary>
        public static DialGaugeRunInfoSettings DialGaugeRunInfo = new DialGaugeRunInfoSettings(1, 5, Stroke.Increasing, ReadoutFormatType.Value, false);
    }
}
