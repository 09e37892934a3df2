/*
 * Drives a lives counter view by showing the current lives count, then either running a countdown
 * to the next refill or marking the counter full, and finally toggling the infinite-lives display.
 * The view stays hidden from construction until Present runs. Each refill event from the service
 * re-runs Present with infinite lives off. Countdown subscriptions go into the injected disposer,
 * so the owner of that disposer stops the timers by disposing it.
 */
using System;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;
using UnityEngine;
using static Functional.Maybe.MaybeConvertions;
using static Functional.Maybe.MaybeSideEffects;

namespace Garvotor.Fenix.Inventory.Core.Presentation
{
	public class LivesCounterWidgetPresenter
	{
		private readonly LivesCounterWidget view;
		private readonly Func<Currency, int> getCurrency;
		private readonly Disposer subscriptions;

		private readonly Func<Maybe<int>> getLivesRefillSeconds;
		private IDisposable timerSubscription;

		protected LivesCounterWidgetPresenter()
		{
		}

		public LivesCounterWidgetPresenter(LivesCounterWidget widget, GetCurrency getCurrencyAction, LivesRefillService livesRefillService, Disposer disposer)
		{
			view = widget;
			subscriptions = disposer;
			getCurrency = getCurrencyAction.Execute;
			getLivesRefillSeconds = livesRefillService.SecondsUntilNextRefill;
			livesRefillService.OnLivesRefill += LivesRefill;
			
			view.Hide();
		}

		public virtual void Present(bool infiniteLives)
		{
			UpdateLivesCounter();
			UpdateLivesTimer();
			
			view.ToggleInfiniteLives(infiniteLives);
		}

		public void LivesRefill()
		{
			Present(false);
		}

		/// <summary>
		/// A value from the refill service starts a countdown of that many seconds; no value means
		/// no refill is pending, so the view shows its full state.
		/// </summary>
		private void UpdateLivesTimer()
		{
			getLivesRefillSeconds()
				.Do(StartTimer)
				.DoWhenAbsent(SetTimerFull);
		}

		private void StartTimer(int secondsToFinish)
		{
			timerSubscription = view
				.StartTimer(secondsToFinish)
				.Subscribe();
			subscriptions.Add(timerSubscription);
		}

		private void SetTimerFull()
		{
			view.SetFull();
		}

		private void UpdateLivesCounter()
		{
			var currentLives = getCurrency(Currency.Lives);
			view.Show(currentLives);
		}
	}
}
