using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using Garvotor.Fenix.Authentication.Presentation;
using Garvotor.Fenix.BattleMode.UnityDelivery;
using Garvotor.Fenix.Dock.Presentation;
using Garvotor.Fenix.Dock.UnityDelivery;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.UnityDelivery.View;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using Garvotor.Fenix.StreaksMode.UnityDelivery;
using Garvotor.Fenix.StreaksMode.UnityDelivery.Views;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Tests.Presenters
{
    /// <summary>
    /// The Main scene as the start builds it: a Main object with its canvas and Context, whose Start
    /// builds every gateway, view and presenter, run until it has loaded. Presenters and views are
    /// then reached as Context registered and created them.
    /// </summary>
    public sealed class Game
    {
        private static bool prepared;
        public GameObject Main => main;
        private GameObject main;
        private Context context;

        public static Game Start()
        {
            Prepare();
            var game = new Game {main = new GameObject("Main")};
            var canvas = new GameObject("Canvas").AddComponent<Canvas>();
            canvas.transform.SetParent(game.main.transform, false);
            game.context = game.main.AddComponent<Context>();
            game.context.canvas = canvas;
            var loaded = false;
            Action onLoad = () => loaded = true;
            Context.OnLoadFinish += onLoad;
            FrameLoop.RunUntil(() => loaded);
            Context.OnLoadFinish -= onLoad;
            Wait(1);
            return game;
        }

        // A fresh install with the start's player settings (data files, remote config, RC version,
        // this server; TestSetup has refreshed the toggles as the Loader does); once per run, the
        // prefabs' fill.
        private static void Prepare()
        {
            PlayerPrefs.DeleteAll();
            Scenes.SetPlayerSettings(TestServer.Url, null);
            if (!prepared)
            {
                FillPrefabs();
                prepared = true;
            }
        }

        /// <summary>
        /// The start's fill of the prefabs, and dock tabs that show their selection by image (no
        /// animator), so a test can read it.
        /// </summary>
        private static void FillPrefabs()
        {
            Scenes.FillPrefabs();
            var tabs = (UnityDockWidget.DockButton[]) Tabs.GetValue(Prefab<UnityDockWidget>());
            for (var i = 0; i < tabs.Length; i++)
            {
                tabs[i].animator = null;
            }
        }

        private static readonly FieldInfo Tabs = typeof(UnityDockWidget).GetField("tabs", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>The dock's tab for a location.</summary>
        public static UnityDockWidget.DockButton Tab(UnityDockWidget dock, DockLocation location)
        {
            return ((UnityDockWidget.DockButton[]) Tabs.GetValue(dock)).First(tab => tab.location == location);
        }

        private static T Prefab<T>() where T : UnityEngine.Object
        {
            return Resources.Load<T>("Prefabs/" + PrefabsMapper.GetName<T>());
        }

        public void End()
        {
            UnityEngine.Object.Destroy(main);
            FrameLoop.Tick();
        }

        private List<Hideable> Presenters =>
            (List<Hideable>) typeof(Context).GetField("hideablePresenters", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(context);

        public T Presenter<T>() where T : Hideable
        {
            return Presenters.OfType<T>().Single();
        }

        /// <summary>The one instance of a view the game has created in the scene, shown or not.</summary>
        public T View<T>() where T : Component
        {
            return main.GetComponentsInChildren<T>(true).Single();
        }

        public ModalWidget Modal => View<ModalWidget>();

        /// <summary>The texts of the modal on screen, or nothing when it is hidden.</summary>
        public string[] ModalTexts => Texts(Modal);

        public static string[] Texts(Component view)
        {
            return view.gameObject.activeInHierarchy
                ? view.GetComponentsInChildren<TMP_Text>().Select(t => t.text).Concat(view.GetComponentsInChildren<Text>().Select(t => t.text)).ToArray()
                : new string[0];
        }

        /// <summary>A child of the view by its name (the prefab field it fills), shown or not.</summary>
        public static T Find<T>(Component view, string name) where T : Component
        {
            return view.GetComponentsInChildren<T>(true).First(c => c.name == name);
        }

        /// <summary>A player's tap: nothing happens unless the button is on screen and interactable.</summary>
        public static void Tap(Component view, string button)
        {
            Find<Button>(view, button).OnPointerClick(null);
        }

        public static void Wait(float seconds)
        {
            var until = Time.time + seconds;
            FrameLoop.RunUntil(() => Time.time >= until);
        }

        public static string NewEmail()
        {
            return "p" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@mail.example";
        }

        /// <summary>
        /// A player who has played before (so past the tutorial) on a fresh install: the account is
        /// made first (and set up on the server by account), then the game starts again and the
        /// player signs in with the e-mail.
        /// </summary>
        public static Game StartWithReturningPlayer(Action<GameServer.User> account = null)
        {
            var email = NewEmail();
            var first = Start();
            var id = first.SignUp(email);
            first.End();
            lock (GameServer.Store.Gate)
                account?.Invoke(GameServer.Store.Users[id]);
            var game = Start();
            var authentication = game.Presenter<AuthenticationPresenter>();
            authentication.Present();
            authentication.Login(email);
            FrameLoop.RunUntil(() => InfrastructureFactory.PlayerDetails().GetEmail() == email);
            Wait(1);
            return game;
        }

        /// <summary>
        /// Signs a new player up as a player does: an unknown e-mail on the sign-in screen, then the
        /// confirmation to create the account.
        /// </summary>
        public long SignUp(string email = null)
        {
            var authentication = Presenter<AuthenticationPresenter>();
            authentication.Present();
            email = email ?? NewEmail();
            authentication.Login(email);
            FrameLoop.RunUntil(() => ModalTexts.Contains("TID_dialog_new_account"));
            Tap(Modal, "okButton");
            var player = InfrastructureFactory.PlayerDetails();
            FrameLoop.RunUntil(() => player.GetEmail() == email);
            Wait(1);
            return player.GetId().Value;
        }
    }
}
