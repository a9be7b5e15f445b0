/*
 * Carries a quick test result for serialization, mirroring the domain type QuickTestResult. The
 * copy constructor takes name, operator, time, ambient conditions, the tested device, the
 * error-calculation flag, the standards and the result data from a QuickTestResult. It keeps only
 * the integer Id of the temperature unit and copies the standards into new arrays. The implicit
 * operators convert in both directions, returning null for null. Temperature, unit and humidity
 * have protected setters, so outside code can read these values but only this class, subclasses
 * and the deserializer can set them.
 */
namespace VALDENOR.Documenting.DataInterface.QuickTest
{
    using System;

    using ProtoBuf;
    
    using VALDENOR.Documenting.Base;
    using VALDENOR.Documenting.QuickTest;
	using VALDENOR.Documenting.DataInterface.Base;
	using VALDENOR.Documenting.DataInterface.Instruments;
	using VALDENOR.Documenting.DataInterface.XFerFunction;
    
    [ProtoContract]
    public class DIQuickTestResult
    {
        private Guid _ID;
        private string _name;
        private string _operator;
        private DateTime _executeDateTime;
        /// <summary>
        /// Temperature starts at 25 and humidity at 60 until the copy constructor or
        /// deserialization replaces them.
        /// </summary>
        private double _Temperature = 25;
        private int _TemperatureUnit;
        private double _Humidity = 60;
	    /// <summary>
	    /// Stored as the serializable DIInstrument; the copy constructor assigns the domain
	    /// result's Device to it.
	    /// </summary>
	    private DIInstrument _device;
        /// <summary>
        /// Copied as is from the domain result; this class does not use it itself.
        /// </summary>
        private bool _calculateError;
        private DITStandardInfo[] _inputStandards;
        private DITStandardInfo[] _outputStandards;
        private DITResultData _resultData;

	    [ProtoMember(1)]
        public Guid ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        [ProtoMember(2)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [ProtoMember(3)]
		public string Operator
        {
            get { return _operator; }
			set { _operator = value; }
        }
        
        [ProtoMember(4)]
        public DateTime ExecuteDateTime
        {
            get { return _executeDateTime; }
            set { _executeDateTime = value; }
        }

        [ProtoMember(5)]
        public double Temperature
        {
            get { return _Temperature; }
            protected set { _Temperature = value; }
        }

        [ProtoMember(6)]
        public int TemperatureUnit
        {
            get { return _TemperatureUnit; }
            protected set { _TemperatureUnit = value; }
        }
        
        [ProtoMember(7)]
        public double Humidity
        {
            get { return _Humidity; }
            protected set { _Humidity = value; }
        }

        [ProtoMember(8)]
        public DIInstrument Device
        {
            get { return _device; }
            set { _device = value; }
        }

        [ProtoMember(9)]
        public bool CalculateError
        {
            get { return _calculateError; }
            set { _calculateError = value; }
        }

        /// <summary>
        /// No OverwriteList option is set here, so protobuf-net adds the items it reads to any
        /// array the object already holds.
        /// </summary>
        [ProtoMember(10)]
        public DITStandardInfo[] InputStandards
        {
            get { return _inputStandards; }
            set { _inputStandards = value; }
        }

        [ProtoMember(11)]
        public DITStandardInfo[] OutputStandards
        {
            get { return _outputStandards; }
            set { _outputStandards = value; }
        }

        [ProtoMember(12)]
        public DITResultData ResultData
        {
            get { return _resultData; }
            set { _resultData = value; }
        }

		public DIQuickTestResult() : base()
		{
		}

        public DIQuickTestResult(QuickTestResult result) : this()
        {
            ID = result.ID;
            Name = result.Name;
            Operator = result.Operator;
            ExecuteDateTime = result.ExecuteDateTime;
            Temperature = result.Temperature;
            // The unit is cast to SelreFen.Application.Core.Unit and reduced to its Id, which is
            // what gets serialized.
            TemperatureUnit = ((SelreFen.Application.Core.Unit)result.TemperatureUnit).Id;
            Humidity = result.Humidity;
            Device = result.Device;
            CalculateError = result.CalculateError;
            // A null source array leaves the target null; otherwise a new array of the same length
            // receives each element in order.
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
		/// Null maps to null; otherwise a new QuickTestResult is built from this object.
		/// </summary>
		public static implicit operator QuickTestResult(DIQuickTestResult diResult)
        {
			return diResult == null ? null : new QuickTestResult(diResult);
		}

        /// <summary>
        /// Null maps to null; otherwise the copy constructor above builds the serializable form.
        /// </summary>
        public static implicit operator DIQuickTestResult(QuickTestResult result)
        {
            return result == null ? null : new DIQuickTestResult(result);
        }        
    }
}
