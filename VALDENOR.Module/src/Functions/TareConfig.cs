/*
 * Holds tare settings: an enable flag, a unit id and a float tare amount. A copy constructor is
 * provided, and == and != compare all three fields by value.
 */
using System;

namespace VALDENOR.Module.Functions
{
	public class TareConfig			
	{
		private bool _enable;
		/// <summary>
	    /// 是否启用去皮
	    /// </summary>
        public bool Enable { get { return _enable; } set { _enable = value; } } 

		private int _unitID;
		/// <summary>
	    /// 去皮量的单位ID
	    /// </summary>
        public int UnitID { get { return _unitID; } set { _unitID = value; } } 

		private float _tareValue;
		/// <summary>
	    /// 去皮量
	    /// </summary>
        public float TareValue { get { return _tareValue; } set { _tareValue = value; } } 
		
		public TareConfig(){}

		/// <summary>
		/// Chains to the three-value constructor. config must not be null, since its properties are
		/// read directly.
		/// </summary>
		public TareConfig(TareConfig config) : this(config.Enable, config.TareValue, config.UnitID) { }
		public TareConfig(bool enable, float value, int unitID)
		{
			Enable = enable;
			TareValue = value;
			UnitID = unitID;
		}

        /// <summary>
        /// Two nulls are equal and one null is unequal. Otherwise all three fields must match, with
        /// TareValue compared exactly as a float, so a NaN TareValue never equals another NaN.
        /// </summary>
        public static bool operator ==(TareConfig config1, TareConfig config2)
        {
            if (object.Equals(config1, null) || object.Equals(config2, null))
                return object.Equals(config1, config2);
            if (config1.Enable == config2.Enable 
                && config1.UnitID == config2.UnitID
                && config1.TareValue == config2.TareValue)
                return true;

            return false;
        }

        public static bool operator !=(TareConfig config1, TareConfig config2)
        {
            if (object.Equals(config1, null) || object.Equals(config2, null))
                return !object.Equals(config1, config2);
            if (config1.Enable != config2.Enable
                || config1.UnitID != config2.UnitID
                || config1.TareValue != config2.TareValue)
                return true;

            return false;
        }
    }
}
