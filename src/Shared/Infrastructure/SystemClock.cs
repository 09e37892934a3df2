/*
 * Supplies the current time in UTC from the system clock.
 */
using System;

namespace Garvotor.Fenix.Shared.Infrastructure
{
    public class SystemClock : Clock
    {
        public DateTime NowInUTC()
        {
            return DateTime.UtcNow;
        }
    }
}
