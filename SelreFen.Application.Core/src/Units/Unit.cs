using System;
using VALDENOR.Documenting.Common;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// 计量单位. Every unit has a system id (°C 1001..., pressure 1128..., electric 1201..., the
    /// textual unit 2000, the empty unit 65535; customized pressure units have negative ids) and
    /// three names: Name for display, Alias for upper-case protocol text, Official for reports.
    /// </summary>
    public class Unit
    {
        /// <summary>
        /// The unit of values that have none, e.g. a switch state.
        /// </summary>
        public static readonly Unit Empty = new Unit(0xFFFF, string.Empty, string.Empty, string.Empty, DIUnitType.Undefined);

        private int _Id;
        public int Id
        {
            get { return _Id; }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _Alias;
        public string Alias
        {
            get { return _Alias; }
        }

        private string _Official;
        public string Official
        {
            get { return _Official; }
        }

        private DIUnitType _UnitType;
        public DIUnitType UnitType
        {
            get { return _UnitType; }
        }

        private bool _Enabled = true;
        /// <summary>
        /// 是否可选
        /// </summary>
        public bool Enabled
        {
            get { return _Enabled; }
        }

        private bool _IsCustomized = false;
        /// <summary>
        /// 用户自定义单位
        /// </summary>
        public bool IsCustomized
        {
            get { return _IsCustomized; }
        }

        protected Unit(int id, string name, string alias, string official, DIUnitType unitType)
            : this(id, name, alias, official, unitType, true, false)
        {
        }

        protected Unit(int id, string name, string alias, string official, DIUnitType unitType, bool enabled, bool isCustomized)
        {
            _Id = id;
            _Name = name;
            _Alias = alias;
            _Official = official;
            _UnitType = unitType;
            _Enabled = enabled;
            _IsCustomized = isCustomized;
        }

        /// <summary>
        /// Converts value in this unit to destUnit. Units of another kind give NaN.
        /// </summary>
        protected virtual double ConvertTo(double value, Unit destUnit)
        {
            return destUnit.Id == this.Id ? value : double.NaN;
        }

        /// <summary>
        /// 单位换算. The same unit (by id) returns the value unchanged; a missing unit or units of
        /// different kinds (pressure to temperature, ...) give NaN.
        /// </summary>
        public static double Convert(double value, Unit srcUnit, Unit destUnit)
        {
            if (srcUnit == null || destUnit == null)
                return double.NaN;
            if (srcUnit.Id == destUnit.Id)
                return value;
            return srcUnit.ConvertTo(value, destUnit);
        }

        public static float Convert(float value, Unit srcUnit, Unit destUnit)
        {
            return (float)Convert((double)value, srcUnit, destUnit);
        }

        /// <summary>
        /// Finds a unit from its text: an id ("1133") or a name, alias or official name ("psi").
        /// Unknown text gives null.
        /// </summary>
        public static Unit ParseText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            int id;
            if (int.TryParse(text.Trim(), out id))
                return Units.GetUnitById(id);
            return Units.GetUnitByName(text.Trim());
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
