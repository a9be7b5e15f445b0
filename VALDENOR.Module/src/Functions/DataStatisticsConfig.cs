/*
 * Holds the on/off switch for data statistics. Its == and != compare by Enable value; Equals and
 * GetHashCode are not overridden.
 */
using System;

namespace VALDENOR.Module.Functions
{
	public class DataStatisticsConfig			
	{
		private bool _enable;
		/// <summary>
	    /// 数据统计是否生效
	    /// </summary>
		public bool Enable { get { return _enable; } set { _enable = value; } } 
		
		public DataStatisticsConfig()
		{
		}

		public DataStatisticsConfig(bool enable)
		{
			Enable = enable;
		}

        /// <summary>
        /// If both sides are null the result is true; if only one is null it is false. Otherwise
        /// two instances are equal exactly when their Enable flags match.
        /// </summary>
        public static bool operator ==(DataStatisticsConfig config1, DataStatisticsConfig config2)
        {
            if (object.Equals(config1, null) || object.Equals(config2,null))
                return object.Equals(config1, config2);
            if (config1.Enable == config2.Enable)
                return true;

            return false;
        }

        public static bool operator !=(DataStatisticsConfig config1, DataStatisticsConfig config2)
        {
            if (object.Equals(config1, null) || object.Equals(config2, null))
                return !object.Equals(config1, config2);
            if (config1.Enable != config2.Enable)
                return true;

            return false;
        }
    }
}
