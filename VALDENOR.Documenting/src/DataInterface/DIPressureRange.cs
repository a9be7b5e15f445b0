/*
 * Stores a pressure range in protobuf-serialisable form by adding a pressure type to the base
 * range data. Implicit operators convert to and from the module layer's TPressureRange.
 */
using ProtoBuf;
using SelreFen.Application.Core;

namespace VALDENOR.Documenting.DataInterface
{
    [ProtoContract]
    public class DIPressureRange : DITRange
    {
        private PressureType _pType;
        /// <summary>
        /// The protobuf field number is part of the stored format, so changing it stops existing
        /// serialised data from loading into this property.
        /// </summary>
        [ProtoMember(1)]
        public PressureType PType
        {
            get { return _pType; }
            set { _pType = value; }
        }

        /// <summary>
        /// Lets protobuf-net create an empty instance before it fills in members during
        /// deserialisation.
        /// </summary>
        public DIPressureRange()
        {
        }

        public DIPressureRange(string name, int digits, double lrv, double urv, double lrvLimit, double urvLimit, 
            DIUnit unit, string accuracy, PressureType ptype)
            : base(name, digits, lrv, urv, lrvLimit, urvLimit, unit, accuracy)
        {
            PType = ptype;
        }

        public static implicit operator VALDENOR.Module.Common.TPressureRange(DIPressureRange diInfo)
        {
            // TPressureRange takes the pressure type before the accuracy, while this class's
            // constructor takes accuracy first. The unit goes through Unit to reach PressureUnit.
            return new VALDENOR.Module.Common.TPressureRange(diInfo.Name, diInfo.Digits, diInfo.LRV, diInfo.URV, diInfo.LrvLimit, diInfo.UrvLimit,
                    (PressureUnit)(Unit)diInfo.Unit, diInfo.PType, diInfo.Accuracy);
        }

        public static implicit operator DIPressureRange(VALDENOR.Module.Common.TPressureRange info)
        {
            return new DIPressureRange(info.Name, info.Digits, 
                info.LRV, info.URV, info.LrvLimit, info.UrvLimit,
                info.Unit, info.Accuracy, info.PType);
        }
    }
}
