/*
 * Holds the settings for creating a pressure-switch test as a CreationSettings subclass. The input
 * range, digits and unit go to the base constructor, and all five output-side arguments are zero.
 * The switch-specific values live in profile-bound properties, which the constructor sets through
 * their setters. A static default instance seeds these values from IPM.Entity.
 */
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using VALDENOR.Module.Common;
using VALDENOR.Documenting.Common;
using VALDENOR.Module.Pressure;

namespace VALDENOR.UI.QuickTest.Creation
{
    public class SwitchSettings : CreationSettings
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
        public double SetPoint
        {
            get { return _setPoint; }
            set { _setPoint = value; }
        }
        [iProfileBinding]
        public SwitchCategory SwitchCateGory
        {
            get { return _switchCateGory; }
            set { _switchCateGory = value; }
        }
        [iProfileBinding]
        public SwitchSetActionType SetActionType
        {
            get { return _setActionType; }
            set { _setActionType = value; }
        }
        [iProfileBinding]
        public double DeadbandMin
        {
            get { return _deadbandMin; }
            set { _deadbandMin = value; }
        }
        [iProfileBinding]
        public double DeadbandMax
        {
            get { return _deadbandMax; }
            set { _deadbandMax = value; }
        }
        /// <summary>
        /// The constructor always overwrites this initializer with its accuracy argument, so 0.010
        /// is seen only before the constructor body runs.
        /// </summary>
        private double _accuracy = 0.010;
        private PressureType _pType;
        private double _setPoint;
        private SwitchCategory _switchCateGory;
        private SwitchSetActionType _setActionType;
        private double _deadbandMin;
        private double _deadbandMax;
        /// <summary>
        /// The base receives the type name "PressureSwitch" and zeros for every output argument, so
        /// a switch carries no output range, unit or transfer type.
        /// </summary>
        public SwitchSettings(double inputLRV, double inputURV, int inputDigits, int inputUnitId, PressureType ptype, double setPoint, SwitchSetActionType setActionType, SwitchCategory category,double deadBandMin,double deadBandMax, double accuracy)
            : base("PressureSwitch", inputLRV, inputURV, inputDigits, inputUnitId, 0, 0, 0, 0, 0)
        {
            DeadbandMin = deadBandMin;
            DeadbandMax = deadBandMax;
            PType = ptype;
            Accuracy = accuracy;
            SetPoint = setPoint;
            SetActionType = setActionType;
            SwitchCateGory = category;
        }
        /// <summary>
        /// Built once when the type first initializes, from IPM.Entity as it is then. With URV 100,
        /// the range is 0 to 100, the set point is 50 and the deadband is 0 to 10. Accuracy is 0.5,
        /// which replaces the field default.
        /// </summary>
        public static SwitchSettings SwitchSettingsProfile = new SwitchSettings(0, 
            IPM.Entity.URV, 6, IPM.Entity.PUnit.Id,
            IPM.Entity.PType, 0.5 * IPM.Entity.URV, SwitchSetActionType.Increase, 
            SwitchCategory.Analog, 0.0, 0.1 * IPM.Entity.URV,0.5);
    }
}
