/*
 * Describes one logger recording: its identity, start time, sampling plan, electrical channel type
 * and the formats needed to read its data. The same object is stored as JSON in a header file and
 * read back by GetResultInfosPB. It is also written as a short label/value summary into a CSV file
 * and converted to LoggerHeaderPB for sending. The full constructor fills in the recording plan at
 * start. ActualCount, PType, DateFormat, TimeFormat and ColumnArray are set separately through
 * their properties.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;

using SelreFen.Application.Core;
using VALDENOR.Module.Base;
using VALDENOR.Resources;
using VALDENOR.Core;
using VALDENOR.Core.Settings;

namespace VALDENOR.UI.DataLogger
{
    public class LoggerHeader
    {
        private Guid _guid;
        /// <summary>
        /// 唯一性标识
        /// </summary>
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        private int _pType;
        public int PType
        {
            get { return _pType; }
            set { _pType = value; }
        }

        private string _name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _operator;
        /// <summary>
        /// 操作者
        /// </summary>
        public string Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }

        private DateTime _startTime;
        /// <summary>
        /// 记录开始时间
        /// </summary>
        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        int _triggerMode;
        /// <summary>
        /// 触发类型
        /// </summary>
        public int TriggerMode
        {
            get { return _triggerMode; }
            set { _triggerMode = value; }
        }

        /// <summary>
        /// 记录间隔，单位ms
        /// </summary>
        int _intervalMilliSeconds;
        public int IntervalMilliSeconds
        {
            get { return _intervalMilliSeconds; }
            set { _intervalMilliSeconds = value; }
        }
        /// <summary>
        /// 总共测试时间，单位s
        /// </summary>
        int _totalSeconds;
        public int TotalSeconds
        {
            get { return _totalSeconds; }
            set { _totalSeconds = value; }
        }
        /// <summary>
        /// 采样数量
        /// </summary>
        int _samples;
        public int Samples
        {
            get { return _samples; }
            set { _samples = value; }
        }
        int _actualCount;
        /// <summary>
        /// 真正的数量，采样内容可能丢失，当点击停止按钮以后，记录一下真正的采样数量
        /// </summary>
        public int ActualCount
        {
            get { return _actualCount; }
            set { _actualCount = value; }
        }

        int _decimalSymbolIndex;
        /// <summary>
        /// 小数点分割符,index是ascii的位置，是Symbol的属性。保存文件时，如果分割符是小数点，那么要求保存的基本符是.，而不是,
        /// </summary>
        public int DecimalSymbolIndex
        {
            get { return _decimalSymbolIndex; }
            set { _decimalSymbolIndex = value; }
        }

        /// <summary>
        /// 记录仪电采集类型
        /// </summary>
        ChannelFunctionType _EFuncType;
        public ChannelFunctionType EFuncType
        {
            get { return _EFuncType; }
            set { _EFuncType = value; }
        }

        /// <summary>
        /// 日期格式
        /// </summary>
        string _DateFormat;
        public string DateFormat
        {
            get { return _DateFormat; }
            set { _DateFormat = value; }
        }

        /// <summary>
        /// 时间格式
        /// </summary>
        string _TimeFormat;
        public string TimeFormat
        {
            get { return _TimeFormat; }
            set { _TimeFormat = value; }
        }

        /// <summary>
        /// 通道名字的列表
        /// </summary>
        string[] _columnArray;
        public string[] ColumnArray
        {
            get { return _columnArray; }
            set { _columnArray = value; }
        }

        /// <summary>
        /// A parameterless constructor, so the JSON deserializer can create an empty header and
        /// fill it from the file's properties.
        /// </summary>
        public LoggerHeader() { }
        /// <summary>
        /// 初始化一个记录外表对象
        /// </summary>
        /// <param name="interval">记录间隔</param>
        /// <param name="samples">采样数量</param>
        public LoggerHeader(int decimalSymbolIndex, string name, string person, int interval, int samples, int totalSeconds, ChannelFunctionType eType)
        {
            // Each header gets a fresh Guid and the local clock time here, so creating the object
            // marks the recording start; TriggerMode is fixed at 0.
            Guid = Guid.NewGuid();
            DecimalSymbolIndex = decimalSymbolIndex;
            Name = name;
            Operator = person;
            StartTime = DateTime.Now;
            TriggerMode = 0;
            IntervalMilliSeconds = interval;
            TotalSeconds = totalSeconds;
            Samples = samples;
            EFuncType = eType;
        }

        public void TransformToCSVFile(string csvFilePath)
        {
            if (File.Exists(csvFilePath)) File.Delete(csvFilePath);
            StreamWriter sw;
            // The encoding follows the decimal symbol. With a dot the file is UTF-8, with a BOM if
            // SystemSettings.CSVWithBOM says so; with any other symbol it is UTF-16 little-endian
            // with a BOM.
            if (CsvFormatEx.DecimalSymbol.AsciiIndex == SelreFen.Application.Core.iSymbolInfo.SIDot.AsciiIndex)
                sw = new StreamWriter(csvFilePath, false, new System.Text.UTF8Encoding(SystemSettings.CSVWithBOM));
            else
                sw = new StreamWriter(csvFilePath, false, new System.Text.UnicodeEncoding());
            sw.AutoFlush = true;
            // Each row is a label, the list separator, then a value; the labels come from the
            // localized strings, so the text varies with the UI language.
            sw.WriteLine(string.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("Name"), Name));
            sw.WriteLine(string.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("Operator"), Operator));
            // The interval is written in seconds, so 500 ms becomes 0.5, formatted with the
            // current culture's number format.
            sw.WriteLine(string.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, string.Format("{0}(s)",StringsManager.GetString("Interval")) , IntervalMilliSeconds / 1000.0));
            sw.WriteLine(string.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("TotalTime"), Helper.GetTimeStr(TotalSeconds)));
            sw.WriteLine(string.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("Samples"), Samples));
            // Only these six summary rows are written; ColumnArray and the sample data are not.
            sw.WriteLine(string.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("DataLogger_EMeasure"),
                LoggerConfigForm.GetFuncTypeName(this.EFuncType)));
            sw.Close();
        }
        /// <summary>
        /// Header信息转换成Protobuf格式
        /// </summary>
        public LoggerHeaderPB ToPbHeader()
        {
            LoggerHeaderPB pbHeader = new LoggerHeaderPB();
            // Guid.ToString() gives the hyphenated 32-digit form used as the message ID.
            pbHeader.ID = Guid.ToString();
            pbHeader.Name = Name;
            pbHeader.StartTime = StartTime;
            pbHeader.TestTimeSeconds = TotalSeconds;
            pbHeader.IntervalMilliseconds = IntervalMilliSeconds;
            // ActualSamples is filled from ActualCount, not from the planned Samples; Samples and
            // ColumnArray are not copied.
            pbHeader.ActualSamples = ActualCount;
            pbHeader.Operator = Operator;
            pbHeader.Ptype = PType;
            pbHeader.ChannelType = EFuncType;
            pbHeader.DecimalSymbolIndex = DecimalSymbolIndex;
            pbHeader.DateFormat = DateFormat;
            pbHeader.TimeFormat = TimeFormat;
            pbHeader.TriggerMode = TriggerMode;
            // Version is fixed at 0 and Note is always the empty string.
            pbHeader.Version = 0;
            pbHeader.Note = string.Empty;
            return pbHeader;
        }

    }
}
