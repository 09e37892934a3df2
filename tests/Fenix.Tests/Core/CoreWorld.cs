/*
 * Builds a full ActionProvider for in-process tests. The app settings, classic mode, inventory,
 * missions, progress, battle and streaks gateways all go to one FakeServer, which keys its replies
 * by method and path and delivers them on a later FrameLoop frame. The constructor registers the
 * settings reply and pumps AppSettings.Initialize through Run. It then wires the ActionProvider
 * around the world's own inventory, consumables, notifications and toggles, and puts back a static
 * field of InfrastructureFactory afterwards. Tests register replies with Server.Reply before
 * calling an action, drive asynchronous actions with Run, and then inspect Server.Requests,
 * Inventory, Consumables or Notifications.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.AppSettings.Core.Infrastructure;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.BattleMode.Core.Domain.Services;
using Garvotor.Fenix.BattleMode.Infraestructure;
using Garvotor.Fenix.ClassicMode.Core.Infrastructure;
using Garvotor.Fenix.Friends.UnityDelivery;
using Garvotor.Fenix.GamesScreen.Presentation.Services;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Inventory.Core.Infraestructure;
using Garvotor.Fenix.Inventory.Infrastructure;
using Garvotor.Fenix.Missions.Infrastructure;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.PlayerSettings.Core;
using Garvotor.Fenix.Progress.Infrastructure;
using Garvotor.Fenix.Progress.Presentation;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Social.Core.Domain;
using Garvotor.Fenix.Social.Infrastructure;
using Garvotor.Fenix.StreaksMode.Infrastructure;
using Garvotor.HTTP;
using Garvotor.Notifications.Domain;
using Garvotor.UnityTranslationClient;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Tests.Core
{
    /// <summary>
    /// The game's ActionProvider wired as Context wires it, with the game's own HTTP gateways over
    /// canned server replies, fresh balances and its own feature toggles.
    /// </summary>
    public class CoreWorld
    {
        /// <summary>
        /// App settings served for GET /app/settings, written as single-quoted JSON, which Json.NET
        /// accepts. A new user's bundle holds 100 gold, and bombs cost 20 in classic mode and 25 in
        /// streak mode. PowerUpTests expects battle mode to charge the streak price of 25 as well.
        /// </summary>
        private const string Settings = @"{'initial_bundle':{'gold':100},
            'classic_mode':{'rewards':{'gold_when_won_game':10},'another_chance':{'cost':5},
                'power_ups':{'items_cost':{'bomb':20,'skip':30,'double_guess':40,'extra_time':50}}},
            'streak_mode':{'another_chance':{'cost':7},
                'power_ups':{'items_cost':{'bomb':25,'skip':35,'double_guess':45,'extra_time':55}}},
            'pay_to_refill_lives':{'cost':60},
            'user_progress':{'level_rewards':{'levels':[]}}}";

        /// <summary>
        /// Every gateway built below over Server shares this one instance, so a reply registered on
        /// it is seen by each of them, and Requests lists their calls in order.
        /// </summary>
        public readonly FakeServer Server = new FakeServer();
        /// <summary>
        /// Balances live in this instance, new for each world, and it is handed to the
        /// ActionProvider so tests can read what its actions added or spent.
        /// </summary>
        public readonly InventoryService Inventory = new InventoryService();
        /// <summary>
        /// Keeps the currencies spent by power-ups, per currency; PowerUpTests reads it back with
        /// Take.
        /// </summary>
        public readonly ConsumablesRepository Consumables = new ConsumablesRepository(new UnityStocksRepository());
        public readonly RecordedNotifications Notifications = new RecordedNotifications();
        /// <summary>
        /// One subject takes errors from the ActionProvider, which receives it twice, and from any
        /// streaks provider a test builds over this world.
        /// </summary>
        public readonly Subject<Exception> Errors = new Subject<Exception>();
        public readonly FeatureChecker Features;
        public readonly LivesRefillService LivesRefill;
        public readonly AppSettingsService AppSettings;
        public readonly StreaksModeGateway StreaksGateway;
        public readonly ActionProvider Actions;

        /// <summary>
        /// Each name in toggles is switched on and every other feature is off; missions, for
        /// example, are requested only when "missions_enabled" is passed.
        /// </summary>
        public CoreWorld(params string[] toggles)
        {
            var on = new Toggles();
            on.On.UnionWith(toggles);
            Features = new FeatureChecker(on, null);
            var urls = new Urls();
            // The reply has to be registered before Initialize runs, since FakeServer fails any
            // request that has no registered reply.
            Server.Reply("GET", "/app/settings", Settings);
            AppSettings = new AppSettingsService(new InMemoryAppSettingsRepository(new HttpAppSettingsGateway(urls, Server)));
            // Run pumps frames until the settings request completes, so prices are loaded before
            // any action reads them.
            Run(AppSettings.Initialize());
            InfrastructureFactory.InitializeTranslator();
            var metrics = InfrastructureFactory.Metrics();
            var playerDetails = InfrastructureFactory.PlayerDetails();
            LivesRefill = new LivesRefillService(InfrastructureFactory.Clock(), Notifications,
                TranslatorProvider.GetTranslator(), Features);
            // The same battle gateway instance is given both to the ActionProvider and to the
            // QuestionService built for it.
            var battleGateway = new HttpBattleGateway(urls, Server);
            // The game's streaks gateway is internal; the factory builds it only over its own client.
            StreaksGateway = (StreaksModeGateway) Activator.CreateInstance(
                typeof(StreaksModeGateway).Assembly.GetType("Garvotor.Fenix.StreaksMode.Infrastructure.HttpStreaksModeApiGateway"),
                urls, Server);
            // The program builds one ActionProvider, whose authentication service the factory keeps;
            // this world's must not outlive it, holding its balances, for the other tests.
            var cachedAuthentication = typeof(InfrastructureFactory).GetField("authenticationService",
                BindingFlags.NonPublic | BindingFlags.Static);
            // The static field is read before the constructor below runs and written back after
            // it, so whatever the ActionProvider leaves there is dropped.
            var authentication = cachedAuthentication.GetValue(null);
            Actions = new ActionProvider(new HttpClassicModeGateway(urls, Server, playerDetails, Features),
                InfrastructureFactory.AuthenticationGateway(), new HttpInventoryApiGateway(urls, Server), playerDetails,
                InfrastructureFactory.PushNotifications(), InfrastructureFactory.Clock(),
                InfrastructureFactory.PendingGameRepository(), InfrastructureFactory.SettingsRepository(),
                InfrastructureFactory.RouletteGateway(), InfrastructureFactory.SettingsGateway(),
                new HttpMissionGateway(urls, Server, Features), InfrastructureFactory.FriendsGateway(),
                InfrastructureFactory.MinishopGateway(), metrics, Errors, Features,
                new TeamsAuthenticationService(new SocialModuleAuthenticator(), InfrastructureFactory.SessionStore(), playerDetails, metrics),
                new ProgressPresenterService(new LocalProgressRepository()), new GamesBadgeService(),
                InfrastructureFactory.ABTestingGateway(), new HttpProgressGateway(urls, Server, Features), LivesRefill,
                AppSettings, Consumables, InfrastructureFactory.GameLanguageService(), Inventory, battleGateway,
                InfrastructureFactory.BattleRepository(),
                new QuestionService(InfrastructureFactory.QuestionRepository(), battleGateway, 5), new NoInvitations(),
                new CountryRepository(), new CountryCodesRepository(), Errors);
            // This has to follow the constructor call; restoring earlier would leave this world's
            // service in the static field.
            cachedAuthentication.SetValue(null, authentication);
            // The ActionProvider's constructor needs LivesRefill, so LivesRefill's
            // synchronizeLives can only be supplied once Actions exists.
            LivesRefill.synchronizeLives = Actions.SynchronizeLives();
            // Anything recorded while wiring is taken and dropped, so a test's own Take sees only
            // what that test spent.
            Consumables.Take();
        }

        /// <summary>
        /// Subscribes and runs the frame loop until the observable ends; rethrows its error.
        /// </summary>
        public static T Run<T>(IObservable<T> observable)
        {
            // onNext overwrites result, so an observable that emits several values yields its last
            // one, and one that completes without a value yields default(T).
            var result = default(T);
            Exception error = null;
            var done = false;
            // Completion and error both set done; the error is kept and rethrown on the calling
            // thread once the loop stops.
            observable.Subscribe(value => result = value, e => { error = e; done = true; }, () => done = true);
            // FakeServer posts its replies to FrameLoop, so no reply arrives unless this loop
            // runs.
            FrameLoop.RunUntil(() => done, 1000);
            if (error != null)
                throw error;
            return result;
        }

        private class Urls : UrlResolver
        {
            public string BaseUrl => "http://server";
            public string UserBaseUrl() => BaseUrl + FakeServer.User;
            public string GameBaseUrl() => UserBaseUrl() + "/games";
            public string GameBaseUrl(long gameId) => GameBaseUrl() + "/" + gameId;
            public string GameV3BaseUrl() => UserBaseUrl() + "/v3/games";
            public string GameV4BaseUrl() => UserBaseUrl() + "/v4/games";
            public string GameV3BaseUrl(long gameId) => GameV3BaseUrl() + "/" + gameId;
            public string GameV4BaseUrl(long gameId) => GameV4BaseUrl() + "/" + gameId;
        }

        private class NoInvitations : FriendInvitationReceiver
        {
            /// <summary>
            /// The empty accessors ignore every subscription, so no invitation confirmation is ever
            /// raised.
            /// </summary>
            public event Action<long> OnInvitationConfirm { add { } remove { } }
        }
    }

    /// <summary>
    /// Answers each request under the user's URL with the JSON set for its method and path (null:
    /// 204 without body) and records what was sent.
    /// </summary>
    public class FakeServer : HttpGateway
    {
        public const string User = "/users/1";
        /// <summary>
        /// Keyed by method and path joined by a space, such as "POST /missions/v2/40/collect"; a
        /// later Reply for the same key replaces the earlier JSON.
        /// </summary>
        private readonly Dictionary<string, string> replies = new Dictionary<string, string>();
        /// <summary>
        /// Each entry is the request's key, followed by a space and the body serialized with
        /// Json.NET when there is one; StreaksTests reads the last entry to check the guesses it
        /// sent.
        /// </summary>
        public readonly List<string> Requests = new List<string>();

        public void Reply(string method, string path, string json)
        {
            replies[method + " " + path] = json;
        }

        private IObservable<HttpResponse> Answer(string method, string url, object body = null)
        {
            var key = method + " " + new Uri(url).AbsolutePath.Replace(User, "");
            // The request is recorded as soon as a gateway calls, whether or not anything ever
            // subscribes to the reply.
            Requests.Add(key + (body == null ? "" : " " + JsonConvert.SerializeObject(body)));
            // A key registered with null JSON is known and answers 204 with an empty body. An
            // unknown key also leaves json null, but fails below instead.
            var known = replies.TryGetValue(key, out var json);
            var response = new HttpResponse(json == null ? 204 : 200, Encoding.UTF8.GetBytes(json ?? ""),
                new Dictionary<string, string>());
            // As over the network, the reply comes back on a later frame.
            return Observable.Create<HttpResponse>(observer =>
            {
                // Each subscription posts its own delivery, all sharing the one response built
                // above. Because Disposable.Empty is returned, unsubscribing does not cancel a
                // reply that has already been posted.
                FrameLoop.Post(() =>
                {
                    if (!known)
                    {
                        observer.OnError(new Exception("No reply for " + key));
                        return;
                    }
                    observer.OnNext(response);
                    observer.OnCompleted();
                });
                return Disposable.Empty;
            });
        }

        public IObservable<HttpResponse> Get(string url, params Tuple<string, string>[] parameters) => Answer("GET", url);
        public IObservable<HttpResponse> Post<T>(string url, T request) => Answer("POST", url, request);
        public IObservable<HttpResponse> Post(string url) => Answer("POST", url);
        public IObservable<HttpResponse> Delete(string url) => Answer("DELETE", url);
        public IObservable<HttpResponse> Put<T>(string url, T request) => Answer("PUT", url, request);
        public void SetReloginService(ReloginService reloginService) { }
    }

    public class Toggles : FeatureToggleService
    {
        public readonly HashSet<string> On = new HashSet<string>();
        /// <summary>
        /// Refresh completes at once with true and leaves On as the tests set it.
        /// </summary>
        public IObservable<bool> Refresh() => Observable.Return(true);
        public bool IsEnabled(string featureName) => On.Contains(featureName);
    }

    public class RecordedNotifications : LocalNotificationsService
    {
        public readonly List<string> Scheduled = new List<string>();

        public override void Schedule(int secondsFromNow, string id, string message)
        {
            // Only the id and the delay in seconds are kept; the message is not recorded.
            Scheduled.Add(id + " " + secondsFromNow);
        }
    }
}
