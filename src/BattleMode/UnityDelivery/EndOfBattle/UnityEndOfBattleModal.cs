/*
 * Shows the end-of-battle popup built from a BattleProgress. The title and subtitle come from the
 * team status, and the singles or doubles team panel is chosen by team size. One of three score
 * layouts is used: expired, tied or per-category. A sound and confetti depend on the result. Setup
 * must supply the sound player and translator before Show. Awake hides the object and wires the
 * close and play-again buttons to the OnClose and OnPlayAgain events, and the back action reuses
 * the close path.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.BattleMode.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using Garvotor.Fenix.Utils;
using Garvotor.Translation;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.BattleMode.UnityDelivery.EndOfBattle {
    public class UnityEndOfBattleModal : MonoBehaviour, EndOfBattleModal, BackAble {
        [SerializeField]
        private PopupDisplayHandler popupDisplayHandler;
        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private TextMeshProUGUI subtitle;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button playAgainButton;
        [SerializeField]
        private EndOfBattleTeamsWidget singles;
        [SerializeField]
        private EndOfBattleTeamsWidget doubles;
        [SerializeField]
        private AudioClip gameWonSound;
        [SerializeField]
        private AudioClip gameLostSound;
        [SerializeField]
        private EndOfBattleRewardsWidget rewards;
        [SerializeField]
        private GameObject confettis;
        [SerializeField]
        private GameObject categoriesContainer;
        [SerializeField]
        private GameObject tieContainer;
        [SerializeField] private TextMeshProUGUI tiePlayerScore;
        [SerializeField] private TextMeshProUGUI tieOpponentScore;

        private SoundPlayer soundPlayer;
        private Translator translator;

        /// <summary>
        /// This must be called before Show, which uses both the sound player and the translator.
        /// </summary>
        public void Setup(SoundPlayer soundPlayer, Translator translator) {
            this.soundPlayer = soundPlayer;
            this.translator = translator;
        }

        /// <summary>
        /// The popup starts inactive. The button listeners invoke whatever handlers are attached at
        /// click time.
        /// </summary>
        private void Awake() {
            popupDisplayHandler.Setup(gameObject);

            closeButton.onClick.AddListener(() => OnClose());
            playAgainButton.onClick.AddListener(() => OnPlayAgain());

            gameObject.SetActive(false);
        }

        public event Action OnClose;
        public event Action OnPlayAgain;

        /// <summary>
        /// Expiry is checked before the tie test, so an expired game with equal scores still shows
        /// neither score layout. The tie test compares the overall team scores. When they are
        /// unequal, per-category scores are shown.
        /// </summary>
        public IObservable<Unit> Show(BattleProgress battleProgress) {
            ShowPlayAgain();

            SetTitleAndSub(battleProgress.TeamStatus);
            FillTeamsDetails(battleProgress);

            if (DidGameExpire(battleProgress.TeamStatus)) {
                categoriesContainer.SetActive(false);
                tieContainer.SetActive(false);
            } else if (IsGameTied(battleProgress)) {
                categoriesContainer.SetActive(false);
                tieContainer.SetActive(true);
                FillTieContainer(battleProgress);
            } else {
                categoriesContainer.SetActive(true);
                tieContainer.SetActive(false);
                FillCategoriesScores(battleProgress);
            }

            // Only TeamStatus.WIN counts as a win here. TIE and NO_RESULT play the lost sound and
            // hide the confetti.
            var didWin = DidPlayerWin(battleProgress.TeamStatus);
            PlaySound(didWin);
            ToggleWinFx(didWin);

            return popupDisplayHandler.Open(String.Empty);
        }

        public void Hide() {
            // Subscribes itself, so the close starts with no caller subscription. The returned
            // observable is discarded.
            popupDisplayHandler.Close("close").Subscribe();
        }

        public void ShowCrownsAsRewards(int crownsAmount) {
            rewards.gameObject.SetActive(true);
            rewards.Set(crownsAmount);
        }

        public void HideCrowns() {
            rewards.gameObject.SetActive(false);
        }

        public void ShowPlayAgain() {
            TogglePlayAgain(true);
        }

        private void TogglePlayAgain(bool enabled) {
            // The parent object is toggled, so any siblings grouped with the button appear and
            // disappear with it.
            playAgainButton.transform.parent.gameObject.SetActive(enabled);
        }

        /// <summary>
        /// Both panels are hidden first so only the chosen one stays visible when the modal is
        /// shown again. A team with two players selects the doubles panel.
        /// </summary>
        private void FillTeamsDetails(BattleProgress battleProgress) {
            doubles.gameObject.SetActive(false);
            singles.gameObject.SetActive(false);

            var teamsWidget = battleProgress.HasATeamWithTwoPlayers() ? doubles : singles;
            teamsWidget.gameObject.SetActive(true);

            teamsWidget.FillPlayersDetails(
                battleProgress.GetPlayer(),
                battleProgress.GetPartner(),
                battleProgress.GetFirstOpponent(),
                battleProgress.GetSecondOpponent());

            // An expired game shows "-" for both teams instead of numbers.
            var ourScore = "-";
            var theirScore = "-";
            if (!DidGameExpire(battleProgress.TeamStatus))
            {
                ourScore = battleProgress.PlayerTeamScore.ToString();
                theirScore = battleProgress.OpponentTeamScore.ToString();
            }
            teamsWidget.SetScore(ourScore, theirScore);
        }

        private void FillCategoriesScores(BattleProgress battleProgress) {
            // Each CategoryScore under the container reads its own Key, so the container holds the
            // category list and no list lives in code.
            var categories = categoriesContainer.GetComponentsInChildren<CategoryScore>();
            foreach (var category in categories) {
                int playerScore = battleProgress.GetPlayerTeamScore(category.Key);
                int opponentScore = battleProgress.GetOpponentTeamScore(category.Key);
                category.SetScore(playerScore, opponentScore);
            }
        }

        private void FillTieContainer(BattleProgress battleProgress) {
            // These per-team totals come from separate BattleProgress getters, not from the
            // PlayerTeamScore and OpponentTeamScore used in the tie test.
            tiePlayerScore.text = battleProgress.GetPlayerTeamTotalScore().ToString();
            tieOpponentScore.text = battleProgress.GetOpponentTeamTotalScore().ToString();
        }

        private void PlaySound(bool win) {
            soundPlayer.Play(win ? gameWonSound : gameLostSound);
        }

        private void ToggleWinFx(bool enable) {
            confettis.SetActive(enable);
        }

        private void SetTitleAndSub(TeamStatus status) {
            // The translated strings are upper-cased using the current culture.
            title.text = Translate(GetTitleText(status)).ToUpper();
            subtitle.text = Translate(GetSubtitleText(status)).ToUpper();
        }

        private string Translate(string key) {
            return translator.Translate(key);
        }

        private static bool DidPlayerWin(TeamStatus status) {
            return status.Equals(TeamStatus.WIN);
        }

        private static bool DidGameExpire(TeamStatus status) {
            return status.Equals(TeamStatus.NO_RESULT);
        }

        private static bool IsGameTied(BattleProgress battleProgress) {
            return battleProgress.PlayerTeamScore == battleProgress.OpponentTeamScore;
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for any status not listed here. The same holds
        /// for the subtitle map.
        /// </summary>
        private static string GetTitleText(TeamStatus teamStatus) {
            var titles = new Dictionary<TeamStatus, string> {
                {TeamStatus.WIN, "TID_bingo_you_won"},
                {TeamStatus.LOSE, "TID_you_lost"},
                {TeamStatus.TIE, "TID_rush_game_tie"},
                {TeamStatus.NO_RESULT, "TID_game_expired_title"}
            };

            return titles[teamStatus];
        }

        private static string GetSubtitleText(TeamStatus teamStatus) {
            var subs = new Dictionary<TeamStatus, string> {
                {TeamStatus.WIN, "TID_won_text"},
                {TeamStatus.LOSE, "TID_lost_text"},
                {TeamStatus.TIE, "TID_tie_text"},
                {TeamStatus.NO_RESULT, "TID_expired_text"}
            };

            return subs[teamStatus];
        }

        /// <summary>
        /// Routing the back action through a simulated click makes it follow the same OnClose path
        /// as a tap.
        /// </summary>
        public void OnBack() {
            closeButton.SimulateClick();
        }
    }
}
