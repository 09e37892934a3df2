/*
 * Shows a user's display name, avatar and level. SetProfile and SetLevel update separately, so the
 * level text can change without redrawing the avatar.
 */
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.Home.UnityDelivery.Widgets
{
    public class UserProfileWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI nameLabel;
        [SerializeField] private UserAvatar userAvatar;
        [SerializeField] private TextMeshProUGUI levelLabel;

        public virtual void SetProfile(UserProfile userProfile)
        {
            nameLabel.text = userProfile.DisplayName;
            // Passes false as the avatar's second argument, whereas the social list items pass
            // true.
            userAvatar.Show(userProfile, false);
        }

        public virtual void SetLevel(int level)
        {
            levelLabel.text = level.ToString();
        }
    }
}
