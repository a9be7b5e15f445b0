/*
 * Carries a test result in a form protobuf-net can serialize, mirroring the domain type
 * TResultInfo. The copy constructor reads every field from a TResultInfo. It keeps only the
 * integer Id of the temperature unit, and it copies the two standards arrays into new arrays one
 * element at a time. The two implicit operators build a new object of the other type, or return
 * null for null, so results can pass between the two types without explicit calls. The ProtoMember
 * tag numbers fix the wire layout, so stored or transmitted data depends on them staying
 * unchanged.
 */
namespace VALDENOR.Documenting.DataInterface.Base
{
    using System;

    using VALDENOR.Documenting.Base;
    using VALDENOR.Documenting.Common;

    using ProtoBuf;

    [ProtoContract]
    public class DITResultInfo
    {
        private Guid _id;
        private Guid _instrumentID;
        private bool _isPassed;
        private ResultType _resultType;
		private string _operator;
        private DateTime _executeDateTime;
        /// <summary>
        /// The initial values 25 and 60 stay in place whenever an object is built with the
        /// parameterless constructor and nothing overwrites them, for example when the stream
        /// carries no value for the member.
        /// </summary>
        private double _Temperature = 25;
        /// <summary>
        /// Holds only the Id of the temperature unit, taken in the copy constructor, not the unit
        /// object itself.
        /// </summary>
        private int _tempUnitID;
        private double _Humidity = 60;
	    
	    private DITTestInfo _testInfo;
        private DITStandardInfo[] _inputStandards;
        private DITStandardInfo[] _outputStandards;
        private DITResultData _resultData;

        [ProtoMember(1)]
        public Guid ID
        {
            get { return _id; }
            set { _id = value; }
        }

        [ProtoMember(2)]
        public Guid InstrumentID
        {
            get { return _instrumentID; }
            set { _instrumentID = value; }
        }

		[ProtoMember(3)]
		public bool IsPassed
        {
            get { return _isPassed; }
			set { _isPassed = value; }
        }

		[ProtoMember(4)]
        public ResultType ResultType
        {
            get { return _resultType; }
			set { _resultType = value; }
        }

		[ProtoMember(5)]
		public string Operator
        {
            get { return _operator; }
			set { _operator = value; }
        }
        
        [ProtoMember(6)]
        public DateTime ExecuteDateTime
        {
            get { return _executeDateTime; }
            set { _executeDateTime = value; }
        }

        [ProtoMember(7)]
        public double Temperature
        {
            get { return _Temperature; }
            set { _Temperature = value; }
        }

        [ProtoMember(8)]
        public int TempUnitID
        {
            get { return _tempUnitID; }
            set { _tempUnitID = value; }
        }
        
        [ProtoMember(9)]
        public double Humidity
        {
            get { return _Humidity; }
            // The protected setter stops outside code from changing humidity, while this class's
            // constructor and protobuf-net can still set it.
            protected set { _Humidity = value; }
        }

        [ProtoMember(10)]
        public DITTestInfo TestInfo
        {
            get { return _testInfo; }
            set { _testInfo = value; }
        }

        /// <summary>
        /// OverwriteList makes deserialization replace any array already held instead of adding the
        /// items read to it.
        /// </summary>
        [ProtoMember(11, OverwriteList = true)]
        public DITStandardInfo[] InputStandards
        {
            get { return _inputStandards; }
            set { _inputStandards = value; }
        }

        [ProtoMember(12, OverwriteList = true)]
        public DITStandardInfo[] OutputStandards
        {
            get { return _outputStandards; }
            set { _outputStandards = value; }
        }
        
        [ProtoMember(13)]
        public DITResultData ResultData
        {
            get { return _resultData; }
            set { _resultData = value; }
        }

        /// <summary>
        /// Used by protobuf-net when it creates instances, and chained to by the copy constructor.
        /// </summary>
        public DITResultInfo()
        {}

        public DITResultInfo(TResultInfo result) : this()
        {
            ID = result.ID;
            InstrumentID = result.InstrumentID;
            ResultType = result.ResultType;
            IsPassed = result.IsPassed;
            Operator = result.Operator;
            ExecuteDateTime = result.ExecuteDateTime;
            Temperature = result.Temperature;
            // The source unit is cast to SelreFen.Application.Core.Unit and only its Id is kept,
            // so the unit must be of a type that cast accepts.
            TempUnitID = ((SelreFen.Application.Core.Unit)result.TemperatureUnit).Id;
            Humidity = result.Humidity;
            TestInfo = result.TestInfo;
            
            // A null source array leaves the target null, and an empty one gives an empty array; a
            // new array is allocated, so later slot changes in the source array don't show here.
            if (result.InputStandards != null)
            {
                InputStandards = new DITStandardInfo[result.InputStandards.Length];
                for (int i = 0; i < result.InputStandards.Length; i++)
                    InputStandards[i] = result.InputStandards[i];
            }
            if (result.OutputStandards != null)
            {
                OutputStandards = new DITStandardInfo[result.OutputStandards.Length];
                for (int i = 0; i < result.OutputStandards.Length; i++)
                    OutputStandards[i] = result.OutputStandards[i];
            }
            ResultData = result.ResultData;
        }

        /// <summary>
        /// Null maps to null; otherwise a new TResultInfo is built from this object, so every
        /// conversion creates a fresh instance.
        /// </summary>
        public static implicit operator TResultInfo(DITResultInfo taskResult)
        {
            return taskResult == null ? null : new TResultInfo(taskResult);
        }

        public static implicit operator DITResultInfo(TResultInfo taskResult)
        {
            return taskResult == null ? null : new DITResultInfo(taskResult);
        }
    }
}
