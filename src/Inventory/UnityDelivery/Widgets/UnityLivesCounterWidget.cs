/*
 * Unity view for the lives counter. It shows the lives count, a countdown text updated every frame
 * and a translated full label. When an infinite-lives sign is assigned, that sign can replace the
 * count.
 */
using System;
using Garvotor.Fenix.DevelopmentTools;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Translation;
using Garvotor.Fenix.Inventory.Core.Presentation;
using TMPro;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Inventory.UnityDelivery.Widgets
{
    public class UnityLivesCounterWidget : MonoBehaviour, LivesCounterWidget
    {
        [SerializeField]
        private TextMeshProUGUI currentLivesText;

        [SerializeField]
        private TextMeshProUGUI timerText;

        [CanBeNull]
        [SerializeField]
        private GameObject infiniteSign;

        private Translator translator;
        private const string TidFull = "TID_full";

        /// <summary>
        /// Must be called before SetFull, which reads translator.
        /// </summary>
        public void SetUp(Translator theTranslator)
        {
            translator = theTranslator;
        }

        public void Show(int currentAmountOfLives)
        {
            currentLivesText.text = currentAmountOfLives.ToString();
            gameObject.SetActive(true);
        }

        public IObservable<int> StartTimer(int secondsUntilNextLive)
        {
            // The start time is taken when StartTimer is called, not on subscribe, so a late
            // subscriber sees less time left.
            var startTime = DateTime.UtcNow;
            // Rounding up keeps 0 off the display: with 60 seconds, 0.3 s elapsed shows 60 and
            // 59.5 s shows 1, and the stream completes once 60 s have passed.
            return Observable.EveryUpdate()
                    .Select(_ => (float)(DateTime.UtcNow - startTime).TotalSeconds)
                    .TakeWhile(time => time < secondsUntilNextLive)
                    .Select(time => (int)Mathf.Ceil(secondsUntilNextLive - time))
                    .Do(SetTimeUpFeedback)
                ;
        }

        private void SetTimeUpFeedback(int remainingSecondsUntilNextLive)
        {
            timerText.text = StringTimeFormatter.FormatToHoursMinutesAndSeconds(TimeSpan.FromSeconds(remainingSecondsUntilNextLive), true);
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SetFull()
        {
            timerText.text = translator.Translate(TidFull);
        }

        public void ToggleInfiniteLives(bool isActive)
        {
            // Without an infinite sign assigned, the lives count stays as it is.
            if (infiniteSign == null)
            {
                return;
            }
            currentLivesText.gameObject.SetActive(!isActive);
            infiniteSign.SetActive(isActive);
        }
    }
}
