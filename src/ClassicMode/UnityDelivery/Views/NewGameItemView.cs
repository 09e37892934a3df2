/*
 * Shows one game in a game list and picks its single action widget from the game's state. Each
 * Show method lets the base view fill the shared content, colors the match score for that state,
 * then calls SetItemState so that one of the play button, rematch button or pending icon is
 * visible, or none of them. Clicks reach the caller through AddClickListener, which wires the item
 * itself and both buttons.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Views
{
    public class NewGameItemView : GameItemView
    {
        [SerializeField] private Button playButton = null;
        [SerializeField] private Button rematchButton = null;
        [SerializeField] private GameObject pendingIcon = null;

        public override void ShowMyTurn(GameSummary game, DateTime now)
        {
            base.ShowMyTurn(game, now);
            matchScore.color = yourTurn;
            SetItemState(ItemState.Play);
        }

        public override void ShowOpponentTurn(GameSummary game, DateTime now)
        {
            base.ShowOpponentTurn(game, now);
            matchScore.color = theirTurn;
            SetItemState(ItemState.Pending);
        }

        public override void ShowFinished(GameSummary game, DateTime now)
        {
            base.ShowFinished(game, now);
            matchScore.color = finished;
            SetItemState(ItemState.Rematch);
        }

        public override void ShowFinishedWithoutRematchButton(GameSummary game, DateTime now)
        {
            // ShowFinished turns the rematch button on first, and the None state that follows
            // hides all three widgets, so these two calls must stay in this order.
            ShowFinished(game, now);
            SetItemState(ItemState.None);
        }

        public override void ShowPendingApproval(GameSummary game, DateTime now)
        {
            base.ShowPendingApproval(game, now);
            matchScore.color = pendingApproval;
            SetItemState(ItemState.Pending);
        }

        public override void AddClickListener(Action onItemClick, Action onButtonClick = null)
        {
            // Without a separate button action, the rematch button runs the item action too. The
            // play button always runs the item action, and its listeners are appended, so calling
            // this again adds to the earlier ones.
            if (onButtonClick == null)
            {
                onButtonClick = onItemClick;
            }
            base.AddClickListener(onItemClick);
            playButton.onClick.AddListener(() => onItemClick());
            rematchButton.onClick.AddListener(() => onButtonClick());
        }

        private void SetItemState(ItemState state)
        {
            playButton.gameObject.SetActive(state == ItemState.Play);
            rematchButton.gameObject.SetActive(state == ItemState.Rematch);
            pendingIcon.SetActive(state == ItemState.Pending);
        }

        private enum ItemState
        {
            Play,
            Rematch,
            Pending,
            None
        }
    }
}
