/*
 * Shows the end-of-game modal as a win, a loss or a neutral finish, based on how the game ended.
 * It forwards the modal's close and rematch buttons as events. Present stores the opponent from
 * the summary, so the rematch handler wired during view setup raises OnRematch with that
 * opponent's profile id.
 */
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Modals;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Presentation;
using Functional.Maybe;
using System;

namespace Garvotor.Fenix.ClassicMode.Presentation.Modals
{
    public class EndOfGameModalPresenter : Hideable
    {
        public event Action<long> OnRematch;
        public event Action OnClose;

        private readonly LazyInit<UnityEndOfGameModal> view;
        private readonly PlayerDetails playerDetails;
        /// <summary>
        /// Read when rematch is clicked, not when the handler is wired, so it reflects the summary
        /// from the latest Present.
        /// </summary>
        private OpponentDetails opponent;

        protected EndOfGameModalPresenter()
        {
        }

        public EndOfGameModalPresenter(LazyInit<UnityEndOfGameModal> view, PlayerDetails playerDetails)
        {
            this.view = view;
            this.playerDetails = playerDetails;
        }

        private EndOfGameModal GetView()
        {
            return view.Get(endOfGameView =>
            {
                endOfGameView.OnClose += OnModalClosed;
                endOfGameView.OnRematch += () => OnRematch(opponent.Profile.Id);
            });
        }

        public virtual void Present(GameSummary summary, bool firstTime = false)
        {
            opponent = summary.OpponentDetails;
            var myScore = summary.Score.Mine;
            var opponentScore = summary.Score.Opponent;
            var crownsReward = summary.CrownsReward;

            var endOfGameView = GetView();
            // Win is checked before lose; a summary matching neither falls to ShowFinished, and
            // confetti plays only on a win with firstTime set.
            if (ShouldShowWin(summary))
            {
                endOfGameView.ShowWin(playerDetails.GetProfile().OrElseDefault(), opponent, myScore, opponentScore, crownsReward, true);

                if (firstTime)
                {
                    endOfGameView.TriggerConfetti();
                }
            }
            else if (ShouldShowLose(summary))
            {
                endOfGameView.ShowLose(playerDetails.GetProfile().OrElseDefault(), opponent, myScore, opponentScore);
            }
            else
            {
                endOfGameView.ShowFinished(playerDetails.GetProfile().OrElseDefault(), opponent, myScore, opponentScore);
            }
        }

        public virtual void Hide()
        {
            if (view.IsInstantiated())
            {
                GetView().Hide();
            }
        }

        public Type GetViewType()
        {
            return typeof(UnityEndOfGameModal);
        }

        private void OnModalClosed()
        {
            OnClose();
            Hide();
        }

        /// <summary>
        /// For an expired game a win needs it not to be my turn and my score at least the
        /// opponent's. Not my turn at 3–3 shows a win, while my turn at 3–3 matches neither test
        /// here nor in ShouldShowLose, so it shows the finished view.
        /// </summary>
        private bool ShouldShowWin(GameSummary summary)
        {
            switch (summary.Outcome.EndReason.Value)
            {
                case EndReason.NORMAL:
                    return summary.Outcome.Win;
                case EndReason.EXPIRED:
                    return !summary.RoundSummary.MyTurn && summary.Score.Mine >= summary.Score.Opponent;
                case EndReason.RESIGNED:
                    return summary.Outcome.Win;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A resigned game counts as a loss only when the opponent is assigned; a lost resignation
        /// without an assigned opponent shows the finished view, as does any end reason besides the
        /// three listed.
        /// </summary>
        private bool ShouldShowLose(GameSummary summary)
        {
            switch (summary.Outcome.EndReason.Value)
            {
                case EndReason.NORMAL:
                    return !summary.Outcome.Win;
                case EndReason.EXPIRED:
                    return summary.RoundSummary.MyTurn && summary.Score.Mine < summary.Score.Opponent;
                case EndReason.RESIGNED:
                    return !summary.Outcome.Win && summary.OpponentDetails.Assigned;
                default:
                    return false;
            }
        }
    }
}
