/*
 * Emits the seconds left in a countdown once per second and completes before the count goes
 * negative.
 */
using System;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Shared.Core
{
    public class SecondsTimer
    {
        public static IObservable<int> Create(int remainingTime)
        {
            var startTime = DateTime.UtcNow;
            return Observable.Interval(TimeSpan.FromSeconds(1))
                             .Select(_ => (float)(DateTime.UtcNow - startTime).TotalSeconds)
                             .Select(elapsed =>
                             {
                                 // Remaining time comes from wall-clock elapsed time, not tick
                                 // count. With 3, ticks near 1, 2 and 3 seconds emit 2, 1 and 0,
                                 // and the tick near 4 gives -1, which ends the stream; the start
                                 // value is never emitted.
                                 var timeRemaining = remainingTime - Mathf.RoundToInt(elapsed);
                                 return timeRemaining;
                             })
                             .TakeWhile(remainingtTime => remainingtTime >= 0);
        }
    }
}
