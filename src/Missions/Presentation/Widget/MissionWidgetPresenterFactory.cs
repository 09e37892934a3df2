/*
 * Holds the shared mission services and builds one presenter per widget. Create combines the given
 * widget and disposer with these services and with a new MissionWidgetNavigator that wraps the
 * shared navigator and timed-up popup. Every presenter it returns gets its own navigator wrapper
 * but shares the same actions, loader, translator, metrics and feature services. The presenter
 * attaches to the widget's click event in its constructor, so calling Create twice for one widget
 * attaches two click handlers.
 */
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Missions.Core.Actions;
using Garvotor.Fenix.Missions.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;

namespace Garvotor.Fenix.Missions.Presentation.Widget
{
	public class MissionWidgetPresenterFactory
    {
        private readonly RetrieveMissionProgress retrieveMissionProgress;
        private readonly LoseMission loseMission;
        private readonly StartMission startMission;
        private readonly Navigator navigator;
        private readonly MissionTimedUpPopup missionTimedUpPopup;
        private readonly LoaderView loader;
        private readonly Translator translator;
        private readonly Metrics metrics;
        private readonly FeatureChecker featureChecker;
        private readonly FeaturesService featuresService;
        private readonly AppSettingsService appSettingsService;

        /// <summary>
        /// Protected empty constructor leaves every field null; only the public constructor assigns
        /// the dependencies.
        /// </summary>
        protected MissionWidgetPresenterFactory()
        {
        }

        public MissionWidgetPresenterFactory(RetrieveMissionProgress retrieveMissionProgressAction,
            LoseMission loseMissionAction, StartMission startMission, Navigator aNavigator,
            MissionTimedUpPopup theMissionTimedUpPopup, Metrics metrics,FeatureChecker featureChecker,
            FeaturesService featuresService, LoaderView loader,Translator translator)
        {
            retrieveMissionProgress = retrieveMissionProgressAction;
            loseMission = loseMissionAction;
            this.startMission = startMission;
            navigator = aNavigator;
            missionTimedUpPopup = theMissionTimedUpPopup;
            this.metrics = metrics;
            this.featureChecker = featureChecker;
            this.featuresService = featuresService;
            this.loader = loader;
            this.translator = translator;
        }

        /// <summary>
        /// The disposer passed here receives the subscriptions the presenter adds in Present and
        /// OnClick, so its owner controls how long they live.
        /// </summary>
        public virtual MissionWidgetPresenter Create(MissionWidget widget, Disposer subscriptions)
        {
            return new MissionWidgetPresenter(widget, subscriptions,
                retrieveMissionProgress, loseMission,startMission, new MissionWidgetNavigator(navigator, missionTimedUpPopup), metrics,
                featureChecker, featuresService, translator, loader);
        }
    }
}
