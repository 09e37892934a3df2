/*
 * Builds the use-case actions for classic games, battles, login and social accounts, inventory and
 * currency, power-ups, missions, friends, roulette, settings, progress and location. It builds
 * them from the gateways, repositories and services passed to one constructor, and each accessor
 * then returns its stored instance. Some collaborators are created once and handed to several
 * actions, so those actions work on the same power-up usage object, another-chance uses
 * repository, friend service and currency actions. Construction order matters: each action is
 * built after the fields it receives, because a field that is not yet assigned would be passed as
 * null.
 */
using System;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Actions;
using Garvotor.Fenix.Authentication.Core.Domain;
using Garvotor.Fenix.Authentication.Core.Service;
using Garvotor.Fenix.ABTesting.Core.Actions;
using Garvotor.Fenix.ABTesting.Core.Domain;
using Garvotor.Fenix.AnotherChance.Core.Actions;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.BattleMode.Core.Actions;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.BattleMode.Core.Domain.Services;
using Garvotor.Fenix.ClassicMode.Core.Actions;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.Core.Domain.Services;
using Garvotor.Fenix.Friends.Core.Actions;
using Garvotor.Fenix.Friends.Core.Domain;
using Garvotor.Fenix.Friends.UnityDelivery;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Minishop.Core;
using Garvotor.Fenix.Missions.Core;
using Garvotor.Fenix.Missions.Core.Actions;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.Notifications.Infrastructure;
using Garvotor.Fenix.PlayerSettings.Core;
using Garvotor.Fenix.PlayerSettings.Core.Actions;
using Garvotor.Fenix.PlayerSettings.Core.Domain;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.PowerUps.Actions;
using Garvotor.Fenix.Progress.Core.Actions;
using Garvotor.Fenix.Progress.Core.Domain;
using Garvotor.Fenix.Progress.Presentation;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Social.Core.Domain;
using Garvotor.Fenix.PowerUps.Substractors;
using Garvotor.Fenix.RewardRoulette.Core.Domain;
using Garvotor.Fenix.GamesScreen.Presentation.Services;
using Garvotor.Fenix.RewardRoulette.Core.Domain.Actions;
using ExchangeGold = Garvotor.Fenix.Minishop.Core.Actions.ExchangeGold;
using TryToUseAnotherChance = Garvotor.Fenix.ClassicMode.Core.Actions.TryToUseAnotherChance;
using UniRx;

namespace Garvotor.Fenix.Shared.Core
{
    /// <summary>
    /// Callers get an action by calling its accessor instead of constructing it, so two callers of
    /// the same accessor on one provider get the same object with the same collaborators.
    /// </summary>
    public class ActionProvider
    {
        /// <summary>
        /// The fields are readonly, so only a constructor can set them; the public constructor
        /// assigns them once and the accessors return them unchanged, so repeated calls give the
        /// same object rather than a new one.
        /// </summary>
        readonly GetNextStep getNextStep;
        readonly CreateGame createGame;
        readonly CreateGameAgainstOpponent createGameAgainstOpponent;
        readonly ResignGame resignGame;
        readonly ResignTurn resignTurn;
        readonly Guess guess;
        readonly TimeUp timeUp;
        readonly TryToUseAnotherChance tryToUseAnotherChance;
        readonly RetrieveGames retrieveGames;
        readonly LogInWithEmail logInWithEmail;
        readonly LoginWithFacebook loginWithFacebook;
        readonly Logout logout;
        readonly RegisterEmailUser registerEmailUser;
        readonly ResetPassword resetPassword;
        readonly ResumeGame resumeGame;
        readonly GetGameState getGameState;
        readonly StartStep startStep;
        readonly StartGuessing startGuessing;
        readonly RetrieveGameSummary retrieveGameSummary;
        readonly BombPowerUp bombPowerUp;
        readonly SkipQuestionPowerUp skipQuestionPowerUp;
        readonly DoubleGuess doubleGuessPowerUp;
        readonly ExtraTimePowerUp extraTimePowerUp;
        readonly RejectGameInvitation rejectGameInvitation;
        readonly IsEuropeanUnionMember isEuropeanUnionMember;
        readonly GetCurrency getCurrency;
        readonly HasEnoughCurrency hasEnoughCurrency;
        readonly HasEnoughLives hasEnoughLives;
        readonly ResumeGameIfPending resumeGameIfPending;
        readonly HasGameInProgress hasGameInProgress;
        readonly CanBuyExtraTime canBuyExtraTime;
        readonly SynchronizeInventory synchronizeInventory;
        readonly SynchronizeLives synchronizeLives;
        readonly RetrieveSettings retrieveSettings;
        readonly SaveSettings saveSettings;
        readonly ToggleSetting toggleSetting;
        readonly GetRoulette getRoulette;
        readonly SpinRoulette spinRoulette;
        readonly RetrieveMissionProgress retrieveMissionProgress;
        readonly StartMission startMission;
        readonly ClaimReward claimMissionReward;
        readonly LoseMission loseMission;
        readonly GetFriends getFriends;
        readonly SearchFriends searchFriends;
        readonly SearchUsers searchUsers;
        readonly LinkSocialAccount linkSocialAccount;
        readonly UnlinkSocialAccount unlinkSocialAccount;
        readonly CheckSocialAccount checkSocialAccount;
        readonly PostulateUser postulateUser;
        readonly AutoAddFriendsOnPlay autoAddFriendsOnPlay;
        readonly RetrieveUserProgress retrieveUserProgress;
        readonly AdvanceStage advanceStage;
        readonly AddCurrency addCurrency;
        readonly SubstractCurrency substractCurrency;
        readonly PowerUpService powerUpService;
        readonly PowerUpsUsed powerUpsUsed;
        readonly PayToRefillLives payToRefillLives;
        readonly AddCrowns addCrowns;
        readonly AuthenticationService authenticationService;
        readonly ExchangeGold exchangeGold;
        readonly RetrieveStages retrieveStages;
        readonly GetAnotherChancePrice getAnotherChancePrice;
        readonly StartBattle startBattle;
        readonly GetLocalBattle getLocalBattle;
        readonly RefreshBattle refreshBattle;
        readonly SendGuesses sendGuesses;
        readonly FinishBattle finishBattle;
        readonly FindQuestion findQuestion;
        readonly QuestionService questionService;
        readonly GameSummariesRepository gameSummariesRepository;
        readonly RetrieveUserLocation retrieveUserLocation;
        readonly RetrieveDeviceLocation retrieveDeviceLocation;

        /// <summary>
        /// Assigns nothing, so every field stays null and any accessor that is not overridden
        /// returns null; a subclass using this constructor has to override the virtual accessors it
        /// relies on, and the non-virtual ones cannot be replaced.
        /// </summary>
        protected ActionProvider()
        {
        }

        /// <summary>
        /// Wires the object graph in dependency order and does not check any input for null. Most
        /// actions receive errorPublisher for errors, while RetrieveUserLocation receives
        /// errorSubject instead. The Facebook gateway, the another-chance uses repository and the
        /// friend service are created locally and are reachable only through the actions that
        /// receive them.
        /// </summary>
        public ActionProvider(ClassicModeGateway classicModeGateway, AuthenticationGateway authenticationGateway,
            InventoryGateway inventoryGateway, PlayerDetails playerDetails, PushNotifications pushNotifications,
            Clock clock, PendingGameRepository pendingGameRepository, SettingsRepository settingsRepository,
            RouletteGateway rouletteGateway, SettingsGateway settingsGateway, MissionsGateway missionsGateway,
            FriendsGateway friendsGateway, MinishopGateway minishopGateway, Metrics metrics,
            IObserver<Exception> errorPublisher, FeatureChecker featureChecker,
            TeamsAuthenticationService teamsAuthenticationService, ProgressPresenterService progressPresenterService,
            GamesBadgeService gamesBadgeService, ABTestingGateway abTestingGateway, ProgressGateway progressGateway,
            LivesRefillService livesRefillService, AppSettingsService appSettingsService,
            ConsumablesRepository consumablesRepository, GameLanguageService gameLanguageService,
            InventoryService inventoryService, BattleGateway battleGateway, BattleRepository battleRepository,
            QuestionService questionService, FriendInvitationReceiver unityFriendInvitationReceiver,
            CountryRepository countryRepository, CountryCodesRepository countryCodesRepository,
            Subject<Exception> errorSubject)
        {
            // One PowerUpsUsed instance goes to Guess, TimeUp, StartStep, both substractors and
            // CanBuyExtraTime, so they all share one usage object; the PowerUpsUsed accessor
            // returns that same object.
            powerUpsUsed = new PowerUpsUsed();
            // Created here rather than passed in; RetrieveGames and RetrieveGameSummary receive
            // this one instance, and the GameSummariesRepository accessor returns it too.
            gameSummariesRepository = new GameSummariesRepository();
            // SynchronizeInventory and SynchronizeLives are built from the same five
            // collaborators, so both share one inventory service and one lives refill service.
            synchronizeInventory = new SynchronizeInventory(inventoryGateway, inventoryService, livesRefillService, metrics, errorPublisher);
            synchronizeLives = new SynchronizeLives(inventoryGateway, inventoryService, livesRefillService, metrics, errorPublisher);
            hasEnoughCurrency = new HasEnoughCurrency(inventoryService);
            hasEnoughLives = new HasEnoughLives(inventoryService, featureChecker);
            // The currency actions come early because many later actions receive one or both of
            // them, among them resigning, GetNextStep, the another-chance action, the power-up
            // substractors, lives refill, battles, missions, roulette and the authentication
            // service; creating them later would pass null.
            substractCurrency = new SubstractCurrency(inventoryService, livesRefillService, metrics);
            addCurrency = new AddCurrency(inventoryService, metrics);
            // This one Facebook gateway goes to LoginWithFacebook and CheckSocialAccount and is
            // not kept in a field.
            var facebookGateway = InfrastructureFactory.FacebookGateway();
            var appboyLogin = new AppboyLogin();
            var friendsRepository = new FriendsRepository(clock);
            // This FriendService is shared by the friend invitation service, email and Facebook
            // login, social link and unlink, GetFriends, SearchFriends and AutoAddFriendsOnPlay.
            var friendService = new FriendService(friendsRepository, playerDetails, friendsGateway);
            // Has to be assigned before the authentication service below, which receives it.
            postulateUser = new PostulateUser(abTestingGateway, errorPublisher);
            // ResignGame, ResignTurn, GetNextStep, TryToUseAnotherChance and GetAnotherChancePrice
            // all receive this one uses repository.
            var anotherChanceUsesRepository = InfrastructureFactory.AnotherChanceUsesRepository();
            var friendInvitationService = new FriendInvitationService(friendService, unityFriendInvitationReceiver, UnityInfrastructureFactory.UnityFriendInvitationRepository(), metrics, featureChecker);
            // Needs addCurrency, postulateUser and the friend invitation service built above; the
            // result then goes to the email login, Facebook login and email registration actions.
            authenticationService = InfrastructureFactory.AuthenticationService(appboyLogin, postulateUser, teamsAuthenticationService, addCurrency, friendInvitationService);
            createGame = new CreateGame(classicModeGateway, gameLanguageService, metrics, errorPublisher);
            createGameAgainstOpponent = new CreateGameAgainstOpponent(classicModeGateway, gameLanguageService, metrics, errorPublisher);
            resignGame = new ResignGame(classicModeGateway, pendingGameRepository, metrics, featureChecker, substractCurrency, anotherChanceUsesRepository, errorPublisher);
            resignTurn = new ResignTurn(classicModeGateway, pendingGameRepository, anotherChanceUsesRepository, substractCurrency, errorPublisher);
            addCrowns = new AddCrowns(inventoryService, metrics);
            // AddCrowns is created on the line above because GetNextStep receives it together with
            // both currency actions and the consumables repository.
            getNextStep = new GetNextStep(classicModeGateway, pendingGameRepository, metrics, addCurrency, addCrowns, substractCurrency, consumablesRepository, featureChecker, anotherChanceUsesRepository, errorPublisher);
            // Guess and TimeUp share the pending game repository and the power-up usage object
            // with StartStep.
            guess = new Guess(pendingGameRepository, powerUpsUsed);
            timeUp = new TimeUp(pendingGameRepository, powerUpsUsed);
            // This is the ClassicMode action chosen by the using alias at the top; it receives
            // hasEnoughCurrency and substractCurrency, both already assigned at this point.
            tryToUseAnotherChance = new TryToUseAnotherChance(consumablesRepository, hasEnoughCurrency,
                substractCurrency, anotherChanceUsesRepository, metrics);
            retrieveGames = new RetrieveGames(classicModeGateway, gameSummariesRepository, gamesBadgeService, errorPublisher);
            logInWithEmail = new LogInWithEmail(authenticationGateway, pushNotifications, friendService, authenticationService);
            loginWithFacebook = new LoginWithFacebook(authenticationGateway, facebookGateway, pushNotifications, metrics, friendService, authenticationService, errorPublisher);
            logout = new Logout(authenticationGateway, playerDetails, pushNotifications, progressPresenterService);
            registerEmailUser = new RegisterEmailUser(authenticationGateway, pushNotifications, metrics, authenticationService, errorPublisher);
            resetPassword = new ResetPassword(authenticationGateway, metrics, errorPublisher);
            resumeGame = new ResumeGame(classicModeGateway, errorPublisher);
            getGameState = new GetGameState(classicModeGateway, errorPublisher);
            startStep = new StartStep(pendingGameRepository, powerUpsUsed);
            startGuessing = new StartGuessing();
            retrieveGameSummary = new RetrieveGameSummary(gameSummariesRepository);
            rejectGameInvitation = new RejectGameInvitation(classicModeGateway, errorPublisher);
            // A fresh StepQuestionFinder is created for this action alone.
            resumeGameIfPending = new ResumeGameIfPending(pendingGameRepository, classicModeGateway, new StepQuestionFinder(), featureChecker, errorPublisher);
            hasGameInProgress = new HasGameInProgress(pendingGameRepository);
            retrieveSettings = new RetrieveSettings(settingsRepository, settingsGateway, errorPublisher);
            saveSettings = new SaveSettings(settingsRepository, settingsGateway, errorPublisher);
            toggleSetting = new ToggleSetting(settingsRepository);
            getCurrency = new GetCurrency(inventoryService);
            // Both substractors share substractCurrency, hasEnoughCurrency, getCurrency,
            // powerUpsUsed and the consumables repository; only GoldSubstractor also gets the app
            // settings service. getCurrency is assigned on the line above, so that order has to
            // stay.
            var stockSubstractor = new StockSubstractor(substractCurrency, hasEnoughCurrency, getCurrency, powerUpsUsed, consumablesRepository, metrics);
            var goldSubstractor = new GoldSubstractor(substractCurrency, hasEnoughCurrency, getCurrency, appSettingsService, powerUpsUsed, consumablesRepository, metrics);
            // Combines the two substractors; the bomb, skip, double guess and extra time power-ups
            // and CanBuyExtraTime all receive this one service.
            powerUpService = new PowerUpService(stockSubstractor, goldSubstractor);
            // The Random is created once here, and no other action receives it.
            bombPowerUp = new BombPowerUp(new Random(), powerUpService);
            skipQuestionPowerUp = new SkipQuestionPowerUp(powerUpService);
            doubleGuessPowerUp = new DoubleGuess(powerUpService);
            extraTimePowerUp = new ExtraTimePowerUp(powerUpService);
            canBuyExtraTime = new CanBuyExtraTime(powerUpsUsed, powerUpService);
            retrieveMissionProgress = new RetrieveMissionProgress(missionsGateway, errorPublisher, featureChecker);
            startMission = new StartMission(missionsGateway, metrics, errorPublisher);
            claimMissionReward = new ClaimReward(missionsGateway, addCurrency, addCrowns, featureChecker, metrics, errorPublisher);
            loseMission = new LoseMission(missionsGateway, metrics, errorPublisher);
            getFriends = new GetFriends(friendService, errorPublisher);
            searchFriends = new SearchFriends(friendService);
            // SearchUsers uses the friends gateway directly rather than the shared FriendService,
            // and gets its own FilterDelayerService.
            searchUsers = new SearchUsers(friendsGateway, playerDetails, errorPublisher, new FilterDelayerService());

            getRoulette = new GetRoulette(rouletteGateway, errorPublisher);
            spinRoulette = new SpinRoulette(rouletteGateway, addCurrency, metrics, errorPublisher);

            linkSocialAccount = new LinkSocialAccount(authenticationGateway, playerDetails, pushNotifications, friendService, metrics, errorPublisher);
            unlinkSocialAccount = new UnlinkSocialAccount(authenticationGateway, playerDetails, friendService, metrics);
            checkSocialAccount = new CheckSocialAccount(facebookGateway, authenticationGateway, errorPublisher);
            autoAddFriendsOnPlay = new AutoAddFriendsOnPlay(friendService);
            retrieveUserProgress = new RetrieveUserProgress(progressGateway, errorPublisher, metrics);
            advanceStage = new AdvanceStage(progressGateway, errorPublisher);
            // The purchase accreditation service only receives addCurrency through its setter; no
            // field keeps it, so the provider holds no reference to it after this block.
            var purchaseAccreditationService = InfrastructureFactory.PurchaseAccreditationService();
            purchaseAccreditationService.SetAddCurrency(addCurrency);
            // Receives the inventory gateway rather than the inventory service, along with both
            // currency actions.
            payToRefillLives = new PayToRefillLives(appSettingsService, inventoryGateway, addCurrency, substractCurrency, errorPublisher);
            // ExchangeGold is the Minishop action chosen by the using alias at the top, and the
            // ExchangeGoldForPowerUps accessor returns it.
            exchangeGold = new ExchangeGold(inventoryService, minishopGateway, metrics);
            retrieveStages = new RetrieveStages(appSettingsService);
            // StartBattle, RefreshBattle, SendGuesses and FinishBattle share one battle gateway
            // and battle repository, and GetLocalBattle is built from that same repository;
            // questionService here is the constructor argument.
            startBattle = new StartBattle(battleGateway, battleRepository, errorPublisher, questionService, substractCurrency, featureChecker, gameLanguageService, metrics);
            getLocalBattle = new GetLocalBattle(battleRepository);
            refreshBattle = new RefreshBattle(battleGateway, battleRepository, errorPublisher);
            sendGuesses = new SendGuesses(battleGateway, consumablesRepository, battleRepository, gameLanguageService, errorPublisher, metrics, playerDetails);
            finishBattle = new FinishBattle(battleGateway, battleRepository, errorPublisher);
            findQuestion = new FindQuestion(questionService, errorPublisher, gameLanguageService);
            getAnotherChancePrice = new GetAnotherChancePrice(anotherChanceUsesRepository, appSettingsService);
            // Unlike the other actions, this one gets errorSubject rather than errorPublisher,
            // plus the settings gateway and country repository.
            retrieveUserLocation = new RetrieveUserLocation(settingsGateway, countryRepository, errorSubject, metrics);
            // Has no accessor and is reachable only through IsEuropeanUnionMember, so it must be
            // created on the line before that action.
            retrieveDeviceLocation = new RetrieveDeviceLocation();
            isEuropeanUnionMember = new IsEuropeanUnionMember(retrieveDeviceLocation, countryCodesRepository);
        }

        /// <summary>
        /// Returns the instance built in the public constructor, or null when the provider came
        /// from the protected constructor and this accessor is not overridden.
        /// </summary>
        public virtual CreateGame CreateGame()
        {
            return createGame;
        }

        /// <summary>
        /// Not virtual, unlike CreateGame, so a subclass cannot replace this action.
        /// </summary>
        public CreateGameAgainstOpponent CreateGameAgainstOpponent()
        {
            return createGameAgainstOpponent;
        }

        public virtual ResignGame ResignGame()
        {
            return resignGame;
        }

        public virtual ResignTurn ResignTurn()
        {
            return resignTurn;
        }

        public virtual GetNextStep GetNextStep()
        {
            return getNextStep;
        }

        public virtual StartGuessing StartGuessing()
        {
            return startGuessing;
        }

        /// <summary>
        /// Shares its pending game repository and power-up usage object with ClassicTimeUp and
        /// StartStep.
        /// </summary>
        public virtual Guess ClassicGuess()
        {
            return guess;
        }

        public virtual TimeUp ClassicTimeUp()
        {
            return timeUp;
        }

        /// <summary>
        /// Returns the ClassicMode action chosen by the using alias and is not virtual.
        /// </summary>
        public TryToUseAnotherChance TryToUseAnotherChance()
        {
            return tryToUseAnotherChance;
        }

        public virtual LogInWithEmail Login()
        {
            return logInWithEmail;
        }

        public virtual LoginWithFacebook DoSocialLogInWithFacebook()
        {
            return loginWithFacebook;
        }

        public virtual RegisterEmailUser RegisterEmailUser()
        {
            return registerEmailUser;
        }

        public virtual ResumeGame ResumeGame()
        {
            return resumeGame;
        }

        public virtual GetGameState GetGameState()
        {
            return getGameState;
        }

        public virtual RetrieveGames RetrieveGames()
        {
            return retrieveGames;
        }

        public virtual RetrieveGameSummary RetrieveGameSummary()
        {
            return retrieveGameSummary;
        }

        public virtual RejectGameInvitation RejectGameInvitation()
        {
            return rejectGameInvitation;
        }

        /// <summary>
        /// The returned action holds the single Random created in the constructor and the shared
        /// PowerUpService.
        /// </summary>
        public virtual BombPowerUp BombPowerUp()
        {
            return bombPowerUp;
        }

        public virtual SkipQuestionPowerUp SkipPowerUp()
        {
            return skipQuestionPowerUp;
        }

        public virtual DoubleGuess DoubleGuessPowerUp()
        {
            return doubleGuessPowerUp;
        }

        public virtual StartStep StartStep()
        {
            return startStep;
        }

        public virtual GetCurrency GetCurrency()
        {
            return getCurrency;
        }

        public virtual HasEnoughCurrency HasEnoughCurrency()
        {
            return hasEnoughCurrency;
        }

        public virtual HasEnoughLives HasEnoughLives()
        {
            return hasEnoughLives;
        }

        /// <summary>
        /// Works on the same usage object and PowerUpService as the power-up actions.
        /// </summary>
        public virtual CanBuyExtraTime CanBuyExtraTime()
        {
            return canBuyExtraTime;
        }

        public virtual ExtraTimePowerUp ExtraTime()
        {
            return extraTimePowerUp;
        }

        public virtual ResumeGameIfPending ResumeGameIfPending()
        {
            return resumeGameIfPending;
        }

        public virtual HasGameInProgress HasGameInProgress()
        {
            return hasGameInProgress;
        }

        public virtual SynchronizeInventory SynchronizeInventory()
        {
            return synchronizeInventory;
        }

        public virtual SynchronizeLives SynchronizeLives()
        {
            return synchronizeLives;
        }

        public virtual GetRoulette GetRoulette()
        {
            return getRoulette;
        }

        public virtual SpinRoulette SpinRoulette()
        {
            return spinRoulette;
        }

        public virtual RetrieveSettings RetrieveSettings()
        {
            return retrieveSettings;
        }

        public virtual SaveSettings SaveSettings()
        {
            return saveSettings;
        }

        public virtual ToggleSetting ToggleSetting()
        {
            return toggleSetting;
        }


        public virtual RetrieveMissionProgress RetrieveMissionProgress()
        {
            return retrieveMissionProgress;
        }

        public virtual StartMission StartMission()
        {
            return startMission;
        }

        public ClaimReward ClaimMissionReward()
        {
            return claimMissionReward;
        }

        public virtual LoseMission LoseMission()
        {
            return loseMission;
        }

        public GetFriends GetFriends()
        {
            return getFriends;
        }

        /// <summary>
        /// Named FilterFriends but returns the SearchFriends action, which works on the shared
        /// FriendService.
        /// </summary>
        public SearchFriends FilterFriends()
        {
            return searchFriends;
        }

        public ResetPassword ResetPassword()
        {
            return resetPassword;
        }

        public SearchUsers SearchUsers()
        {
            return searchUsers;
        }

        public LinkSocialAccount LinkSocialAccount()
        {
            return linkSocialAccount;
        }

        public CheckSocialAccount CheckSocialAccount()
        {
            return checkSocialAccount;
        }

        public Logout Logout()
        {
            return logout;
        }

        public UnlinkSocialAccount UnlinkSocialAccount()
        {
            return unlinkSocialAccount;
        }

        public virtual AutoAddFriendsOnPlay AutoAddFriendsOnPlay()
        {
            return autoAddFriendsOnPlay;
        }

        public PostulateUser PostulateUser()
        {
            return postulateUser;
        }

        public RetrieveUserProgress RetrieveUserProgress()
        {
            return retrieveUserProgress;
        }

        /// <summary>
        /// Returns the AdvanceStage action, which shares the progress gateway with
        /// RetrieveUserProgress.
        /// </summary>
        public AdvanceStage GetAdvanceStage()
        {
            return advanceStage;
        }

        public AddCurrency AddCurrency()
        {
            return addCurrency;
        }

        public SubstractCurrency SubstractCurrency()
        {
            return substractCurrency;
        }

        public PowerUpService PowerUpService()
        {
            return powerUpService;
        }

        /// <summary>
        /// Exposes the shared usage object itself, the same instance held by Guess, TimeUp,
        /// StartStep, CanBuyExtraTime and both substractors.
        /// </summary>
        public PowerUpsUsed PowerUpsUsed()
        {
            return powerUpsUsed;
        }

        public PayToRefillLives PayToRefillLives()
        {
            return payToRefillLives;
        }

        public AddCrowns AddCrowns()
        {
            return addCrowns;
        }

        public AuthenticationService AuthenticationService()
        {
            return authenticationService;
        }

        /// <summary>
        /// Returns the Minishop ExchangeGold action, built from the inventory service and minishop
        /// gateway.
        /// </summary>
        public ExchangeGold ExchangeGoldForPowerUps()
        {
            return exchangeGold;
        }

        public StartBattle StartBattle()
        {
            return startBattle;
        }

        public RefreshBattle RefreshBattle()
        {
            return refreshBattle;
        }

        /// <summary>
        /// Returns SendGuesses, the battle guessing action, not the classic Guess that ClassicGuess
        /// returns.
        /// </summary>
        public SendGuesses GuessBattle()
        {
            return sendGuesses;
        }

        public FinishBattle FinishBattle()
        {
            return finishBattle;
        }

        /// <summary>
        /// Returns GetLocalBattle, which is built only from the battle repository that the other
        /// battle actions share and gets no gateway.
        /// </summary>
        public GetLocalBattle GetCachedBattle()
        {
            return getLocalBattle;
        }

        public FindQuestion FindQuestion()
        {
            return findQuestion;
        }

        public RetrieveStages RetrieveStages()
        {
            return retrieveStages;
        }

        public GetAnotherChancePrice GetAnotherChancePrice()
        {
            return getAnotherChancePrice;
        }

        /// <summary>
        /// Returns the same repository that RetrieveGames and RetrieveGameSummary were built with.
        /// </summary>
        public GameSummariesRepository GameSummariesRepository()
        {
            return gameSummariesRepository;
        }

        /// <summary>
        /// Returns the one action wired to errorSubject rather than errorPublisher.
        /// </summary>
        public RetrieveUserLocation RetrieveUserLocation()
        {
            return retrieveUserLocation;
        }

        /// <summary>
        /// Built from the device location action and the country codes repository, not from
        /// RetrieveUserLocation, so it does not use the settings gateway.
        /// </summary>
        public IsEuropeanUnionMember IsEuropeanUnionMember()
        {
            return isEuropeanUnionMember;
        }
    }
}
