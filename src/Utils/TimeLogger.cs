/*
 * Named stopwatch timing that logs elapsed milliseconds and can optionally report them as a
 * metric. StartWatch registers a watch under a name and replaces any earlier watch with that name.
 * StopWatch logs the first watch with a matching name. Stopped watches stay registered until the
 * same name is started again.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Garvotor.Fenix.Shared.Core.Factories;
using Functional.Maybe;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Garvotor.Fenix.Utils
{
    public static class TimeLogger
    {
        /// <summary>
        /// Static and shared by every caller for the whole process.
        /// </summary>
        private static readonly List<WatchEvent> timeLoggers = new List<WatchEvent>();
        
        public static void StartWatch(string name)
        {
            // Restarting a name discards its earlier watch without logging it.
            DeleteIfExist(name);
            var watchEvent = new WatchEvent(name);
            watchEvent.StartWatch();
            timeLoggers.Add(watchEvent);
        }
        
        public static void StopWatch(string name, bool trackMetric = false)
        {
            // An unknown name does nothing. Stopping the same name twice logs the frozen elapsed
            // time a second time.
            timeLoggers.FirstMaybe(logger => logger.name == name)
                .Do(logger => logger.StopWatch(trackMetric));
        }

        private static void DeleteIfExist(string name)
        {
            timeLoggers.FindAll(logger => logger.name == name).ForEach(logger => timeLoggers.Remove(logger));
        }
        
        private class WatchEvent
        {
            public readonly string name;
            private Stopwatch watch;

            public WatchEvent(string name)
            {
                this.name = name;
            }

            public void StartWatch()
            {
                watch = Stopwatch.StartNew();
            }

            public void StopWatch(bool trackMetric)
            {
                // The elapsed time is read before Stop, so the logged and tracked values are the
                // same number.
                long elapsed = watch.ElapsedMilliseconds;
                Debug.Log($"Time for {name}: {elapsed}ms");
                watch.Stop();
                if (trackMetric)
                {
                    // The metric is recorded under the watch's name with the elapsed milliseconds.
                    var metrics = InfrastructureFactory.Metrics();
                    metrics.LogTime(name, elapsed);
                }
            }
        }
    }
}
