/*
 * Unity view for the social panel. It creates friend item widgets under a container, shows the
 * scroll together with the optional invites and account-connect sections, and raises ShareApp when
 * the invites button is clicked. The nested SocialContent groups the panel's scene objects, so
 * Show can switch all of them off and then turn on only the requested ones.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Authentication.UnityDelivery.Views;
using Garvotor.Fenix.Home.Presentation;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Home.UnityDelivery.Widgets
{
    public class UnitySocialWidget : MonoBehaviour, SocialWidget
    {
        public event Action ShareApp;

        [SerializeField] private UnitySocialWidgetItem socialWidgetItemPrefab;
        [SerializeField] private UnityLinkAccountWidget linkAccountWidget;
        [SerializeField] private Transform itemContainer;
        [SerializeField] private SocialContent socialContent;

        /// <summary>
        /// Serializable so that its fields are set in the Inspector as part of this component.
        /// </summary>
        [Serializable]
        public class SocialContent
        {
            [SerializeField] public GameObject scroll;
            [SerializeField] public Button invitesButton;
            [SerializeField] public GameObject connectToFacebookContent;
            [SerializeField] public GameObject invitesContent;

            public void ToggleScroll(bool active)
            {
                scroll.SetActive(active);
            }

            public void ToggleInvitesContent(bool active)
            {
                invitesContent.SetActive(active);
            }

            public void ToggleFacebookConnectContent(bool active)
            {
                connectToFacebookContent.SetActive(active);
            }

            /// <summary>
            /// Switches every section off; Show relies on this before turning sections back on.
            /// </summary>
            public void Reset()
            {
                ToggleScroll(false);
                ToggleInvitesContent(false);
                ToggleFacebookConnectContent(false);
            }
        }

        private void Awake()
        {
            // Raises ShareApp on each click of the invites button.
            socialContent.invitesButton.onClick.AddListener(() => ShareApp());
        }

        private void ResetView()
        {
            socialContent.Reset();
        }

        /// <summary>
        /// The scroll is always turned on. With the default arguments, invites show and the connect
        /// section stays hidden; e.g. Show(false, true) hides invites and shows the connect
        /// section.
        /// </summary>
        public void Show(bool showSocialInvitesButton = true, bool showSocialFacebookButton = false)
        {
            ResetView();
            socialContent.ToggleScroll(true);
            socialContent.ToggleInvitesContent(showSocialInvitesButton);
            socialContent.ToggleFacebookConnectContent(showSocialFacebookButton);
        }

        public List<SocialWidgetItem> InstantiateUserItems(int numberOfItems)
        {
            var items = new List<SocialWidgetItem>();

            for (var i = 0; i < numberOfItems; i++)
            {
                // Example: numberOfItems 20 yields 20 items in creation order; a count of 0 or
                // less returns an empty list.
                var item = Instantiate(socialWidgetItemPrefab);
                // Passing false keeps the prefab's local position, rotation and scale instead of
                // preserving its world placement under the new parent.
                item.transform.SetParent(itemContainer, false);
                items.Add(item);
            }

            return items;
        }


        public Authentication.Presentation.LinkAccountWidgetView GetLinkAccountWidget()
        {
            return linkAccountWidget;
        }
    }
}
