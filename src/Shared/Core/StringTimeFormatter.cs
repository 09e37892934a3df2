/*
 * Formats a duration for display: whole days with a translated unit when a day or more remains,
 * otherwise hours, minutes and seconds as hh:mm:ss.
 */
using Garvotor.UnityTranslationClient;
using System;

namespace Garvotor.Fenix.Shared.Core
{
    public class StringTimeFormatter
    {
        public static string Format(TimeSpan timeSpan)
        {
            var translator = TranslatorProvider.GetTranslator();

            int days = timeSpan.Days;
            // Any full day drops the rest: 2 days 5 hours gives "2 " plus the plural day text, and
            // the hours are not shown.
            if (days > 1)
            {
                return days + " " + translator.Translate("TID_time_unit_day_plural");
            }

            if (days == 1)
            {
                return days + " " + translator.Translate("TID_time_unit_day");
            }
            
            return FormatToHoursMinutesAndSeconds(timeSpan);
        }

        public static string Format(long seconds)
        {
            return Format(TimeSpan.FromSeconds(seconds));
        }

        public static string FormatToHoursMinutesAndSeconds(TimeSpan timeSpan, bool hideHoursIfZero = false)
        {
            int hours = timeSpan.Hours;
            // Uses the Hours component, at most 23. With hideHoursIfZero, 5 minutes 7 seconds
            // gives "05:07"; without it, "00:05:07".
            string hoursToDisplay = hideHoursIfZero && hours <= 0 ? string.Empty : string.Format("{0:00}:", timeSpan.Hours);
            return string.Format("{0}{1:00}:{2:00}", hoursToDisplay, timeSpan.Minutes, timeSpan.Seconds);
        }
    }
}
