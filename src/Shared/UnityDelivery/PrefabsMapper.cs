/*
 * Central lookup from view, widget and modal types of many modules to fixed string names, read
 * through GetName<T>. The table is built once, when the class is first used, by filling a
 * Dictionary and converting it with ToMap. The strings do not follow the type names; for example,
 * AlertModalWidget maps to "MissionTimeOutPopup" and MainView to "MissionsScreen". A name
 * therefore can't be derived from its type, and each new type needs its own entry here.
 */
using System;
using System.Collections.Generic;
using Garvotor.Collections;
using Garvotor.Fenix.Authentication.UnityDelivery.Views;
using Garvotor.Fenix.BattleMode.UnityDelivery;
using Garvotor.Fenix.BattleMode.UnityDelivery.BattleCategory;
using Garvotor.Fenix.BattleMode.UnityDelivery.EndOfBattle;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Modals;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Views;
using Garvotor.Fenix.DevelopmentTools.DebugMenu;
using Garvotor.Fenix.Dock.UnityDelivery;
using Garvotor.Fenix.Friends.UnityDelivery;
using Garvotor.Fenix.GamesScreen.UnityDelivery;
using Garvotor.Fenix.Home.UnityDelivery.Views;
using Garvotor.Fenix.Inventory.UnityDelivery.Modals;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Minishop.UnityDelivery;
using Garvotor.Fenix.Missions.UnityDelivery.Modals;
using Garvotor.Fenix.Missions.UnityDelivery.Views;
using Garvotor.Fenix.PlayerSettings.UnityDelivery.Views;
using Garvotor.Fenix.Progress.UnityDelivery.Modals;
using Garvotor.Fenix.Progress.UnityDelivery.Widgets;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.UnityDelivery.View;
using Garvotor.Fenix.Shop.UnityDelivery;
using Garvotor.Fenix.Shop.Presentation.Modal;
using Garvotor.Fenix.Social.UnityDelivery.Views;
using Garvotor.Fenix.StreaksMode.Presentation;
using Garvotor.Fenix.StreaksMode.UnityDelivery;
using Garvotor.Fenix.TermsAndConditions;
using Garvotor.Fenix.Tutorial.UnityDelivery.Views;
using Garvotor.Fenix.UserHeader.UnityDelivery;
using Garvotor.Fenix.AnotherChance.UnityDelivery;

namespace Garvotor.Fenix.Shared.UnityDelivery
{
    public static class PrefabsMapper
    {
        /// <summary>
        /// Built in the static initializer. A duplicate key in the collection initializer makes
        /// Dictionary.Add throw ArgumentException, which surfaces as a TypeInitializationException
        /// on the first use of PrefabsMapper. Keys are exact Type objects, so similarly named types
        /// such as ForegroundSpinnerLoaderView and BackgroundSpinnerLoaderView are separate entries
        /// with their own strings, "ForegroundSpinnerLoaderView" and "SpinnerLoaderView".
        /// </summary>
        public static readonly Map<Type, string> Prefabs = new Dictionary<Type, string>
        {
            {typeof(DebugCanvas), "DebugCanvas"},
            {typeof(UnityHomeView), "HomeScreen"},
            {typeof(ForegroundSpinnerLoaderView), "ForegroundSpinnerLoaderView"},
            {typeof(BackgroundSpinnerLoaderView), "SpinnerLoaderView"},
            {typeof(WillyLoaderView), "WillyLoaderView"},
            {typeof(ModalWidget), "ModalWidget"},
            {typeof(UnityDockWidget), "DockWidgetNew"},
            {typeof(UnityUserHeaderView), "UserHeader"},
            {typeof(SocialModulePopupContainer), "SocialModulePopupContainer"},
            {typeof(UnityTutorialView), "TutorialScreen"},
            {typeof(UnityFriendInvitationReceiver), "FriendInvitationReceiver"},
            {typeof(UnityFriendsView), "FriendsScreen"},
            {typeof(UnityQuestionView), "QuestionScreen"},
            {typeof(LandingView), "LandingScreen"},
            {typeof(AuthenticationView), "AuthenticationScreen"},
            {typeof(UnityEndOfGameModal), "PopupEndOfGame"},
            {typeof(TeamsView), "TeamsScreen"},
            {typeof(MatchInvitationModal), "MatchInvitation"},
            {typeof(UnityGamesView), "GamesScreen"},
            {typeof(UnityCollectionsView), "CollectionsInventoryScreen"},
            {typeof(MinishopBuyModal), "MinishopBuyPopUp"},
            {typeof(MainView), "MissionsScreen"},
            {typeof(MissionWinModal), "EndOfMissionPopup"},
            {typeof(AlertModalWidget), "MissionTimeOutPopup"},
            {typeof(AnotherChanceModal), "AnotherChancePopUp"},
            {typeof(OutOfLivesModal), "PopUpOutOfLives"},
            {typeof(ExtraTimePopup), "ExtraTimePopupNew"},
            {typeof(ProgressCongratulationsModal), "ProgressCongratulationsPopup"},
            {typeof(ProgressCharacterModal), "ProgressCharacterPopup"},
            {typeof(UnityShopScreenView), "ShopScreen"},
            {typeof(UnityShopPopupView), "ShopPopup"},
            {typeof(PurchaseModalWidget), "ShopPurchaseConfirmationPopup"},
            {typeof(SettingsView), "SettingsScreen"},
            {typeof(UserAccountSettingsView), "UserAccountScreen"},
            {typeof(UnityCharacterSelectionModal), "CharacterSelectorPopUp"},
            {typeof(ResignTurnModal), "PopupResignTurn"},
            {typeof(CategoryModal), "CategoryPopup"},
            {typeof(CharacterWonModal), "WinningACharacter"},
            {typeof(UnityBoardView), "BoardScreen"},
            {typeof(UnityStreaksModeTryAgainModal), "StreaksModeTryAgainPopUp"},
            {typeof(UnityStreaksModeScreen), "StreaksModeScreen"},
            {typeof(StreaksRulesModal), "PopUpTriviathlonRules"},
            {typeof(UnityBattleModeView), "BattleModeScreen"},
            {typeof(UnityBattleRulesModal), "PopUpBattleModeRules"},
            {typeof(UnityEndOfBattleModal), "PopupEndOfBattle"},
            {typeof(RankingView), "FenixRankingScreen"},
            {typeof(UnityBattleCategoryModal), "BattleCategoryPopUp"},
            {typeof(UnityLanguageSelectionModal), "LanguageSelectionPopup"},
            {typeof(UnityTermsAndConditionsWidget), "TermsAndConditionsPopup"}
        }.ToMap();

        /// <summary>
        /// Uses typeof(T) as the key, so T must be the exact listed type:
        /// GetName&lt;ModalWidget&gt;() returns "ModalWidget", while a type derived from it is a
        /// different key with no entry of its own. The class constraint only limits T to reference
        /// types and does not check that T is in the table.
        /// </summary>
        public static string GetName<T>() where T : class
        {
            // Map's indexer decides what happens for a type that isn't listed; this method adds no
            // fallback.
            return Prefabs[typeof(T)];
        }
    }
}
