/*
 * Holds the creation parameters for a pressure switch. Range, digits and unit go to the
 * CreationSettings base under the PressureSwitch category. The switch-specific values (pressure
 * type, set point, action, category, deadband bounds and accuracy) are plain read-write properties
 * tagged with iProfileBinding. A static default profile is built from the current IPM.Entity
 * range, unit and pressure type.
 */
using VALDENOR.Core;
using VALDENOR.Module;using VALDENOR.UI.Components;
using VALDENOR.Module.Common;
using VALDENOR.Module.Pressure;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using VALDENOR.Module.Electricity;

namespace VALDENOR.UI.Documenting.CreationProfile
{
    class SwitchCreationSettings:CreationSettings
    {
        double _accuracy = 0.01;

        [iProfileBinding()]
        public double Accuracy
        {
            get { return _accuracy; }
            set { 
                _accuracy = value;
            }
        }
        /// <summary>
        /// Passes zero for the base's last five numeric arguments, so only the name, input range,
        /// digits and unit reach the base. Every switch-specific value is then set through its
        /// property, which stores it as given with no check that DeadbandMin stays at or below
        /// DeadbandMax.
        /// </summary>
        public SwitchCreationSettings(string name, double inputLRV, double inputURV, int inputDigits, int inputUnitId,
            PressureType ptype, double setPoint, VALDENOR.Documenting.Common.SwitchSetActionType setActionType, SwitchCategory category,
            double deadBandMin, double deadBandMax, double accuracy)
            : base(VALDENOR.Documenting.Common.InstrumentCategory.PressureSwitch, name, inputLRV, inputURV, inputDigits, inputUnitId, 0, 0, 0, 0, 0)
        {
            this.DeadbandMin = deadBandMin;
            this.DeadbandMax = deadBandMax;
            this.PType=ptype;
            this.Accuracy=accuracy;
            this.SetPoint = setPoint;
            this.SetActionType = setActionType;
            this.SwitchCateGory=category;  
        }
       
        private PressureType _pType;       

        [iProfileBinding()]
        public PressureType PType
        {
            get{return _pType;}
            set
            {
                _pType = value;
            }
        }

        private double _setPoint;

        [iProfileBinding()]
        public double SetPoint
        {
            get { return _setPoint; }
            set { _setPoint = value; }
        }        

        private SwitchCategory _switchCateGory;

        [iProfileBinding()]
        public SwitchCategory SwitchCateGory
        {
            get { return _switchCateGory; }
            set { _switchCateGory = value; }
        }

        private VALDENOR.Documenting.Common.SwitchSetActionType _setActionType ;

        [iProfileBinding()]
        public VALDENOR.Documenting.Common.SwitchSetActionType SetActionType
        {
            get
            {
                return _setActionType ;
            }
            set
            {
                _setActionType = value;
            }
        }

        private double _deadbandMin;
        [iProfileBinding()]
        public double DeadbandMin
        {
            get { return _deadbandMin; }
            set { _deadbandMin = value; }
        }

        private double _deadbandMax;
        [iProfileBinding()]
        public double DeadbandMax
        {
            get { return _deadbandMax; }
            set { _deadbandMax = value; }
        }

        /// <summary>
        /// Built once, when the type is first initialized, from IPM.Entity as it is at that moment.
        /// Later entity changes do not update it. The set point is half the upper range and
        /// DeadbandMax is a tenth of it, so a URV of 10 gives input 0 to 10, SetPoint 5, deadband 0
        /// to 1, 6 digits and accuracy 0.5.
        /// </summary>
        public static SwitchCreationSettings PressureSwitchProfile = new SwitchCreationSettings("PSW-000", 0, IPM.Entity.URV, 6,
                         IPM.Entity.PUnit.Id, IPM.Entity.PType, 0.5 * IPM.Entity.URV, VALDENOR.Documenting.Common.SwitchSetActionType.Open, SwitchCategory.Process, 0, 0.1 * IPM.Entity.URV, 0.5);
    }
}
