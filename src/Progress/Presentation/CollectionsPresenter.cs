/*
 * Opens the collections screen: it fetches the stage configs, shows the view with a back callback,
 * then under a spinner builds a recycler scroll and focuses the current stage, optionally with an
 * unlock scroll. The recycler calls StageVisibility for each widget that becomes visible, which
 * hands the stage config and progress to CollectionWidget. stagesShown records stage numbers
 * displayed since the last Present so the unlock variant plays only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons.Extensions;
using Garvotor.Fenix.AppSettings.Core.Domain;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Missions.Presentation.Navigation;
using Garvotor.Fenix.Progress.Core.Actions;
using Garvotor.Fenix.Progress.Core.Domain;
using Garvotor.Fenix.Progress.UnityDelivery.Widgets;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Progress.Presentation
{
    public class CollectionsPresenter : Hideable
    {
        private readonly RecyclerScrollPresenter<UnityCollectionWidget> collectionViews;
        private readonly RecyclerScrollPresenterFactory recyclerFactory;
        private readonly LazyInit<UnityCollectionsView> lazyView;
        private readonly CollectionWidget collectionWidget;
        private readonly RetrieveStages retrieveStages;
        private readonly MainNavigator mainNavigator;
        private readonly LoaderView spinnerLoader;
        private readonly Metrics metrics;

        /// <summary>
        /// Created on first use and reused by later Present calls, so it stays bound to the scroll
        /// view it was first created with.
        /// </summary>
        private RecyclerScrollPresenter<UnityCollectionWidget> recycler;
        private UserProgress currentUserProgress;
        private bool stageUnlock;
        private List<StageConfig> stages = new List<StageConfig>();
        private List<int> stagesShown = new List<int>();

        protected CollectionsPresenter()
        {
        }

        public CollectionsPresenter(LazyInit<UnityCollectionsView> lazyView,
            CollectionWidget collectionWidget,
            MainNavigator mainNavigator,
            RecyclerScrollPresenterFactory recyclerFactory,
            RetrieveStages retrieveStages,
            Metrics metrics,
            LoaderView spinnerLoader
        )
        {
            this.lazyView = lazyView;
            this.mainNavigator = mainNavigator;
            this.recyclerFactory = recyclerFactory;
            this.retrieveStages = retrieveStages;
            this.spinnerLoader = spinnerLoader;
            this.collectionWidget = collectionWidget;
            this.metrics = metrics;
        }

        public void Present(UserProgress userProgress, bool stageUnlock)
        {
            this.stageUnlock = stageUnlock;
            this.currentUserProgress = userProgress;
            // Reset here so each Present can play the unlock variant again.
            stagesShown = new List<int>();

            stages = retrieveStages.Execute();
            lazyView.Get()
                .Show(() => { mainNavigator.OnGoBack(); });

            // ShowCollections runs inside SelectMany, so it starts only when the loader pipeline
            // is subscribed, not when Present builds it.
            Loader.Presentation.Loader.ShowLoading(
                    Observable.ReturnUnit().SelectMany(_ => ShowCollections()),
                    spinnerLoader)
                .Subscribe();
        }

        public virtual void Hide() => lazyView.Get().Hide();

        public Type GetViewType() => typeof(UnityCollectionsView);

        private IObservable<Unit> ShowCollections()
        {
            metrics.ShowCollectionsScreen();

            int indexFocus = GetFocusIndex();

            if (stageUnlock)
                return ShowWithUnlockAnimation(indexFocus);

            return ShowWithoutAnimation(indexFocus);
        }
        
        /// <summary>
        /// Example: with 10 stages and current stage 3, the focus index is 10 - 3 = 7.
        /// </summary>
        private int GetFocusIndex()
        {
            int indexFocus = GetStageNumber();

            indexFocus = ReverseIndex(indexFocus);
            return indexFocus;
        }

        /// <summary>
        /// When progress has no stage, the highest configured stage number is used, e.g. 10, which
        /// gives focus index 0.
        /// </summary>
        private int GetStageNumber()
        {
            return currentUserProgress.GetStage().Select(stage => stage.StageNumber)
                .OrElse(stages.Max(stage => stage.number));
        }

        private int GetCurrentLevel()
        {
            return currentUserProgress.GetLevel();
        }

        private int ReverseIndex(int indexFocus)
        {
            return stages.Count - indexFocus;
        }

        /// <summary>
        /// The returned observable emits one second after the recycler is shown.
        /// </summary>
        private IObservable<Unit> ShowWithoutAnimation(int indexFocus)
        {
            return Observable
                .ReturnUnit()
                .Do(_ => { GetRecycler().Show(stages.Count, indexFocus); })
                .Delay(TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// Shows one step past the focus, waits one second, then scrolls to the focus; e.g. focus 7
        /// opens at 8 and moves to 7.
        /// </summary>
        private IObservable<Unit> ShowWithUnlockAnimation(int indexFocus)
        {
            return Observable
                .ReturnUnit()
                .Do(_ => { GetRecycler().Show(stages.Count, indexFocus + 1); })
                .Delay(TimeSpan.FromSeconds(1))
                .Do(_ =>
                {
                    GetRecycler().GoTo(indexFocus);
                });
        }

        private RecyclerScrollPresenter<UnityCollectionWidget> GetRecycler() => recycler ?? (recycler = CreateRecycler());

        private RecyclerScrollPresenter<UnityCollectionWidget> CreateRecycler()
        {
            var scrollComponent = lazyView.Get()
                .GetScrollView();

            var recycler = recyclerFactory.Create<UnityCollectionWidget>(
                scrollComponent,
                StageVisibility);
            return recycler;
        }

        /// <summary>
        /// Hide events are ignored; the index is used directly into stages. The stage number is
        /// recorded after Show, so the first display sees alreadyShown false and later ones true.
        /// </summary>
        public void StageVisibility(UnityCollectionWidget widget, int index, bool setVisible)
        {
            if (!setVisible)
                return;

            var stageConfig = stages[index];
            bool alreadyShown = stagesShown.Contains(stageConfig.number);
            int currentStageNumber = GetStageNumber();
            int currentLevel = GetCurrentLevel();
            collectionWidget.Show(widget, stageConfig, stageUnlock, alreadyShown, currentStageNumber, currentLevel);
            stagesShown.Add(stageConfig.number);
        }
    }
}
