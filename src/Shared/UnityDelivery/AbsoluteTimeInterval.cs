/*
 * Describes the gap between two times by its largest non-zero unit, ignoring sign.
 */
using System;

namespace Garvotor.Fenix.Shared.UnityDelivery
{
    public class AbsoluteTimeInterval
    {
        private AbsoluteTimeInterval(int value, TimeMeasure measure)
        {
            Value = value;
            Measure = measure;
        }

        public int Value { get; private set; }
        public TimeMeasure Measure { get; private set; }

        public static AbsoluteTimeInterval From(DateTime aDateTime, DateTime otherDateTime)
        {
            // Example: a difference of 1 day 5 hours gives (1, Days), 2 hours 30 minutes gives (2,
            // Hours), and under one second gives (0, Seconds). Smaller components are dropped, not
            // rounded.
            var date = aDateTime - otherDateTime;
            if (Math.Abs(date.Days) > 0)
                return new AbsoluteTimeInterval(Math.Abs(date.Days), TimeMeasure.Days);
            if (Math.Abs(date.Hours) > 0)
                return new AbsoluteTimeInterval(Math.Abs(date.Hours), TimeMeasure.Hours);
            if (Math.Abs(date.Minutes) > 0)
                return new AbsoluteTimeInterval(Math.Abs(date.Minutes), TimeMeasure.Minutes);
            return new AbsoluteTimeInterval(Math.Abs(date.Seconds), TimeMeasure.Seconds);
        }
    }
}
