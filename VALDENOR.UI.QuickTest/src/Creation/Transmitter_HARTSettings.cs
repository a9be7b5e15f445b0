/*
 * Holds the settings for creating a HART transmitter test as a CreationSettings subclass. The
 * pressure input range and unit go to the base constructor, along with an output range fixed to 6
 * digits in milliamps and the transfer function passed as its integer value. Accuracy, pressure
 * type and HART process type are profile-bound properties that the constructor assigns.
 */
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using VALDENOR.Module.Common;
using VALDENOR.Module.Pressure;

namespace VALDENOR.UI.QuickTest.Creation
{
    public class Transmitter_HARTSettings : CreationSettings
    {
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
        public HARTProcessType HType
        {
            get { return _hType; }
            set { _hType = value; }
        }

        private double _accuracy = 0.010;
        private PressureType _pType = PressureType.Gauge;
        private HARTProcessType _hType = HARTProcessType.Transmitter;
        public Transmitter_HARTSettings(double inputLRV, double inputURV, int inputDigits, int inputUnitId, double outputLRV, double outputURV, XferFunType xferType, double accuracy, PressureType pType, HARTProcessType hType)
            : base("Transmitter_HART", inputLRV, inputURV, inputDigits, inputUnitId, outputLRV, outputURV, 6, ElectricUnit.mA.Id, (int)xferType)
        {
            Accuracy = accuracy;
            PType = pType;
            HType = hType;
        }
        /// <summary>
        /// Built once at type initialization from IPM.Entity. With URV 100, the input span of 0 to
        /// 100 maps linearly onto 4 to 20 mA, with accuracy 0.1.
        /// </summary>
        public static Transmitter_HARTSettings Transmitter_HARTSettingsProfile = new Transmitter_HARTSettings(0, IPM.Entity.URV, 6, IPM.Entity.PUnit.Id, 4, 20, XferFunType.Linear, 0.1, IPM.Entity.PType,HARTProcessType.Transmitter);

    }
}
