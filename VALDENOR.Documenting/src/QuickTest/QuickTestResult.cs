/*
 * Holds the record of one quick test run: its identity, name, operator and execution time, the
 * ambient temperature with its unit and the humidity, the device used, the error-calculation flag,
 * the input and output standard infos, and the result data. Instances come from two constructors.
 * One takes individual values and issues a new Guid. The other converts a DIQuickTestResult field
 * by field, keeping its ID and casting each data-interface object to its counterpart in this
 * library. Temperature, its unit and humidity have protected setters, so outside code sets them
 * only through a constructor.
 */
using System;
namespace VALDENOR.Documenting.QuickTest
{
    public class QuickTestResult
    {
        #region ==========静态字段==========
        #endregion
        #region ==========静态属性==========

        #endregion
        #region ==========静态方法==========
        #endregion
        #region ==========字段==========

        private Guid _ID;

        private string _name;

        private string _operator;

        private DateTime _executeDateTime;

        /// <summary>
        /// Both constructors assign temperature, unit and humidity, so these defaults of 25, C and
        /// 60 are replaced on every construction.
        /// </summary>
        private double _Temperature = 25f;
        private SelreFen.Application.Core.TemperatureUnit _TemperatureUnit = SelreFen.Application.Core.TemperatureUnit.C;

        private double _Humidity = 60f;

        private VALDENOR.Documenting.Instruments.Instrument _device;

        private bool _calculateError;

        private VALDENOR.Documenting.Base.TStandardInfo[] _inputStandards;

        private VALDENOR.Documenting.Base.TStandardInfo[] _outputStandards;

        private VALDENOR.Documenting.Base.TResultData _resultData;
        #endregion
        #region ==========属性==========

        /// <summary>
        /// ID, Name, Operator, ExecuteDateTime, Device, the standards and ResultData have public
        /// setters, so they can still change after construction.
        /// </summary>
        public Guid ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }

        public DateTime ExecuteDateTime
        {
            get { return _executeDateTime; }
            set { _executeDateTime = value; }
        }

        public double Temperature
        {
            get { return _Temperature; }
            // The protected setter lets derived classes change the temperature later, while
            // outside code can set it only through a constructor.
            protected set { _Temperature = value; }
        }

        public SelreFen.Application.Core.TemperatureUnit TemperatureUnit
        {
            get { return _TemperatureUnit; }
            protected set { _TemperatureUnit = value; }
        }

        public double Humidity
        {
            get { return _Humidity; }
            protected set { _Humidity = value; }
        }

        public VALDENOR.Documenting.Instruments.Instrument Device
        {
            get { return _device; }
            set { _device = value; }
        }

        /// <summary>
        /// 是否计算示值误差
        /// </summary>
        public bool CalculateError
        {
            get { return _calculateError; }
            set { _calculateError = value; }
        }

        public VALDENOR.Documenting.Base.TStandardInfo[] InputStandards
        {
            get { return _inputStandards; }
            set { _inputStandards = value; }
        }

        public VALDENOR.Documenting.Base.TStandardInfo[] OutputStandards
        {
            get { return _outputStandards; }
            set { _outputStandards = value; }
        }

        public VALDENOR.Documenting.Base.TResultData ResultData
        {
            get { return _resultData; }
            set { _resultData = value; }
        }
        #endregion
        #region ==========索引==========
        #endregion
        #region ==========构造器==========

        /// <summary>
        /// 初始化 QuickTestResult 类的新实例
        /// </summary>
        public QuickTestResult(string name, string person, DateTime executeDate, double temperature, SelreFen.Application.Core.TemperatureUnit temUnit, double humidity, VALDENOR.Documenting.Instruments.Instrument device, bool calculateError, VALDENOR.Documenting.Base.TStandardInfo[] inputStandards,
            VALDENOR.Documenting.Base.TStandardInfo[] outputStandards, VALDENOR.Documenting.Base.TResultData resultData)
        {
            // A new Guid is issued for every instance built from values, unlike the conversion
            // constructor, which keeps the source ID.
            this.ID = Guid.NewGuid();
            this.Name = name;
            this.Operator = person;
            this.ExecuteDateTime = executeDate;
            this.Temperature = temperature;
            this.TemperatureUnit = temUnit;
            this.Humidity = humidity;
            this.Device = device;
            this.CalculateError = calculateError;
            this.InputStandards = inputStandards;
            this.OutputStandards = outputStandards;
            this.ResultData = resultData;
        }

        /// <summary>
        /// 将指定的 DIQuickTestResult 转换成 QuickTestResult
        /// </summary>
        public QuickTestResult(VALDENOR.Documenting.DataInterface.QuickTest.DIQuickTestResult diResult)
        {
            // Keeps the source ID, so the converted object carries the same identity as the
            // data-interface record.
            this.ID = diResult.ID;
            this.Name = diResult.Name;
            this.Operator = diResult.Operator;
            this.ExecuteDateTime = diResult.ExecuteDateTime;
            this.Temperature = diResult.Temperature;
            // The data-interface form holds the unit as an id, which Units.GetUnitById resolves to
            // a unit object before the cast to TemperatureUnit.
            this.TemperatureUnit = (SelreFen.Application.Core.TemperatureUnit)SelreFen.Application.Core.Units.GetUnitById(diResult.TemperatureUnit);
            this.Humidity = diResult.Humidity;
            this.Device = (VALDENOR.Documenting.Instruments.Instrument)diResult.Device;
            this.CalculateError = diResult.CalculateError;

            // When the source array is null the property stays null. Otherwise a new array of the
            // same length is filled by casting each element, so the result does not share the
            // array object with diResult.
            if (diResult.InputStandards != null)
            {
                this.InputStandards = new VALDENOR.Documenting.Base.TStandardInfo[diResult.InputStandards.Length];

                for (int i = 0; i < diResult.InputStandards.Length; i++)
                    this.InputStandards[i] = (VALDENOR.Documenting.Base.TStandardInfo) diResult.InputStandards[i];
            }

            // Output standards follow the same rule: null stays null, otherwise a new array of
            // equal length is filled with each element cast.
            if (diResult.OutputStandards != null)
            {
                this.OutputStandards = new VALDENOR.Documenting.Base.TStandardInfo[diResult.OutputStandards.Length];

                for (int i = 0; i < diResult.OutputStandards.Length; i++)
                    this.OutputStandards[i] = (VALDENOR.Documenting.Base.TStandardInfo)diResult.OutputStandards[i];
            }

            // ResultData is converted by a single cast, like Device above, rather than element by
            // element like the standards.
            this.ResultData = (VALDENOR.Documenting.Base.TResultData)diResult.ResultData;
        }
        #endregion
        #region ==========方法==========
        #endregion
        #region ==========扩展方法==========
        #endregion
    }
}
