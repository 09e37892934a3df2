/*
 * Rx extensions that tie an observable's lifetime to a LoaderView. ShowLoading calls Begin when
 * subscribed and End when the sequence finishes, fails or is disposed, and can run extra work per
 * value before passing it on. ShowLoadingIfTakesLongerThan zips two sources and shows the loader
 * only if withoutLoader emits before withLoader does.
 */
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Utilities.Rx;
using System;
using UniRx;

namespace Garvotor.Fenix.Loader.Presentation
{
    public static class Loader
    {
        public static IObservable<T> ShowLoading<T>(
                        this IObservable<T> source,
                        LoaderView loading,
                        Func<T, IObservable<Unit>> executeWhileLoading = null)
        {
            // The default emits one Unit, so each value passes through without extra waiting.
            if (executeWhileLoading == null)
                executeWhileLoading = _ => Observable.ReturnUnit();

            // SetupObservable lets the view reshape the source first; WillyLoaderView, for
            // instance, holds each value until its animator stream emits.
            var whileLoading =
                loading.SetupObservable(source)
                .DoOnSubscribe(loading.Begin)
                .SelectMany(val => Observable.Select(executeWhileLoading(val), _ => val));

            // Finally runs once per subscription on any termination, pairing every Begin with one
            // End.
            return whileLoading.Finally(loading.End);
        }

        public static IObservable<TResult> ShowLoadingIfTakesLongerThan<TLeft, TRight, TResult>(
            this IObservable<TLeft> withLoader,
            IObservable<TRight> withoutLoader,
            Func<TLeft, TRight, TResult> selector,
            LoaderView loader)
        {
            // Completing this subject is what ends the loader.
            Subject<Unit> loaderSubject = new Subject<Unit>();
            IObservable<TRight> o2 = withoutLoader.Do(_ =>
            {
                // Starts the loader when withoutLoader emits. If withLoader already emitted, the
                // subject is completed, so Begin is followed straight by End.
                loaderSubject.ShowLoading(loader).Subscribe();
            });
            IObservable<TLeft> o1 = withLoader.Do(_ =>
            {
                // Completing the subject ends any loader that was started.
                loaderSubject.OnCompleted();
            });
            // Finally also completes the subject on error or disposal, so a begun loader is always
            // ended.
            return Observable.Zip(o1, o2, selector).Finally(loaderSubject.OnCompleted);
        }
    }
}
