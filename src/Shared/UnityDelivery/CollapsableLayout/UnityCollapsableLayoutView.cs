/*
 * Unity view for a collapsible list. It instantiates item prefabs under one holder and tracks them
 * for counting and clearing. It resizes the visible area by animating the holder's preferred
 * height, or width when useWidth is set. Callers set the target size and bottom bar state, and
 * bottom bar clicks are re-raised as this view's own events.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Presentation.CollapsableLayout;
using Garvotor.Utilities;
using Garvotor.Utilities.Rx;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Garvotor.Fenix.Shared.UnityDelivery.CollapsableLayout
{
    public class UnityCollapsableLayoutView : MonoBehaviour, CollapsableLayoutView
    {
        [SerializeField] private int collapsedShowCount;
        [SerializeField] private GameObject containingParent;
        [SerializeField] private LayoutElement itemHolder;
        [SerializeField] private CollapsableBottomBar bottomBar;
        [SerializeField] private bool useWidth;

        private readonly List<GameObject> items = new List<GameObject>();
        private readonly Disposer animationSubscription = new Disposer();
        public event Action OnBottomBarCollapse;
        public event Action OnBottomBarExpand;

        private void Awake()
        {
            bottomBar.OnCollapse += () => OnBottomBarCollapse.Invoke();
            bottomBar.OnExpand += () => OnBottomBarExpand.Invoke();
        }

        public void Show()
        {
            if (containingParent != null)
            {
                containingParent.SetActive(true);
            }

            gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (containingParent != null)
            {
                containingParent.SetActive(false);
            }

            // Stops any running resize tween before deactivating, so it does not keep writing to
            // the hidden holder.
            animationSubscription.Dispose();
            gameObject.SetActive(false);
        }

        public V InstantiateNewItem<V>(V prefab) where V : MonoBehaviour
        {
            var instance = Instantiate(prefab, itemHolder.transform);
            // Only items created here are tracked, so ItemCount and Clear ignore other children of
            // the holder.
            items.Add(instance.gameObject);
            return instance;
        }

        public int ItemCount()
        {
            return items.Count;
        }

        public void Clear()
        {
            foreach (var item in items)
            {
                // Unity destroys these at the end of the frame, so they may remain in the
                // hierarchy until then, though the list is emptied at once.
                Object.Destroy(item);
            }

            items.Clear();
        }

        public int CollapsedShowCount()
        {
            return collapsedShowCount;
        }

        public void SetScrollHeight(float height)
        {
            // Cancels the previous tween so two animations never write the size at once; the new
            // one starts from the current preferred size, e.g. 400 to 200 over 0.6 s with sine
            // ease-out.
            animationSubscription.Dispose();
            var subscription = RxTween.Make(useWidth?itemHolder.preferredWidth:itemHolder.preferredHeight, height, 0.6f, Easings.SineOut).Subscribe(SetSize);
            animationSubscription.Add(subscription);
        }

        private void SetSize(float size)
        {
            if (useWidth)
            {
                itemHolder.preferredWidth = size;
            }
            else
            {
                itemHolder.preferredHeight = size;
            }

        }

        public void ShowBottomBarCollapsed(int hiddenItems)
        {
            bottomBar.ShowCollapsed(hiddenItems);
        }

        public void ShowBottomBarExpanded()
        {
            bottomBar.ShowExpanded();
        }

        public void HideBottomBar()
        {
            bottomBar.Hide();
        }
    }
}
