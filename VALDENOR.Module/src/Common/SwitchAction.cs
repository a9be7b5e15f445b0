/*
 * Holds one switch action: an on/off status plus a numeric value and its unit, and prints them as
 * "number, unit" text. Both ToString overloads go through ConvertToString, which can first convert
 * the value into another unit.
 */
using System;
using System.Text;
using SelreFen.Application.Core;

namespace VALDENOR.Module.Common
{
    /// <summary>
    /// 开关点动作
    /// </summary>
    public struct SwitchAction
    {
        private SwitchStatus _status;
        private TValue _value;
        private Unit _unit;

        /// <summary>
        /// 开关状态
        /// </summary>
        public SwitchStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        /// <summary>
        /// 数值
        /// </summary>
        public TValue Value
        {
            get { return _value; }
            set { _value = value; }
		}

        /// <summary>
        /// 数值单位
        /// </summary>
        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; }
		}

		/// <summary>
		/// Wraps the raw number and its decimal count in a TValue, then hands off to the main
		/// constructor.
		/// </summary>
		public SwitchAction(SwitchStatus status, double value, int decimals, Unit unit)
            : this(status, new TValue(value, decimals), unit)
        {
        }

        public SwitchAction(SwitchStatus status, TValue value, Unit unit)
        {
            this._value = value;
            this._unit = unit;
            this._status = status;
		}
        
		/// <summary>
		/// Prints in the action's own unit, using the decimal count stored in Value.
		/// </summary>
		public override string ToString()
		{
            return ConvertToString(Unit, Value.Decimals);
		}
        public string ToString(Unit unit, int decimals)
        {
            return ConvertToString(unit, decimals);
        }

        /// <summary>
        /// Converts only when both the requested unit and the stored Unit are non-null and their
        /// Ids differ; then Units.Convert maps the number and the requested unit's name is used.
        /// With equal Ids the stored value and name are kept. If either unit is null the unit text
        /// stays empty, so a value of 12.5 with 1 decimal prints as "12.5, ".
        /// </summary>
        private string ConvertToString(Unit unit, int decimals)
        {
            TValue TempValue = Value;
            string TempUnit = string.Empty;
            double val;
            if (unit != null && Unit != null)
            {
                if (Unit.Id != unit.Id)
                {
                    val = Units.Convert(TempValue.Value, Unit, unit);
                    TempValue = new TValue(val, decimals);
                    TempUnit = unit.Name;
                }
                else
                {
                    TempUnit = Unit.Name;
                }
            }
            string strVal = SelreFen.Conversion.TextConverter.Format(TempValue.ToDouble(), decimals);
            return string.Format("{0}, {1}", strVal, TempUnit);
        }
    }
}
