/*
 * A pressure range: a TRange whose unit is expected to be a PressureUnit, plus a pressure type in
 * which only Absolute is treated specially. The static helpers rewrite a range's values in place.
 * SetPressureType shifts LRV, URV and both limits by 100 kPa, expressed in the range's own unit,
 * when the type moves into or out of Absolute. SetPUnitAndPType reads its values from a source
 * range, applies the same shift in the source unit, then converts them to the target unit. Empty
 * is a shared sentinel that IsNullOrEmpty matches by reference.
 */
using System;
using System.Text;

using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.Module.Common
{
    public class TPressureRange : TRange
    {
        /// <summary>
        /// Every value other than Absolute counts as non-absolute, so switching between two such
        /// values moves no numbers.
        /// </summary>
        private PressureType _pType;

        /// <summary>
        /// Static, so it is shared by all instances; only SetPUnitAndPType takes it, and
        /// SetPressureType runs without it.
        /// </summary>
        private static object syncObj = new object();

        public PressureType PType
        {
            get { return _pType; }
            protected set { _pType = value; }
        }

        public PressureUnit PUnit
        {
            // Null when the base Unit is not a PressureUnit; UnitName then shows "???".
            get { return Unit as PressureUnit; }
        }

        public bool IsAbsolute
        {
            get { return PType == PressureType.Absolute; }
        }

        public override string UnitName
        {
            get
            {
                // Absolute ranges get ".a" after the unit name; for example, a unit named kPa
                // becomes "kPa.a".
                if (PUnit == null)
                    return "???";
                else
                    return string.Format("{0}{1}", PUnit.Name, IsAbsolute ? ".a" : "");
            }
        }

        /// <summary>
        /// IsNullOrEmpty matches this instance by reference only, so a new range built with the
        /// same zero values is not treated as empty.
        /// </summary>
        public static readonly TPressureRange Empty = new TPressureRange(string.Empty, 0, 0, 0, 0, 0, PressureUnit.kPa, PressureType.unknown, string.Empty);

        public TPressureRange(string name, int digits, double lrv, double urv, double lrvLimit, double urvLimit, PressureUnit pUnit, PressureType pType, string accuracy = "")
            : base(name, digits, lrv, urv, lrvLimit, urvLimit, pUnit, accuracy)
        {
            PType = pType;
        }

        public TPressureRange(TPressureRange range)
            : this(range.Name, range.Digits, range.LRV, range.URV, range.LrvLimit, range.UrvLimit, range.PUnit, range.PType, range.Accuracy)
        {
        }

        /// <summary>
        /// Returns false only for a null range. It returns true without changes when the type
        /// already matches. Example in kPa: 0..200 non-absolute becomes 100..300 Absolute, and
        /// going back gives 0..200 again. Negative lower values are clamped to 0 when entering
        /// Absolute, so -150 becomes 0 rather than -50, and the reverse step cannot restore the
        /// clamped value.
        /// </summary>
        public static bool SetPressureType(TPressureRange range, PressureType pType)
        {
            if (range != null)
            {
                if (range.PType == pType)
                    return true;

                double lrv = range.LRV;
                double urv = range.URV;
                double lrvLimit = range.LrvLimit;
                double urvLimit = range.UrvLimit;
                // This is the offset of 100 kPa converted into the unit the range currently uses,
                // so the shift is applied in that unit.
                double atm = PressureUnit.ConvertFromKPa(100, range.PUnit);

                if (pType == PressureType.Absolute)
                {
                    lrv += atm;
                    if (lrv < 0) lrv = 0;
                    urv += atm;

                    lrvLimit += atm;
                    if (lrvLimit < 0) lrvLimit = 0;
                    urvLimit += atm;
                }
                else if (range.PType == PressureType.Absolute)
                {
                    // Leaving Absolute subtracts the offset without clamping, so results can go
                    // negative.
                    lrv -= atm;
                    urv -= atm;

                    lrvLimit -= atm;
                    urvLimit -= atm;
                }

                // All new values are computed from the old ones before any is written back.
                range.PType = pType;
                range.LRV = lrv;
                range.URV = urv;
                range.LrvLimit = lrvLimit;
                range.UrvLimit = urvLimit;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Values come from orgRange, but the early-exit test looks at pRange's current unit and
        /// type. The shift uses orgRange's unit because the offset must be added before unit
        /// conversion. Example: orgRange 0..200 kPa non-absolute, target Absolute, gives 100..300
        /// kPa, then converted into pUnit. orgRange must not be null.
        /// </summary>
        public static void SetPUnitAndPType(TPressureRange pRange, PressureUnit pUnit, PressureType pType, TPressureRange orgRange)
        {
            if (TPressureRange.IsNullOrEmpty(pRange) || (pRange.Unit == pUnit && pRange.PType == pType))
                return;

            double lrv, urv, lrvLimit, urvLimit;
            PressureUnit orgPUnit;
            PressureType orgType;

            // This lock only serializes concurrent calls of this method with each other.
            lock (syncObj)
            {
                lrv = orgRange.LRV;
                urv = orgRange.URV;
                lrvLimit = orgRange.LrvLimit;
                urvLimit = orgRange.UrvLimit;
                orgPUnit = orgRange.PUnit;
                orgType = orgRange.PType;

                // The offset is applied only when the type crosses the Absolute boundary in one
                // direction or the other.
                if (pType == PressureType.Absolute && orgType != PressureType.Absolute)
                {
                    double atm = PressureUnit.ConvertFromKPa(100, orgPUnit);

                    lrv += atm;
                    if (lrv < 0) lrv = 0;
                    urv += atm;

                    lrvLimit += atm;
                    if (lrvLimit < 0) lrvLimit = 0;
                    urvLimit += atm;
                }
                else if (pType != PressureType.Absolute && orgType == PressureType.Absolute)
                {
                    double atm = PressureUnit.ConvertFromKPa(100, orgPUnit);

                    lrv -= atm;
                    urv -= atm;

                    lrvLimit -= atm;
                    urvLimit -= atm;
                }

                // Conversion comes after the shift because atm was expressed in orgPUnit.
                lrv = Unit.Convert(lrv, orgPUnit, pUnit);
                urv = Unit.Convert(urv, orgPUnit, pUnit);
                lrvLimit = Unit.Convert(lrvLimit, orgPUnit, pUnit);
                urvLimit = Unit.Convert(urvLimit, orgPUnit, pUnit);

                // Every source value was read above, so pRange may safely be the same object as
                // orgRange.
                pRange.PType = pType;
                pRange.LRV = lrv;
                pRange.URV = urv;
                pRange.Unit = pUnit;
                pRange.LrvLimit = lrvLimit;
                pRange.UrvLimit = urvLimit;
            }
        }

        /// <summary>
        /// Hides TRange.IsNullOrEmpty and compares against TPressureRange.Empty, not TRange.Empty.
        /// </summary>
        public static bool IsNullOrEmpty(TPressureRange range)
        {
            return range == null || object.ReferenceEquals(range, Empty);
        }
    }
}
