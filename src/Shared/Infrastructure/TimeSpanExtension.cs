/*
 * Formats a TimeSpan as whole hours and minutes. For example, 90 minutes gives "1:30", and 65
 * minutes gives "1:5" because minutes are not zero-padded.
 */
using System;

namespace Garvotor.Fenix.Shared.Infrastructure
{
    public static class TimeSpanExtension
    {
        private const int MinutesInAnHour = 60;

        public static string ToHoursAndMinutes(this TimeSpan timeSpan)
        {
            var hours = Math.Truncate(timeSpan.TotalHours);
            var hoursInt = Convert.ToInt32(hours);
            var minutesInt = Convert.ToInt32(((timeSpan.TotalHours - hours) * MinutesInAnHour));
            return $"{hoursInt}:{minutesInt}";
        }
    }
}
