/*
 * Unity component that fades a spinner in and out through a CanvasGroup and counts overlapping
 * loads. Begin and End adjust the counter: the first Begin fades in, and the End that returns it
 * to zero fades out. Each fade cancels the running one and starts from the current alpha. Fade
 * length is capped by the time since the previous fade started, so a spinner that was shown only
 * briefly also fades out quickly.
 */
using System;
using Garvotor.Utilities;
using Garvotor.Utilities.Rx;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Loader.UnityDelivery
{
    [RequireComponent(typeof(CanvasGroup))]
    public class SpinnerLoaderView : MonoBehaviour, LoaderView
    {
        private CanvasGroup canvasGroup;
        private int inProgress;
        private DateTime beginTimestamp;
        private IDisposable tween;

        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            // Starts transparent and inactive until the first Begin.
            canvasGroup.alpha = 0;
            gameObject.SetActive(false);
        }

        public void Begin()
        {
            inProgress++;
            // Nested Begins only raise the count, so the spinner stays up until every load has
            // ended.
            if (inProgress == 1)
            {
                FadeIn();
            }
        }

        public void End()
        {
            inProgress--;
            if (inProgress == 0)
            {
                FadeOut();
            }
        }

        private void FadeIn()
        {
            float duration = GetTweenDuration(0.2f);
            beginTimestamp = DateTime.UtcNow;
            gameObject.SetActive(true);
            // Disposing an unfinished fade-out also drops its completion callback, so that
            // callback cannot deactivate the spinner that is now fading in.
            tween?.Dispose();
            // Starting from the current alpha lets an interrupted fade reverse smoothly.
            tween = RxTween.Make(canvasGroup.alpha, 1f, duration, Easings.QuadOut)
                .Compose(UpdateAlpha)
                .Subscribe();
        }

        private void FadeOut()
        {
            float duration = GetTweenDuration(0.15f);
            beginTimestamp = DateTime.UtcNow;
            tween?.Dispose();
            tween = RxTween.Make(canvasGroup.alpha, 0, duration, Easings.QuadIn)
                .Compose(UpdateAlpha)
                .SubscribeToCompletion(() => gameObject.SetActive(false));
        }

        private float GetTweenDuration(float maxDuration)
        {
            float timeSpent = (float) (DateTime.UtcNow - beginTimestamp).TotalSeconds;
            // Example: End arrives 0.05 s after fade-in began, so the fade-out lasts min(0.05,
            // 0.15) = 0.05 s. The first fade-in measures from the default timestamp, so it gets
            // the full 0.2 s.
            float duration = Mathf.Min(timeSpent, maxDuration);
            return duration;
        }

        private IObservable<Unit> UpdateAlpha(IObservable<float> param)
        {
            return param.Do(t => canvasGroup.alpha = t).AsUnitObservable();
        }

        public IObservable<T> SetupObservable<T>(IObservable<T> source)
        {
            // Returns the source unchanged; this view adds no delay.
            return source;
        }
    }
}
