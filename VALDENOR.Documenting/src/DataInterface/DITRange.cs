/*
 * Protobuf-net contract for a measurement range (name, lower and upper range values, their limits,
 * unit, digit count and accuracy text) together with implicit conversions to and from TRange.
 * Serialization is polymorphic: DIPressureRange is declared as a subtype, and both conversion
 * operators test for the pressure variant first so its PType survives the trip, falling back to
 * the plain range otherwise.
 */
using System;
using System.Security;

using VALDENOR.Module.Common;
using SelreFen.Application.Core;

using ProtoBuf;

namespace VALDENOR.Documenting.DataInterface
{
    [ProtoContract]
    [ProtoInclude(10, typeof(DIPressureRange))]
    public class DITRange
    {
        private String _name;
        private Double _lrv;
        private Double _urv;
        private Double _lrvLimit;
        private Double _urvLimit;
        private DIUnit _unit;
        private Int32 _digits;
        private String _accuracy;

        [ProtoMember(1)]
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [ProtoMember(2)]
        public Double LRV
        {
            get { return _lrv; }
            set { _lrv = value; }
        }

        [ProtoMember(3)]
        public Double URV
        {
            get { return _urv; }
            set { _urv = value; }
        }

        /// <summary>
        /// The limits have protected setters, so outside code sets them only through the
        /// constructor, while protobuf-net can still fill them on deserialization.
        /// </summary>
        [ProtoMember(4)]
        public Double LrvLimit
        {
            get { return _lrvLimit; }
            protected set { _lrvLimit = value; }
        }

        [ProtoMember(5)]
        public Double UrvLimit
        {
            get { return _urvLimit; }
            protected set { _urvLimit = value; }
        }

        [ProtoMember(6)]
        public DIUnit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        [ProtoMember(7)]
        public Int32 Digits
        {
            get { return _digits; }
            set { _digits = value; }
        }

        [ProtoMember(8)]
        public String Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        public DITRange() { }
        public DITRange(String name, Int32 digits, Double lrv, Double urv, Double lrvLimit, Double urvLimit, DIUnit unit, String accuracy)
        {
            this.Name = name;
            this.Digits = digits;
            this.LRV = lrv;
            this.URV = urv;
            this.LrvLimit = lrvLimit;
            this.UrvLimit = urvLimit;
            this.Unit = unit;
            this.Accuracy = accuracy;
        }

        public static implicit operator TRange(DITRange diInfo)
        {
            if (diInfo == null)
                return null;

            // The subtype check must come before the general case, otherwise a pressure range
            // would become a plain TRange and lose PType.
            if (diInfo is DIPressureRange)
            {
                var diRangeInfo = diInfo as DIPressureRange;
                // The unit is cast to Unit and then to PressureUnit; TPressureRange takes PType
                // before Accuracy, whereas DIPressureRange below takes Accuracy before PType.
                return new TPressureRange(diRangeInfo.Name, diRangeInfo.Digits, diRangeInfo.LRV, diRangeInfo.URV, diRangeInfo.LrvLimit, diRangeInfo.UrvLimit, (PressureUnit)(Unit)diRangeInfo.Unit, diRangeInfo.PType, diRangeInfo.Accuracy);
            }

            return new TRange(diInfo.Name, diInfo.Digits, diInfo.LRV, diInfo.URV, diInfo.LrvLimit, diInfo.UrvLimit, (Unit)diInfo.Unit, diInfo.Accuracy);
        }

        public static implicit operator DITRange(TRange info)
        {
            if (info == null)
                return null;

            if (info is TPressureRange)
            {
                var pressureInfo = info as TPressureRange;
                return new DIPressureRange(pressureInfo.Name, pressureInfo.Digits, pressureInfo.LRV, pressureInfo.URV, pressureInfo.LrvLimit, pressureInfo.UrvLimit, (DIUnit)pressureInfo.Unit, pressureInfo.Accuracy, pressureInfo.PType);
            }

            // Non-pressure ranges map field for field, with the unit cast straight to DIUnit.
            return new DITRange(info.Name, info.Digits, info.LRV, info.URV, info.LrvLimit, info.UrvLimit, (DIUnit)info.Unit, info.Accuracy);

        }
    }
}
