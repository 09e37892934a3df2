/*
 * Extends the end-of-battle team panel to four players. The base class fills the player and the
 * first opponent, and this class then fills the partner and the second opponent. Any absent
 * profile gets a "-" name and an unassigned avatar.
 */
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using Functional.Maybe;
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.UnityDelivery.EndOfBattle {
    public class DoublesWidget : EndOfBattleTeamsWidget {
        [SerializeField]
        private TextMeshProUGUI partnerName;
        [SerializeField]
        private UserAvatar partnerAvatar;
        [SerializeField]
        private TextMeshProUGUI secondOpponentName;
        [SerializeField]
        private UserAvatar secondOpponentAvatar;

        public override void FillPlayersDetails(UserProfile playerProfile,
            Maybe<UserProfile> partnerProfile,
            Maybe<UserProfile> firstOpponentProfile,
            Maybe<UserProfile> secondOpponentProfile) {
            // The base call fills the shared player and first-opponent fields and ignores the
            // partner and second opponent, which are handled below.
            base.FillPlayersDetails(playerProfile, partnerProfile,
                firstOpponentProfile,
                secondOpponentProfile);

            partnerProfile
                .Do(profile => SetProfile(profile, partnerName, partnerAvatar))
                .DoWhenAbsent(() => SetUnassigned(partnerName, partnerAvatar));

            secondOpponentProfile
                .Do(profile => SetProfile(profile, secondOpponentName, secondOpponentAvatar))
                .DoWhenAbsent(() => SetUnassigned(secondOpponentName, secondOpponentAvatar));
        }
    }
}
