/*
 * Holds one stored test result: the instrument it belongs to, the pass flag, the operator and the
 * time it ran, the ambient temperature and humidity, the test info, the input and output
 * standards, and the result data. One constructor creates a new result with a fresh ID and the
 * current time. The other rebuilds a result from DITResultInfo, keeping the stored ID and time and
 * converting each part from its data-interface type. Temperature, TemperatureUnit and Humidity
 * have protected setters, so outside code can set them only through a constructor.
 */
using System;
using System.Data.SQLite;

using VALDENOR.Module.Functions;
using VALDENOR.Module.Common;
using VALDENOR.Documenting.DataInterface;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.DataInterface.Base;
using VALDENOR.Documenting.Instruments;

using SelreFen.Application.Core;
using VALDENOR.Documenting.Base;

namespace VALDENOR.Documenting.Base
{
    public class TResultInfo
    {
        private Guid _id;
        private Guid _instrumentID;

        private Boolean _isPassed;
        private ResultType _resultType;
        private string _operator;
        private DateTime _executeDateTime;
        /// <summary>
        /// These environment defaults are overwritten by both constructors shown here.
        /// </summary>
        private double _Temperature = 25d;
        private TemperatureUnit _TemperatureUnit = TemperatureUnit.C;
        private double _Humidity = 60d;
        private TTestInfo _testInfo;

        private TStandardInfo[] _inputStandards;
        private TStandardInfo[] _outputStandards;

        private TResultData _resultData;

        public Guid ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public Guid InstrumentID
        {
            get { return _instrumentID; }
            set { _instrumentID = value; }
        }

        public Boolean IsPassed
        {
            get
            {
                return _isPassed;
            }

            set
            {
                _isPassed = value;
            }
        }

        public ResultType ResultType
        {
            get { return _resultType; }
            set { _resultType = value; }
        }

        public string Operator
        {
            get
            {
                return _operator;
            }

            set
            {
                _operator = value;
            }
        }

        public DateTime ExecuteDateTime
        {
            get
            {
                return _executeDateTime;
            }

            set
            {
                _executeDateTime = value;
            }
        }      

        /// <summary>
        /// The protected setter keeps this value fixed for outside callers once the object is
        /// constructed.
        /// </summary>
        public double Temperature
        {
            get { return _Temperature; }
            protected set { _Temperature = value; }
        }

        public TemperatureUnit TemperatureUnit
        {
            get { return _TemperatureUnit; }
            protected set { _TemperatureUnit = value; }
        }

        public double Humidity
        {
            get { return _Humidity; }
            protected set { _Humidity = value; }
        }

        public TTestInfo TestInfo
        {
            get { return _testInfo; }
            set { _testInfo = value; }
        }

        public TStandardInfo[] InputStandards
        {
            get
            {
                return _inputStandards;
            }
            set
            {
                _inputStandards = value;
            }
        }

        public TStandardInfo[] OutputStandards
        {
            get
            {
                return _outputStandards;
            }
            set
            {
                _outputStandards = value;
            }
        }

        public TResultData ResultData
        {
            get
            {
                return _resultData;
            }
            set
            {
                _resultData = value;
            }
        }

        /// <summary>
        /// Creates a new result record. The caller supplies the instrument, outcome, environment
        /// and data; the ID and the timestamp are generated here.
        /// </summary>
        public TResultInfo(Guid instrumentID, ResultType resultType, Boolean isPassed, string executePerson, double temperature, TemperatureUnit temUnit, double humidity, TTestInfo testInfo, TStandardInfo[] inputStandards, TStandardInfo[] outputStandards, TResultData resultData)
        {
            // A new Guid on each call, so two results built from the same arguments still get
            // different IDs.
            this.ID = Guid.NewGuid();
            this.InstrumentID = instrumentID;
            this.ResultType = resultType;
            this.IsPassed = isPassed;
            this.Operator = executePerson;
            // Stamped with the local time at construction, not a time passed by the caller.
            this.ExecuteDateTime = DateTime.Now;
            this.Temperature = temperature;
            this.TemperatureUnit = temUnit;
            this.Humidity = humidity;

            this.TestInfo = testInfo;

            this.InputStandards = inputStandards;
            this.OutputStandards = outputStandards;

            this.ResultData = resultData;
        }

        /// <summary>
        /// Restores a stored result. ID and ExecuteDateTime come from diInfo, so a reloaded record
        /// keeps its identity and original time.
        /// </summary>
        public TResultInfo(DITResultInfo diInfo)
        {
            ID = diInfo.ID;

            InstrumentID = diInfo.InstrumentID;

            ResultType = diInfo.ResultType;

            IsPassed = diInfo.IsPassed;

            Operator = diInfo.Operator;
            ExecuteDateTime = diInfo.ExecuteDateTime;

            Temperature = diInfo.Temperature;
            // The unit is stored only as an ID. It is looked up through Units.GetUnitById and cast
            // back to TemperatureUnit.
            TemperatureUnit = (TemperatureUnit)(Units.GetUnitById(diInfo.TempUnitID));

            Humidity = diInfo.Humidity;

            // Explicit cast from the data-interface test info to TTestInfo.
            TestInfo = (TTestInfo)diInfo.TestInfo;

            // A null array leaves InputStandards null. Otherwise a new array of the same length is
            // filled index by index with cast elements; for example, 3 stored standards give a
            // 3-element array, and an empty array gives an empty one.
            if (diInfo.InputStandards != null)
            {
                InputStandards = new TStandardInfo[diInfo.InputStandards.Length];
                for (int i = 0; i < diInfo.InputStandards.Length; i++)
                    InputStandards[i] = (TStandardInfo)diInfo.InputStandards[i];
            }

            // Same conversion for the output standards: null stays null, otherwise each element is
            // cast into a new array of equal length.
            if (diInfo.OutputStandards != null)
            {
                OutputStandards = new TStandardInfo[diInfo.OutputStandards.Length];
                for (int i = 0; i < diInfo.OutputStandards.Length; i++)
                    OutputStandards[i] = (TStandardInfo)diInfo.OutputStandards[i];
            }

            // Result data is converted with an explicit cast, like TestInfo.
            ResultData = (TResultData)diInfo.ResultData;
        }
    }
}
