/*
 * Builds the gateways, services and action providers the game wires up, once per process and on
 * the first read of Actions. It also offers helpers the tests share: sign-up with a fresh e-mail,
 * log-in, a full streak stage, and ways to run observables and coroutine-style waits by ticking
 * FrameLoop. Every test talks to the server through this one static state, so the signed-in player
 * and stored session carry over from one call to the next. Streaks and LivesRefill are set only
 * inside Build, so a call that reads Actions, such as SignUp, must come before either is used.
 */
using System.Collections;
using Garvotor.Fenix.Friends.UnityDelivery;
using Garvotor.Fenix.GamesScreen.Presentation.Services;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Inventory.Core.Infraestructure;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.Notifications.Presentation;
using Garvotor.Fenix.PlayerSettings.Core;
using Garvotor.Fenix.PlayerSettings.Core.Actions;
using Garvotor.Fenix.Progress.Presentation;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Social.Core.Domain;
using Garvotor.Fenix.Social.Infrastructure;
using Garvotor.Fenix.StreaksMode.Core;
using Garvotor.Fenix.StreaksMode.Core.Domain;
using Garvotor.Notifications.Domain;
using Garvotor.UnityTranslationClient;
using NUnit.Framework;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Tests.Gateways
{
    /// <summary>
    /// The gateways and actions as Context builds them (InfrastructureFactory, ActionProvider and the
    /// streaks action provider), once per process, pointed at the server stand-in.
    /// </summary>
    public static class Client
    {
        /// <summary>
        /// Null until the first read of Actions builds it; once set, it is never rebuilt.
        /// </summary>
        private static ActionProvider actions;

        /// <summary>
        /// Every API error the built actions publish. It is passed to ActionProvider, the streaks
        /// provider and SaveUserAccountSettings, so tests can subscribe to see failures that don't
        /// come back as return values.
        /// </summary>
        public static readonly Subject<Exception> ApiErrors = new Subject<Exception>();
        public static StreaksModeActionProvider Streaks { get; private set; }
        public static LivesRefillService LivesRefill { get; private set; }

        public static ActionProvider Actions
        {
            get
            {
                if (actions == null)
                    Build();
                return actions;
            }
        }

        /// <summary>
        /// TestServer.PointClient runs first, before any factory call. The lives refill service and
        /// ActionProvider depend on each other, so the service is built first and its
        /// synchronizeLives is set once the actions exist. Deep linking and the streaks provider
        /// come last because they take actions from the finished provider.
        /// </summary>
        private static void Build()
        {
            TestServer.PointClient();
            var metrics = InfrastructureFactory.Metrics();
            InfrastructureFactory.InitializeTranslator();
            var translator = TranslatorProvider.GetTranslator();
            var playerDetails = InfrastructureFactory.PlayerDetails();
            var featureChecker = InfrastructureFactory.FeatureChecker();
            var clock = InfrastructureFactory.Clock();
            var pushNotifications = InfrastructureFactory.PushNotifications();
            var livesRefillService = LivesRefill = new LivesRefillService(clock, new LocalNotificationsService(Notificator.New(), translator),
                translator, featureChecker);
            var teamsAuthenticationService = new TeamsAuthenticationService(new SocialModuleAuthenticator(),
                InfrastructureFactory.SessionStore(), playerDetails, metrics);
            // Loads the receiver prefab from Resources under the name PrefabsMapper gives its
            // type, and instantiates it.
            var friendInvitationReceiver = UnityEngine.Object.Instantiate(Resources.Load<UnityFriendInvitationReceiver>(
                "Prefabs/" + PrefabsMapper.GetName<UnityFriendInvitationReceiver>()));
            friendInvitationReceiver.Setup(metrics);
            // One consumables repository is handed to both ActionProvider and the streaks
            // provider, so both work on the same instance.
            var consumables = new ConsumablesRepository(new UnityStocksRepository());
            var anotherChanceUsesRepository = InfrastructureFactory.AnotherChanceUsesRepository();
            var gameLanguageService = InfrastructureFactory.GameLanguageService();
            actions = new ActionProvider(InfrastructureFactory.ClassicModeGateway(), InfrastructureFactory.AuthenticationGateway(),
                InfrastructureFactory.InventoryGateway(), playerDetails, pushNotifications, clock,
                InfrastructureFactory.PendingGameRepository(), InfrastructureFactory.SettingsRepository(),
                InfrastructureFactory.RouletteGateway(), InfrastructureFactory.SettingsGateway(),
                InfrastructureFactory.MissionsGateway(), InfrastructureFactory.FriendsGateway(),
                InfrastructureFactory.MinishopGateway(), metrics, ApiErrors, featureChecker, teamsAuthenticationService,
                new ProgressPresenterService(new LocalProgressRepository()), new GamesBadgeService(),
                InfrastructureFactory.ABTestingGateway(), InfrastructureFactory.ProgressGateway(), livesRefillService,
                InfrastructureFactory.AppSettingsService(), consumables, gameLanguageService,
                InfrastructureFactory.InventoryService(), InfrastructureFactory.BattleModeGateway(),
                InfrastructureFactory.BattleRepository(), InfrastructureFactory.QuestionService(), friendInvitationReceiver,
                new CountryRepository(), new CountryCodesRepository(), ApiErrors);
            livesRefillService.synchronizeLives = actions.SynchronizeLives();
            // No notification is tapped here, so the deep links need no loader or navigator.
            actions.AuthenticationService().SetDeeplinking(new Deeplinking(pushNotifications, actions.RetrieveGames(),
                actions.ResumeGame(), actions.RetrieveGameSummary(), actions.SynchronizeInventory(), null, null));
            // Takes the power-ups, currency check and currency spending actions from
            // ActionProvider, so streak games act on the same balances the other tests read.
            Streaks = new StreaksModeActionProvider(new GameRepository(), InfrastructureFactory.StreaksModeGateway(), ApiErrors,
                actions.PowerUpsUsed(), consumables, anotherChanceUsesRepository, gameLanguageService,
                actions.HasEnoughCurrency(), actions.SubstractCurrency(), metrics);
        }

        /// <summary>
        /// Built fresh on each call, outside ActionProvider, with the same settings gateway and
        /// ApiErrors.
        /// </summary>
        public static SaveUserAccountSettings SaveUserAccountSettings() =>
            new SaveUserAccountSettings(InfrastructureFactory.SettingsGateway(), new CountryRepository(), ApiErrors);

        /// <summary>A new e-mail account, signed in as the game does after registering.</summary>
        public static string SignUp()
        {
            // "p" plus the first 12 hex digits of a new GUID without hyphens, then
            // "@test.example", so each call registers an address not used before.
            var email = "p" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@test.example";
            Wait(Actions.RegisterEmailUser().Execute(email));
            return email;
        }

        /// <summary>
        /// The default empty password is what LogIn sends for accounts made by SignUp, which sets
        /// no password.
        /// </summary>
        public static void LogIn(string email, string password = "") => Wait(Actions.Login().Execute(email, password));

        /// <summary>Plays the current streak stage answering every question right, as the streaks screen does.</summary>
        public static StageState WinStreakStage()
        {
            // Starts the stage and answers each current question with its correct answer until
            // none is left. It then sends the batch and repeats while the returned state is still
            // in progress.
            Wait(Streaks.StartGame.Execute());
            StageState state;
            do
            {
                for (var question = Streaks.GetCurrentQuestion.Execute(); question.HasValue; question = Streaks.GetCurrentQuestion.Execute())
                    Streaks.Guess.Execute(question.Value.CorrectAnswer);
                state = Wait(Streaks.SendGuesses.Execute());
            } while (state.IsInProgress);
            return state;
        }

        /// <summary>
        /// The id of the player stored locally by the last sign-up or log-in; Value is read without
        /// checking that one is there.
        /// </summary>
        public static long UserId => InfrastructureFactory.PlayerDetails().GetId().Value;

        /// <summary>Runs frames until the observable ends; its last value, or its error thrown.</summary>
        public static T Wait<T>(IObservable<T> observable)
        {
            // result keeps the last value seen, so an observable that completes without emitting
            // returns default(T); either an error or completion sets done, and RunUntil ticks
            // frames until then.
            var result = default(T);
            Exception error = null;
            var done = false;
            observable.Subscribe(value => result = value, e => { error = e; done = true; }, () => done = true);
            FrameLoop.RunUntil(() => done);
            // The error is wrapped rather than rethrown, which keeps the original as
            // InnerException for Error<T>.
            if (error != null)
                throw new AggregateException(error);
            return result;
        }

        /// <summary>
        /// Assert.Throws fails the test when the observable completes without error; otherwise this
        /// returns the original error unwrapped.
        /// </summary>
        public static Exception Error<T>(IObservable<T> observable) =>
            Assert.Throws<AggregateException>(() => Wait(observable)).InnerException;

        /// <summary>Runs a coroutine-style wait (src/Test/Contract) on the frame loop.</summary>
        public static void Run(IEnumerator routine)
        {
            // Runs each step the routine yields on the frame loop. A yielded IEnumerator is
            // advanced once per check of RunUntil until it ends, and any other value takes a
            // single Tick. Only one level is followed, so an enumerator yielded by that inner wait
            // is not stepped itself.
            while (routine.MoveNext())
            {
                if (routine.Current is IEnumerator wait)
                    FrameLoop.RunUntil(() => !wait.MoveNext());
                else
                    FrameLoop.Tick();
            }
        }
    }
}
