/*
 * Run settings for pressure transmitters, which add a set-point count and a stroke direction to
 * the PressureTransmitter category and repeat count held by the base. Both properties carry the
 * profile-binding attribute. The constructor sets them through their setters, and a shared static
 * default uses one repeat, five set points and an upward stroke.
 */
using VALDENOR.Module.Common;
using SelreFen.IO.Profile;
using static VALDENOR.Documenting.Common.InstrumentCategory;

namespace VALDENOR.UI.Documenting.RunInfoProfile
{
    public class TransmitterRunInfoSettings : RunInfoSettings
    {
        private int _setPointsCount;
        private Stroke _stroke;

        [iProfileBinding]
        public int SetPointsCount
        {
            get
            {
                return _setPointsCount;
            }

            set
            {
                _setPointsCount = value;
            }
        }

        [iProfileBinding]
        public Stroke Stroke
        {
            get
            {
                return _stroke;
            }

            set
            {
                _stroke = value;
            }
        }

        /// <summary>
        /// No range check is made, so any set-point count, including zero or a negative value, is
        /// stored as given.
        /// </summary>
        public TransmitterRunInfoSettings(ushort repeat, int setpointsCount, Stroke stroke) : base(PressureTransmitter, repeat)
        {
            SetPointsCount = setpointsCount;
            Stroke = stroke;
        }

        public static TransmitterRunInfoSettings TransmitterRunInfo = new TransmitterRunInfoSettings(1, 5, Stroke.UP);
    }
}
