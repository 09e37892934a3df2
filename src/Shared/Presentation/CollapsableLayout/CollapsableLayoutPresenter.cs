/*
 * Fills a scrollable list view with items and switches it between a collapsed height, covering
 * only the first few items, and a full expanded height. Setup builds the items and precomputes
 * both heights. Collapse and Expand, called directly or from the view's bottom-bar events, set the
 * state, the bar and the scroll height. Show reapplies the last state, because Setup alone does
 * not resize the view.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Core;
using UnityEngine;

namespace Garvotor.Fenix.Shared.Presentation.CollapsableLayout
{
    public class CollapsableLayoutPresenter
    {
        private readonly CollapsableLayoutView collapsableView;
        private float collapsedHeight;
        private float expandedHeight;
        /// <summary>
        /// The last mode applied, which Show reuses.
        /// </summary>
        private ShowState showState;

        protected CollapsableLayoutPresenter() { }
        
        public CollapsableLayoutPresenter(CollapsableLayoutView collapsableView)
        {
            this.collapsableView = collapsableView;
            collapsableView.OnBottomBarCollapse += Collapse;
            collapsableView.OnBottomBarExpand += Expand;
        }

        /// <summary>
        /// Example: five items 40 high with a collapsed count of 3 give expandedHeight 200 and
        /// collapsedHeight 120. Each height is read after showAction, so it reflects the item's
        /// content.
        /// </summary>
        public virtual void Setup<V, M>(V viewPrefab, List<M> modelData, Action<V,M> showAction) 
            where V : MonoBehaviour, CollapsableItemView
        {
            // Clearing and zeroing first keeps repeated Setup calls from keeping old items or
            // adding to old heights.
            collapsableView.Clear();

            collapsedHeight = 0;
            expandedHeight = 0;

            for (var i = 0; i < modelData.Count; i++)
            {
                var data = modelData[i];
                var item = collapsableView.InstantiateNewItem(viewPrefab);
                showAction(item, data);
                expandedHeight += item.GetHeight();
                if (i < collapsableView.CollapsedShowCount())
                {
                    collapsedHeight += item.GetHeight();
                }
            }
        }

        public virtual void Show()
        {
            collapsableView.Show();
            RefreshShowState();
        }

        public virtual void Hide()
        {
            collapsableView.Hide();
        }

        private void RefreshShowState()
        {
            switch (showState)
            {
                case ShowState.Collapsed:
                    Collapse();
                    break;
                case ShowState.Expanded:
                    Expand();
                    break;
            }
        }

        public virtual void Collapse()
        {
            showState = ShowState.Collapsed;
            // Example: 5 items with a collapsed count of 3 show the bar with 2 hidden, while 3 or
            // fewer items hide the bar.
            var hiddenItemCount = collapsableView.ItemCount() - collapsableView.CollapsedShowCount();
            
            if (hiddenItemCount <= 0)
            {
                collapsableView.HideBottomBar();
            }
            else
            {
                collapsableView.ShowBottomBarCollapsed(hiddenItemCount);
            }

            collapsableView.SetScrollHeight(collapsedHeight);
        }

        public virtual void Expand()
        {
            showState = ShowState.Expanded;
            var hiddenItemCount = collapsableView.ItemCount() - collapsableView.CollapsedShowCount();
            if (hiddenItemCount <= 0)
            {
                collapsableView.HideBottomBar();
            }
            else
            {
                collapsableView.ShowBottomBarExpanded();
            }
            
            collapsableView.SetScrollHeight(expandedHeight);
        }
    }
}
