/*
 * Serializable data holder for an instrument's settings, for use with protobuf-net. It has ten
 * get/set properties over private fields, each tagged with a fixed field number from 1 to 10, and
 * no validation or other logic.
 */
using ProtoBuf;

namespace VALDENOR.Documenting.Instruments
{
    /// <summary>
    /// The ProtoMember numbers are the wire field numbers. Changing one makes data serialized
    /// earlier load into the wrong member or not at all.
    /// </summary>
    [ProtoContract]
    public class InstrumentSettings
    {
        string resolution;
        /// <summary>
        /// Tag 1 is the only member without IsRequired, so it follows protobuf-net's default
        /// handling of unset values.
        /// </summary>
        [ProtoMember(1)]
        public string Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }

        int pType;
        /// <summary>
        /// IsRequired makes protobuf-net write the value even when it equals the type default; for
        /// example, a PType of 0 is still emitted.
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public int PType 
        {
            get { return pType; }
            set { pType = value; }
        }

        double accuracy;
        [ProtoMember(3, IsRequired = true)]
        public double Accuracy
        {
            get { return accuracy; }
            set { accuracy = value; }
        }

        string rangeText;
        [ProtoMember(4, IsRequired = true)]
        public string RangeText
        {
            get { return rangeText; }
            set { rangeText = value; }
        }

        string inputRangeText;
        [ProtoMember(5, IsRequired = true)]
        public string InputRangeText
        {
            get { return inputRangeText; }
            set { inputRangeText = value; }
        }

        string outputRangeText;
        [ProtoMember(6, IsRequired = true)]
        public string OutputRangeText
        {
            get { return outputRangeText; }
            set { outputRangeText = value; }
        }

        string function;
        [ProtoMember(7, IsRequired = true)]
        public string Function
        {
            get { return function; }
            set { function = value; }
        }

        double setPoint;
        [ProtoMember(8, IsRequired = true)]
        public double SetPoint
        {
            get { return setPoint; }
            set { setPoint = value; }
        }

        int switchCat;
        [ProtoMember(9, IsRequired = true)]
        public int SwitchCat
        {
            get { return switchCat; }
            set { switchCat = value; }
        }

        int switchAction;
        [ProtoMember(10, IsRequired = true)]
        public int SwitchAction
        {
            get { return switchAction; }
            set { switchAction = value; }
        }

        /// <summary>
        /// protobuf-net uses this parameterless constructor to create the object when
        /// deserializing.
        /// </summary>
        public InstrumentSettings()
        {
        }
    }
}
