/*
 * Fills the end-of-battle team panel with names, avatars and the two team scores.
 * FillPlayersDetails is virtual so a subclass can fill more seats. This class uses only the
 * player, whose profile is required, and the first opponent, who may be absent. SetProfile and
 * SetUnassigned are shared with subclasses so every seat is rendered the same way.
 */
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using Functional.Maybe;
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.UnityDelivery.EndOfBattle
{
    public class EndOfBattleTeamsWidget : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI playerName;
        [SerializeField]
        private UserAvatar playerAvatar;
        [SerializeField]
        private TextMeshProUGUI firstOpponentName;
        [SerializeField]
        private UserAvatar firstOpponentAvatar;
        [SerializeField]
        private TextMeshProUGUI ourScore;
        [SerializeField]
        private TextMeshProUGUI theirScore;

        public virtual void FillPlayersDetails(UserProfile playerProfile,
            Maybe<UserProfile> partnerProfile,
            Maybe<UserProfile> firstOpponentProfile,
            Maybe<UserProfile> secondOpponentProfile)
        {
            SetProfile(playerProfile, playerName, playerAvatar);

            firstOpponentProfile
                .Do(profile => SetProfile(profile, firstOpponentName, firstOpponentAvatar))
                .DoWhenAbsent(() => SetUnassigned(firstOpponentName, firstOpponentAvatar));
        }

        /// <summary>
        /// Scores arrive as preformatted strings, so a caller can pass "-" when no result exists.
        /// </summary>
        public void SetScore(string ourScore, string theirScore) {
            this.ourScore.text = ourScore;
            this.theirScore.text = theirScore;
        }

        protected void SetProfile(UserProfile profile, TextMeshProUGUI nameLabel, UserAvatar avatar)
        {
            nameLabel.text = profile.DisplayName;
            avatar.Show(profile, true);
        }

        protected void SetUnassigned(TextMeshProUGUI nameLabel, UserAvatar avatar)
        {
            // A "-" stands in for a missing player's name.
            nameLabel.text = "-";
            avatar.ShowUnassigned(GameMode.BATTLE);
        }
    }
}
