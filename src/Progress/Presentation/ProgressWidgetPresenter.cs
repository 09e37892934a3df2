/*
 * Shows a user's progress on a widget. It fetches the progress behind a loader, then either shows
 * the finished state or replays the progress as a chain of animations. Each tween point runs seven
 * steps in order: crown, bar fill, character popup, character enabling, bar reset, next-level
 * label and stage unlock. Each step starts only after the previous observable emits. Completing a
 * stage advances it, credits gold and stage rewards, and opens a congratulations modal. After that
 * modal closes, the presenter either flags a stage unlock for the collections screen or presents
 * the updated progress again. The flags and the last progress are shared between the chain and the
 * collections button handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Crackme.Core.Utils.Extensions;
using Garvotor.Fenix.AppRater;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.Home.Presentation.Navigation;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Progress.Core.Actions;
using Garvotor.Fenix.Progress.Core.Domain;
using Garvotor.Fenix.Progress.Infrastructure;
using Garvotor.Fenix.Progress.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.Fenix.Tutorial.Presentation.Events;
using Garvotor.Utilities.Rx;
using UniRx;

namespace Garvotor.Fenix.Progress.Presentation
{
	public class ProgressWidgetPresenter
	{
		/// <summary>
		/// Number of character slots on the widget. It bounds the character button loops and is the
		/// modulus used to count enabled characters.
		/// </summary>
		private const int LevelsPerStage = 6;
		private readonly ProgressWidget widget;
		private readonly LazyInit<ProgressCharacterModal> characterModal;
		private readonly LazyInit<ProgressCongratulationsModal> congratulationsModal;
		private readonly BannerService bannerService;
		private readonly FenixAppRater appRater;
		private readonly FeatureChecker featureChecker;
		private readonly HomeNavigator homeNavigator;
		/// <summary>
		/// Each call runs the action's Execute again and passes its observable to
		/// Loader.ShowLoading along with the loader view.
		/// </summary>
		private readonly Func<IObservable<UserProgress>> advanceStage;
		private readonly Func<IObservable<UserProgress>> retrieveUserProgress;
		private readonly Action<Currency, int, AddCurrency.Concept> addCurrency;
		private readonly Metrics metrics;
		private readonly Disposer subscriptions;
		private readonly InventoryService inventoryService;
		private readonly SynchronizeInventory synchronizeInventory;
		private readonly TutorialEventPublisher tutorialEventPublisher;
		private readonly Func<int, int> getLevelReward;
		private readonly ProgressPresenterService progressService;
		/// <summary>
		/// Set only after the congratulations modal closes while the progress screen feature is
		/// enabled. It is read when the animation ends and passed to the navigator. Present clears
		/// it on each emission.
		/// </summary>
		private bool stageUnlock;
		/// <summary>
		/// The last presented progress, replaced by the advanced progress after a stage unlock. It
		/// is handed to the collections navigation.
		/// </summary>
		private UserProgress localUserprogress;
		/// <summary>
		/// Set by any crown animation that is not a snapshot. Present only tries the app rater when
		/// it is true after the chain emits.
		/// </summary>
		private bool hasWonCrown;


		/// <summary>
		/// Starts with an empty delegate, so raising the event with no subscribers does not throw.
		/// </summary>
		public event Action<int> OnLevelUpdate = delegate { };
		/// <summary>
		/// Cleared while an animation chain runs, so the widget's collections button does nothing
		/// until the chain's last step sets it back.
		/// </summary>
		private bool collectionScreenEnable = true;

		/// <summary>
		/// Leaves every readonly field null.
		/// </summary>
		protected ProgressWidgetPresenter()
		{
		}

		public ProgressWidgetPresenter(ProgressWidget widget,
			ImageProvider collectionImageProvider,
			LazyInit<ProgressCharacterModal> characterModal,
			LazyInit<ProgressCongratulationsModal> congratulationsModal,
			ProgressPresenterService progressService,
			BannerService bannerService,
			AdvanceStage advanceStageAction,
			RetrieveUserProgress retrieveUserProgressAction,
			AddCurrency addCurrencyAction,
			Metrics metrics,
			Disposer subscriptions,
			AppSettingsService appSettingsService,
			InventoryService inventoryService,
			SynchronizeInventory synchronizeInventory,
			TutorialEventPublisher tutorialEventPublisher,
			FenixAppRater appRater,
			FeatureChecker featureChecker,
			HomeNavigator homeNavigator,
			LoaderView loader)
		{
			this.widget = widget;
			this.characterModal = characterModal;
			this.congratulationsModal = congratulationsModal;
			this.bannerService = bannerService;
			this.metrics = metrics;
			this.progressService = progressService;
			this.subscriptions = subscriptions;
			this.inventoryService = inventoryService;
			this.synchronizeInventory = synchronizeInventory;
			this.tutorialEventPublisher = tutorialEventPublisher;
			this.appRater = appRater;
			this.featureChecker = featureChecker;
			this.homeNavigator = homeNavigator;
			// The widget's collections event goes through GoToCollectionsScreen, so the feature
			// flag and the animation flag both gate it.
			widget.Setup(collectionImageProvider);
			widget.OnShowCollections += GoToCollectionsScreen;
			advanceStage =  () => Loader.Presentation.Loader.ShowLoading(advanceStageAction.Execute(), loader);
			retrieveUserProgress = () => Loader.Presentation.Loader.ShowLoading(retrieveUserProgressAction.Execute(), loader);
			// Reads the app settings on every call instead of keeping a copy.
			getLevelReward = (level) => appSettingsService.Get().UserProgressConfig.GetLevelReward(level);
			addCurrency = addCurrencyAction.Execute;
		}

		public virtual void Present()
		{
			// On each progress emission the two flags are reset before that run's chain starts, so
			// crown and unlock state never carry over between runs.
			var subscription = retrieveUserProgress()
				.Do(_ => hasWonCrown = false)
				.Do(_ => stageUnlock = false)
				.SelectMany(userProgress => PresentProgress(userProgress))
				.Where(_ => hasWonCrown)
				.Subscribe(_ => appRater.AttemptToShow());
			// The subscription is stored in the Disposer passed in by the caller, so it is
			// released along with that Disposer.
			subscriptions.Add(subscription);
		}

		private IObservable<Unit> PresentProgress(UserProgress userProgress)
		{
			// Raised with the final level before any animation plays. SetNextLevel raises it again
			// for each point.
			OnLevelUpdate(userProgress.GetLevel());
			localUserprogress = userProgress;
			var animation = Observable.ReturnUnit();
			if (userProgress.IsInProgress())
			{
				animation = AnimateProgress(userProgress);
			}
			else
			{
				widget.ShowFinished();
			}

			return animation;
		}

		private IObservable<Unit> AnimateProgress(UserProgress userProgress)
		{
			collectionScreenEnable = false;
			var progressTween = progressService.GetProgressTween(userProgress);
			var steps = progressTween.Tween();
			// The stage of the target progress. Because it is set on the widget before the steps
			// run, the widget shows that stage for the whole animation.
			var toStage = progressTween.to.GetStage().Value;
			// Metrics are sent up front, before any step is animated.
			SendLevelAdvanceMetrics(steps, toStage.StageNumber);
			widget.ShowInProgress();
			// Character buttons do nothing during the animation. They are rebuilt from the target
			// progress once the chain completes.
			RemoveCharacterActions();
			SetStage(toStage);
			var animation = Observable.ReturnUnit();
			// Appends seven steps per point with SelectMany, so point N+1 starts only after point
			// N's UnlockStage emits. For example, two points give fourteen steps in sequence.
			steps.ForEach(points =>
			{
				animation = animation.SelectMany(_ => AnimateCrown(points))
					.SelectMany(_ => SetBarProgress(points))
					.SelectMany(_ => ShowCharacterPopup(points))
					.SelectMany(_ => SetCharactersEnabled(points))
					.SelectMany(_ => ResetBarProgress(points))
					.SelectMany(_ => SetNextLevel(points))
					.SelectMany(_ => UnlockStage(points));
			});
			animation = animation.SelectMany(_ => DoPublish(new ShowProgressEvent(userProgress)).AsUnitObservable());
			animation = animation.Do(_ => SetCharacterActions(progressTween.to));
			animation = animation.Do(_ => collectionScreenEnable = true);
			animation = animation.Do(_ =>
			{
				// Only OnStageAdvanced sets stageUnlock, and only when the progress screen feature
				// is on. Navigation therefore happens here, after all the steps.
				if (stageUnlock)
				{
					GoToCollectionsScreen();
				}
			});
			return animation;
		}

		private void SendLevelAdvanceMetrics(List<ProgressTween.Point> steps, int stageNumber)
		{
			// This is a deferred query that is enumerated twice. For example, level-ups to levels
			// 3 and 4 with rewards 10 and 20 send two ProgressLevelUp calls and then
			// CurrencyEarned with 30. The gold balance passed alongside is the inventory's current
			// amount.
			var levelsUp = steps.Where(step => step.LevelChanged)
				.Select(step => step.Progress.GetLevel());
			
			levelsUp.ForEach(level => metrics.ProgressLevelUp(level, stageNumber, getLevelReward(level)));
			
			var obtainedGoldSum = levelsUp.Select(level => getLevelReward(level)).Sum();
			if (obtainedGoldSum > 0)
			{
				var gold = inventoryService.Get(Currency.Gold);
				metrics.CurrencyEarned(Currency.Gold, obtainedGoldSum, gold, AddCurrency.Concept.LevelUp);
			}
		}

		private void SetStage(Stage stage)
		{
			// The widget receives the stage number and the level returned for index 1.
			var lastLevelInStage = stage.GetLevelFromIndex(1);
			widget.SetStage(stage.StageNumber, lastLevelInStage);
		}

		private IObservable<Unit> AnimateCrown(ProgressTween.Point point)
		{
			// Snapshot points skip the crown and leave hasWonCrown as it was.
			if (point.Snapshot)
			{
				return Observable.ReturnUnit();
			}

			return widget.AnimateCrown()
				.Do(_ => hasWonCrown = true);
		}

		private IObservable<Unit> SetBarProgress(ProgressTween.Point point)
		{
			var progress = point.Progress;
			var stage = progress.GetStage().Value;
			var minPointsToLevel = stage.GetPointsNeededForLevel(progress.GetLevel());
			var nextLevelMinPoints = stage.GetPointsNeededForLevel(progress.GetLevel() + 1);
			// The bar spans one level's points. For example, if level 2 starts at 100 and level 3
			// at 150, the span is 50. With 120 points and no level-up the fill is 20 of 50; on a
			// level-up or a stage completion it fills to 50. Snapshot points are not animated.
			var levelUpPoints = nextLevelMinPoints - minPointsToLevel;
			var fillValue = LevelUp(point) ? levelUpPoints : progress.GetPoints() - minPointsToLevel;
			return widget.SetBarProgress(fillValue, levelUpPoints, !point.Snapshot);
		}

		private static bool LevelUp(ProgressTween.Point point)
		{
			return point.LevelChanged || point.StageCompleted;
		}

		private IObservable<Unit> ShowCharacterPopup(ProgressTween.Point point)
		{
			if (LevelUp(point))
			{
				var progress = point.Progress;
				// A completed stage reports the level after the current one. For example,
				// completing at level 6 shows the popup and reward for level 7.
				var levelTo = point.StageCompleted ? progress.GetLevel() + 1 : progress.GetLevel();
				var reward = getLevelReward(levelTo);
				var delay = widget.DelayBeforeCharacterPopup();
				// The popup appears after the widget's delay, and the chain resumes only when the
				// modal closes.
				return delay.SelectMany(_ => ShowCharacterUnlock(levelTo, reward));
			}

			return Observable.ReturnUnit();
		}

		private IObservable<Unit> ResetBarProgress(ProgressTween.Point point)
		{
			if (LevelUp(point))
			{
				var progress = point.Progress;
				var stage = progress.GetStage().Value;
				var minPointsToLevel = stage.GetPointsNeededForLevel(progress.GetLevel());
				var nextLevelMinPoints = stage.GetPointsNeededForLevel(progress.GetLevel() + 1);
				var levelUpPoints = nextLevelMinPoints - minPointsToLevel;
				// Empties the bar immediately, using the same span as SetBarProgress. The
				// observable returned by the widget is not subscribed here.
				widget.SetBarProgress(0, levelUpPoints, false);
			}

			return Observable.ReturnUnit();
		}

		private IObservable<Unit> SetCharactersEnabled(ProgressTween.Point point)
		{
			var progress = point.Progress;
			var stage = progress.GetStage().Value;
			var stageLastLevel = stage.GetLevelFromIndex(1);
			// The level modulo six, plus one when the stage is completed. For example, level 8
			// gives 2, and level 6 with a completed stage gives 0 + 1 = 1.
			var enableCharacters = progress.GetLevel() % LevelsPerStage;
			if (point.StageCompleted)
			{
				enableCharacters++;
			}

			widget.EnableCharacters(enableCharacters, stageLastLevel);
			return Observable.ReturnUnit();
		}

		private IObservable<Unit> SetNextLevel(ProgressTween.Point point)
		{
			var progress = point.Progress;
			widget.SetNextLevel(progress.GetLevel() + 1);
			OnLevelUpdate(progress.GetLevel());
			return Observable.ReturnUnit();
		}

		private IObservable<Unit> UnlockStage(ProgressTween.Point progressStep)
		{
			// Only points that complete a stage call advanceStage, which shows the loader.
			if (!progressStep.StageCompleted)
			{
				return Observable.ReturnUnit();
			}

			return advanceStage()
				.SelectMany(updatedProgress =>
					{
						// The completed stage comes from the tween point, not from the advanced
						// progress.
						var stage = progressStep.Progress.GetStage().Value;
						return OnStageAdvanced(updatedProgress, stage);
					}).AsUnitObservable();
		}

		public IObservable<Unit> OnStageAdvanced(UserProgress updatedProgress, Stage completedStage)
		{
			// Credits gold using the reward for NextStageFirstLevel and records metrics. It then
			// opens the congratulations modal and credits the stage rewards at once, without
			// waiting for the modal to close.
			var rewards = completedStage.Rewards;
			var stageNumber = completedStage.StageNumber;
			var lastLevel = completedStage.NextStageFirstLevel;
			var levelGoldReward = getLevelReward(lastLevel);
			addCurrency(Currency.Gold, levelGoldReward, AddCurrency.Concept.LevelUp);
			metrics.ProgressLevelUp(lastLevel, stageNumber, levelGoldReward);
			metrics.UnLockCollectionProgress(stageNumber);
			HideBanner();
			var modal = congratulationsModal.Get();
			modal.OpenWithRewardsInfo(stageNumber, rewards);
			AddRewards(rewards);
			// Starting from ReturnUnit means ListenToClose is only called once something
			// subscribes to the returned observable.
			var congratulationsClosed = Observable.ReturnUnit()
				.SelectMany(_ => modal.ListenToClose());

			if (featureChecker.IsProgressScreenEnabled())
			{
				// With the progress screen on, the progress is stored and the flag is set, and
				// AnimateProgress navigates at its end.
				congratulationsClosed = congratulationsClosed.Do(_ => localUserprogress = updatedProgress)
					.Do(_ => stageUnlock = true);
			}
			else
			{
				// Without the progress screen, the banner returns, the inventory syncs and the
				// advanced progress is presented again. That can start a nested animation chain
				// inside this one.
				congratulationsClosed = congratulationsClosed.Do(_ => ShowBanner())
					.SelectMany(_ => synchronizeInventory.Execute())
					.SelectMany(_ => PresentProgress(updatedProgress));
				
			}

			return congratulationsClosed;
		}

		private void GoToCollectionsScreen()
		{
			// Does nothing while an animation runs or when the progress screen feature is off.
			if (featureChecker.IsProgressScreenEnabled() && collectionScreenEnable)
			{
				HideBanner();
				homeNavigator.OnShowCollections(localUserprogress, stageUnlock);
			}
		}

		private void SetCharacterActions(UserProgress userProgress)
		{
			var stage = userProgress.GetStage().Value;
			var userLevel = userProgress.GetLevel();
			for (var index = 0; index < LevelsPerStage; index++)
			{
				// Declared inside the loop, so each button's closure captures its own level.
				// userLevel is fixed when the actions are set.
				var characterLevel = stage.GetLevelFromIndex(index) + 1;
				widget.SetCharacterButtonAction(index, () => ShowCharacterDetail(characterLevel, userLevel));
			}
		}

		private void RemoveCharacterActions()
		{
			for (var index = 0; index < LevelsPerStage; index++)
			{
				widget.SetCharacterButtonAction(index, () => { });
			}
		}

		public void ShowCharacterDetail(int characterLevel, int userLevel)
		{
			HideBanner();
			// A character counts as unlocked at or below the user's level. The metrics call
			// receives the negation, meaning locked.
			var unlockedCharacter = userLevel >= characterLevel;
			metrics.ShowCharacterDetail(!unlockedCharacter, characterLevel);
			var modal = GetCharacterModal();
			// Both subscriptions are fire-and-forget and are not added to the Disposer.
			modal.ShowCharacterDetail(characterLevel, unlockedCharacter).Subscribe();
			modal.WaitToClose()
				.Do(_ => ShowBanner())
				.Subscribe();
		}

		private ProgressCharacterModal GetCharacterModal()
		{
			return characterModal.Get();
		}

		private IObservable<Unit> ShowCharacterUnlock(int levelTo, int goldReward)
		{
			HideBanner();
			var modal = GetCharacterModal();
			// The unlock animation and the tutorial event run on their own. Only WaitToClose is
			// returned, so the chain waits for the modal to close.
			modal.ShowCharacterUnlock(levelTo).SelectMany(_ => DoPublish(new ShowUnlockedLevelEvent())).Subscribe();
			if (goldReward > 0)
			{
				modal.ShowReward(goldReward);
			}

			return modal.WaitToClose()
				.Do(_ => ShowBanner());
		}

		private IObservable<bool> DoPublish(TutorialEvent @event)
		{
			return tutorialEventPublisher.DoPublish(@event);
		}

		private void AddRewards(List<Reward> rewards)
		{
			// Stage rewards are credited with the Collection concept, while level gold uses
			// LevelUp.
			rewards.ForEach(reward =>
				addCurrency(reward.currency, reward.amount, AddCurrency.Concept.Collection));
		}

		private void HideBanner()
		{
			bannerService.Hide();
		}

		private void ShowBanner()
		{
			bannerService.Show();
		}
	}
}
