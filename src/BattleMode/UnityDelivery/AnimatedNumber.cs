/*
 * Counts a label toward a target one unit at a time and plays the "PlayScale" animator trigger on
 * each step. It needs a TextMeshProUGUI and an Animator on the same object.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.UnityDelivery
{
    public class AnimatedNumber : MonoBehaviour
    {
        /// <summary>
        /// Each step fires the trigger, waits this long, sets the label, then waits
        /// SecondsForNextAnim. Going from 3 to 5 takes two steps of 0.249 s, about half a second.
        /// </summary>
        private const float SecondsToSetLabel = 0.083f;
        private const float SecondsForNextAnim = 0.166f;

        private IDisposable animSubscription;
        private int target;
        private int current;

        public void ForceValue(int value)
        {
            SetValue(value);
            SetTarget(value);
        }

        public void SetTarget(int value)
        {
            // Disposing cancels a pending step, so the next run starts from the last value shown.
            animSubscription?.Dispose();
            target = value;
            AnimateIfNeeded();
        }

        private void SetValue(int value)
        {
            current = value;
            GetComponent<TextMeshProUGUI>().text = current.ToString();
        }

        /// <summary>
        /// If the object is disabled mid-count, the label snaps to the target instead of stopping
        /// partway.
        /// </summary>
        private void OnDisable()
        {
            if (animSubscription != null)
            {
                ForceValue(target);
                animSubscription.Dispose();
            }
        }

        private void OnEnable()
        {
            AnimateIfNeeded();
        }

        private void AnimateIfNeeded()
        {
            if (current == target) return;

            var animation = Observable.ReturnUnit();

            if (target > current)
            {
                animation = AnimateToValue(current + 1);
            }
            else if (target < current)
            {
                animation = AnimateToValue(current - 1);
            }

            animSubscription = animation.Subscribe(_ => AnimateIfNeeded());
        }

        private IObservable<Unit> AnimateToValue(int newValue)
        {
            return Observable.ReturnUnit()
                .Do(_ => TriggerAnim())
                .Delay(TimeSpan.FromSeconds(SecondsToSetLabel))
                .Do(_ => SetValue(newValue))
                .Delay(TimeSpan.FromSeconds(SecondsForNextAnim));
        }

        private void TriggerAnim()
        {
            GetComponent<Animator>().SetTrigger("PlayScale");
        }
    }
}
