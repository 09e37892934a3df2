// Stand-in for Garvotor.Utilities.Rx (Rx helpers for Unity): only the members this game calls.
using System;
using System.Reactive.Linq;
using UnityEngine;

namespace Garvotor.Utilities.Rx
{
    /// <summary>
    /// Tweens a value over game time: one eased value per frame from the frame after subscribing,
    /// ending with exactly the target value, then completion.
    /// </summary>
    public static class RxTween
    {
        public static IObservable<float> Make(float from, float to, float seconds, Func<float, float> easing)
        {
            return Progress(seconds).Select(t => t >= 1 ? to : from + (to - from) * easing(t));
        }

        public static IObservable<Vector3> Make(Vector3 from, Vector3 to, float seconds, Func<float, float> easing)
        {
            return Progress(seconds).Select(t =>
            {
                if (t >= 1)
                    return to;
                var e = easing(t);
                return new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
            });
        }

        private static IObservable<float> Progress(float seconds)
        {
            return Observable.Create<float>(observer =>
            {
                var start = Time.time;
                IDisposable frames = null;
                var done = false;
                frames = FrameLoop.OnFrame(() =>
                {
                    if (done)
                        return;
                    var t = seconds <= 0 ? 1 : Math.Min((Time.time - start) / seconds, 1f);
                    observer.OnNext(t);
                    if (t < 1)
                        return;
                    done = true;
                    frames?.Dispose();
                    observer.OnCompleted();
                });
                return () =>
                {
                    done = true;
                    frames.Dispose();
                };
            });
        }
    }

    public static class RxOperators
    {
        /// <summary>Subscribes only for completion; an error is thrown as with a plain Subscribe.</summary>
        public static IDisposable SubscribeToCompletion<T>(this IObservable<T> source, Action onCompleted)
        {
            return source.Subscribe(_ => { }, onCompleted);
        }

        /// <summary>Applies a transformation written as a function of the whole sequence.</summary>
        public static IObservable<R> Compose<T, R>(this IObservable<T> source, Func<IObservable<T>, IObservable<R>> transformation)
        {
            return transformation(source);
        }
    }
}
