/*
 * Declares the games list screen. Setup takes the translator, a lazily created match invitation
 * modal and the sound player. The view exposes four collapsible layouts, for my turn, pending
 * approval, their turn and finished games, plus a game item prefab. ShowGameInvitationPopup takes
 * accept and reject callbacks, so the caller decides what each choice does.
 */
using System;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Modals;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Views;
using Garvotor.Fenix.Home.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Presentation.CollapsableLayout;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Translation;

namespace Garvotor.Fenix.GamesScreen.Presentation
{
    public interface GamesView
    {
        event Action RefreshDashboard;
        event Action OnCreateGame;

        void Setup(Translator translator, LazyInit<MatchInvitationModal> matchInvitationModal, SoundPlayer soundPlayer);
        void Show();
        void Hide();
        void ShowGameInvitationPopup(long gameId, string inviterUsername, Action OnAccept, Action OnReject);
        void ShowWilly();
        void HideWilly();
        void ShowMiniLoading();
        void HideMiniLoading();
        void ResetScrollPosition();
        SocialWidget GetSocialWidgetView();
        CollapsableLayoutView GetMyTurnLayout();
        CollapsableLayoutView GetPendingApprovalLayout();
        CollapsableLayoutView GetTheirTurnLayout();
        CollapsableLayoutView GetFinishedLayout();
        GameItemView GetGameItemViewPrefab();
    }
}
