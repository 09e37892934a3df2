/*
 * Parses a "MM/dd/yyyy HH:mm:ss z" timestamp into UTC, first replacing the "EST" label with the
 * "-5" offset that the format's z specifier expects.
 */
using System;
using System.Globalization;

namespace Garvotor.Fenix.Shared.Infrastructure
{
    public static class DateTimeEx
    {
        public static DateTime ToDateTime(this string dateTime){
            string format = "MM/dd/yyyy HH:mm:ss z";
            DateTime time = DateTime.ParseExact(dateTime.Replace("EST", "-5"), format, CultureInfo.InvariantCulture);
            return time.ToUniversalTime();
        }
    }
}
