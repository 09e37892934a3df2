/*
 * Holds the dependencies that every SocialWidgetPresenter needs and builds one presenter per view.
 * The share implementation is chosen once, in the constructor. It is an AppSharer, the only user
 * of metrics, when the app-sharer feature is on and the game is not running in the Unity Editor,
 * and a DummySharer otherwise. Every presenter created later gets that same Share instance, so a
 * change to the feature flag after construction does not change it.
 */
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Presentation;
using Garvotor.Fenix.Friends.Core.Actions;
using Garvotor.Fenix.Home.Infrastructure;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Translation;
using UnityEngine;
using AppSharer = Garvotor.Fenix.Home.Infrastructure.AppSharer;

namespace Garvotor.Fenix.Home.Presentation
{
    public class SocialWidgetPresenterFactory
    {
        private readonly LinkAccountPresenterFactory linkAccountPresenterFactory;
        private readonly GetFriends getFriends;
        private readonly PlayerDetails playerDetails;
        private readonly FeatureChecker featureChecker;
        private readonly Translator translator;
        private readonly LoaderView loader;
        private readonly Share share;

        protected SocialWidgetPresenterFactory()
        {
        }

        public SocialWidgetPresenterFactory(
            LinkAccountPresenterFactory linkAccountPresenterFactory,
            GetFriends getFriends,
            PlayerDetails playerDetails,
            FeatureChecker featureChecker,
            Translator translator,
            LoaderView loader,
            Metrics metrics)
        {
            this.linkAccountPresenterFactory = linkAccountPresenterFactory;
            this.getFriends = getFriends;
            this.playerDetails = playerDetails;
            this.featureChecker = featureChecker;
            this.translator = translator;
            this.loader = loader;
            // Example: feature on in a device build -> AppSharer; feature on but running in the
            // Editor, or feature off -> DummySharer. The cast to Share gives the conditional
            // operator one type for both branches.
            share = featureChecker.IsAppSharerEnable() && !Application.isEditor
                ? (Share) new AppSharer(metrics)
                : new DummySharer();
        }

        public virtual SocialWidgetPresenter Create(SocialWidget view)
        {
            return new SocialWidgetPresenter(view, linkAccountPresenterFactory, getFriends, playerDetails, share,
                featureChecker, translator, loader);
        }
    }
}
