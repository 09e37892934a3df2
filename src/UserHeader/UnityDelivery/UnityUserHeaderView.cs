/*
 * Unity view for the user header. It holds the lives counter and profile widgets, the gold label
 * and the banner objects assigned in the inspector. It starts hidden and is shown or hidden by
 * activating or deactivating its own GameObject, as the presenter instructs.
 */
using Garvotor.Fenix.Home.UnityDelivery.Widgets;
using Garvotor.Fenix.Inventory.Core.Presentation;
using Garvotor.Fenix.Inventory.UnityDelivery.Widgets;
using Garvotor.Fenix.UserHeader.Presentation;
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.UserHeader.UnityDelivery
{
    public class UnityUserHeaderView : MonoBehaviour, UserHeaderView
    {
        /// <summary>
        /// Returned as the LivesCounterWidget that the presenter's lives counter uses.
        /// </summary>
        [SerializeField] private UnityLivesCounterWidget livesCouterWidget;
        [SerializeField] private UserProfileWidget userProfileWidget;
        [SerializeField] private TextMeshProUGUI goldAmount;
        [SerializeField] private GameObject bannerBackground;
        [SerializeField] private GameObject headerBar;

        private void Awake()
        {
            // Deactivating in Awake keeps the header hidden until the presenter calls Show.
            Hide();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void SetGold(int gold)
        {
            // Shown as the plain integer string, with no grouping or abbreviation.
            goldAmount.text = gold.ToString();
        }

        public void ToggleBannerSpace(bool isActive)
        {
            // The background and the header bar are always toggled together to the same state.
            bannerBackground.SetActive(isActive);
            headerBar.SetActive(isActive);
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Virtual, so a subclass can supply a different profile widget.
        /// </summary>
        public virtual UserProfileWidget GetUserLevelWidget()
        {
            return userProfileWidget;
        }
        
        public LivesCounterWidget GetLivesCounterWidget()
        {
            return livesCouterWidget;
        }
    }
}
