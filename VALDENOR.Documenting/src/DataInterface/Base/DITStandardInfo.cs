/*
 * Defines protobuf-net contracts that carry calibration data across the data interface.
 * DITStandardInfo holds the calibrator and module description as eight plain strings.
 * DITResultProcessPoint flattens the TValue readings of a process result point into doubles, with
 * decimal counts kept in separate fields and arrays. Each type builds itself from its domain
 * counterpart in a constructor, and it converts back through implicit operators or
 * ConvertToTResultPoint, which call TStandardInfo and TResultProcessPoint constructors that take
 * these types.
 */
using ProtoBuf;
using VALDENOR.Documenting.Base;

namespace VALDENOR.Documenting.DataInterface.Base
{
    /// <summary>
    /// Serialized by protobuf-net; each property's ProtoMember number is its field tag on the wire,
    /// so renumbering a property breaks reading data written with the old tags.
    /// </summary>
    [ProtoContract]
    public class DITStandardInfo
    {
        private string _calibratorModel;

        [ProtoMember(1)]
        public string CalibratorModel
        {
            get { return _calibratorModel; }
            set { _calibratorModel = value; }
        }

        private string _calibratorSN;

        [ProtoMember(2)]
        public string CalibratorSN
        {
            get { return _calibratorSN; }
            set { _calibratorSN = value; }
        }

        private string _calibratorVersion;

        [ProtoMember(3)]
        public string CalibratorVersion
        {
            get { return _calibratorVersion; }
            set { _calibratorVersion = value; }
        }

        private string _moduleModel;

        [ProtoMember(4)]
        public string ModuleModel
        {
            get { return _moduleModel; }
            set { _moduleModel = value; }
        }

        private string _moduleSN;

        [ProtoMember(5)]
        public string ModuleSN
        {
            get { return _moduleSN; }
            set { _moduleSN = value; }
        }

        private string _moduleRange;

        [ProtoMember(6)]
        public string ModuleRange
        {
            get { return _moduleRange; }
            set { _moduleRange = value; }
        }

        private string _moduleAccuracy;

        [ProtoMember(7)]
        public string ModuleAccuracy
        {
            get { return _moduleAccuracy; }
            set { _moduleAccuracy = value; }
        }

        private string _moduleVersion;

        [ProtoMember(8)]
        public string ModuleVersion
        {
            get { return _moduleVersion; }
            set { _moduleVersion = value; }
        }

        /// <summary>
        /// protobuf-net uses this parameterless constructor to create an instance before it fills
        /// the members during deserialization.
        /// </summary>
        public DITStandardInfo()
        { 
        }

        /// <summary>
        /// Copies the eight values as given; none is checked, so null strings are stored as null.
        /// </summary>
        public DITStandardInfo(string calibratorModel, string calibratorSN, string calibratorVersion, string moduleModel, string moduleSN, string moduleRange, string moduleAccuracy, string moduleVersion)
        {
            this.CalibratorModel = calibratorModel;
            this.CalibratorSN = calibratorSN;
            this.CalibratorVersion = calibratorVersion;

            this.ModuleModel = moduleModel;
            this.ModuleSN = moduleSN;
            this.ModuleRange = moduleRange;
            this.ModuleAccuracy = moduleAccuracy;
            this.ModuleVersion = moduleVersion;
        }

        /// <summary>
        /// Copies field by field from a TStandardInfo; info must be non-null, which the implicit
        /// operator below ensures before it calls this constructor.
        /// </summary>
        public DITStandardInfo(TStandardInfo info)
        {
            this.CalibratorModel = info.CalibratorModel;
            this.CalibratorSN = info.CalibratorSN;
            this.CalibratorVersion = info.CalibratorVersion;

            this.ModuleModel = info.ModuleModel;
            this.ModuleSN = info.ModuleSN;
            this.ModuleRange = info.ModuleRange;
            this.ModuleAccuracy = info.ModuleAccuracy;
            this.ModuleVersion = info.ModuleVersion;
        }

        public static implicit operator DITStandardInfo(TStandardInfo info)
        {
            // A null TStandardInfo converts to null instead of reaching the copying constructor.
            return info == null ? null : new DITStandardInfo(info);
        }

        public static implicit operator TStandardInfo(DITStandardInfo diInfo)
        {
            // The same null rule applies in the other direction, and a non-null value goes through
            // a TStandardInfo constructor that takes this type.
            return diInfo == null ? null : new TStandardInfo(diInfo);
        }
    }

    /// <summary>
    /// Wire form of a process result point, which adds a reading count and input, output and second
    /// output values to what DITResultPoint carries. Each TValue is split into a double and its
    /// decimal count, and each list of TValues becomes two parallel arrays of equal length.
    /// </summary>
    [ProtoContract]
    public class DITResultProcessPoint : DITResultPoint
    {
        private int _readingCount;
        private double _inputValue;
        private int _inputValueDecimals;
        /// <summary>
        /// Process value arrays stay null unless the source list has items, so an empty list and a
        /// null list both arrive as null.
        /// </summary>
        private double[] _inputProcessValue = null;
        private int[] _inputProcessValueDecimals = null;
        private double _outputValue;
        private int _outputValueDecimals;
        private double[] _outputProcessValue = null;
        private int[] _outputProcessValueDecimals = null;

        private double _outputSecondValue;
        private int _outputSecondValueDecimals;
        private double[] _outputSecondProcessValue = null;
        private int[] _outputSecondProcessValueDecimals = null;

        /// <summary>
        /// IsRequired makes protobuf-net write the member even when it holds the default value, so
        /// zeros such as a reading count of 0 are sent explicitly.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public int ReadingCount
        {
            get { return _readingCount; }
            set { _readingCount = value; }
        }

        [ProtoMember(2, IsRequired = true)]
        public double InputValue
        {
            get { return _inputValue; }
            set { _inputValue = value; }
        }

        [ProtoMember(3, IsRequired = true)]
        public int InputValueDecimals
        {
            get { return _inputValueDecimals; }
            set { _inputValueDecimals = value; }
        }

        [ProtoMember(4, IsRequired = true)]
        public double[] InputProcessValue
        {
            get { return _inputProcessValue; }
            set { _inputProcessValue = value; }
        }

        [ProtoMember(5, IsRequired = true)]
        public int[] InputProcessValueDecimals
        {
            get { return _inputProcessValueDecimals; }
            set { _inputProcessValueDecimals = value; }
        }

        [ProtoMember(6, IsRequired = true)]
        public double OutputValue
        {
            get { return _outputValue; }
            set { _outputValue = value; }
        }

        [ProtoMember(7, IsRequired = true)]
        public int OutputValueDecimals
        {
            get { return _outputValueDecimals; }
            set { _outputValueDecimals = value; }
        }

        [ProtoMember(8, IsRequired = true)]
        public double[] OutputProcessValue
        {
            get { return _outputProcessValue; }
            set { _outputProcessValue = value; }
        }

        [ProtoMember(9, IsRequired = true)]
        public int[] OutputProcessValueDecimals
        {
            get { return _outputProcessValueDecimals; }
            set { _outputProcessValueDecimals = value; }
        }

        [ProtoMember(10, IsRequired = true)]
        public double OutputSecondValue
        {
            get { return _outputSecondValue; }
            set { _outputSecondValue = value; }
        }

        [ProtoMember(11, IsRequired = true)]
        public int OutputSecondValueDecimals
        {
            get { return _outputSecondValueDecimals; }
            set { _outputSecondValueDecimals = value; }
        }

        [ProtoMember(12, IsRequired = true)]
        public double[] OutputSecondProcessValue
        {
            get { return _outputSecondProcessValue; }
            set { _outputSecondProcessValue = value; }
        }

        [ProtoMember(13, IsRequired = true)]
        public int[] OutputSecondProcessValueDecimals
        {
            get { return _outputSecondProcessValueDecimals; }
            set { _outputSecondProcessValueDecimals = value; }
        }

        public DITResultProcessPoint()
        { 
        }

        /// <summary>
        /// Passes the point to the DITResultPoint constructor first, then copies the
        /// process-specific values.
        /// </summary>
        public DITResultProcessPoint(TResultProcessPoint point)
            : base(point)
        {
            this.ReadingCount = point.ReadingCount;
            // InputValue and OutputValue are read without null checks, so point and both of these
            // values must be non-null.
            this.InputValue = point.InputValue.Value;
            this.InputValueDecimals = point.InputValue.Decimals;
            this.OutputValue = point.OutputValue.Value;
            this.OutputValueDecimals = point.OutputValue.Decimals;

            // The second output is optional; when it is absent, OutputSecondValue and its decimals
            // keep their default of 0.
            if (point.OutputSecondValue != null)
            {
                this.OutputSecondValue = point.OutputSecondValue.Value;
                this.OutputSecondValueDecimals = point.OutputSecondValue.Decimals;
            }

            if (point.InputProcessValue != null && point.InputProcessValue.Count > 0)
            {
                // The value and decimals arrays are sized from the same Count and filled in the
                // same loop, so index i in both refers to one reading: readings 1.25 (2 decimals),
                // 1.3 (1) and 2 (0) become [1.25, 1.3, 2] and [2, 1, 0].
                this.InputProcessValue = new double[point.InputProcessValue.Count];
                this.InputProcessValueDecimals = new int[point.InputProcessValue.Count];
                for (int i = 0; i < point.InputProcessValue.Count; i++)
                {
                    this.InputProcessValue[i] = point.InputProcessValue[i].Value;
                    this.InputProcessValueDecimals[i] = point.InputProcessValue[i].Decimals;
                }
            }

            if (point.OutputProcessValue != null && point.OutputProcessValue.Count > 0)
            {
                // Output process values are flattened the same way into their own parallel pair of
                // arrays.
                this.OutputProcessValue = new double[point.OutputProcessValue.Count];
                this.OutputProcessValueDecimals = new int[point.OutputProcessValue.Count];
                for (int i = 0; i < point.OutputProcessValue.Count; i++)
                {
                    this.OutputProcessValue[i] = point.OutputProcessValue[i].Value;
                    this.OutputProcessValueDecimals[i] = point.OutputProcessValue[i].Decimals;
                }
            }

            if (point.OutputSecondProcessValue != null && point.OutputSecondProcessValue.Count > 0)
            {
                // Second output process values follow the same pattern, and each of the three
                // lists may be null or empty independently of the others.
                this.OutputSecondProcessValue = new double[point.OutputSecondProcessValue.Count];
                this.OutputSecondProcessValueDecimals = new int[point.OutputSecondProcessValue.Count];
                for (int i = 0; i < point.OutputSecondProcessValue.Count; i++)
                {
                    this.OutputSecondProcessValue[i] = point.OutputSecondProcessValue[i].Value;
                    this.OutputSecondProcessValueDecimals[i] = point.OutputSecondProcessValue[i].Decimals;
                }
            }
        }

        /// <summary>
        /// Meets the DITResultPoint override by turning the wire form back into a domain result
        /// through a TResultProcessPoint constructor that takes this type.
        /// </summary>
        public override TResultPoint ConvertToTResultPoint()
        {
            return new TResultProcessPoint(this);
        }

        /// <summary>
        /// Conversions in both directions create a new object each time; unlike the DITStandardInfo
        /// operators, they have no null check and pass the argument straight to the constructor.
        /// </summary>
        public static implicit operator TResultProcessPoint(DITResultProcessPoint diProcessResultPoint)
        {
            return new TResultProcessPoint(diProcessResultPoint);
        }

        public static implicit operator DITResultProcessPoint(TResultProcessPoint resultPoint)
        {
            // Builds through the copying constructor above, so its non-null requirements on
            // InputValue and OutputValue apply here too.
            return new DITResultProcessPoint(resultPoint);
        }
    }
}
