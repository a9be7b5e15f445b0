/*
 * Serializable header for a test result, written with protobuf-net. It holds the result's own ID,
 * the instrument ID, the pass flag, the result type, the operator and the execution time. The
 * ProtoMember numbers are the field tags in stored data, so they must stay unchanged for older
 * data to read back correctly.
 */
using VALDENOR.Documenting.Common;
using System;
using SelreFen.Application.Core;

namespace VALDENOR.Documenting.DataInterface.Base
{
    [ProtoBuf.ProtoContract]
    public class DITRsultInfoHeader
    {
        /// <summary>
        /// Stays Guid.Empty until set by the public constructor or by the deserializer.
        /// </summary>
        private Guid _id = Guid.Empty;

        private Guid _instrumentID = Guid.Empty;

        private bool _isPassed = false;

        /// <summary>
        /// The result type defaults to AsFound until it is set.
        /// </summary>
        private ResultType _resultType = ResultType.AsFound;

        private string _operator = null;

        /// <summary>
        /// Initialised to the time of construction, so a header read from data without this field
        /// keeps the moment it was created.
        /// </summary>
        private DateTime _executeDateTime = DateTime.Now;

        [ProtoBuf.ProtoMember(1)]
        public Guid ID
        {
            get { return _id; }
            set { _id = value; }
        }

        [ProtoBuf.ProtoMember(2)]
        public Guid InstrumentID
        {
            get { return _instrumentID; }
            set { _instrumentID = value; }
        }

        [ProtoBuf.ProtoMember(3)]
        public bool IsPassed
        {
            get { return _isPassed; }
            set { _isPassed = value; }
        }

        [ProtoBuf.ProtoMember(4)]
        public ResultType ResultType
        {
            get { return _resultType; }
            set { _resultType = value; }
        }

        [ProtoBuf.ProtoMember(5)]
        public string Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }

        [ProtoBuf.ProtoMember(6)]
        public DateTime ExecuteDateTime
        {
            get { return _executeDateTime; }
            set { _executeDateTime = value; }
        }

        /// <summary>
        /// The parameterless constructor is kept private; protobuf-net uses it to create instances
        /// when reading.
        /// </summary>
        private DITRsultInfoHeader()
        {
        }

        /// <summary>
        /// The executePerson argument is stored as Operator.
        /// </summary>
        public DITRsultInfoHeader(Guid id, Guid instrumentID, bool isPassed, ResultType resultType, string executePerson, DateTime executeTime)
        {
            this.ID = id;
            this.InstrumentID = instrumentID;
            this.IsPassed = isPassed;
            this.ResultType = resultType;
            this.Operator = executePerson;
            this.ExecuteDateTime = executeTime;
        }
    }
}
