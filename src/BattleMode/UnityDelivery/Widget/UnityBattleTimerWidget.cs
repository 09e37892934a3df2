/*
 * Countdown label for a battle. Each SetTime call rewrites the text, switches a pulsing scale
 * tween on or off, and blends the text color toward a hurry color. The hurryUp flag records
 * whether the tween is on, so ToggleTweener acts only on changes. The tween's subscription is held
 * in a Disposer that is disposed when the tween stops. Disabling the object stops the tween, and
 * enabling it resets the scale.
 */
using System;
using Garvotor.Fenix.BattleMode.Presentation.Widget;
using Garvotor.Fenix.UnityDelivery.Widgets;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Garvotor.Fenix.BattleMode.UnityDelivery.Widget
{
    public class UnityBattleTimerWidget : MonoBehaviour, BattleTimerWidget
    {
        /// <summary>
        /// The tween plays at or below this many seconds, and the color blend is measured from the
        /// same value.
        /// </summary>
        private const float SecondsToStartTweener = 10f;
        [SerializeField] private TextMeshProUGUI timerLabel;
        [SerializeField] private ScaleTweener scaleTweener;
        [SerializeField] private Color normalColor;
        [SerializeField] private Color hurryColor;
        private Translator translator;
        private readonly Disposer subscriptions = Disposer.Create();
        private bool hurryUp;

        private void OnEnable()
        {
            scaleTweener.transform.localScale = Vector3.one;
        }

        private void OnDisable()
        {
            ToggleTweener(false);
        }

        public void Setup(Translator translator)
        {
            this.translator = translator;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void SetTime(float seconds)
        {
            SetLabel(seconds);
            // The comparison is inclusive: 10.0 seconds turns the tween on, while 10.5 turns it
            // off.
            ToggleTweener(seconds <= SecondsToStartTweener);
            SetColor(seconds);
        }

        private void SetLabel(float seconds)
        {
            // Below one second a translated text replaces the digits, so a value of 0.4 never
            // shows as 00:00.
            if (seconds < 1f)
            {
                timerLabel.text = translator.Translate("TID_almost_over");
            }
            else
            {
                TimeSpan timeSpan = TimeSpan.FromSeconds(seconds);
                string formattedTime = CreateFormattedTime(timeSpan);
                timerLabel.text = formattedTime;
            }
        }

        private void ToggleTweener(bool newState)
        {
            if (newState == hurryUp)
            {
                return;
            }

            hurryUp = newState;

            if (hurryUp)
            {
                var tweenerSubscription = scaleTweener.Play().Subscribe();
                subscriptions.Add(tweenerSubscription);
            }
            else
            {
                // Disposing stops the tween's subscription, and the scale is reset so the label is
                // not left partly enlarged.
                subscriptions.Dispose();
                scaleTweener.transform.localScale = Vector3.one;
            }
        }

        private void SetColor(float seconds)
        {
            // Color.Lerp clamps its factor to 0..1, so the label is fully normal at 10 seconds or
            // more and fully hurry-colored at 9 or less. For example, 9.5 seconds gives a factor
            // of 0.5, which is a halfway blend.
            timerLabel.color = Color.Lerp(normalColor, hurryColor, SecondsToStartTweener - seconds);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private static string CreateFormattedTime(TimeSpan span)
        {
            // Hours appear only once the span reaches a full hour: 3725 seconds prints 01:02:05,
            // while 125 seconds prints 02:05.
            return (int) span.TotalHours > 0 ? FormatTimeWithHours(span) : FormattedTimeWithoutHours(span);
        }

        private static string FormattedTimeWithoutHours(TimeSpan span)
        {
            return $"{span.Minutes:D2}:{span.Seconds:D2}";
        }

        private static string FormatTimeWithHours(TimeSpan span)
        {
            // TotalHours is used rather than Hours, so spans past a day keep counting; for
            // example, 25 hours prints 25:00:00.
            return $"{(int) span.TotalHours:D2}:{span.Minutes:D2}:{span.Seconds:D2}";
        }
    }
}
