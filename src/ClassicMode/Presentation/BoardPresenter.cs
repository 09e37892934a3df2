/*
 * Drives the classic-mode board screen. It draws the game state, prepares the current step and
 * animates the crown charge bar. It spins the roulette and then opens either the category modal or
 * character selection. It also handles going back and resigning, and publishes tutorial events
 * after animations. PrepareAndShow sets gameId, and PrepareStep sets questionGroup, slotToLandOn
 * and presentNext, which SpinRoulette and the modals read later, so a present method must run
 * before any spin. Subscriptions go into tasks and are disposed in Hide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.ClassicMode.Core.Actions;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.Presentation.Navigation;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Modals;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Views;
using Garvotor.Fenix.Friends.Core.Actions;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Minishop.Presentation;
using Garvotor.Fenix.Progress.Core.Actions;
using Garvotor.Fenix.Progress.Core.Domain;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.Fenix.Tutorial.Presentation.Events;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Presentation
{
    public class BoardPresenter : Hideable
    {
        /// <summary>
        /// The crown bar holds three charges; at a full bar the spin button is not enabled and the
        /// crown flow takes over.
        /// </summary>
        private const int FullBarCharge = 3;
        private const int BarEmpty = 0;
        private readonly LazyInit<UnityBoardView> view;
        private readonly LazyInit<CharacterWonModal> characterWon;
        private readonly LazyInit<CategoryModal> categoryModal;
        private readonly LazyInit<ResignTurnModal> resignTurnModal;
        private readonly PlayerDetails playerDetails;
        private readonly BoardModal boardModal;
        private readonly CharacterSelectionModalPresenter characterSelectionModalPresenter;
        private readonly MinishopWidgetPresenterFactory minishopPresenterFactory;
        private readonly GameCreationWidgetFactory gameCreationWidgetPresenterFactory;
        private readonly BoardNavigator navigator;
        private readonly Metrics metrics;
        /// <summary>
        /// Collects every tracked subscription so Hide can dispose them together.
        /// </summary>
        private readonly Disposer tasks = Disposer.Create();
        private readonly Func<long, IObservable<Unit>> resignGame;
        private readonly Func<long, IObservable<Unit>> resignTurn;
        private readonly Action<long> startStep;
        private readonly Action loadInterstitial;
        private readonly Func<GameState, IObservable<Unit>> autoAddFriendsOnPlay;
        private readonly Func<IObservable<UserProgress>> retrieveUserProgress;
        private readonly Func<IObservable<UserProgress>> syncCrownsAmount;
        private readonly Func<bool> hasGameInProgress;
        private readonly Func<bool> isLivesEnabled;
        private readonly Func<bool> isPowerUpsMinishopEnabled;

        /// <summary>
        /// These four fields are written by PrepareAndShow and PrepareStep and read later by
        /// SpinRoulette, PresentCategory and the navigation callbacks.
        /// </summary>
        private QuestionGroup questionGroup;
        private long gameId;
        private RouletteSlot slotToLandOn;
        private Action presentNext;
        private MinishopWidgetPresenter minishopPresenter;
        private GameCreationWidgetPresenter gameCreationWidgetPresenter;
        private readonly TutorialEventPublisher tutorialEventPublisher;

        protected BoardPresenter()
        {
        }

        public BoardPresenter(StartStep startStepAction, ResignGame resignGameAction, ResignTurn resignTurnAction,
            AutoAddFriendsOnPlay autoAddFriendsOnPlayAction, RetrieveUserProgress retrieveUserProgressAction,
            HasGameInProgress hasGameInProgressAction,
            LazyInit<UnityBoardView> view, LoaderView loader, PlayerDetails playerDetails, BoardModal boardModal,
            LazyInit<CharacterWonModal> characterWon, LazyInit<CategoryModal> categoryModal,
            LazyInit<ResignTurnModal> resignTurnModal, CharacterSelectionModalPresenter characterSelectionModalPresenter,
            MinishopWidgetPresenterFactory minishopPresenterFactory, GameCreationWidgetFactory gameCreationWidgetPresenterFactory,
            InterstitialService interstitials, BoardNavigator navigator, FeatureChecker featureChecker, TutorialEventPublisher tutorialEventPublisher,
            Metrics metrics)
        {
            // Both resign actions are wrapped so the loader is shown while the request runs.
            resignGame = gameId => Loader.Presentation.Loader.ShowLoading(resignGameAction.Execute(gameId), loader);
            resignTurn = gameId => Loader.Presentation.Loader.ShowLoading(resignTurnAction.Execute(gameId), loader);
            loadInterstitial = interstitials.Request;

            // GetView is called each time this lambda runs, not at construction; on subscribe the
            // crowns are hidden, the loader shows, and each progress value updates the crowns
            // display.
            syncCrownsAmount = () => retrieveUserProgressAction.Execute()
                .DoOnSubscribe(GetView().HideCrowns)
                .ShowLoading(loader)
                .Do(SetCrownsAmount);

            retrieveUserProgress = retrieveUserProgressAction.Execute;
            startStep = startStepAction.Execute;
            autoAddFriendsOnPlay = autoAddFriendsOnPlayAction.Execute;
            hasGameInProgress = hasGameInProgressAction.Execute;
            isLivesEnabled = featureChecker.IsLivesEnabled;
            isPowerUpsMinishopEnabled = featureChecker.IsMiniShopEnabled;

            this.view = view;
            this.playerDetails = playerDetails;
            this.boardModal = boardModal;
            this.characterWon = characterWon;
            this.categoryModal = categoryModal;
            this.resignTurnModal = resignTurnModal;
            this.characterSelectionModalPresenter = characterSelectionModalPresenter;
            this.minishopPresenterFactory = minishopPresenterFactory;
            this.gameCreationWidgetPresenterFactory = gameCreationWidgetPresenterFactory;
            this.navigator = navigator;
            this.tutorialEventPublisher = tutorialEventPublisher;
            this.metrics = metrics;
        }

        /// <summary>
        /// The callback given to Get wires the view events and creates the game-creation and
        /// minishop presenters, so those presenter fields are only set after GetView has run.
        /// </summary>
        private BoardView GetView()
        {
            return view.Get(boardView =>
            {
                boardView.OnSpinRequested += SpinRoulette;
                boardView.OnGoBackRequested += GoBack;
                boardView.OnResignRequested += ConfirmResign;
                gameCreationWidgetPresenter = gameCreationWidgetPresenterFactory.Create(boardView.GetGameCreationWidget());
                gameCreationWidgetPresenter.OnNewGameCreated += PresentNewGame;
                // The minishop widget lives on the category modal, so first creating the board
                // view also creates that modal.
                minishopPresenter = minishopPresenterFactory.Create(categoryModal.Get().GetMinishopWidget());
            });
        }

        private CharacterWonModal GetWonModal()
        {
            return characterWon.Get();
        }

        private CategoryModal GetCategoryModal()
        {
            return categoryModal.Get();
        }

        private ResignTurnModal GetResignTurnModal()
        {
            return resignTurnModal.Get();
        }

        public virtual void PresentGameCreation()
        {
            var view = GetView();

            gameCreationWidgetPresenter.Present();
            // The ShowGameCreationEvent tutorial event is published only after the view's
            // game-creation display emits.
            var disposable = view.ShowGameCreation()
                .SelectMany(_ => DoPublish(new ShowGameCreationEvent()))
                .Subscribe();
            tasks.Add(disposable);
        }

        private IObservable<bool> DoPublish(TutorialEvent @event)
        {
            return tutorialEventPublisher.DoPublish(@event);
        }

        public virtual void PresentNewGame(GameState gameState, Step step)
        {
            var view = GetView();
            PresentInMyTurn(gameState, step);
            // Back and spin are locked while the initial animation plays and unlocked when it
            // completes; then ShowBoardEvent is published.
            var disposable = view.PlayInitialAnimation()
                .DoOnSubscribe(DisableInteraction)
                .DoOnCompleted(EnableInteraction)
                .SelectMany(_ => DoPublish(new ShowBoardEvent()))
                .Subscribe();
            tasks.Add(disposable);
        }

        public virtual void PresentInOpponentTurn(GameState gameState)
        {
            PrepareAndShow(gameState);
            HideGameCreationWidget();
            // In the opponent's turn no step is prepared, so spin stays untouched and only the
            // crowns are refreshed.
            tasks.Add(syncCrownsAmount.Invoke().Subscribe());
        }

        public virtual void ResumeInMyTurn(GameState gameState, Step step)
        {
            PresentInMyTurn(gameState, step);
            HideGameCreationWidget();
        }

        private void PresentInMyTurn(GameState gameState, Step step)
        {
            PrepareAndShow(gameState);
            PrepareStep(step);

            var charge = gameState.MyCharges;
            // Below a full bar the player spins; at exactly three charges the crown selection
            // opens instead, via PrepareCrownIfFull.
            if (charge < FullBarCharge)
            {
                GetView().EnableSpin();
            }

            // Zip waits until both the crown sync and the charge animation have emitted, and only
            // on completion checks for a full bar.
            var disposable = Observable.Zip(syncCrownsAmount.Invoke(), SetCurrentCrownCharge(gameState.MyCharges),
                    (_, __) => Observable.ReturnUnit())
                .SubscribeToCompletion(() => { PrepareCrownIfFull(charge, step); });
            tasks.Add(disposable);
        }

        public virtual void PresentAfterGuessingRight(GameState gameState, Step step)
        {
            PrepareAndShow(gameState);
            PrepareStep(step);

            var view = GetView();
            var charges = gameState.MyCharges;
            if (charges < FullBarCharge)
            {
                view.EnableSpin();
            }

            // Animates the charge just won, for example charges 2 sets the bar to 1 and then to 2,
            // publishing a WinCrownChargeEvent for each.
            var disposable = SetCurrentCrownCharge(charges - 1)
                .SelectMany(_ => SetCurrentCrownCharge(charges))
                .DoOnSubscribe(() =>
                {
                    // Interaction is locked for the animation only when the bar fills or a
                    // tutorial is due, and is re-enabled on completion.
                    if (ShouldDisableInteraction(charges))
                    {
                        DisableInteraction();
                    }
                })
                .DoOnCompleted(EnableInteraction)
                .SubscribeToCompletion(() => { PrepareCrownIfFull(charges, step); });
            tasks.Add(disposable);
        }

        private bool ShouldDisableInteraction(int charges)
        {
            return charges == FullBarCharge || ShouldShowTutorial(charges);
        }

        private bool ShouldShowTutorial(int charges)
        {
            // The answer comes from the TutorialEnabled subscribers; with several subscribers, the
            // last one's return value is used.
            return TutorialEnabled.Invoke(new WinCrownChargeEvent(charges));
        }

        private void PrepareCrownIfFull(int charge, Step step)
        {
            if (charge == FullBarCharge)
            {
                // Only a crown step opens character selection; a normal step does nothing here.
                step.IfCrown(ReadyToPlayForCharacter);
            }
        }

        public event Func<TutorialEvent, bool> TutorialEnabled;

        public virtual void PresentAfterWinningACharacter(GameState gameState, Step step, Category category)
        {
            PrepareStep(step);

            // After the unlock sequence the spin is enabled again and WinCharacterEvent is
            // published.
            var disposable = PresentCharacterUnlock(gameState, category)
                .Do(_ => GetView().EnableSpin())
                .SelectMany(_ => DoPublish(new WinCharacterEvent()))
                .Subscribe();
            tasks.Add(disposable);
        }

        public virtual void PresentThirdCharacterAlert(GameState gameState, Category category)
        {
            // After the unlock, a 0.3 second pause precedes the third-character alert, whose
            // callback exits the board.
            var disposable = PresentCharacterUnlock(gameState, category)
                .SelectMany(_ => Wait())
                .Do(_ => boardModal.ShowThirdCharacterAlert(Exit))
                .Subscribe();
            tasks.Add(disposable);
        }

        private IObservable<Unit> PresentCharacterUnlock(GameState gameState, Category category)
        {
            // The won category is removed from the passed state's character list before drawing,
            // and UnlockCharacter is called for it at the end of the win sequence.
            gameState.MyCharacters.Remove(category);
            PrepareAndShow(gameState);

            return ShowCharacterWinSequence(category);
        }

        private IObservable<Unit> ShowCharacterWinSequence(Category category)
        {
            // The bar is filled and then emptied, the sequence waits for user progress to refresh
            // the crowns, and then it plays the counter animation, shows the won modal and unlocks
            // the character, in that order.
            return SetCurrentCrownCharge(FullBarCharge)
                .SelectMany(__ => SetCurrentCrownCharge(BarEmpty))
                .Zip(retrieveUserProgress.Invoke(), (_, progress) => progress)
                .Do(SetCrownsAmount)
                .SelectMany(_ => GetView().ShowCrownsCounterAnimation())
                .SelectMany(_ => GetWonModal().Show(category))
                .Do(_ => GetView().UnlockCharacter(category))
                .AsUnitObservable();
        }

        private void PrepareAndShow(GameState gameState)
        {
            var view = GetView();

            // This gameId is used by later resign, step, category and character navigation calls.
            gameId = gameState.Id;

            // This subscription is not added to tasks, so Hide does not dispose it.
            autoAddFriendsOnPlay.Invoke(gameState).Subscribe();
            loadInterstitial.Invoke();
            // A missing profile falls back to its default value.
            view.Show(playerDetails.GetProfile().OrElseDefault(), gameState, gameState.OpponentDetails.Assigned);
        }

        private void PrepareStep(Step step)
        {
            // Uses the gameId stored by PrepareAndShow, so that method has to run before this one.
            startStep.Invoke(gameId);

            step.IfNormal(PrepareNormalStep)
                .IfCrown(PrepareCrownStep);
        }

        private void PrepareNormalStep(QuestionGroup questions)
        {
            questionGroup = questions;
            // The roulette target comes from casting the default question's category, so category
            // values are expected to line up with RouletteSlot values.
            slotToLandOn = (RouletteSlot) questionGroup.DefaultQuestion.Category;
            presentNext = PresentCategory;
        }

        private void PrepareCrownStep(Dictionary<Category, QuestionGroup> questionsPerRemainingCharacter)
        {
            slotToLandOn = RouletteSlot.Crown;
            // The remaining characters' question groups are captured so the selection modal can
            // open after the spin.
            presentNext = () => PresentCharacterSelection(questionsPerRemainingCharacter);
        }

        private void SetCrownsAmount(UserProgress progress)
        {
            progress.IfInProgress((_, crowns, currentStage) =>
            {
                // Example: level 4 with 100 points needed for level 4, 160 for level 5 and 130
                // points held gives a bar of 30 out of 60 toward level 5.
                var pointsNeededForCurrentLevel = currentStage.GetPointsNeededForLevel(progress.GetLevel());
                var nextLevel = progress.GetLevel() + 1;
                var pointsNeededForNextLevel = currentStage.GetPointsNeededForLevel(nextLevel);
                var barCapacity = pointsNeededForNextLevel - pointsNeededForCurrentLevel;
                var nextLevelBarProgress = progress.GetPoints() - pointsNeededForCurrentLevel;

                GetView().SetCrowns(nextLevelBarProgress, barCapacity, nextLevel);
            });
        }

        private IObservable<Unit> SetCurrentCrownCharge(int charges)
        {
            return Observable.ReturnUnit()
                .SelectMany(_ => GetView().SetCrownCharge(charges))
                .SelectMany(_ => DoPublish(new WinCrownChargeEvent(charges)))
                .AsUnitObservable();
        }

        public void ConfirmResign()
        {
            // Exit runs only after the resign request emits.
            boardModal.ShowResignGameConfirmation(() => { resignGame.Invoke(gameId).Subscribe(_ => { Exit(); }); });
        }

        public virtual void SpinRoulette()
        {
            var disposable =
                GetView().SpinRoulette(slotToLandOn)
                    .SubscribeToCompletion(presentNext);

            tasks.Add(disposable);
        }

        private void PresentCategory()
        {
            var theCategoryModal = GetCategoryModal();
            var disposable =
                theCategoryModal.Show(questionGroup.DefaultQuestion.Category).Subscribe(_ =>
                {
                    theCategoryModal.Hide();
                    navigator.OnCategoryModalClick(questionGroup, gameId, "NORMAL");
                });

            ToggleMinishop();
            tasks.Add(disposable);
        }

        private void ToggleMinishop()
        {
            var minishopEnabled = isPowerUpsMinishopEnabled.Invoke();
            GetCategoryModal().TogglePowerUpsMinishop(minishopEnabled);
            if (minishopEnabled)
            {
                // minishopPresenter exists here because GetView ran earlier while the board was
                // prepared.
                minishopPresenter.PresentForClassicMode(false, questionGroup.DefaultQuestion.Category);
            }
        }

        public void GoBack()
        {
            // With a game in progress and lives enabled, leaving goes through the resign-turn
            // modal; in every other case the board exits directly.
            if (hasGameInProgress.Invoke())
            {
                if (isLivesEnabled.Invoke())
                {
                    GetResignTurnModal().Open(ResignTurn, CancelResignTurn);
                }
                else
                {
                    Exit();
                }
            }
            else
            {
                Exit();
            }
        }

        private void ResignTurn()
        {
            var disposable =
                resignTurn.Invoke(gameId).Do(_ => metrics.TurnResignPopup(true)).Subscribe(_ => Exit());
            tasks.Add(disposable);
        }

        private void CancelResignTurn()
        {
            metrics.TurnResignPopup(false);
        }

        private void Exit()
        {
            navigator.OnExit();
        }

        private void PresentCharacterSelection(Dictionary<Category, QuestionGroup> questionPerRemainingCharacter)
        {
            // The crown slot animation plays, the bar is filled, WinAllCrownChargesEvent is
            // published, and then selection opens.
            GetView().PlayCrownSlotAnimation();
            var disposable = GetView().SetCrownCharge(FullBarCharge)
                .SelectMany(_ => DoPublish(new WinAllCrownChargesEvent()))
                .Do(_ => ReadyToPlayForCharacter(questionPerRemainingCharacter))
                .Subscribe();

            tasks.Add(disposable);
        }

        private void ReadyToPlayForCharacter(Dictionary<Category, QuestionGroup> questionsPerRemainingCharacter)
        {
            // Only the remaining categories are offered, and the picked one is mapped back to its
            // question group for navigation.
            characterSelectionModalPresenter.Present(questionsPerRemainingCharacter.Keys.ToList(),
                pickedCategory =>
                {
                    navigator.OnPlayForCharacter(gameId, questionsPerRemainingCharacter[pickedCategory]);
                }
            );
        }

        public virtual void Hide()
        {
            // Each part is checked before hiding so that hiding never creates a view or modal just
            // to hide it.
            if (view.IsInstantiated())
            {
                boardModal.Hide();
                HideGameCreationWidget();
                GetView().Hide();
            }

            if (resignTurnModal.IsInstantiated())
            {
                GetResignTurnModal().Hide();
            }

            if (categoryModal.IsInstantiated())
            {
                GetCategoryModal().Hide();
            }

            if (characterWon.IsInstantiated())
            {
                GetWonModal().Hide();
            }

            // Disposes every subscription tracked in tasks, stopping pending animations and
            // callbacks.
            tasks.Dispose();
        }

        public Type GetViewType()
        {
            return typeof(UnityBoardView);
        }

        private static IObservable<Unit> Wait()
        {
            return Observable.Timer(TimeSpan.FromSeconds(0.3f)).AsUnitObservable();
        }

        private void HideGameCreationWidget()
        {
            // Called for its side effect, so gameCreationWidgetPresenter is created before it is
            // used.
            GetView();
            
            gameCreationWidgetPresenter.Hide();
        }

        private void DisableInteraction()
        {
            GetView().SetBackButtonEnabled(false);
            GetView().SetSpinButtonEnabled(false);
        }
        
        private void EnableInteraction()
        {
            GetView().SetBackButtonEnabled(true);
            GetView().SetSpinButtonEnabled(true);
        }
    }
}
