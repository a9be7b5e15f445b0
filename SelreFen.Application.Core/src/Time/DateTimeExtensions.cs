using System;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// DateTimeEx's formatting, called on a DateTime directly.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static string ToDateTimeString(this DateTime dt, string separator)
        {
            return DateTimeEx.ToDateTimeString(dt, separator);
        }
    }
}
