/*
 * Defines an abstract, protobuf-serializable transfer form of an instrument record, with twenty
 * properties mapped to ProtoMember numbers 1 to 20. ProtoInclude lets the pressure subtype travel
 * through this base type. A DTO is built from an Instrument through the copy constructor, which
 * forwards its values to the full constructor. Converting back is left to each subclass through
 * ConvertToInstrument. Implicit operators in both directions let code assign one type to the
 * other, and both map null to null.
 */
using System;
using VALDENOR.Documenting.Common;

namespace VALDENOR.Documenting.DataInterface.Instruments
{
    using System;
    using Base;
    using Error;
    using ProtoBuf;
    using Search;
    using XFerFunction;
    using VALDENOR.Documenting.Instruments;

    /// <summary>
    /// Protobuf-net stores the subtype under tag 100, so that number must not clash with the member
    /// numbers 1 to 20. Changing it would stop previously serialized pressure instruments from
    /// being read as that subtype.
    /// </summary>
    [ProtoContract, ProtoInclude(100, typeof (DIPressureInstrument))]
    public abstract class DIInstrument
    {
        #region Fields

        private Guid _id;
        private string _name;
        private string _sn;
        private string _note;
        private string _owner;
        private string _location;
        private string _model;
        private CreationFlag _creationFlag;
        private InstrumentCategory _category;
        private DITRange _inputRange;
        private DITRange _outputRange;
        private DIXferFunction _xferFunction;
        private DITError _tError;
        private DateTime _createTime;
        private DateTime _updateTime;
        private DITTestInfo _testInfo;
        private int _resultCount;
        private Guid _groupID;
        private DITaskFuzzySearchKey _searchKey;

        private InstrumentSettings _settings;


        #endregion

        #region Public properties

        /// <summary>
        /// The ProtoMember numbers are the wire identity of each property, so renumbering or
        /// reusing one breaks stored or transmitted messages. A new property needs a fresh number
        /// that is not one of 1 to 20 or 100.
        /// </summary>
        [ProtoMember(1)]
        public Guid ID
        {
            get { return _id; }
            set { _id = value; }
        }

        [ProtoMember(2)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [ProtoMember(3)]
        public string SN
        {
            get { return _sn; }
            set { _sn = value; }
        }

        [ProtoMember(4)]
        public string Note
        {
            get { return _note; }
            set { _note = value; }
        }

        [ProtoMember(5)]
        public string Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        [ProtoMember(6)]
        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        [ProtoMember(7)]
        public string Model
        {
            get { return _model; }
            set { _model = value; }
        }

        [ProtoMember(8)]
        public CreationFlag CreationFlag
        {
            get { return _creationFlag; }
            set { _creationFlag = value; }
        }

        [ProtoMember(9)]
        public InstrumentCategory Category
        {
            get { return _category; }
            set { _category = value; }
        }


        [ProtoMember(10)]
        public DITRange InputRange
        {
            get { return _inputRange; }
            set { _inputRange = value; }
        }

        [ProtoMember(11)]
        public DITRange OutputRange
        {
            get { return _outputRange; }
            set { _outputRange = value; }
        }

        [ProtoMember(12)]
        public DIXferFunction XferFunction
        {
            get { return _xferFunction; }
            set { _xferFunction = value; }
        }

        [ProtoMember(13)]
        public DITError TError
        {
            get { return _tError; }
            set { _tError = value; }
        }

        [ProtoMember(14)]
        public DateTime CreateTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }

        [ProtoMember(15)]
        public DateTime UpdateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }

        [ProtoMember(16)]
        public DITTestInfo TestInfo
        {
            get { return _testInfo; }
            set { _testInfo = value; }
        }

        [ProtoMember(17)]
        public int ResultCount
        {
            get { return _resultCount; }
            set { _resultCount = value; }
        }

        [ProtoMember(18)]
        public Guid GroupID
        {
            get { return _groupID; }
            set { _groupID = value; }
        }

        [ProtoMember(19)]
        public DITaskFuzzySearchKey SearchKey
        {
            get { return _searchKey; }
            set { _searchKey = value; }
        }

        [ProtoMember(20)]
        public InstrumentSettings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Left empty so subclasses can offer a parameterless constructor. A deserializer can
        /// create the object this way and then fill it through the property setters.
        /// </summary>
        public DIInstrument()
        {
        }

        /// <summary>
        /// The parameter order differs from the property order: groupID comes before resultCount,
        /// the two timestamps come near the end, and settings comes last. Positional callers must
        /// follow this signature, because several neighbouring parameters share a type and a swap
        /// would still compile.
        /// </summary>
        public DIInstrument(Guid id, string name, string sn, string note, string owner,
                            string location, string model, CreationFlag creationFlag, InstrumentCategory category,
                            DITRange input, DITRange output, DIXferFunction xferFunction, DITError error,
                            DITTestInfo testInfo, Guid groupID, int resultCount, DITaskFuzzySearchKey searchKey,
                            DateTime createTime, DateTime updateTime, InstrumentSettings settings)
        {
            Settings = settings;
            ID = id;
            Name = name;
            SN = sn;
            Note = note;
            Owner = owner;
            Location = location;
            Model = model;
            CreationFlag = creationFlag;
            Category = category;
            InputRange = input;
            OutputRange = output;
            XferFunction = xferFunction;
            TError = error;
            CreateTime = createTime;
            UpdateTime = updateTime;
            TestInfo = testInfo;
            GroupID = groupID;
            ResultCount = resultCount;
            SearchKey = searchKey;
        }

        /// <summary>
        /// Reads the instrument's members before any constructor body runs, so passing null throws
        /// NullReferenceException. Category is taken from the instrument's InstrumentCategory
        /// member.
        /// </summary>
        public DIInstrument(Instrument instrument)
            :
                this(instrument.ID, instrument.Name, instrument.SN, instrument.Note, instrument.Owner,
                     instrument.Location, instrument.Model, instrument.CreationFlag, instrument.InstrumentCategory,
                     instrument.InputRange, instrument.OutputRange, instrument.XferFunction, instrument.TError,
                     instrument.TestInfo, instrument.GroupID, instrument.ResultCount, instrument.SearchKey,
                     instrument.CreateTime, instrument.UpdateTime, instrument.Settings)
        {
        }

        #endregion

        /// <summary>
        /// Each concrete subclass builds the matching Instrument, and the implicit conversion to
        /// Instrument depends on this method.
        /// </summary>
        public abstract Instrument ConvertToInstrument();

        public static implicit operator Instrument(DIInstrument diInfo)
        {
            // A null DTO converts to a null Instrument instead of throwing, so assignments from
            // optional values stay safe to write.
            return diInfo != null ? diInfo.ConvertToInstrument() : null;
        }

        public static implicit operator DIInstrument(Instrument info)
        {
            // Delegates to the instrument's own ConvertToDIInstrument, because this class is
            // abstract and cannot choose a concrete DTO type itself.
            return info != null ? info.ConvertToDIInstrument() : null;
        }
    }
}
