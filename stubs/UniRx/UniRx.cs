// Stand-in for UniRx (Unity reactive extensions): only the members this game calls; operators hand on to System.Reactive.
using System;
using System.Collections.Generic;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    [Serializable]
    public readonly struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();

        public bool Equals(Unit other) => true;

        public override bool Equals(object obj) => obj is Unit;

        public override int GetHashCode() => 0;

        public static bool operator ==(Unit left, Unit right) => true;

        public static bool operator !=(Unit left, Unit right) => false;

        public override string ToString() => "()";
    }

    public interface ISubject<T> : IObserver<T>, IObservable<T>
    {
    }

    public class Subject<T> : ISubject<T>, IDisposable
    {
        private readonly System.Reactive.Subjects.SubjectBase<T> inner;

        public Subject() : this(new System.Reactive.Subjects.Subject<T>())
        {
        }

        protected Subject(System.Reactive.Subjects.SubjectBase<T> inner)
        {
            this.inner = inner;
        }

        public void OnNext(T value) => inner.OnNext(value);

        public void OnError(Exception error) => inner.OnError(error);

        public void OnCompleted() => inner.OnCompleted();

        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);

        public void Dispose() => inner.Dispose();
    }

    public class ReplaySubject<T> : Subject<T>
    {
        public ReplaySubject() : base(new System.Reactive.Subjects.ReplaySubject<T>())
        {
        }

        public ReplaySubject(int bufferSize) : base(new System.Reactive.Subjects.ReplaySubject<T>(bufferSize))
        {
        }
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = System.Reactive.Disposables.Disposable.Empty;

        public static IDisposable Create(Action dispose) => System.Reactive.Disposables.Disposable.Create(dispose);
    }

    public sealed class CompositeDisposable : IDisposable
    {
        private readonly System.Reactive.Disposables.CompositeDisposable inner;

        public CompositeDisposable(params IDisposable[] disposables)
        {
            inner = new System.Reactive.Disposables.CompositeDisposable(disposables);
        }

        public bool IsDisposed => inner.IsDisposed;

        public void Add(IDisposable item) => inner.Add(item);

        public void Dispose() => inner.Dispose();
    }

    public static partial class Observable
    {
        // Factories

        public static IObservable<T> Return<T>(T value) => Rx.Return(value);

        public static IObservable<Unit> ReturnUnit() => Rx.Return(Unit.Default);

        public static IObservable<T> Empty<T>() => Rx.Empty<T>();

        public static IObservable<T> Throw<T>(Exception error) => Rx.Throw<T>(error);

        public static IObservable<T> Defer<T>(Func<IObservable<T>> factory) => Rx.Defer(factory);

        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => Rx.Create(subscribe);

        public static IObservable<Unit> Start(Action action) =>
            Rx.Start(action, System.Reactive.Concurrency.ThreadPoolScheduler.Instance).Select(_ => Unit.Default);

        // Combining

        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) => Rx.Merge(sources);

        public static IObservable<T> Merge<T>(this IObservable<T> first, IObservable<T> second) => Rx.Merge(first, second);

        public static IObservable<T> Concat<T>(this IObservable<T> first, IObservable<T> second) => Rx.Concat(first, second);

        public static IObservable<IList<T>> Zip<T>(params IObservable<T>[] sources) => Rx.Zip(sources);

        public static IObservable<IList<T>> Zip<T>(IEnumerable<IObservable<T>> sources) => Rx.Zip(sources);

        public static IObservable<TR> Zip<T1, T2, TR>(this IObservable<T1> first, IObservable<T2> second,
            Func<T1, T2, TR> selector) => Rx.Zip(first, second, selector);

        public static IObservable<TR> Zip<T1, T2, T3, T4, T5, TR>(this IObservable<T1> first, IObservable<T2> second,
            IObservable<T3> third, IObservable<T4> fourth, IObservable<T5> fifth, Func<T1, T2, T3, T4, T5, TR> selector) =>
            Rx.Zip(first, second, third, fourth, fifth, selector);

        // Projection and filtering

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) =>
            Rx.Select(source, selector);

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector) =>
            Rx.SelectMany(source, selector);

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IEnumerable<TR>> selector) =>
            Rx.SelectMany(source, selector);

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, IObservable<TR> other) =>
            Rx.SelectMany(source, other);

        public static IObservable<TR> SelectMany<T, TC, TR>(this IObservable<T> source,
            Func<T, IObservable<TC>> collection, Func<T, TC, TR> result) => Rx.SelectMany(source, collection, result);

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            Rx.Where(source, predicate);

        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);

        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            Rx.TakeWhile(source, predicate);

        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);

        public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            Rx.FirstAsync(source, predicate);

        public static IObservable<T> FirstOrDefault<T>(this IObservable<T> source) => Rx.FirstOrDefaultAsync(source);

        public static IObservable<T> Last<T>(this IObservable<T> source) => Rx.LastAsync(source);

        public static IObservable<T> DefaultIfEmpty<T>(this IObservable<T> source, T defaultValue) =>
            Rx.DefaultIfEmpty(source, defaultValue);

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) =>
            Rx.DistinctUntilChanged(source);

        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) =>
            Rx.Select(source, _ => Unit.Default);

        public static IObservable<T> Share<T>(this IObservable<T> source) => Rx.RefCount(Rx.Publish(source));

        // Side effects

        // As in UniRx, the value still goes on when the action disposes the subscription it runs in
        // (a navigation hiding the screen that started it); System.Reactive's Do would drop it.
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => new DoObservable<T>(source, onNext);

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) =>
            Rx.Do(source, onNext, onError);

        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) =>
            Rx.Do(source, _ => { }, onCompleted);

        public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action onSubscribe) =>
            Rx.Defer(() =>
            {
                onSubscribe();
                return source;
            });

        public static IObservable<T> Finally<T>(this IObservable<T> source, Action finallyAction) =>
            Rx.Finally(source, finallyAction);

        // Errors

        public static IObservable<T> Catch<T, TException>(this IObservable<T> source,
            Func<TException, IObservable<T>> handler) where TException : Exception => Rx.Catch(source, handler);

        // Subscribes up to retryCount times in all, the first included.
        public static IObservable<T> Retry<T>(this IObservable<T> source, int retryCount) =>
            Rx.Retry(source, retryCount);
    }
    internal sealed class DoObservable<T> : IObservable<T>
    {
        private readonly IObservable<T> source;
        private readonly Action<T> onNext;

        public DoObservable(IObservable<T> source, Action<T> onNext)
        {
            this.source = source;
            this.onNext = onNext;
        }

        public IDisposable Subscribe(IObserver<T> observer) => source.Subscribe(new DoObserver(observer, onNext));

        private sealed class DoObserver : IObserver<T>
        {
            private readonly IObserver<T> observer;
            private readonly Action<T> onNext;

            public DoObserver(IObserver<T> observer, Action<T> onNext)
            {
                this.observer = observer;
                this.onNext = onNext;
            }

            public void OnNext(T value)
            {
                try
                {
                    onNext(value);
                }
                catch (Exception e)
                {
                    // The error ends the sequence and the value is not passed on, but the upstream
                    // subscription stays in place here, while UniRx's Do also disposes it at this
                    // point.
                    observer.OnError(e);
                    return;
                }
                observer.OnNext(value);
            }

            public void OnError(Exception error) => observer.OnError(error);

            public void OnCompleted() => observer.OnCompleted();
        }
    }
}
