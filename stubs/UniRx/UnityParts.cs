// Stand-in for UniRx (Unity reactive extensions): the parts that run on the engine's frame loop, with simulated time.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public interface IScheduler : System.Reactive.Concurrency.IScheduler
    {
    }

    public static class Scheduler
    {
        public static readonly IScheduler MainThread = new MainThreadScheduler();

        public static class DefaultSchedulers
        {
            /// <summary>
            /// This property is get-only here and always gives MainThread; in UniRx,
            /// TimeBasedOperations can also be set to another scheduler.
            /// </summary>
            public static IScheduler TimeBasedOperations { get; } = MainThread;
        }

        // Runs work on the frame loop; Now follows the simulated Time.time.
        private sealed class MainThreadScheduler : IScheduler
        {
            private static readonly DateTimeOffset Origin = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

            public DateTimeOffset Now => Origin + TimeSpan.FromSeconds(Time.time);

            public IDisposable Schedule<TState>(TState state,
                Func<System.Reactive.Concurrency.IScheduler, TState, IDisposable> action)
            {
                var cancelled = false;
                FrameLoop.Post(() =>
                {
                    if (!cancelled)
                        action(this, state);
                });
                return Disposable.Create(() => cancelled = true);
            }

            public IDisposable Schedule<TState>(TState state, TimeSpan dueTime,
                Func<System.Reactive.Concurrency.IScheduler, TState, IDisposable> action)
            {
                if (dueTime <= TimeSpan.Zero)
                    return Schedule(state, action);
                var due = Time.time + dueTime.TotalSeconds;
                return Observable.OnFrameWhen(() => Time.time >= due - 1e-6, () => action(this, state));
            }

            public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime,
                Func<System.Reactive.Concurrency.IScheduler, TState, IDisposable> action) =>
                Schedule(state, dueTime - Now, action);
        }
    }

    public static partial class Observable
    {
        private static IScheduler TimeBased => Scheduler.DefaultSchedulers.TimeBasedOperations;

        // Runs the action once, on the first frame where the condition holds.
        internal static IDisposable OnFrameWhen(Func<bool> condition, Action action)
        {
            var done = false;
            IDisposable frame = null;
            frame = FrameLoop.OnFrame(() =>
            {
                if (done || !condition())
                    return;
                done = true;
                frame?.Dispose();
                action();
            });
            return Disposable.Create(() =>
            {
                done = true;
                frame.Dispose();
            });
        }

        public static IObservable<long> EveryUpdate() =>
            Rx.Create<long>(observer =>
            {
                long count = 0;
                return FrameLoop.OnFrame(() => observer.OnNext(count++));
            });

        public static IObservable<long> TimerFrame(int dueTimeFrameCount) =>
            Rx.Create<long>(observer =>
            {
                var due = Time.frameCount + dueTimeFrameCount;
                return OnFrameWhen(() => Time.frameCount >= due, () =>
                {
                    observer.OnNext(0);
                    observer.OnCompleted();
                });
            });

        public static IObservable<Unit> NextFrame() => TimerFrame(1).AsUnitObservable();

        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, TimeBased);

        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) => Rx.Timer(dueTime, period, TimeBased);

        // Emits 0, 1, 2... on the first frame at or after each whole period since subscription.
        public static IObservable<long> Interval(TimeSpan period) =>
            Rx.Create<long>(observer =>
            {
                var start = Time.time;
                long count = 0;
                return FrameLoop.OnFrame(() =>
                {
                    if (Time.time >= start + (count + 1) * period.TotalSeconds - 1e-6)
                        observer.OnNext(count++);
                });
            });

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) =>
            Rx.Delay(source, dueTime, TimeBased);

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime, IScheduler scheduler) =>
            Rx.Delay(source, dueTime, scheduler);

        public static IObservable<T> Throttle<T>(this IObservable<T> source, TimeSpan dueTime) =>
            Rx.Throttle(source, dueTime, TimeBased);

        // Lets a value through, then drops every value until dueTime has passed.
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime) =>
            Rx.Defer(() =>
            {
                var scheduler = TimeBased;
                var gateOpensAt = DateTimeOffset.MinValue;
                return Rx.Where(source, _ =>
                {
                    if (scheduler.Now < gateOpensAt)
                        return false;
                    gateOpensAt = scheduler.Now + dueTime;
                    return true;
                });
            });

        public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime) =>
            Rx.Timeout(source, dueTime, TimeBased);

        // On each error: calls onError, waits delay, then subscribes again.
        public static IObservable<T> OnErrorRetry<T, TException>(this IObservable<T> source, Action<TException> onError,
            TimeSpan delay) where TException : Exception
        {
            IObservable<T> attempt = null;
            attempt = Rx.Catch(source, (TException error) =>
            {
                onError(error);
                return Timer(delay).SelectMany(_ => attempt);
            });
            return attempt;
        }

        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) =>
            Rx.ObserveOn(source, Scheduler.MainThread);

        // Emits the current value at once, then each change seen at a frame; completes once the
        // engine object it watches is destroyed.
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source,
            Func<TSource, TProperty> propertySelector) where TSource : class =>
            Rx.Create<TProperty>(observer =>
            {
                var last = propertySelector(source);
                observer.OnNext(last);
                IDisposable frame = null;
                frame = FrameLoop.OnFrame(() =>
                {
                    if (source is UnityEngine.Object engineObject && engineObject == null)
                    {
                        frame?.Dispose();
                        observer.OnCompleted();
                        return;
                    }
                    var current = propertySelector(source);
                    if (Equals(current, last))
                        return;
                    last = current;
                    observer.OnNext(current);
                });
                return frame;
            });

        // Subscribes to the source again each time it completes (at the next frame if it completed
        // at once), until the game object is disabled or destroyed; then completes.
        public static IObservable<T> RepeatUntilDisable<T>(this IObservable<T> source, GameObject gameObject) =>
            Rx.Create<T>(observer =>
            {
                var current = new System.Reactive.Disposables.SerialDisposable();
                var stopped = false;
                IDisposable watch = null;
                bool Disabled() => gameObject == null || !gameObject.activeInHierarchy;
                void Stop()
                {
                    stopped = true;
                    watch?.Dispose();
                    current.Dispose();
                    observer.OnCompleted();
                }
                void Run()
                {
                    if (stopped)
                        return;
                    if (Disabled())
                    {
                        Stop();
                        return;
                    }
                    var subscribedAt = Time.frameCount;
                    current.Disposable = source.Subscribe(observer.OnNext, observer.OnError, () =>
                    {
                        if (Time.frameCount == subscribedAt)
                            FrameLoop.Post(Run);
                        else
                            Run();
                    });
                }
                watch = FrameLoop.OnFrame(() =>
                {
                    if (!stopped && Disabled())
                        Stop();
                });
                Run();
                return Disposable.Create(() =>
                {
                    stopped = true;
                    watch.Dispose();
                    current.Dispose();
                });
            });

        public static ObservableYieldInstruction<T> ToYieldInstruction<T>(this IObservable<T> source) =>
            new ObservableYieldInstruction<T>(source);

        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent) =>
            Rx.Create<Unit>(observer =>
            {
                UnityAction listener = () => observer.OnNext(Unit.Default);
                unityEvent.AddListener(listener);
                return Disposable.Create(() => unityEvent.RemoveListener(listener));
            });

        public static IObservable<Unit> OnClickAsObservable(this Button button) => button.onClick.AsObservable();
    }

    public static class DisposableExtensions
    {
        // Disposed when the component's GameObject is destroyed.
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            // This stub has no null check, so a null component goes straight to the lookup. UniRx
            // instead disposes the disposable at once when the component is null.
            var trigger = component.GetComponent<DestroyTrigger>() ?? component.gameObject.AddComponent<DestroyTrigger>();
            trigger.disposables.Add(disposable);
            return disposable;
        }

        private class DestroyTrigger : MonoBehaviour
        {
            internal readonly System.Collections.Generic.List<IDisposable> disposables = new System.Collections.Generic.List<IDisposable>();

            private void OnDestroy() => disposables.ForEach(disposable => disposable.Dispose());
        }
    }

    // Keeps a coroutine waiting until the observable completes; an error is thrown into the coroutine.
    public class ObservableYieldInstruction<T> : CustomYieldInstruction
    {
        private bool done;
        private Exception error;

        public ObservableYieldInstruction(IObservable<T> source)
        {
            source.Subscribe(_ => { }, e =>
            {
                error = e;
                done = true;
            }, () => done = true);
        }

        public override bool keepWaiting
        {
            get
            {
                if (error != null)
                    throw error;
                return !done;
            }
        }
    }
}

namespace UniRx.Triggers
{
    public class OnStateInfo
    {
        public OnStateInfo(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Animator = animator;
            StateInfo = stateInfo;
            LayerIndex = layerIndex;
        }

        public Animator Animator { get; }

        public AnimatorStateInfo StateInfo { get; }

        public int LayerIndex { get; }
    }

    public class OnStateMachineInfo
    {
        public OnStateMachineInfo(Animator animator, int stateMachinePathHash)
        {
            Animator = animator;
            StateMachinePathHash = stateMachinePathHash;
        }

        public Animator Animator { get; }

        public int StateMachinePathHash { get; }
    }

    // Turns the animator's state machine callbacks into streams.
    public class ObservableStateMachineTrigger : StateMachineBehaviour
    {
        private readonly Subject<OnStateInfo> stateEnter = new Subject<OnStateInfo>();
        private readonly Subject<OnStateInfo> stateUpdate = new Subject<OnStateInfo>();
        private readonly Subject<OnStateInfo> stateExit = new Subject<OnStateInfo>();
        private readonly Subject<OnStateMachineInfo> stateMachineExit = new Subject<OnStateMachineInfo>();

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) =>
            stateEnter.OnNext(new OnStateInfo(animator, stateInfo, layerIndex));

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) =>
            stateUpdate.OnNext(new OnStateInfo(animator, stateInfo, layerIndex));

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) =>
            stateExit.OnNext(new OnStateInfo(animator, stateInfo, layerIndex));

        public override void OnStateMachineExit(Animator animator, int stateMachinePathHash) =>
            stateMachineExit.OnNext(new OnStateMachineInfo(animator, stateMachinePathHash));

        public IObservable<OnStateInfo> OnStateEnterAsObservable() => stateEnter;

        public IObservable<OnStateInfo> OnStateUpdateAsObservable() => stateUpdate;

        public IObservable<OnStateInfo> OnStateExitAsObservable() => stateExit;

        public IObservable<OnStateMachineInfo> OnStateMachineExitAsObservable() => stateMachineExit;
    }
}
