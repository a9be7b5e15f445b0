/*
 * Holds the gauge-mode settings: range limits, display digits, pressure unit id, accuracy,
 * pressure type and scale division. The base constructor is given the path of
 * GaugeMode_Creation.config in the profiles folder, and every setting is a property marked with
 * iProfileBinding. A static instance supplies a ready-made set seeded from the pressure module.
 */
using Newtonsoft.Json;
using SelreFen.IO.Profile;
using SelreFen.Application.Core;
using VALDENOR.Module;
using VALDENOR.Core;

namespace VALDENOR.UI.Base.Components.GaugeMode
{
    public class GaugeProfile : iProfile
    {
        private double _LRV;
        private double _URV;
        private int _Digits = 6;
        private int _UnitId;
        private double _accuracy = 0.01;
        private PressureType _pType = PressureType.Gauge;
        private double _scaleDivision;

        /// <summary>
        /// Every argument goes straight into its field, so the 3 to 8 limit on the Digits setter
        /// does not apply here; passing 10 keeps 10 until Digits is next assigned.
        /// </summary>
        public GaugeProfile(double lrv, double urv, int digits, int unitID, double accuracy, PressureType pType, double scaleDivision)
            : base(string.Format(@"{0}\GaugeMode_Creation.config", FilePath.Profiles_Config))
        {
            _LRV = lrv;
            _URV = urv;
            _Digits = digits;
            _UnitId = unitID;
            _accuracy = accuracy;
            _pType = pType;
            _scaleDivision = scaleDivision;
        }

        [iProfileBinding]
        public double LRV
        {
            get { return _LRV; }
            set { _LRV = value; }
        }

        [iProfileBinding]
        public double URV
        {
            get { return _URV; }
            set { _URV = value; }
        }

        [iProfileBinding]
        public int Digits
        {
            get { return _Digits;}
            // Values out of range are dropped silently: assigning 2 or 9 keeps the previous digit
            // count.
            set { if (value >= 3 && value <= 8) _Digits = value; }
        }

        [iProfileBinding]
        public int UnitId
        {
            get { return _UnitId; }
            set { _UnitId = value; }
        }

        [iProfileBinding]
        public double Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        [iProfileBinding]
        public PressureType PType
        {
            get { return _pType; }
            set { _pType = value; }
        }

        [iProfileBinding]
        public double ScaleDivision
        {
            get { return _scaleDivision; }
            set { _scaleDivision = value; }
        }

        /// <summary>
        /// Built once, when the class is first used, from the pressure module's URV, unit and type
        /// at that moment, with LRV 0, 6 digits, accuracy 0.1 and scale division 0.5.
        /// </summary>
        public static GaugeProfile DialGaugeSettings =
            new GaugeProfile(0, VALDENOR.Module.Pressure.IPM.Entity.URV, 6, VALDENOR.Module.Pressure.IPM.Entity.PUnit.Id,
            0.1,VALDENOR.Module.Pressure.IPM.Entity.PType, 0.5);
    }
}
