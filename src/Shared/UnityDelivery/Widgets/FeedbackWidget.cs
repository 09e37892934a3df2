/*
 * Each Show method takes one shared path: it activates the banner, fills the localized text by
 * key, plays the sound, then fires an Animator trigger and returns an observable that waits for
 * the animation to finish. The banner stays active afterwards until HideFeedback is called.
 */
using System;
using Garvotor.Fenix.Utils;
using Garvotor.UnityTranslationClient;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets
{
    /// <summary>
    /// The banner shown after an answer: correct, incorrect, try again or time up. Each Show
    /// completes when its animation ends.
    /// </summary>
    public class FeedbackWidget : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        [SerializeField] private ParameterizedLocalizedTextMeshPro message;
        [SerializeField] private AudioClip correctSound;
        [SerializeField] private AudioClip incorrectSound;
        [SerializeField] private AudioClip timeUpSound;

        /// <summary>
        /// Set by Setup, which must run before any Show, or playing the sound fails.
        /// </summary>
        private SoundPlayer soundPlayer;

        public void Setup(SoundPlayer soundPlayer)
        {
            this.soundPlayer = soundPlayer;
        }

        public void HideFeedback()
        {
            gameObject.SetActive(false);
        }

        public IObservable<Unit> ShowCorrectFeedback(string textKey)
        {
            return ShowFeedback(textKey, "correct", correctSound);
        }

        public IObservable<Unit> ShowIncorrectFeedback(string textKey)
        {
            return ShowFeedback(textKey, "incorrect", incorrectSound);
        }

        public IObservable<Unit> ShowSecondChanceFeedback(string textKey)
        {
            // Second chance reuses the incorrect sound with its own trigger.
            return ShowFeedback(textKey, "secondChance", incorrectSound);
        }

        public IObservable<Unit> ShowTimeUpFeedback(string textKey)
        {
            return ShowFeedback(textKey, "timeUp", timeUpSound);
        }

        private IObservable<Unit> ShowFeedback(string textKey, string trigger, AudioClip sound)
        {
            // These steps run as soon as the method is called, not when the returned observable is
            // subscribed.
            gameObject.SetActive(true);
            message.RefreshByPositionWithKey(textKey);
            soundPlayer.Play(sound);
            return animator.SetTriggerAndWaitCompletition(trigger);
        }
    }
}
