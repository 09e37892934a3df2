/*
 * Declares the home screen: events for new games, streaks games and rankings; getters for the
 * mission, progress and battle button widgets, the new-game button and spotlights; and setters for
 * streaks availability with a message and tooltip, the banner space, a button layout that depends
 * on battle mode, and the ranking button. It exposes two progress widgets, a current one and a new
 * one.
 */
using System;
using Garvotor.Fenix.Missions.Presentation.Widget;
using Garvotor.Fenix.Progress.Presentation;
using Garvotor.Fenix.BattleMode.Presentation.Widget;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Home.Presentation
{
    public interface HomeView
    {
        event Action OnCreateGame;
        event Action OnStartStreaksModeGame;
        event Action OnRankingRequested;

        void Show();
        void Hide();
        
        MissionWidget GetMissionWidgetView();
        ProgressWidget GetProgressWidgetView();
        ProgressWidget GetProgressWidgetViewNew();
        Button GetNewGameButton();
        GameObject GetNewGameButtonSpotlight();
        GameObject GetProgressSpotlight();
        void SetStreaksAvailability(bool featureEnabled, string message, string tooltip);
        BattleButtonWidget GetBattleButtonWidgetView();
        void ToggleBannerSpace(bool isActive);
        void SetupButtonsLayout(bool isBattleModeEnabled);
        void ToggleRankingButton(bool isRankingEnabled);
    }
}
