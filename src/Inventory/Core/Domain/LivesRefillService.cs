/*
 * Tracks when the next life refill is due and acts on it. SetRefillData takes counts and timing
 * from a lives sync, schedules a local notification for full lives, stores the next refill as an
 * absolute UTC time and arms a per-frame timer. When the timer passes, Refill runs
 * SynchronizeLives, whose result calls SetRefillData again, so each sync arms the next timer. The
 * public synchronizeLives field must be assigned before a timer fires or a life is spent from
 * full.
 */
using System;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Translation;
using Functional.Maybe;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Inventory.Core.Domain
{
    public class LivesRefillService
    {
        /// <summary>
        /// Raised at the end of every SetRefillData call that passes the feature check; it starts
        /// with an empty handler, so raising it needs no null check.
        /// </summary>
        public event Action OnLivesRefill = () => { };

        public Actions.SynchronizeLives synchronizeLives;

        private readonly Clock clock;
        private readonly LocalNotificationsService localNotificationsService;
        private readonly Translator translator;
        private readonly Func<bool> isLivesEnabled;
        private readonly Action addOneLife;

        private Maybe<DateTime> nextRefillTime;
        private IDisposable refillTimerSubscription;
        private bool livesAreFull;

        protected LivesRefillService()
        {
        }

        public LivesRefillService(Clock clock, LocalNotificationsService localNotificationsService,
            Translator translator, FeatureChecker featureChecker)
        {
            this.clock = clock;
            this.localNotificationsService = localNotificationsService;
            this.translator = translator;
            isLivesEnabled = featureChecker.IsLivesEnabled;

            nextRefillTime = Maybe<DateTime>.Nothing;
        }

        public virtual Maybe<int> SecondsUntilNextRefill()
        {
            return nextRefillTime.Select(GetRemainingSeconds);
        }

        public void SetRefillData(int currentLives, int livesLimit, int secondsBetweenRefills,
            Maybe<int> secondsUntilNextRefill)
        {
            // With lives disabled, nothing is stored, no timer starts and no event fires.
            if (!isLivesEnabled())
            {
                return;
            }

            livesAreFull = currentLives >= livesLimit;
            var secondsUntilFullTochange = CalculateSecondsUntilFullLives(currentLives, livesLimit, secondsUntilNextRefill, secondsBetweenRefills);

            secondsUntilFullTochange.Do(ScheduleFullRefillLocalNotification);
            // Stored as an absolute time, so SecondsUntilNextRefill keeps counting down between
            // syncs without new server data.
            nextRefillTime = secondsUntilNextRefill.Select((it) => clock.NowInUTC().AddSeconds(it));

            StartRefillTimer();

            OnLivesRefill();
        }

        private Maybe<int> CalculateSecondsUntilFullLives(int currentLives, int livesLimit, Maybe<int> secondsUntilNextRefill,
            int secondsBetweenRefills)
        {
            return secondsUntilNextRefill.Select(nextRefill =>
            {
                var livesNotFull = (livesLimit - currentLives);
                // The last missing life arrives after the next refill plus one full interval for
                // each further missing life. For example, with a limit of 5, 3 lives, 120 s to the
                // next refill and 600 s between refills: 120 + 600 * 1 = 720.
                return nextRefill + secondsBetweenRefills * (livesNotFull - 1);
            });
        }

        private void StartRefillTimer()
        {
            if (refillTimerSubscription != null)
            {
                // Only one timer is live at a time; a new sync replaces the previous countdown.
                refillTimerSubscription.Dispose();
            }

            refillTimerSubscription = SecondsUntilNextRefill()
                .Select(seconds => DateTime.Now.AddSeconds(seconds))
                .SelectOrElse<DateTime, IDisposable>(
                    finishTime =>
                    {
                        // Polls once per frame and takes only the first frame at or past the
                        // finish time, so Refill runs once per armed timer.
                        return Observable.EveryUpdate().Where(_ => DateTime.Now >= finishTime).First()
                            .Subscribe(_ => { Refill(); });
                    },
                    () => null);
        }

        private void Refill()
        {
            synchronizeLives.Execute().Subscribe();
        }

        private int GetRemainingSeconds(DateTime time)
        {
            // Rounds up; for example, 2.1 seconds left reports 3.
            return (int) Mathf.Ceil((float) (time - clock.NowInUTC()).TotalSeconds);
        }

        private void ScheduleFullRefillLocalNotification(int secondsFromNow)
        {
            localNotificationsService.Schedule(secondsFromNow, "FullRefill", translator.Translate("TID_lives_fill"));
        }

        public virtual void ReactToSpentLife()
        {
            IDisposable spentLifeSubscription = null;
            if (livesAreFull)
            {
                spentLifeSubscription = synchronizeLives.Execute().Subscribe(
                    _ => {},
                    () => { spentLifeSubscription.Dispose(); }
                );
            }
        }
    }
}
