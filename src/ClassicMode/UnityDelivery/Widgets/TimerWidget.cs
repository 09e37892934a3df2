/*
 * Runs a countdown made of a radial fill, a seconds label, an animator and a hurry-up sound.
 * SetUpClock stores the duration, the callback and the disposer and arms the clock. StartClock
 * then samples the UTC clock every frame: it updates the fill on each frame, and the label,
 * animation and sound only when the rounded remaining seconds change. At zero the stream
 * completes, the fill is set to 1 and onFinish runs. StopClock disposes the stream and disarms the
 * clock until the next SetUpClock.
 */
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Utilities.Rx;
using System;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets
{

    [Serializable]
    internal class TimerWidget
    {
        [SerializeField] private Image Fill = null;
        [SerializeField] private Image Background = null;
        [SerializeField] private TextMeshProUGUI Text = null;

        [SerializeField] private AudioClip hurryUpSound = null;
        [SerializeField] private Animator animator = null;
        private IDisposable timeUpFeedback;
        private SoundPlayer soundPlayer;
        private TimeSpan timerTime;
        private DateTime startTime;
        private int remainingSeconds;
        private Action onFinish;
        private Disposer subscriptions;
        /// <summary>
        /// Set by SetUpClock and cleared by StopClock. StartClock does nothing while it is false.
        /// </summary>
        private bool mustStart;

        public void Setup(SoundPlayer soundPlayer)
        {
            this.soundPlayer = soundPlayer;
        }

        public void SetUpClock(int time, Action onFinish, Disposer subscriptions)
        {
            timerTime = TimeSpan.FromSeconds(time);
            remainingSeconds = Seconds(timerTime);
            this.onFinish = onFinish;
            this.subscriptions = subscriptions;
            SetClockTime();
            FillRadial();
            mustStart = true;
            // Deactivating and then reactivating the animator's object restarts its state machine
            // before the new countdown.
            animator.gameObject.SetActive(false);
            animator.gameObject.SetActive(true);
            animator.enabled = true;
        }

        public void StartClock()
        {
            if (!mustStart)
                return;

            startTime = GetNow();
            // For a 20-second clock at 7.4 seconds elapsed, the fill is 7400/20000 = 0.37 and the
            // label reads 13. The Do steps run before TakeWhile, so on the frame the count reaches
            // 0 the label shows 0 and a hurry-up sound is scheduled before completion.
            timeUpFeedback = Observable.EveryUpdate()
                .Select(_ => ElapsedTime())
                .Do(SetRadial)
                .Where(SecondsChanged)
                .Do(_ => SetClockTime())
                .Do(SetAnimation)
                .Do(HurryUpSound)
                .TakeWhile(TimeRemaining)
                .SubscribeToCompletion(() =>
                {
                    EmptyRadial();
                    onFinish();
                });

            subscriptions.Add(timeUpFeedback);
        }

        public void StopClock()
        {
            if (timeUpFeedback != null)
                timeUpFeedback.Dispose();

            mustStart = false;
            StopAnimation();
        }

        private bool SecondsChanged(TimeSpan elapsedTime)
        {
            var newRemainingSeconds = RemainingSeconds(elapsedTime);
            // Stores the new count as a side effect, so the later steps in the same frame read the
            // updated value.
            var remainingSecondsChanged = !newRemainingSeconds.Equals(remainingSeconds);
            if (remainingSecondsChanged)
            {
                remainingSeconds = newRemainingSeconds;
            }
            return remainingSecondsChanged;
        }

        private void SetRadial(TimeSpan elapsedTime)
        {
            // The fill grows from 0 at the start towards 1 as time passes. FillRadial resets it to
            // 0, and EmptyRadial sets it to 1 at the end.
            Fill.fillAmount = Miliseconds(elapsedTime) / (float)Miliseconds(timerTime);
        }

        private void EmptyRadial()
        {
            Fill.fillAmount = 1;
        }

        private void FillRadial()
        {
            Fill.fillAmount = 0;
        }

        private void SetClockTime()
        {
            Text.text = string.Format("{0}", remainingSeconds);
        }

        private void SetAnimation(TimeSpan obj)
        {
            // Above 5 seconds each new second fires beat, exactly at 5 it fires alert, and below 5
            // no trigger is set.
            if (remainingSeconds > 5)
            {
                PlayBeat();
            }
            if (remainingSeconds == 5)
            {
                PlayAlert();
            }
        }

        private void HurryUpSound(TimeSpan elapsedTime)
        {
            // In the last 10 seconds, each new second schedules the sound 100 milliseconds later
            // through a one-shot timer.
            if (remainingSeconds <= 10)
            {
                Observable.Timer(TimeSpan.FromMilliseconds(100))
                    .Do(_ => PlayHurryUp())
                    .Subscribe();
            }
        }

        private bool TimeRemaining(TimeSpan elapsedTime)
        {
            return remainingSeconds > 0;
        }

        private int RemainingSeconds(TimeSpan elapsedTime)
        {
            var remaining = Seconds(timerTime);
            var elapsed = Seconds(elapsedTime);
            // Both values are rounded to whole seconds before subtracting, and the result never
            // goes below 0. Reaching 0 is what ends the countdown.
            return Math.Max(0, remaining - elapsed);
        }

        private int Seconds(TimeSpan timespan)
        {
            return (int)Mathf.Round((float)timespan.TotalSeconds);
        }

        private long Miliseconds(TimeSpan timespan)
        {
            return (int)Mathf.Round((float)timespan.TotalMilliseconds);
        }

        private void PlayHurryUp()
        {
            soundPlayer.Play(hurryUpSound);
        }

        private void StopAnimation()
        {
            animator.enabled = false;
        }
        private void PlayBeat()
        {
            animator.enabled = true;
            animator.SetTrigger("beat");
        }

        private void PlayAlert()
        {
            animator.enabled = true;
            animator.SetTrigger("alert");
        }

        public IObservable<Unit> PlayExtraTime()
        {
            animator.enabled = true;
            animator.SetTrigger("extra");

            var triggerComponent = animator.GetBehaviour<ObservableStateMachineTrigger>();

            // Emits once the current state's update reports more than 20 percent of its playback.
            // The animator needs an ObservableStateMachineTrigger behaviour, because GetBehaviour
            // returns null when there is none.
            return triggerComponent.OnStateUpdateAsObservable().First(info => info.StateInfo.normalizedTime > .2f).AsUnitObservable();
        }

        private TimeSpan ElapsedTime()
        {
            return GetNow() - startTime;
        }

        private DateTime GetNow()
        {
            return DateTime.UtcNow;
        }
    }
}
