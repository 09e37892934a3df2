/*
 * Drives the streaks-mode screen: it lazily builds the view, wires its button events, fills stage
 * widgets from a Challenge and animates the arrows and stage states. There are three entry points.
 * From the dashboard it plays the intro animation, which may then open the rules modal, and it
 * fetches the challenge behind the loader. Present shows a challenge the caller already has, and
 * PresentAfterCompletingStage animates the stage just won and unlocks the next one. A per-second
 * countdown refreshes the screen and refetches when it reaches zero. The intro, fetch, timer and
 * game-start subscriptions share one Disposer, which Hide, Refresh and a start click dispose.
 */
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using UniRx;
using System;
using Garvotor.Fenix.Shared.Core;
using System.Collections.Generic;
using System.Linq;
using Commons.Extensions;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Inventory.Presentation;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.StreaksMode.Core.Actions;
using Garvotor.Fenix.StreaksMode.Core.Domain;
using Garvotor.Fenix.StreaksMode.Presentation.Navigation;
using Garvotor.Fenix.StreaksMode.UnityDelivery;
using Garvotor.Fenix.StreaksMode.UnityDelivery.Views;
using Garvotor.Utilities.Rx;

namespace Garvotor.Fenix.StreaksMode.Presentation
{
	public class StreaksMainPresenter : Hideable
	{
		private readonly LazyInit<UnityStreaksModeScreen> view;
		private readonly LazyInit<StreaksRulesModal> streaksRulesModal;
		private readonly HasEnoughLives hasEnoughLives;
		private readonly HasEnoughCurrency hasEnoughCurrency;
		private readonly QuestionPresenter questionPresenter;
		private readonly OutOfLivesPresenter outOfLivesPresenter;
		private readonly StreaksModeMainNavigator navigator;
		private readonly Func<IObservable<Challenge>> getChallenge;
		private readonly Func<IObservable<Game>> startGame;
		private readonly Disposer subscriptions = new Disposer();
		private readonly StreaksRulesPresenterService streaksRulesPresenterService;
		private readonly Func<bool> isLivesEnabled;
		private readonly Metrics metrics;
		/// <summary>
		/// Last challenge passed to SetChallengeDetails; GoToQuestions hands it to the question
		/// presenter.
		/// </summary>
		private Challenge challenge;
		/// <summary>
		/// Filled only inside the view initialiser in GetView, so every method that indexes it
		/// depends on GetView having run; each entry point calls GetView().Show() first.
		/// </summary>
		private List<StageWidget> stageWidgets;

		protected StreaksMainPresenter()
		{ }

		public StreaksMainPresenter(LazyInit<UnityStreaksModeScreen> view, StartGame startAction, GetChallenge getChallengeAction, 
			HasEnoughLives hasEnoughLives, QuestionPresenter questionPresenter, OutOfLivesPresenter outOfLivesPresenter,
			StreaksModeMainNavigator navigator, LazyInit<StreaksRulesModal> streaksRulesModal, 
			StreaksRulesPresenterService streaksRulesPresenterService, Metrics theMetrics, LoaderView loader)
		{
			this.view = view;
			this.hasEnoughLives = hasEnoughLives;
			this.questionPresenter = questionPresenter;
			this.outOfLivesPresenter = outOfLivesPresenter;
			this.navigator = navigator; 
			this.streaksRulesModal = streaksRulesModal;
			this.streaksRulesPresenterService = streaksRulesPresenterService;
			this.metrics = theMetrics;
			
			// Each call executes the action again and routes it through ShowLoading with the given
			// loader, so each request gets a fresh observable.
			startGame = () => startAction.Execute().ShowLoading(loader);
			getChallenge = () => getChallengeAction.Execute().ShowLoading(loader);
		}
		
		private UnityStreaksModeScreen GetView()
		{
			// Button events and the stage widget list are set up in the initialiser passed to
			// LazyInit, together with the creation of the screen.
			return view.Get(view =>
			{
				view.OnBackButtonClick += GoBack;
				view.OnGameStartButtonClick += OnGameStartClick;
				view.OnRulesButtonClick += OnRulesButtonClick;
				stageWidgets = view.GetStages();
			});
		}
		
		private StreaksRulesModal GetRulesModal()
		{
			return streaksRulesModal.Get();
		}

		public void OnRulesButtonClick()
		{
			// Subscribed without a handler, so opening the rules from the button does not record
			// them as shown, unlike ShowRulesPopUp.
			GetRulesModal().Open().Subscribe();
		}
		
		public virtual void PresentFromDashboard()
		{
			GetView().Show();
			PlayInitialAnimation();
			RequestChallengeData();
		}

		public virtual void Present(Challenge theChallenge)
		{
			GetView().Show();
			SetChallengeDetails(theChallenge);
			SetStagesInitialState(theChallenge);
		}
		
		public virtual void PresentAfterCompletingStage(Challenge theChallenge)
		{
			GetView().Show();
			SetChallengeDetails(theChallenge);
			PlayAdvanceAnimation(theChallenge);
		}

		public void PlayInitialAnimation()
		{
			// The screen's observable emits once the intro passes 90% of its state time, so the
			// rules popup appears near the end of the intro.
			var animation = GetView().PlayInitialAnimation()
                                     .Subscribe(_ => { ShowRulesPopUp(); });
			subscriptions.Add(animation);
		}

		private void RequestChallengeData()
		{
			// Order matters: SetChallengeDetails stores the challenge, fills the widgets and
			// starts the timer before the arrow and stage states are set.
			var getChallengeDataCommand = getChallenge().Do(SetChallengeDetails).Do(SetStagesInitialState)
                                                       .Subscribe();
			subscriptions.Add(getChallengeDataCommand);
		}

		private void ShowRulesPopUp()
		{
			if (streaksRulesPresenterService.ShouldShowModal())
			{
				// The repository is told the modal was shown only after Open emits.
				GetRulesModal().Open().Subscribe(_ => { streaksRulesPresenterService.RulesModalShown(); });
			}
		}

		private void SetChallengeDetails(Challenge theChallenge)
		{
			challenge = theChallenge;
			SetStagesValues(challenge.Stages);
			StartTimer(challenge.RemainingTime);
		}

		/// <summary>
		/// With 4 widgets and a completed challenge, the arrow goes to index 3 and the snapshot
		/// uses 4, so nothing is selected or pending and all four are won. With CurrentStage 1,
		/// widget 1 is selected, 2 and 3 are pending and 0 is won.
		/// </summary>
		private void SetStagesInitialState(Challenge challenge)
		{
			if (challenge.Completed)
			{
				SetArrowsPosition(stageWidgets.Count - 1).Subscribe();
				SetStagesSnapshot(stageWidgets.Count);
			}
			else
			{
				SetArrowsPosition(challenge.CurrentStage).Subscribe();
				SetStagesSnapshot(challenge.CurrentStage);
			}
		}

		private IObservable<Unit> SetArrowsPosition(int currentStage)
		{
			return GetView().SetArrowPosition(currentStage);
		}

		/// <summary>
		/// With CurrentStage 2 and not completed, unlockedStage is 2 and the stage just won is 1:
		/// the arrow moves to 1, then the win animation, sparks and confetti play, then stage 2
		/// unlocks. When completed with 4 widgets, index 3 is animated and nothing unlocks. This
		/// expects at least one stage won, since CurrentStage 0 gives index -1.
		/// </summary>
		private void PlayAdvanceAnimation(Challenge challenge)
		{
			var unlockedStage = challenge.Completed ? stageWidgets.Count : challenge.CurrentStage;
			var lastCompletedStageIndex = unlockedStage - 1;
			var completedStageWidget = stageWidgets[lastCompletedStageIndex];
			
			SetArrowsPosition(lastCompletedStageIndex).Subscribe();
			SetStagesSnapshot(lastCompletedStageIndex);
			
			var playAnimation = completedStageWidget.PlayWinAnimation().Do(_ =>
			{
				completedStageWidget.ShowWinVfx();
				GetView().PlayConfettis();
			});
			
			// The unlock step is appended only while stages remain, so the arrow never targets an
			// index past the last widget.
			if (!challenge.Completed)
			{
				playAnimation = playAnimation.Do(_ => { UnlockNewStage(unlockedStage); });
			}

			playAnimation.Subscribe();
		}

		private void UnlockNewStage(int unlockedStage)
		{
			SetArrowsPosition(unlockedStage)
				.Subscribe(__ =>
				{
					stageWidgets[unlockedStage].PlayUnlockAnimation();
				});
		}
        
		private void StartTimer(int remainingTime)
		{
			// The current value is shown at once. At zero, UpdateTimer already triggers Refresh,
			// so no countdown is started.
			UpdateTimer(remainingTime);

			if (remainingTime == 0)
			{
				return;
			}
            
			var secondsTimer = SecondsTimer.Create(remainingTime);
			var timerSubscription = secondsTimer.Subscribe(UpdateTimer);
			subscriptions.Add(timerSubscription);
		}

		public void UpdateTimer(int remainingTime)
		{
			// For example, 3725 seconds becomes a TimeSpan of 1h 2m 5s; the final text is produced
			// by StringTimeFormatter.
			var time = StringTimeFormatter.FormatToHoursMinutesAndSeconds(TimeSpan.FromSeconds(remainingTime), true);

			GetView().UpdateTime(time);

			if (remainingTime == 0)
			{
				Refresh();
			}
		}

		private void Refresh()
		{
			// Disposing stops the running countdown before a new fetch starts another. Hide then
			// Show on the view re-enables the stage widgets, which resets their states.
			subscriptions.Dispose();
			GetView().Refresh();
			RequestChallengeData();
		}
		
		/// <summary>
		/// The states only switch objects on. Clearing them relies on the widgets' OnEnable, so a
		/// snapshot is applied right after the screen is shown or refreshed.
		/// </summary>
		private void SetStagesSnapshot(int currentStage)
		{
			MarkAsSelected(currentStage);
			MarkFollowingStagesAsPending(currentStage);
			MarkPreviousStagesAsWon(currentStage);
		}

		private void MarkAsSelected(int index)
		{
			if (index < stageWidgets.Count)
			{
				stageWidgets[index].MarkAsSelected();
			}
		}

		private void MarkFollowingStagesAsPending(int currentStageIndex)
		{
			stageWidgets.Skip(currentStageIndex+1).ForEach(stage => stage.MarkAsPending());
		}

		private void MarkPreviousStagesAsWon(int currentStageIndex)
		{
			stageWidgets.Take(currentStageIndex).ForEach(stage => stage.MarkAsWon());
		}

		private void SetStagesValues(IList<Stage> stages)
		{
			// Stage i configures widget i, so there must be at least as many widgets as stages.
			for (int i=0; i<stages.Count; i++)
			{
				var stage = stages[i];
				stageWidgets[i].Setup(stage.RequiredStreak, stage.Reward);
			}
		}

		public virtual void Hide()
		{
			// Checked so that hiding never creates the screen just to hide it.
			if (view.IsInstantiated())
			{
				GetView().Hide();
			}
			subscriptions.Dispose();
		}

		public Type GetViewType()
		{
			return typeof(UnityStreaksModeScreen);
		}

		public void GoBack()
		{
			metrics.LeaveStreaksMode();
			navigator.OnGoBack();
		}
		
		public void OnGameStartClick()
		{
			if (hasEnoughLives.Execute())
			{
				var goToGame = startGame().Subscribe(game => { GoToQuestions(); });
				// Existing subscriptions, including the countdown, are dropped before the start
				// request is tracked. GoToQuestions runs once a game is emitted.
				subscriptions.Dispose();
				subscriptions.Add(goToGame);	
			}
			else
			{
				// Without enough lives no game is started and the out-of-lives flow opens instead.
				outOfLivesPresenter.Present(OutOfLivesReferral.StreaksMode);
			}
		}

		private void GoToQuestions()
		{
			Hide();
			questionPresenter.Present(challenge);
		}
	}
}
