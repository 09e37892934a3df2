/*
 * Unity side of the dock. In Awake it turns itself off and builds a location-to-button map from
 * the tabs array set in the inspector. Each tab's click raises OnNavigate with that tab's
 * location. Show gives every mapped button one of three states: the selected location, the
 * previous location, or unselected. Each state is applied through the button's animator if it has
 * one, and otherwise by showing or hiding its imageOn. Badge updates ignore locations that have no
 * button or no badge.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Collections;
using Garvotor.Fenix.Dock.Presentation;
using Garvotor.Fenix.Utils;
using Functional.Maybe;

namespace Garvotor.Fenix.Dock.UnityDelivery
{
    public class UnityDockWidget : MonoBehaviour, DockWidget, BackAble
    {
        /// <summary>
        /// Filled only in Awake. Every later lookup depends on the locations listed in tabs.
        /// </summary>
        private readonly Map<DockLocation, DockButton> buttonsByLocation = Map.Of<DockLocation, DockButton>();
    
        [SerializeField] private DockButton[] tabs;

        public event Action<DockLocation> OnNavigate;
        public event Action OnBackAction;

        /// <summary>
        /// These values are written to the animator's "DockButtonState" integer by SetButtonState.
        /// </summary>
        private const int AnimatorStateUnselected = 0;
        private const int AnimatorStateMakeSelected = 1;
        private const int AnimatorStateMakeUnselected = 2;

        private enum ButtonState
        {
            Selected,
            Unselected,
            Previous
        }

        private void Awake()
        {
            gameObject.SetActive(false);
            InitializeButtons();
        }

        private void InitializeButtons()
        {
            tabs.ToList().ForEach(dockButton =>
            {
                buttonsByLocation.Put(dockButton.location, dockButton);
                // The listener captures this tab's own entry, so each button reports its own
                // location.
                dockButton.button.onClick.AddListener(() => { OnNavigate(dockButton.location); });
            });
        }

        public void Show(DockLocation locationToShow, Maybe<DockLocation> previousLocation)
        {
            gameObject.SetActive(true);
            
            foreach (var current in buttonsByLocation.Keys)
            {
                var location = current;
                var state = ButtonState.Unselected;

                // The selected state is checked first, so if the new and previous locations are
                // the same, that tab is shown as selected and not as previous.
                if (locationToShow == location)
                {
                    state = ButtonState.Selected;
                }
                else if (previousLocation
                    .Select(prev => prev == location)
                    .OrElse(false)
                )
                {
                    state = ButtonState.Previous;
                }

                SetButtonState(location, state);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SetGamesBadge(int count, bool alreadySeen)
        {
            SetBadge(DockLocation.Games, count, alreadySeen);
        }

        public void SetTeamsBadge(int count)
        {
            SetBadge(DockLocation.Teams, count, false);
        }

        /// <summary>
        /// Example: SetGamesBadge(3, false) shows an unseen badge with 3, and a count of 0 hides
        /// the badge whatever the seen flag is. SetTeamsBadge always passes false, so a teams count
        /// always shows as unseen.
        /// </summary>
        private void SetBadge(DockLocation dockLocation, int count, bool alreadySeen)
        {
            if (!buttonsByLocation.ContainsKey(dockLocation))
            {
                return;
            }

            var badge = buttonsByLocation[dockLocation].badge;
            if (badge == null)
            {
                return;
            }

            if (count == 0)
            {
                badge.Hide();
            }
            else if (alreadySeen)
            {
                badge.ShowAsSeen(count);
            }
            else
            {
                badge.ShowAsUnseen(count);
            }
        }

        [Serializable]
        public struct DockButton
        {
            public DockLocation location;
            public Button button;
            public Image imageOn;
            public Animator animator;
            public Badge badge;
        }

        /// <summary>
        /// Unlike SetBadge, this indexes the map without checking, so the location must be one of
        /// the tabs.
        /// </summary>
        public virtual void ToggleButtonVisible(DockLocation button, bool visible)
        {
            buttonsByLocation[button].button.gameObject.SetActive(visible);
        }


        /// <summary>
        /// With an animator, Previous plays the make-unselected transition while Unselected sets
        /// the idle state. Without an animator, both just hide imageOn.
        /// </summary>
        private void SetButtonState(DockLocation location, ButtonState state)
        {
            var button = buttonsByLocation[location];
            if (state == ButtonState.Selected)
            {
                if (button.animator != null)
                {
                    button.animator.SetInteger("DockButtonState", AnimatorStateMakeSelected);
                }
                else
                {
                    button.imageOn.gameObject.SetActive(true);
                }
            }
            else if (state == ButtonState.Previous)
            {
                if (button.animator != null)
                {
                    button.animator.SetInteger("DockButtonState", AnimatorStateMakeUnselected);
                }
                else
                {
                    button.imageOn.gameObject.SetActive(false);
                }
            }
            else if (state == ButtonState.Unselected)
            {
                if (button.animator != null)
                {
                    button.animator.SetInteger("DockButtonState", AnimatorStateUnselected);
                }
                else
                {
                    button.imageOn.gameObject.SetActive(false);
                }
            }
        }

        public void OnBack()
        {
            OnBackAction();
        }
    }
}
