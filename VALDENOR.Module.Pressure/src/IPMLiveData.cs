/*
 * Holds one reading from an array of five values: the pressure in its own unit plus that pressure
 * converted to kPa, a normal and a raw pressure in kPa, and two temperatures in degrees Celsius.
 * Every setter is private and only the internal constructor assigns fields, so outside code can
 * read a reading but not change it; a default value of the struct has all numbers zero.
 */
using SelreFen.Application.Core;

namespace VALDENOR.Module.Pressure
{
    public struct IPMLiveData
    {
        private float _Pressure;
        public float Pressure
        {
            get { return _Pressure; }
            private set { _Pressure = value; }
        }

        private PressureUnit _Unit;
        public PressureUnit Unit
        {
            get { return _Unit; }
            private set { _Unit = value; }
        }

        private float _NormalPressure;
        public float NormalPressure
        {
            get { return _NormalPressure; }
            private set { _NormalPressure = value; }
        }

        private PressureUnit _NormalUnit;
        public PressureUnit NormalUnit
        {
            get { return _NormalUnit; }
            private set { _NormalUnit = value; }
        }

        private float _RawPressure;
        public float RawPressure
        {
            get { return _RawPressure; }
            private set { _RawPressure = value; }
        }

        private PressureUnit _RawUnit;
        public PressureUnit RawUnit
        {
            get { return _RawUnit; }
            private set { _RawUnit = value; }
        }

        private float _TMPTemperature;
        public float TMPTemperature
        {
            get { return _TMPTemperature; }
            private set { _TMPTemperature = value; }
        }

        private TemperatureUnit _TMPUnit;
        public TemperatureUnit TMPUnit
        {
            get { return _TMPUnit; }
            private set { _TMPUnit = value; }
        }

        private float _ADTemperature;
        public float ADTemperature
        {
            get { return _ADTemperature; }
            private set { _ADTemperature = value; }
        }

        private TemperatureUnit _ADUnit;
        public TemperatureUnit ADUnit
        {
            get { return _ADUnit; }
            private set { _ADUnit = value; }
        }

        private float _PressurekPa;

        public float PressurekPa
        {
            get { return _PressurekPa; }
            private set { _PressurekPa = value; }
        }

        /// <summary>
        /// Reads pv[0] to pv[4] in a fixed order: pressure in pUnit, normal pressure, raw pressure,
        /// the TMP temperature and the AD temperature; an array with fewer than five entries
        /// throws.
        /// </summary>
        internal IPMLiveData(float[] pv, PressureUnit pUnit)
        {
            _Pressure = pv[0];
            _Unit = pUnit;

            // The kPa value is computed once here from pv[0] and pUnit, so PressurekPa does not
            // depend on later unit choices.
            _PressurekPa = PressureUnit.ConverttoKPa(pv[0], pUnit);

            _NormalPressure = pv[1];
            _NormalUnit = PressureUnit.kPa;

            _RawPressure = pv[2];
            _RawUnit = PressureUnit.kPa;

            _TMPTemperature = pv[3];
            _TMPUnit = TemperatureUnit.C;

            _ADTemperature = pv[4];
            _ADUnit = TemperatureUnit.C;
        }
    }
}
