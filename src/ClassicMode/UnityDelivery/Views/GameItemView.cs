/*
 * Renders one row of the game list. Each Show variant sets a state color and header text, fills
 * the opponent's avatar, name and score through the shared Show, and writes a relative-time label.
 * The label comes from an AbsoluteTimeInterval between two instants. For games in progress and
 * finished games that is now to the end time, and for pending approval it is creation to now.
 * TranslateDateInfo then picks a key from a four-entry list by the interval's unit. The translator
 * lives in a static field, so Setup on any row sets it for every row, and it must run before any
 * Show call.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Presentation.CollapsableLayout;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Translator = Garvotor.Translation.Translator;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Views {
    public class GameItemView : MonoBehaviour, CollapsableItemView {
        [SerializeField] protected TextMeshProUGUI opponentName;
        [SerializeField] protected TextMeshProUGUI gameInfo;
        [SerializeField] protected TextMeshProUGUI dateInfo;
        [SerializeField] protected TextMeshProUGUI matchScore;
        [SerializeField] protected Color pendingApproval;
        [SerializeField] protected Color yourTurn;
        [SerializeField] protected Color theirTurn;
        [SerializeField] protected Color finished;
        [SerializeField] Button button;
        [SerializeField] UserAvatar userAvatar;

        /// <summary>
        /// Static, so it is shared by every GameItemView; the last Setup call wins.
        /// </summary>
        private static Translator traslator;
        /// <summary>
        /// Disposed in OnDestroy together with whatever it holds.
        /// </summary>
        private readonly Disposer subscriptions = new Disposer();

        /// <summary>
        /// Every key list must keep this order, because TranslateDateInfo reads index 0 for
        /// seconds, 1 for minutes, 2 for hours and 3 for days.
        /// </summary>
        private static readonly List<string> MyTurnKeys = new List<string> {
            "TID_your_time_left_less_than",
            "TID_your_time_left_minute",
            "TID_your_time_left_hour",
            "TID_your_time_left_day"
        };

        private static readonly List<string> OpponentTurnKeys = new List<string> {
            "TID_opponent_time_left_less_than",
            "TID_opponent_time_left_minute",
            "TID_opponent_time_left_hour",
            "TID_opponent_time_left_day"
        };

        private static readonly List<string> FinishedKeys = new List<string> {
            "TID_finished_less_than",
            "TID_finished_minutes",
            "TID_finished_hours",
            "TID_finished_days"
        };

        private static readonly List<string> PendingApprovalKeys = new List<string> {
            "TID_created_less_than",
            "TID_created_minutes",
            "TID_created_hours",
            "TID_created_days"
        };
        
        void OnDestroy() {
            subscriptions.Dispose();
        }

        public void Setup(Translator translator) {
            traslator = translator;
        }

        /// <summary>
        /// Fills the key's positional placeholder with param, for example a round number or a
        /// count.
        /// </summary>
        static string Translate(string key, object param) => traslator.TranslateByPosition(key, param);
   
        static string Translate(string key) => traslator.Translate(key);

        public virtual void ShowMyTurn(GameSummary game, DateTime now) {
            gameInfo.color = yourTurn;
            gameInfo.text = Translate("TID_round_number", game.RoundSummary.Round);
            Show(game);
            // A game that is still running counts toward its expiration instant, so the label
            // shows the time left.
            var dateTimeout = GetEndTime(game);
            var timeInterval = AbsoluteTimeInterval.From(now, dateTimeout);
            dateInfo.text = TranslateDateInfo(timeInterval, MyTurnKeys);
        }

        public virtual void ShowOpponentTurn(GameSummary game, DateTime now) {
            gameInfo.color = theirTurn;
            gameInfo.text = Translate("TID_round_number", game.RoundSummary.Round);
            Show(game);
            var dateTimeout = GetEndTime(game);
            var timeInterval = AbsoluteTimeInterval.From(now, dateTimeout);
            dateInfo.text = TranslateDateInfo(timeInterval, OpponentTurnKeys);
        }

        public virtual void ShowFinished(GameSummary game, DateTime now) {
            // The header text is set only when an end reason exists. Otherwise ShowFinished leaves
            // gameInfo.text unchanged.
            game.Outcome.EndReason.Do(endReason => ShowEndReason(endReason, game));
            gameInfo.color = finished;
            Show(game);
            var dateTimeout = GetEndTime(game);
            var timeInterval = AbsoluteTimeInterval.From(now, dateTimeout);
            dateInfo.text = TranslateDateInfo(timeInterval, FinishedKeys);
        }

        /// <summary>
        /// Delegates to ShowFinished without any change in this class.
        /// </summary>
        public virtual void ShowFinishedWithoutRematchButton(GameSummary game, DateTime now) {
            ShowFinished(game, now);
        }

        public virtual void ShowPendingApproval(GameSummary game, DateTime now) {
            gameInfo.color = pendingApproval;
            gameInfo.text = Translate("TID_pending_approval");
            Show(game);
            // The instants are reversed here, so the label shows how long ago the game was
            // created.
            var timeInterval = AbsoluteTimeInterval.From(game.CreationInstant, now);
            dateInfo.text = TranslateDateInfo(timeInterval, PendingApprovalKeys);
        }

        static DateTime GetEndTime(GameSummary summary) {
            var gameEnded = summary.Outcome.EndReason.HasValue;
            // When an end reason exists, the end time is the recorded GameEnded instant; otherwise
            // it is the expiration instant.
            return gameEnded ? summary.Outcome.GameEnded.Value : summary.ExpirationInstant;
        }

        /// <summary>
        /// For example, a 5-minute interval with MyTurnKeys gives
        /// "TID_your_time_left_minute_plural" with 5. Intervals in seconds use index 0 and pass no
        /// count.
        /// </summary>
        private static string TranslateDateInfo(AbsoluteTimeInterval timeInterval, List<string> keysByTime) {
            string result;
            if (timeInterval.Measure == TimeMeasure.Seconds) {
                result = Translate(keysByTime[0]);
            }
            else if (timeInterval.Measure == TimeMeasure.Minutes) {
                result = TranslateSingularOrPlural(keysByTime[1], timeInterval.Value);
            }
            else if (timeInterval.Measure == TimeMeasure.Hours) {
                result = TranslateSingularOrPlural(keysByTime[2], timeInterval.Value);
            }
            else if (timeInterval.Measure == TimeMeasure.Days) {
                result = TranslateSingularOrPlural(keysByTime[3], timeInterval.Value);
            }
            else {
                // Any unit other than these four throws, so AbsoluteTimeInterval must produce one
                // of them.
                throw new Exception("Invalid time measure");
            }

            return result;
        }

        /// <summary>
        /// A value of 1 uses the base key. Any other value, including 0 and 2, appends "_plural".
        /// </summary>
        static string TranslateSingularOrPlural(string key, int value) {
            return value == 1
                ? Translate(key, value)
                : Translate(key + "_plural", value);
        }

        void ShowEndReason(EndReason endReason, GameSummary summary) {
            string timerText;
            var gameWon = summary.Outcome.Win;
            var opponent = summary.OpponentDetails;
            // Holds the opponent's display name, or the translated random-opponent label when no
            // opponent is assigned. It is the parameter for the notification keys below.
            var opponentInitials = opponent.Assigned ? opponent.Profile.DisplayName :  Translate("TID_button_random_opponent");
            
            // Each known reason picks a text by whether this player won. Any other reason falls
            // back to the enum's own name.
            if (EndReason.NORMAL == endReason) {
                timerText = gameWon ? Translate("TID_bingo_you_won") : Translate("TID_you_lost");
            }
            else if (EndReason.RESIGNED == endReason) {
                timerText = gameWon ? Translate("TID_notification_user_resign", opponentInitials) : Translate("TID_you_resigned_challenge");
            }
            else if (EndReason.REJECTED == endReason) {
                timerText = gameWon ? Translate("TID_notification_user_reject", opponentInitials) : Translate("TID_rejected_you");
            }
            else if (EndReason.EXPIRED == endReason) {
                timerText = gameWon ? Translate("TID_notification_user_no_time", opponentInitials) : Translate("TID_notification_you_no_time");
            }
            else {
                timerText = endReason.ToString();
            }
            
            gameInfo.text = timerText;
        }

        void Show(GameSummary summary) {
            var opponent = summary.OpponentDetails;
            if (opponent.Assigned) {
                userAvatar.Show(opponent.Profile, true);
                opponentName.text = opponent.Profile.DisplayName;
            }
            else {
                userAvatar.ShowUnassigned(GameMode.CLASSIC);
                opponentName.text = Translate("TID_button_random_opponent");
            }

            // Writes the score as "mine - opponent", for example "3 - 1".
            matchScore.text = string.Format("{0} - {1}", summary.Score.Mine, summary.Score.Opponent);
        }

        /// <summary>
        /// Each call adds one more listener to the button. Listeners accumulate and are never
        /// removed here.
        /// </summary>
        public virtual void AddClickListener(Action onItemClick, Action onButtonClick = null) {
            button.onClick.AddListener(() => onItemClick());
        }

        /// <summary>
        /// The row height is read from the RectTransform's current rect each time it is asked for.
        /// </summary>
        public virtual float GetHeight() => GetComponent<RectTransform>().rect.height;
    }
}
