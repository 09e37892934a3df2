/*
 * Defines the tutorial steps as events, each bound to one TutorialStep and able to draw its step
 * on a TutorialView. A presenter calls ShouldExecute to filter events, then Setup, then Execute.
 * Setup must come first because ShowStep uses the completion callback and metrics it stores.
 * ShowStep marks the step completed and records the metric before it builds the view's observable.
 * Subclasses override ShouldExecute to add their own conditions from constructor data.
 */
using System;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.Fenix.Tutorial.Domain;
using UniRx;

namespace Garvotor.Fenix.Tutorial.Presentation.Events
{
    public abstract class TutorialEvent
    {
        private Metrics metrics;

        /// <summary>
        /// Null until Setup runs; it points at the service's StepCompleted.
        /// </summary>
        protected Action<TutorialStep> StepCompleted;

        protected TutorialEvent()
        {
        }

        protected TutorialEvent(TutorialStep tutorialStep) : this()
        {
            Step = tutorialStep;
        }

        public TutorialStep Step { get; private set; }

        public void Setup(Metrics metrics, TutorialService tutorialService)
        {
            this.metrics = metrics;
            StepCompleted = tutorialService.StepCompleted;
        }

        public virtual bool ShouldExecute()
        {
            return true;
        }

        /// <summary>
        /// Completion and the metric are recorded as soon as this is called, before anything
        /// subscribes to the returned observable.
        /// </summary>
        protected IObservable<Unit> ShowStep(Func<IObservable<Unit>> showStep)
        {
            StepCompleted(Step);
            metrics.ShowTutorialStep(Step);
            return showStep();
        }

        public abstract IObservable<Unit> Execute(TutorialView view, BannerService bannerService);
    }

    public class ShowHomeEvent : TutorialEvent
    {
        public ShowHomeEvent() : base(TutorialStep.WELCOME)
        {
        }

        public override IObservable<Unit> Execute(TutorialView view, BannerService bannerService)
        {
            // Hides the banner, shows the welcome step, then shows the banner again after each
            // value the step emits.
            return Observable.ReturnUnit()
                .Do(_ => bannerService.Hide())
                .SelectMany(_ => ShowStep(view.ShowWelcome))
                .Do(_ => bannerService.Show());
        }
    }

    public class ShowBoardEvent : TutorialEvent
    {
        public ShowBoardEvent() : base(TutorialStep.CLASSIC_BOARD)
        {
        }

        public override IObservable<Unit> Execute(TutorialView view, BannerService bannerService)
        {
            return ShowStep(view.ShowBoard);
        }
    }

    public class ShowGameCreationEvent : TutorialEvent
    {
        public ShowGameCreationEvent() : base(TutorialStep.CLASSIC_GAME_CREATION)
        {
        }

        public override IObservable<Unit> Execute(TutorialView view, BannerService bannerService)
        {
            return ShowStep(view.ShowGameCreation);
        }
    }

    public class WinCharacterEvent : TutorialEvent
    {
        public WinCharacterEvent() : base(TutorialStep.CLASSIC_WIN_CHARACTER)
        {
        }

        public override IObservable<Unit> Execute(TutorialView view, BannerService bannerService)
        {
            return ShowStep(view.ShowWinCharacters);
        }
    }

    public class WinCrownChargeEvent : TutorialEvent
    {
        /// <summary>
        /// Number of crown charges won so far, which decides whether the event runs.
        /// </summary>
        private readonly int charges;

        public WinCrownChargeEvent(int charges) : base(TutorialStep.CLASSIC_FIRST_CROWN_CHARGE)
        {
            this.charges = charges;
        }

        public override IObservable<Unit> Execute(TutorialView view, BannerService bannerService)
        {
            return ShowStep(view.ShowCrownCharge);
        }

        public override bool ShouldExecute()
        {
            // Runs only for the very first charge: with 1 charge it executes, with 2 or 0 it is
            // skipped.
            return charges == 1;
        }
    }

    public class WinAllCrownChargesEvent : TutorialEvent
    {
        public WinAllCrownChargesEvent() : base(TutorialStep.CLASSIC_ALL_CROWN_CHARGES)
        {
        }

        public override IObservable<Unit> Execute(TutorialView view, BannerService bannerService)
        {
            return ShowStep(view.ShowFullCrown);
        }
    }

    public class GuessEvent : TutorialEvent
    {
        private readonly AnswerOrdinal correctAnswer;
        private readonly bool answerCorrectly;

        public GuessEvent() : base(TutorialStep.CLASSIC_FREE_HELP)
        {
        }

        public GuessEvent(AnswerOrdinal correctAnswer, bool answerCorrectly) : this()
        {
            this.correctAnswer = correctAnswer;
            this.answerCorrectly = answerCorrectly;
        }

        public override IObservable<Unit> Execute(TutorialView view, BannerService bannerService)
        {
            // A correct answer marks the free-help step done without showing it, so it will not be
            // offered later.
            if (answerCorrectly)
            {
                // Called directly rather than through ShowStep, so no metric is recorded and
                // nothing is drawn.
                StepCompleted(TutorialStep.CLASSIC_FREE_HELP);
                return Observable.ReturnUnit();
            }

            return ShowStep(() => view.ShowFreeHelp(correctAnswer));
        }
    }

    public class ShowUnlockedLevelEvent : TutorialEvent
    {
        public ShowUnlockedLevelEvent() : base(TutorialStep.PROGRESS_CHARACTER)
        {
        }

        public override IObservable<Unit> Execute(TutorialView view, BannerService bannerService)
        {
            return ShowStep(view.ShowUnlockedLevel);
        }
    }

    public class ShowProgressEvent : TutorialEvent
    {
        private readonly Progress.Core.Domain.UserProgress userProgress;

        public ShowProgressEvent(Progress.Core.Domain.UserProgress userProgress) : base(TutorialStep.PROGRESS_COLLECTION)
        {
            this.userProgress = userProgress;
        }

        public override IObservable<Unit> Execute(TutorialView view, BannerService bannerService)
        {
            return Observable.ReturnUnit()
                .Do(_ => bannerService.Hide())
                .SelectMany(_ => ShowStep(view.ShowCollection))
                .Do(_ => bannerService.Show());
        }

        public override bool ShouldExecute()
        {
            // Skipped for users still at level 0.
            return userProgress.GetLevel() > 0;
        }
    }

    public class ShowAnotherChanceEvent : TutorialEvent
    {
        private readonly TutorialService tutorialService;

        public ShowAnotherChanceEvent(TutorialService tutorialService) : base(TutorialStep.SHOW_ANOTHER_CHANCE)
        {
            this.tutorialService = tutorialService;
        }

        public override IObservable<Unit> Execute(TutorialView view, BannerService bannerService)
        {
            return ShowStep(view.ShowAnotherChance);
        }

        public override bool ShouldExecute()
        {
            // Depends on the PROGRESS_CHARACTER step's availability, not on this event's own
            // SHOW_ANOTHER_CHANCE step.
            return tutorialService.StepAvailable(TutorialStep.PROGRESS_CHARACTER);
        }
    }
}
