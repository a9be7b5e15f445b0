/*
 * Holds a single pressure reading in kPa together with the time it was taken. The setters are
 * private and nothing in the class calls them, so the constructor is the only place both values
 * are set.
 */
using System;

namespace VALDENOR.Module.Channels
{
    public class OverPItem
    {
        #region Vars
        private float _value_kPa;
        private DateTime _dateTime;
        #endregion

        #region Properties
        /// <summary>
        /// 值
        /// </summary>
        public float Value_kPa
        {
            get { return _value_kPa; }
            private set { _value_kPa = value; }
        }
        /// <summary>
        /// DateTime
        /// </summary>
        public DateTime DateTime
        {
            get { return _dateTime; }
            private set { _dateTime = value; }
        }
        #endregion
        public OverPItem(float value_kPa, DateTime dateTime)
        {
            _value_kPa = value_kPa;
            _dateTime = dateTime;
        }
    }
}
