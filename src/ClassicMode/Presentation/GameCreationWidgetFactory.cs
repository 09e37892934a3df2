/*
 * Builds GameCreationWidgetPresenter instances for a given widget view. It passes along the
 * game-creation, friend and user-search actions it received at construction, together with the
 * translation, language and feature services and the loader. Every presenter it makes shares the
 * same LanguageSelectionModalPresenter instance.
 */
using Garvotor.Fenix.ClassicMode.Core.Actions;
using Garvotor.Fenix.ClassicMode.Presentation.Modals;
using Garvotor.Fenix.Friends.Core.Actions;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Translation;

namespace Garvotor.Fenix.ClassicMode.Presentation {
    public class GameCreationWidgetFactory {
        private readonly CreateGame createGame;
        private readonly GetFriends getFriends;
        private readonly Translator translator;
        private readonly GameLanguageService gameLanguageService;
        private readonly LoaderView loader;
        private readonly CreateGameAgainstOpponent createGameAgainstOpponent;
        private readonly SearchUsers searchUsers;
        private readonly SearchFriends searchFriendsAction;
        private readonly FeatureChecker featureChecker;
        /// <summary>
        /// A single instance handed to each created presenter; each presenter's constructor adds
        /// its own handler to this modal's OnClose event.
        /// </summary>
        private readonly LanguageSelectionModalPresenter languageSelectionModalPresenter;

        protected GameCreationWidgetFactory() { }

        /// <summary>
        /// Parameters arrive in a different order from the presenter's constructor and Create
        /// reorders them, so adding a dependency means updating both lists.
        /// </summary>
        public GameCreationWidgetFactory(
            CreateGame createGameAction,
            CreateGameAgainstOpponent createGameAgainstOpponentAction,
            GetFriends getFriendsAction,
            Translator translator,
            GameLanguageService gameLanguageService,
            SearchUsers searchUsers,
            SearchFriends searchFriendsAction,
            FeatureChecker featureChecker,
            LanguageSelectionModalPresenter languageSelectionModalPresenter,
            LoaderView loader) {
            createGameAgainstOpponent = createGameAgainstOpponentAction;
            createGame = createGameAction;
            getFriends = getFriendsAction;
            this.translator = translator;
            this.gameLanguageService = gameLanguageService;
            this.loader = loader;
            this.searchUsers = searchUsers;
            this.searchFriendsAction = searchFriendsAction;
            this.featureChecker = featureChecker;
            this.languageSelectionModalPresenter = languageSelectionModalPresenter;
        }

        /// <summary>
        /// Makes a new presenter on every call, and that presenter subscribes to the view's events
        /// and instantiates the view's opponent items, so calling it twice for one view wires that
        /// view twice.
        /// </summary>
        public virtual GameCreationWidgetPresenter Create(GameCreationWidget view) {
            return new GameCreationWidgetPresenter(
                view,
                languageSelectionModalPresenter,
                createGame, createGameAgainstOpponent,
                getFriends,
                translator,
                gameLanguageService,
                searchUsers,
                searchFriendsAction,
                featureChecker,
                loader
            );
        }
    }
}
