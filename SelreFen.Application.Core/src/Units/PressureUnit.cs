using System;
using System.Collections.Generic;
using System.Globalization;
using SelreFen.IO.Profile;
using VALDENOR.Documenting.Common;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// 压力单位. Factor is how many of this unit make one Reference unit; the built-in units refer
    /// to kPa (bar 0.01, Pa 1000), a customized unit may refer to any built-in one. The ids of the
    /// built-in units are 1127 plus the HART unit code for codes 1 to 14 (psi 1133), then 1142 on.
    /// </summary>
    public class PressureUnit : Unit
    {
        public static readonly PressureUnit kPa = new PressureUnit(1139, "kPa", "KPA", "kPa", null, 1.0, true, false);
        public static readonly PressureUnit hPa = new PressureUnit(1142, "hPa", "HPA", "hPa", kPa, 10.0, true, false);

        private static readonly List<PressureUnit> _collection = new List<PressureUnit>(new PressureUnit[] {
            kPa,
            new PressureUnit(1138, "Pa", "PA", "Pa", kPa, 1000.0, true, false),
            hPa,
            new PressureUnit(1143, "MPa", "MPA", "MPa", kPa, 0.001, true, false),
            new PressureUnit(1134, "bar", "BAR", "bar", kPa, 0.01, true, false),
            new PressureUnit(1135, "mbar", "MBAR", "mbar", kPa, 10.0, true, false),
            new PressureUnit(1133, "psi", "PSI", "psi", kPa, 0.1450377377, true, false),
            new PressureUnit(1136, "gf/cm2", "GF/CM2", "gf/cm²", kPa, 10.19716213, true, false),
            new PressureUnit(1137, "kgf/cm2", "KGF/CM2", "kgf/cm²", kPa, 0.01019716213, true, false),
            new PressureUnit(1141, "atm", "ATM", "atm", kPa, 0.009869232667, true, false),
            new PressureUnit(1140, "torr", "TORR", "torr", kPa, 7.500616827, true, false),
            new PressureUnit(1132, "mmHg", "MMHG", "mmHg @ 0°C", kPa, 7.500615758, true, false),
            new PressureUnit(1129, "inHg", "INHG", "inHg @ 0°C", kPa, 0.2952998751, true, false),
            new PressureUnit(1131, "mmH2O", "MMH2O", "mmH2O @ 68°F", kPa, 102.1551008, true, false),
            new PressureUnit(1128, "inH2O", "INH2O", "inH2O @ 68°F", kPa, 4.021857994, true, false),
            new PressureUnit(1130, "ftH2O", "FTH2O", "ftH2O @ 68°F", kPa, 0.3351548295, true, false),
            new PressureUnit(1144, "cmH2O", "CMH2O", "cmH2O @ 4°C", kPa, 10.19744766, true, false),
            new PressureUnit(1145, "mH2O", "MH2O", "mH2O @ 4°C", kPa, 0.1019744766, true, false),
        });

        /// <summary>
        /// The pressure units, built-in first, then those LoadCustomUnits read.
        /// </summary>
        public static PressureUnit[] Collection
        {
            get
            {
                lock (_collection)
                    return _collection.ToArray();
            }
        }

        private PressureUnit _Reference;
        public PressureUnit Reference
        {
            get { return _Reference ?? this; }
        }

        private double _Factor;
        public double Factor
        {
            get { return _Factor; }
        }

        /// <summary>
        /// reference null makes the unit its own reference (kPa).
        /// </summary>
        public PressureUnit(short id, string name, string alias, string official, PressureUnit reference, double factor, bool enabled, bool isCustomized)
            : base(id, name, alias, official, DIUnitType.Pressure, enabled, isCustomized)
        {
            _Reference = reference;
            _Factor = factor;
        }

        /// <summary>
        /// Number of units in one kPa.
        /// </summary>
        private double PerKPa
        {
            get
            {
                if (_Reference == null || _Reference == this)
                    return _Factor;
                return _Factor * _Reference.PerKPa;
            }
        }

        protected override double ConvertTo(double value, Unit destUnit)
        {
            PressureUnit dest = destUnit as PressureUnit;
            if (dest == null)
                return double.NaN;
            return value / this.PerKPa * dest.PerKPa;
        }

        public static float ConverttoKPa(float value, Unit srcUnit) { return (float)ConverttoKPa((double)value, srcUnit); }

        public static float ConvertFromKPa(float value, Unit destUnit) { return (float)ConvertFromKPa((double)value, destUnit); }

        public static double ConverttoKPa(double value, Unit srcUnit)
        {
            return Unit.Convert(value, srcUnit, kPa);
        }

        public static double ConvertFromKPa(double value, Unit destUnit)
        {
            return Unit.Convert(value, kPa, destUnit);
        }

        /// <summary>
        /// Reads the user's pressure units into Collection, in place of those read before. The file:
        ///   [CustomUnits] Count=N
        ///   [CustomUnit1] .. [CustomUnitN] Name=, Alias= (default Name), Official= (default Name),
        ///   Reference= (id of a built-in pressure unit, default kPa), Factor= (units in one
        ///   reference unit, invariant culture), Enabled= (default True)
        /// Unit i gets the id -1 - i (-1 itself means "no unit" to callers). An entry without a
        /// name, with an unknown reference or with a factor that is not a positive number is skipped.
        /// </summary>
        public static void LoadCustomUnits(iProfile profile)
        {
            List<PressureUnit> custom = new List<PressureUnit>();
            int count;
            if (profile != null && int.TryParse(profile.GetValue("CustomUnits", "Count", "0"), out count))
            {
                for (int i = 1; i <= count && i <= short.MaxValue; i++)
                {
                    string section = "CustomUnit" + i;
                    string name = profile.GetValue(section, "Name", string.Empty);
                    int refId;
                    double factor;
                    bool enabled;
                    if (string.IsNullOrEmpty(name)
                        || !int.TryParse(profile.GetValue(section, "Reference", kPa.Id.ToString()), out refId)
                        || !double.TryParse(profile.GetValue(section, "Factor", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out factor)
                        || !(factor > 0) || double.IsInfinity(factor))
                        continue;
                    PressureUnit reference = Units.GetUnitById(refId) as PressureUnit;
                    if (reference == null || reference.IsCustomized)
                        continue;
                    if (!bool.TryParse(profile.GetValue(section, "Enabled", "True"), out enabled))
                        enabled = true;
                    custom.Add(new PressureUnit((short)(-1 - i), name,
                        profile.GetValue(section, "Alias", name),
                        profile.GetValue(section, "Official", name),
                        reference, factor, enabled, true));
                }
            }
            lock (_collection)
            {
                _collection.RemoveAll(delegate(PressureUnit u) { return u.IsCustomized; });
                _collection.AddRange(custom);
            }
        }
    }
}
