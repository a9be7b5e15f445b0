/*
 * Describes the run-info settings for a pressure digital gauge: a set-point count and a stroke,
 * both marked for profile binding, plus a shared default instance.
 */
using SelreFen.IO.Profile;

using VALDENOR.Module.Common;

namespace VALDENOR.UI.Documenting.RunInfoProfile
{
    public class DigitalGaugeRunInfoSettings : Documenting.RunInfoProfile.RunInfoSettings
    {
        #region Profile Binding

        private int _setPointsCount = 0;

        [SelreFen.IO.Profile.iProfileBinding]
        public int SetPointsCount
        {
            get { return _setPointsCount; }
            set
            {
                _setPointsCount = value;
            }
        }

        private Stroke _stroke;

        [SelreFen.IO.Profile.iProfileBinding]
        public Stroke Stroke
        {
            get { return _stroke; }
            set { _stroke = value; }
        }

        #endregion

        /// <summary>
        /// The category is fixed to the pressure digital gauge, and the caller only supplies the
        /// repeat; the set-point count is stored without any range check.
        /// </summary>
        public DigitalGaugeRunInfoSettings(ushort repeat, int setpointsCount, Stroke stroke)
            : base(VALDENOR.Documenting.Common.InstrumentCategory.PressureDigitalGauge, repeat)
        {
            SetPointsCount = setpointsCount;
            Stroke = stroke;
        }

        /// <summary>
        /// The default has one repeat, five set points and a gauge stroke. It is a single shared
        /// object, so any change made through it is seen by every user of the field.
        /// </summary>
        public static DigitalGaugeRunInfoSettings DigitalGaugeRunInfo = new DigitalGaugeRunInfoSettings(1, 5, Stroke.Gauge);
    }
}
