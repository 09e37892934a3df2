using System;
using Garvotor.Utilities;
using Garvotor.Utilities.Rx;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.UnityDelivery.Widgets
{
    /// <summary>
    /// Fades the colour of the object's Graphic from one colour to the other and back; with loop
    /// set it keeps flashing until the subscription is disposed or the object is disabled.
    /// </summary>
    public class ColorTweener : MonoBehaviour
    {
        public Color from;
        public Color to;
        [SerializeField] private float duration = 0.5f;
        [SerializeField] private bool loop = true;

        public IObservable<Unit> Play()
        {
            var graphic = GetComponent<Graphic>();
            var flash = RxTween.Make(0f, 1f, duration, Easings.QuadInOut)
                .Concat(RxTween.Make(1f, 0f, duration, Easings.QuadInOut))
                .Do(t => graphic.color = Color.Lerp(from, to, t))
                .AsUnitObservable();
            return loop ? flash.RepeatUntilDisable(gameObject) : flash;
        }
    }
}
