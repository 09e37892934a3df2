/*
 * Runs the post-login work for both login and registration. It saves the player's identity and
 * turns the tutorial on for new users. It builds observables for app settings, A/B testing
 * postulation, pending invitation confirmation and shop setup, while campaign login, teams
 * authentication and the social username call run at once without being awaited. Login zips the
 * observables, and one second after they emit it hands off to deeplinking, which must be set
 * through SetDeeplinking before then. Collaborators are captured as delegates in the constructor.
 */
using Garvotor.Fenix.ABTesting.Core.Actions;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.Authentication.Core.Actions;
using Garvotor.Fenix.Friends.Core.Domain;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.Notifications.Presentation;
using Garvotor.Fenix.PlayerSettings.Core;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shop.Services;
using Garvotor.Fenix.Social.Core.Actions;
using Garvotor.Fenix.Social.Core.Domain;
using Garvotor.Fenix.Tutorial;
using Functional.Maybe;
using System;
using System.Linq;
using UniRx;

namespace Garvotor.Fenix.Authentication.Core.Service
{
    public class AuthenticationService
    {
        private readonly PlayerDetails playerDetails;
        private readonly CampaingLogin campaignLogin;
        private readonly Func<bool, IObservable<Garvotor.Fenix.ABTesting.Core.Actions.Messages.ABTestingUser>> postulateABUser;
        private readonly TeamsAuthenticationService teamsAuthenticationService;
        private readonly AppSettingsService appSettingsService;
        private readonly FriendInvitationService friendInvitationService;
        private readonly Func<bool> isPostulateABTestingUsersEnabled;
        private readonly Action addInitialBundleToNewUser;
        private readonly Action addUserNameIntoSocialModule;
        private readonly Func<IObservable<Unit>> initializeShop;

        /// <summary>
        /// Not set by the constructor; it is read one second after Login's result emits, so it must
        /// be assigned before that.
        /// </summary>
        private Deeplinking deeplinking;

        /// <summary>
        /// Leaves every field null, so any method not overridden fails on an instance built this
        /// way.
        /// </summary>
        protected AuthenticationService() { }

        public AuthenticationService(
            PlayerDetails playerDetails,
            CampaingLogin campaignLogin,
            PostulateUser postulateUser,
            FeatureChecker featureChecker,
            TeamsAuthenticationService teamsAuthenticationService,
            AddUserNameIntoSocialModule addUserNameIntoSocialModule,
            AddCurrency addCurrency,
            AppSettingsService appSettingsService,
            ShopService shopService,
            FriendInvitationService friendInvitationService)
        {
            this.playerDetails = playerDetails;
            this.campaignLogin = campaignLogin;
            this.teamsAuthenticationService = teamsAuthenticationService;
            this.appSettingsService = appSettingsService;
            this.friendInvitationService = friendInvitationService;
            // Binds the method rather than its result, so the feature flag is checked on each
            // Login.
            this.isPostulateABTestingUsersEnabled = featureChecker.IsPostulateABTestingUsersEnabled;
            this.postulateABUser = postulateUser.Execute;
            this.addUserNameIntoSocialModule = addUserNameIntoSocialModule.Execute;
            // The lambda defers reading the bundle until the call, which happens after app
            // settings have emitted in InitializeAppSettings.
            this.addInitialBundleToNewUser = () => AddInitialBundleToUser(addCurrency);
            this.initializeShop = shopService.Initialize;
        }

        public virtual bool SessionIsValid()
        {
            // A stored player id is enough for a valid session; no token is checked here.
            return playerDetails.GetId().IsSomething();
        }

        public virtual IObservable<Unit> Register(long id, string email, UserProfile profile)
        {
            return Login(id, email, profile, isNewUser: true);
        }

        public virtual IObservable<Unit> ReloadValidSession()
        {
            // Maybe.Value on the id and the profile assumes both are stored, which SessionIsValid
            // checks only for the id.
            return Login(playerDetails.GetId().Value, playerDetails.GetEmail(), playerDetails.GetProfile().Value, isNewUser: false);
        }

        public void SetDeeplinking(Deeplinking deeplinking)
        {
            this.deeplinking = deeplinking;
        }

        public virtual IObservable<Unit> Login(long id, string email, UserProfile profile, bool isNewUser = false)
        {
            // Must come first, because DoCampaignAuthentication reads the id and email back from
            // playerDetails.
            CreateSession(id, email, profile);
            EnableTutorial(isNewUser);
            IObservable<Unit> appSettingsInvitation = InitializeAppSettings(isNewUser);
            IObservable<Unit> abTestingPostulationIfIsEnabled = DoAbTestingPostulationIfIsEnabled(isNewUser);
            IObservable<Unit> confirmPendingInvitationReward = ConfirmPendingInvitation();
            DoCampaignAuthentication();
            DoTeamsAuthentication();
            AddUsernameIntoSocialModule();
            // Zip pairs the first value from each source and emits once the slowest one has
            // emitted. If any source errors, the result errors; if any completes without emitting,
            // nothing is emitted. In either case the deeplink step never runs.
            return Observable.Zip(Observable.ReturnUnit(), confirmPendingInvitationReward, appSettingsInvitation, abTestingPostulationIfIsEnabled, initializeShop(),
                (_, __, ___, ____, _____) => Unit.Default)
                .Do(_ => WaitAndListenNotifications());
        }

        private IObservable<Unit> ConfirmPendingInvitation()
        {
            return friendInvitationService.ConfirmPendingInvitation();
        }

        private static void EnableTutorial(bool isNewUser)
        {
            if (isNewUser)
            {
                // Only switches the tutorial on; existing users keep whatever tutorial state is
                // stored.
                TutorialStorage.ToggleTutorial(isNewUser);
            }
        }

        private void WaitAndListenNotifications()
        {
            var delay = TimeSpan.FromSeconds(1d);
            // The timer's subscription is not kept, so once Login emits, this cannot be stopped.
            Observable.Timer(delay).Subscribe(_ => deeplinking.Execute());
        }

        private void CreateSession(long id, string email, UserProfile profile)
        {
            playerDetails.Save(id, email, profile);
        }

        private IObservable<Unit> InitializeAppSettings(bool isNewUser)
        {
            // The initial bundle is granted inside Do, so it happens only when settings emit, and
            // once for each emission.
            return appSettingsService.Initialize()
                .Do(_ => AddInitialBundleToNewUser(isNewUser));
        }

        private void AddInitialBundleToNewUser(bool isNewUser)
        {
            if (isNewUser)
            {
                addInitialBundleToNewUser();
            }
        }

        private IObservable<Unit> DoAbTestingPostulationIfIsEnabled(bool isNewUser)
        {
            // When the feature is off, a single Unit stands in, so the Zip in Login still gets a
            // value from this source.
            return isPostulateABTestingUsersEnabled() ? postulateABUser(isNewUser).AsUnitObservable() : Observable.ReturnUnit();
        }

        private void AddUsernameIntoSocialModule()
        {
            addUserNameIntoSocialModule();
        }

        private void DoTeamsAuthentication()
        {
            teamsAuthenticationService.Authenticate();
        }

        private void DoCampaignAuthentication()
        {
            // GetId() returns a Maybe, so its Value is unwrapped and the campaign receives the bare
            // number as text.
            campaignLogin.Login(playerDetails.GetId().Value.ToString(), playerDetails.GetEmail());
        }

        private void AddInitialBundleToUser(AddCurrency addCurrency)
        {
            Garvotor.Fenix.AppSettings.Core.Domain.AppSettings appSettings = appSettingsService.Get();
            // Grants the InitialBundle.Gold amount from the loaded settings as gold under the
            // InitialStock concept.
            addCurrency.Execute(Inventory.Core.Domain.Currency.Gold, appSettings.InitialBundle.Gold, AddCurrency.Concept.InitialStock);
        }
    }
}
