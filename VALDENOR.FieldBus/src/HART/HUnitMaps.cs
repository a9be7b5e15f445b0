using System;
using SelreFen.Application.Core;
using VALDENOR.FieldBus.HART.Common;

namespace VALDENOR.FieldBus.HART
{
    /// <summary>
    /// Maps HART unit codes to the program's units and back. A HART unit and a program unit are the
    /// same when the HART unit name equals the unit's name, alias or official name.
    /// </summary>
    public static class HUnitMaps
    {
        /// <summary>
        /// The program unit of a HART unit code; null when there is none.
        /// </summary>
        public static Unit GetSystemUnitId(ushort hartUnitId)
        {
            if (hartUnitId > byte.MaxValue)
                return null;
            HUnit hartUnit = HUnit.GetUnitByCode((byte)hartUnitId);
            return hartUnit == null ? null : Units.GetUnitByName(hartUnit.Name);
        }

        /// <summary>
        /// Sets systemUnitId to the id of the program unit of a HART unit code; false, leaving it
        /// as it was, when there is none.
        /// </summary>
        public static bool GetSystemUnitId(ushort hartUnitId, ref int systemUnitId)
        {
            Unit unit = GetSystemUnitId(hartUnitId);
            if (unit == null)
                return false;
            systemUnitId = unit.Id;
            return true;
        }

        /// <summary>
        /// The HART unit code of a program unit id; false (and 0) when HART has no such unit.
        /// </summary>
        public static bool GetHartUnitId(int systemUnitId, out ushort hartUnitId)
        {
            hartUnitId = 0;
            Unit unit = Units.GetUnitById(systemUnitId);
            if (unit == null)
                return false;
            foreach (string name in new string[] { unit.Name, unit.Official, unit.Alias })
            {
                HUnit hartUnit = string.IsNullOrEmpty(name) ? null : HUnit.GetUnitByName(name);
                if (hartUnit != null)
                {
                    hartUnitId = hartUnit.Code;
                    return true;
                }
            }
            return false;
        }
    }
}
