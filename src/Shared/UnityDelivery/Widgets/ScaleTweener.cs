using System;
using Garvotor.Utilities;
using Garvotor.Utilities.Rx;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.UnityDelivery.Widgets
{
    /// <summary>
    /// Pops the object's scale up to peakScale and back to one; with loop set it keeps pulsing
    /// until the subscription is disposed or the object is disabled.
    /// </summary>
    public class ScaleTweener : MonoBehaviour
    {
        [SerializeField] private Vector3 peakScale = new Vector3(1.2f, 1.2f, 1f);
        [SerializeField] private float duration = 0.3f;
        [SerializeField] private bool loop;

        public IObservable<Unit> Play()
        {
            var pulse = RxTween.Make(Vector3.one, peakScale, duration / 2, Easings.QuadOut)
                .Concat(RxTween.Make(peakScale, Vector3.one, duration / 2, Easings.QuadIn))
                .Do(scale => transform.localScale = scale)
                .AsUnitObservable();
            return loop ? pulse.RepeatUntilDisable(gameObject) : pulse;
        }
    }
}
