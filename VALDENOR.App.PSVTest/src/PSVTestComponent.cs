/*
 * Holds the persisted test duration, a header record for one pressure test run that can be
 * exported as a short CSV file, and the states a run can be in. TestConfig reads its duration from
 * a profile file the first time the class is used, and writes it back whenever it changes. A
 * caller fills in PSVTestHeader and then calls TransformToCSVFile, which applies the current CSV
 * list separator and decimal symbol settings.
 */
using System;
using System.Text;
using System.Windows.Forms;

using VALDENOR.Core;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using SelreFen.Application.Core;
using SelreFen.Conversion;

using VALDENOR.Module.Pressure;
using System.IO;

namespace VALDENOR.App.PSVTest
{
    public class TestConfig
    {
        /// <summary>
        /// The Profile getter creates this on first access, so the profile file is opened only when
        /// a value is first read or written.
        /// </summary>
        private static SelreFen.IO.Profile.iProfile _profile = null;
        private static SelreFen.IO.Profile.iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    // The file name is built from the profiles config folder joined with
                    // "PSVTest.Config".
                    _profile = new SelreFen.IO.Profile.iProfile(string.Format("{0}\\{1}.Config", FilePath.Profiles_Config, "PSVTest"));
                }
                return _profile;
            }
        }

        private static readonly string _section = "TestParameters";

        private static int _testTimeSeconds = 60;
        public static int TestTimeSeconds
        {
            get { return _testTimeSeconds; }
            set
            {
                // The profile is written only when the value actually changes, so assigning the
                // current value again leaves the file untouched.
                if (_testTimeSeconds != value)
                {
                    _testTimeSeconds = value;
                    Profile.SetValue(_section, "TestTime", value);
                }
            }
        }

        /// <summary>
        /// The field initializer sets 60 before this body runs. GetValue falls back to "60" when
        /// the key is absent, and if the stored text is not an integer the parse exception is
        /// swallowed, so the field keeps 60.
        /// </summary>
        static TestConfig()
        {
            try
            {
                _testTimeSeconds = int.Parse(Profile.GetValue(_section, "TestTime", "60"));
            }
            catch
            { }
        }
    }

    public class PSVTestHeader
    {
        private Guid _guid;
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        
        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _operator;
        public string Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }

        private int _testTimeSeconds;
        public int TestTimeSeconds
        {
            get { return _testTimeSeconds; }
            set { _testTimeSeconds = value; }
        }        

        private int _unitID;
        public int UnitID
        {
            get { return _unitID; }
            set {_unitID = value; }
        }

        private int _pType;
        public int PType
        {
            get { return _pType; }
            set { _pType = value; }
        }

        private int _decimals;
        public int Decimals
        {
            get { return _decimals; }
            set { _decimals = value; }
        }

        private int _actualCount;
        public int ActualCount
        {
            get { return _actualCount; }
            set { _actualCount = value; }
        }

        private DateTime _startPTime;
        public DateTime StartPTime
        {
            get { return _startPTime; }
            set { _startPTime = value; }
        }

        private double _maxP;
        public double MaxP
        {
            get { return _maxP; }
            set { _maxP = value; }
        }

        private DateTime _maxPTime;
        public DateTime MaxPTime
        {
            get { return _maxPTime; }
            set { _maxPTime = value; }
        }

        private int _decimalSymbolIndex;   
        public int DecimalSymbolIndex
        {
            get { return _decimalSymbolIndex; }
            set { _decimalSymbolIndex = value; }
        }

        private string _DateFormat;
        public string DateFormat
        {
            get { return _DateFormat; }
            set { _DateFormat = value; }
        }

        private string _TimeFormat;
        public string TimeFormat
        {
            get { return _TimeFormat; }
            set { _TimeFormat = value; }
        }

        public PSVTestHeader()
        {

        }
        
        /// <summary>
        /// Any existing file at csvFilePath is deleted first. Four rows are then written, each a
        /// localized label and its values joined by the list separator: name, operator, running
        /// time, and maximum pressure with its unit and the time it was reached.
        /// </summary>
        public void TransformToCSVFile(string csvFilePath)
        {
            if (File.Exists(csvFilePath)) File.Delete(csvFilePath);
            StreamWriter sw;
            // With a dot decimal symbol the file is UTF-8, with a byte order mark only when system
            // settings ask for one; any other decimal symbol gives UTF-16.
            if (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex)
                sw = new StreamWriter(csvFilePath, false, new System.Text.UTF8Encoding(Core.Settings.SystemSettings.CSVWithBOM));
            else
                sw = new StreamWriter(csvFilePath, false, new System.Text.UnicodeEncoding());
            sw.AutoFlush = true;

            sw.WriteLine(string.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("Name"), Name));
            sw.WriteLine(string.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("Operator"), Operator));
            sw.WriteLine(string.Format("{1}{0}{2}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("RunningTime"), Helper.GetTimeStr(TestTimeSeconds)));

            // If no unit matches UnitID, the unit column is left empty instead of the export
            // failing.
            Unit unit = Units.GetUnitById(UnitID);
            string unitName = unit != null ? unit.Name : string.Empty;
            
            // The pressure is formatted to Decimals places before FormatNumberText is applied.
            // With ";" as the separator the row takes the form label;pressure;unit; date-time,
            // with a space before the timestamp.
            sw.WriteLine(string.Format("{1}{0}{2}{0}{3}{0} {4}", CsvFormatEx.ListSeparator.Symbol, StringsManager.GetString("LeakTest_MaxPressure"),
                CsvFormatEx.FormatNumberText(TextConverter.Format(MaxP, Decimals)), unitName,
                ((DateTimeEx)MaxPTime).ToLongDateTimeString()));

            sw.Close();
        }
    }


    /// <summary>
    /// None is 0, so a RunningState field that was never assigned reads as None.
    /// </summary>
    public enum RunningState
    {
        None = 0,
        Ready,
        Running,
        Pause,
        Finished
    }
}
