/*
 * Drives the bottom bar of a collapsible list. It shows either a collapse or an expand button and
 * a "+N" hidden-item count, and switches its Animator between hidden and shown. Button clicks are
 * raised as OnCollapse and OnExpand for the owner to handle.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shared.UnityDelivery.CollapsableLayout
{
    public class CollapsableBottomBar : MonoBehaviour
    {
        [SerializeField] private Animator collapseAnimation;
        [SerializeField] private Button collapseButton;
        [SerializeField] private Button expandButton;
        [SerializeField] private Garvotor.Fenix.UnityDelivery.Widgets.ScaleTweener countChangeAnimation;
        [SerializeField] private TextMeshProUGUI collapsedCountText;
        private bool hidden;
        
        public event Action OnCollapse;
        public event Action OnExpand;

        private void Start()
        {
            collapseButton.onClick.AddListener(() => OnCollapse());
            expandButton.onClick.AddListener(() => OnExpand());
        }

        private void OnEnable()
        {
            RefreshHiddenAnimationState();
        }

        public void Hide()
        {
            SetHidden(true);
        }

        public void ShowCollapsed(int hiddenItems)
        {
            SetHidden(false);
            // Collapsed means the list is truncated, so only the expand button is offered;
            // ShowExpanded does the reverse.
            collapseButton.gameObject.SetActive(false);
            expandButton.gameObject.SetActive(true);
            SetCount(hiddenItems);
        }

        private void SetCount(int hiddenItems)
        {
            // Example: 3 hidden items gives "+3"; the pop animation plays only when the text
            // actually changes.
            var text = "+" + hiddenItems;
            if (text == collapsedCountText.text) return;
            collapsedCountText.text = text;
            countChangeAnimation.Play().Subscribe();
        }

        public void ShowExpanded()
        {
            SetHidden(false);
            collapseButton.gameObject.SetActive(true);
            expandButton.gameObject.SetActive(false);
        }

        private void SetHidden(bool hide)
        {
            // While inactive only the state is kept; the enable refresh applies it.
            hidden = hide;
            if (!gameObject.activeInHierarchy) return;
            // The two Animator bools are always set as opposites, so only one of hidden or shown
            // is requested.
            collapseAnimation.SetBool("BlockOff", hide);
            collapseAnimation.SetBool("BlockOn", !hide);
        }

        private void RefreshHiddenAnimationState()
        {
            SetHidden(hidden);
        }
    }
}
