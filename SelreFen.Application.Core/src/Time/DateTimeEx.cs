using System;
using SelreFen.IO.Profile;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// A local time of the device's clock (SystemClock) written in the user's date and time
    /// format: DateFormat is "yyyy MM dd", "MM dd yyyy" or "dd MM yyyy" with DateSeparator in
    /// place of the blanks, and the time has 24 or 12 hours (Is24HourFormat). The formats are kept
    /// in Profile, section "DateTime".
    /// </summary>
    public class DateTimeEx
    {
        private const string Section = "DateTime";

        private static iProfile _Profile = null;
        private static string _DateFormat = "yyyy MM dd";
        private static char _DateSeparator = '-';
        private static bool _Is24HourFormat = true;

        /// <summary>
        /// Setting the profile reads the formats from it; a missing or unknown entry keeps the
        /// default ("yyyy MM dd", '-', 24 hours).
        /// </summary>
        public static iProfile Profile
        {
            get { return _Profile; }
            set
            {
                _Profile = value;
                if (value == null)
                    return;
                string format = value.GetValue(Section, "DateFormat", _DateFormat);
                if (format == "yyyy MM dd" || format == "MM dd yyyy" || format == "dd MM yyyy")
                    _DateFormat = format;
                string separator = value.GetValue(Section, "DateSeparator", _DateSeparator.ToString());
                if (separator == "-" || separator == "/" || separator == ".")
                    _DateSeparator = separator[0];
                bool is24;
                if (bool.TryParse(value.GetValue(Section, "Is24HourFormat", _Is24HourFormat.ToString()), out is24))
                    _Is24HourFormat = is24;
            }
        }

        public static string DateFormat
        {
            get { return _DateFormat; }
        }

        public static char DateSeparator
        {
            get { return _DateSeparator; }
        }

        public static bool Is24HourFormat
        {
            get { return _Is24HourFormat; }
            set
            {
                _Is24HourFormat = value;
                if (_Profile != null)
                    _Profile.SetValue(Section, "Is24HourFormat", value);
            }
        }

        /// <summary>
        /// The date format with its separator, e.g. "yyyy-MM-dd".
        /// </summary>
        public static string FinalDateFormat
        {
            get { return _DateFormat.Replace(' ', _DateSeparator); }
        }

        private static string FinalTimeFormat
        {
            get { return _Is24HourFormat ? "HH:mm" : "hh:mm tt"; }
        }

        /// <summary>
        /// The time format with seconds, e.g. "HH:mm:ss".
        /// </summary>
        public static string FinalLongTimeFormat
        {
            get { return _Is24HourFormat ? "HH:mm:ss" : "hh:mm:ss tt"; }
        }

        public static DateTimeEx Now
        {
            get { return new DateTimeEx(TimeZoneEx.ToLocal(SystemClock.UtcNow)); }
        }

        private DateTime _Value;
        public DateTime Value
        {
            get { return _Value; }
        }

        public int Year { get { return _Value.Year; } }
        public int Month { get { return _Value.Month; } }
        public int Day { get { return _Value.Day; } }
        public int Hour { get { return _Value.Hour; } }
        public int Minute { get { return _Value.Minute; } }
        public int Second { get { return _Value.Second; } }

        public DateTimeEx(DateTime value)
        {
            _Value = value;
        }

        public DateTimeEx(int year, int month, int day)
        {
            _Value = new DateTime(year, month, day);
        }

        public DateTimeEx(int year, int month, int day, int hour, int minute, int second)
        {
            _Value = new DateTime(year, month, day, hour, minute, second);
        }

        public DateTimeEx AddYears(int years)
        {
            return new DateTimeEx(_Value.AddYears(years));
        }

        public DateTimeEx AddMonths(int months)
        {
            return new DateTimeEx(_Value.AddMonths(months));
        }

        public DateTimeEx AddDays(double days)
        {
            return new DateTimeEx(_Value.AddDays(days));
        }

        public string ToDateString()
        {
            return ToDateString(_Value);
        }

        public string ToTimeString()
        {
            return ToTimeString(_Value);
        }

        /// <summary>
        /// Date and time with seconds, e.g. "2026-12-13 14:05:09".
        /// </summary>
        public string ToLongDateTimeString()
        {
            return ToDateTimeString(_Value, " ", FinalLongTimeFormat);
        }

        public override string ToString()
        {
            return ToDateTimeString(_Value, " ");
        }

        /// <summary>
        /// The value in a fixed .NET format, e.g. "yyyy-MM-dd" for the task searches' date bounds.
        /// </summary>
        public string ToString(string format)
        {
            return _Value.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string ToDateString(DateTime dt)
        {
            return dt.ToString(FinalDateFormat, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string ToTimeString(DateTime dt)
        {
            return dt.ToString(FinalTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string ToLongTimeString(DateTime dt)
        {
            return dt.ToString(FinalLongTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Date and time (without seconds) joined by separator.
        /// </summary>
        public static string ToDateTimeString(DateTime dt, string separator)
        {
            return ToDateTimeString(dt, separator, FinalTimeFormat);
        }

        private static string ToDateTimeString(DateTime dt, string separator, string timeFormat)
        {
            return ToDateString(dt) + separator + dt.ToString(timeFormat, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static implicit operator DateTime(DateTimeEx dt)
        {
            return dt._Value;
        }

        public static implicit operator DateTimeEx(DateTime dt)
        {
            return new DateTimeEx(dt);
        }
    }
}
