/*
 * Stores one process-type calibration result point: the set value and indexes from the base class,
 * plus an input reading and up to two output channels. Each of these is kept both as a per-reading
 * list and as a summary value. The constructors size the lists to ReadingCount and seed slot 0.
 * The Record methods then write a slot by reading index and, with several readings, recompute the
 * affected summaries as averages over their lists. The text methods format one reading's slots as
 * table cells, GetErrorResult hands the summaries to TErrorCalculation, and the interface-data
 * constructor and ConverToDITResultPoint move the point to and from DITResultProcessPoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SelreFen.Application.Core;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.DataInterface.Base;

namespace VALDENOR.Documenting.Base
{
    public class TResultProcessPoint : TResultPoint
    {
        #region Attributes

        /// <summary>
        /// Number of readings taken at this point; it sizes the process lists in the constructor
        /// and bounds the readingIndex that every Record and text method accepts.
        /// </summary>
        private int _readingCount;

        /// <summary>
        /// 检定读数次数
        /// </summary>
        public int ReadingCount
        {
            get { return _readingCount; }
            set { _readingCount = value; }
        }

        private TValue _inputValue;

        /// <summary>
        /// 记录的输入值
        /// </summary>
        public TValue InputValue
        {
            get { return _inputValue; }
            set { _inputValue = value; }
        }

        /// <summary>
        /// Per-reading inputs. The Record methods index this list by readingIndex checked only
        /// against ReadingCount, so any list assigned through the setter must hold at least
        /// ReadingCount entries, and the same holds for both output lists.
        /// </summary>
        private List<TValue> _inputProcessValue = new List<TValue>(6);

        /// <summary>
        /// 记录的每次输入值
        /// </summary>
        public List<TValue> InputProcessValue
        {
            get { return _inputProcessValue; }
            set { _inputProcessValue = value; }
        }

        private TValue _outputValue;

        /// <summary>
        /// 记录的输出值
        /// </summary>
        public TValue OutputValue
        {
            get { return _outputValue; }
            set { _outputValue = value; }
        }

        private List<TValue> _outputProcessValue = new List<TValue>(6);

        /// <summary>
        /// 记录的每次输出值
        /// </summary>
        public List<TValue> OutputProcessValue
        {
            get { return _outputProcessValue; }
            set { _outputProcessValue = value; }
        }

        /// <summary>
        /// Stays Undefined unless a second output is passed to a constructor or Record method, or
        /// loaded from interface data.
        /// </summary>
        private TValue _outputSecondValue = TValue.Undefined;

        /// <summary>
        /// 记录的第二路输出值
        /// </summary>
        public TValue OutputSecondValue
        {
            get { return _outputSecondValue; }
            set { _outputSecondValue = value; }
        }

        private List<TValue> _outputSecondProcessValue = new List<TValue>(6);

        /// <summary>
        /// 记录的第二路每次输出值
        /// </summary>
        public List<TValue> OutputSecondProcessValue
        {
            get { return _outputSecondProcessValue; }
            set { _outputSecondProcessValue = value; }
        }
        #endregion

        /// <summary>
        /// Emptiness is judged by the summary input alone, Undefined or NaN; outputs are checked
        /// separately by IsOutputEmpty.
        /// </summary>
        protected override bool IsEmpty
        {
            get 
            {
                return (InputValue == TValue.Undefined || InputValue.IsNaN);
            }
        }

        public bool IsOutputEmpty
        {
            get
            {
                return (OutputValue == TValue.Undefined || OutputValue.IsNaN);
            }
        }

        #region Constructor
        /// <summary>
        /// Takes the set value, repeat index, direction, process index and reading count from the
        /// running point, so only the measured values are passed here.
        /// </summary>
        public TResultProcessPoint(TProcessRunningPoint runningPoint, TValue inputValue, params TValue[] outputValues)
            : this(runningPoint.SetValue, runningPoint.RepeatIndex, runningPoint.ProcessDirection, runningPoint.ProcessIndex, 
            runningPoint.ReadingCount, inputValue, outputValues)
        {
        }

        /// <summary>
        /// outputValues must hold at least one value, because element 0 is read unconditionally; a
        /// second element becomes OutputSecondValue and any further elements are ignored. With
        /// readingCount 0 or less the process lists stay empty.
        /// </summary>
        public TResultProcessPoint(TValue setValue, int repeatIndex, ProcessDirection processDirection,
            int processIndex, int readingCount, TValue inputValue, params TValue[] outputValues)
            : base(setValue, repeatIndex, processDirection, processIndex)
        {
            this.ReadingCount = readingCount;
            this.InputValue = inputValue;
            this.OutputValue = outputValues[0];
            if (outputValues.Length >= 2)
                this.OutputSecondValue = outputValues[1];
            // Each reading gets one Undefined slot, and slot 0 then takes the values passed in.
            // The second-channel list gets its slots too when only one output is given, so a
            // later tapped reading has a slot to go to.
            if (ReadingCount >= 1)
            {
                for (int i = 0; i < ReadingCount; i++)
                {
                    InputProcessValue.Add(TValue.Undefined);
                    OutputProcessValue.Add(TValue.Undefined);
                    OutputSecondProcessValue.Add(TValue.Undefined);
                }
                InputProcessValue[0] = InputValue;
                OutputProcessValue[0] = OutputValue;
                if (outputValues.Length >= 2)
                    OutputSecondProcessValue[0] = OutputSecondValue;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Stores reading readingIndex; an index outside 0 to ReadingCount-1 is ignored without
        /// error. With several readings the slot is written and each summary is re-averaged over
        /// its whole list, while with one reading the values go straight into the summaries and
        /// into slot 0. The second channel is touched only when a second output is passed.
        /// </summary>
        public void RecordProcessValuesForMultiReadings(int readingIndex, TValue input, params TValue[] outputs)
        {
            if ((readingIndex >= 0) && (readingIndex < ReadingCount))
            {
                if(ReadingCount > 1)
                {
                    InputProcessValue[readingIndex] = input;
                    OutputProcessValue[readingIndex] = outputs[0];
                    if (outputs.Length >= 2)
                        OutputSecondProcessValue[readingIndex] = outputs[1];
                    InputValue = Average(InputProcessValue);
                    OutputValue = Average(OutputProcessValue);
                    if (outputs.Length >= 2)
                        OutputSecondValue = Average(OutputSecondProcessValue);
                }
                else
                {
                    InputValue = input;
                    OutputValue = outputs[0];
                    if (outputs.Length >= 2)
                        OutputSecondValue = outputs[1];
                    if (ReadingCount >= 1)
                    {
                        InputProcessValue[0] = InputValue;
                        OutputProcessValue[0] = OutputValue;
                        if (outputs.Length >= 2)
                            OutputSecondProcessValue[0] = OutputSecondValue;
                    }
                }
            }
        }

        /// <summary>
        /// Tapping variant: the input always goes to the input list, but the output goes to the
        /// primary list when tapped is false and to the second-channel list when true. An untapped
        /// and a tapped reading at the same index are therefore recorded by two calls. Only the
        /// input summary and the summary of the channel written are recomputed.
        /// </summary>
        public void RecordTappingProcessValuesForMultiReadings(int readingIndex, TValue input, TValue output, bool tapped)
        {
            if ((readingIndex >= 0) && (readingIndex < ReadingCount))
            {
                if (ReadingCount > 1)
                {
                    InputProcessValue[readingIndex] = input;
                    InputValue = Average(InputProcessValue);
                    if (!tapped)
                    {
                        OutputProcessValue[readingIndex] = output;
                        OutputValue = Average(OutputProcessValue);
                    }
                    else
                    {
                        OutputSecondProcessValue[readingIndex] = output;
                        OutputSecondValue = Average(OutputSecondProcessValue);
                    }
                }
                else
                {
                    InputValue = input;
                    if (!tapped)
                        OutputValue = output;
                    else
                        OutputSecondValue = output;
                    if (ReadingCount >= 1)
                    {
                        InputProcessValue[0] = InputValue;
                        if (!tapped)
                            OutputProcessValue[0] = OutputValue;
                        else
                            OutputSecondProcessValue[0] = OutputSecondValue;
                    }
                }
            }
        }

        /// <summary>
        /// 将检定值转换成字符
        /// </summary>
        /// <returns>内容依次为 检定点，输入值，输出值</returns>
        public string[] ToValueTexts(int readingIndex)
        {
            // Returns null when readingIndex is not below both ReadingCount and the list count,
            // which covers a point loaded from interface data whose arrays were missing.
            if ((readingIndex < ReadingCount) && (readingIndex < InputProcessValue.Count))
                return new string[] { SetValue.ToString(), InputProcessValue[readingIndex].ToString(), OutputProcessValue[readingIndex].ToString() };
            else
                return null;
        }

        /// <summary>
        /// 将检定值转换成字符
        /// </summary>
        /// <returns>内容依次为 输入值，输出值</returns>
        public string[] ToValueTextsWithoutSetPoint(int readingIndex)
        {
            if ((readingIndex < ReadingCount) && (readingIndex < InputProcessValue.Count))
                return new string[] { InputProcessValue[readingIndex].ToString(), OutputProcessValue[readingIndex].ToString() };
            else
                return null;
        }
        /// <summary>
        /// 将检定值转换成字符
        /// </summary>
        /// <returns>内容依次为 检定点，输入值，输出值，第二路输出值</returns>
        public string[] ToTappingValueTexts(int readingIndex)
        {
            // Outputs flagged IsIllegalValue are written as empty strings, so a channel with no
            // recorded reading leaves a blank cell.
            if ((readingIndex < ReadingCount) && (readingIndex < InputProcessValue.Count))
                return new string[] { SetValue.ToString(), InputProcessValue[readingIndex].ToString(),
                OutputProcessValue[readingIndex].IsIllegalValue? "" :OutputProcessValue[readingIndex].ToString(),
                OutputSecondProcessValue[readingIndex].IsIllegalValue? "" : OutputSecondProcessValue[readingIndex].ToString() };
            else
                return null;
        }

        /// <summary>
        /// Same cells as ToTappingValueTexts, but the second-channel output is placed before the
        /// primary output.
        /// </summary>
        public string[] ToBarometerValueTexts(int readingIndex)
        {
            if ((readingIndex < ReadingCount) && (readingIndex < InputProcessValue.Count))
                return new string[] { SetValue.ToString(), InputProcessValue[readingIndex].ToString(),
                OutputSecondProcessValue[readingIndex].IsIllegalValue? "" : OutputSecondProcessValue[readingIndex].ToString(),
                OutputProcessValue[readingIndex].IsIllegalValue? "" :OutputProcessValue[readingIndex].ToString() };
            else
                return null;
        }
        
        #endregion
        /// <summary>
        /// 得到误差计算结果
        /// </summary>
        public ErrorResult GetErrorResult(Instrument device)
        {
            ErrorResult errorResult = null;
            errorResult = TErrorCalculation.CalculateError(device, InputValue, OutputValue);
            
            return errorResult;
        }
        
        /// <summary>
        /// When tapped is true, the error uses OutputSecondValue unless it is flagged
        /// IsIllegalValue, in which case it falls back to OutputValue, so a missing tapped reading
        /// still gives a result from the primary channel.
        /// </summary>
        public ErrorResult GetErrorResult(Instrument device, bool tapped)
        {
            ErrorResult errorResult = null;
            if (tapped && !OutputSecondValue.IsIllegalValue)
                errorResult = TErrorCalculation.CalculateError(device, InputValue, OutputSecondValue);
            else
                errorResult = TErrorCalculation.CalculateError(device, InputValue, OutputValue);
            return errorResult;
        }

        /// <summary>
        /// Second-channel summary minus primary summary, carried with the second channel's
        /// decimals; for example 10.35 and 10.20 give 0.15.
        /// </summary>
        public TValue GetTappedDisplacement()
        {
            return new TValue((double)(OutputSecondValue - OutputValue), OutputSecondValue.Decimals);
        }
        
        /// <summary>
        /// Arithmetic mean of the entries not flagged IsIllegalValue, or Undefined when none
        /// qualify. The decimals come from the last legal entry, so the starting 15 never reaches a
        /// returned value. For example, 10.0 with 1 decimal, an illegal slot, then 10.45 with 2
        /// decimals sum to 20.45 over 2, giving 10.225 with 2 decimals.
        /// </summary>
        private TValue Average(List<TValue> list)
        {
            int validElementCount = 0;
            double sum = 0;
            int decimals = 15;
            foreach (TValue value in list)
            {
                if (!value.IsIllegalValue)
                {
                    sum += (double)value;
                    decimals = value.Decimals;
                    validElementCount++;
                }
            }
            if (validElementCount > 0)
                return new TValue(sum / validElementCount, decimals);
            else
                return TValue.Undefined;
        }

        #region Covert To InterfaceData

        /// <summary>
        /// Rebuilds a point from interface data. Each process list is filled only when its value
        /// and decimals arrays are both present and of equal length; otherwise that list stays
        /// empty. Each list's length follows its arrays, not ReadingCount.
        /// </summary>
        public TResultProcessPoint(DITResultProcessPoint diPoint)
            :base(diPoint)
        {
            this.ReadingCount = diPoint.ReadingCount;
            this.InputValue = new TValue(diPoint.InputValue, diPoint.InputValueDecimals);
            this.OutputValue = new TValue(diPoint.OutputValue, diPoint.OutputValueDecimals);
            this.OutputSecondValue = new TValue(diPoint.OutputSecondValue, diPoint.OutputSecondValueDecimals);
            if (diPoint.InputProcessValue != null && diPoint.InputProcessValueDecimals != null && diPoint.InputProcessValue.Length == diPoint.InputProcessValueDecimals.Length)
            {
                for (int i = 0; i < diPoint.InputProcessValue.Length; i++)
                    InputProcessValue.Add(new TValue(diPoint.InputProcessValue[i], diPoint.InputProcessValueDecimals[i]));
            }
            if (diPoint.OutputProcessValue != null && diPoint.OutputProcessValueDecimals != null && diPoint.OutputProcessValue.Length == diPoint.OutputProcessValueDecimals.Length)
            {
                for (int i = 0; i < diPoint.OutputProcessValue.Length; i++)
                    OutputProcessValue.Add(new TValue(diPoint.OutputProcessValue[i], diPoint.OutputProcessValueDecimals[i]));
            }
            if (diPoint.OutputSecondProcessValue != null && diPoint.OutputSecondProcessValueDecimals != null && diPoint.OutputSecondProcessValue.Length == diPoint.OutputSecondProcessValueDecimals.Length)
            {
                for (int i = 0; i < diPoint.OutputSecondProcessValue.Length; i++)
                    OutputSecondProcessValue.Add(new TValue(diPoint.OutputSecondProcessValue[i], diPoint.OutputSecondProcessValueDecimals[i]));
            }
        }

        /// <summary>
        /// Passes this point to the DITResultProcessPoint constructor to get its interface-data
        /// form.
        /// </summary>
        public override DITResultPoint ConverToDITResultPoint()
        {
            return new DITResultProcessPoint(this);
        }
        #endregion
    }
}
