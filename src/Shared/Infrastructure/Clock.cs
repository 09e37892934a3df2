/*
 * Supplies the current UTC time as a DateTime.
 */
using System;

namespace Garvotor.Fenix.Shared.Infrastructure
{
    public interface Clock
    {
        DateTime NowInUTC();
    }
}
