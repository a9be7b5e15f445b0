/*
 * Holds the persisted creation defaults for a voltage-output pressure transmitter. Accuracy and
 * pressure type are profile-bound in addition to the input/output range fields passed to
 * CreationSettings, and the output unit is fixed to volts.
 */
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Pressure;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;

namespace VALDENOR.UI.QuickTest.Creation
{
    public class Transmitter_VSettings : CreationSettings
    {
        /// <summary>
        /// 精度。
        /// </summary>
        [SelreFen.IO.Profile.iProfileBinding]
        public double Accuracy { get; set; } = 0.01;

        /// <summary>
        /// 压力类型。
        /// </summary>
        [SelreFen.IO.Profile.iProfileBinding]
        public PressureType PType { get; set; } = PressureType.Gauge;

        public Transmitter_VSettings(
            double inputLRV,
            double inputURV,
            int inputDigits,
            int inputUnitId,
            double outputLRV,
            double outputURV,
            XferFunType xferType,
            double accuracy,
            PressureType pType)
            : base("Transmitter_V", inputLRV, inputURV, inputDigits, inputUnitId, outputLRV, outputURV, 6, ElectricUnit.V.Id, (int)xferType)
        {
            this.Accuracy = accuracy;
            this.PType = pType;
        }

        /// <summary>
        /// Built during type initialization, so it reads IPM.Entity's URV, unit and pressure type
        /// at that moment. Input 0 to URV maps linearly to output 4–20, and accuracy 0.1 replaces
        /// the 0.01 property default.
        /// </summary>
        public static Transmitter_VSettings Transmitter_VSettingsProfile = new Transmitter_VSettings(0, IPM.Entity.URV,
            6, IPM.Entity.PUnit.Id, 4, 20, XferFunType.Linear, 0.1, IPM.Entity.PType);
        
    }
}
