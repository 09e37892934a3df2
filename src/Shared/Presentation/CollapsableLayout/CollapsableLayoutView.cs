/*
 * Collapsable list contract. Items are instantiated from prefabs, counted and cleared, and the
 * scroll height can be set. A bottom bar can show collapsed with a hidden-item count, show
 * expanded, or be hidden, and the contract raises collapse and expand events.
 */
using System;
using UnityEngine;
namespace Garvotor.Fenix.Shared.Presentation.CollapsableLayout{
	
    public enum ShowState
    {
        Collapsed,
        Expanded
    }
    public interface CollapsableLayoutView
    {
        event Action OnBottomBarCollapse;
        event Action OnBottomBarExpand;
        void Show();
        void Hide();
        V InstantiateNewItem<V>(V prefab) where V : MonoBehaviour;
        int ItemCount();
        void Clear();
        int CollapsedShowCount();
        void SetScrollHeight(float height);
        void ShowBottomBarCollapsed(int hiddenItems);
        void ShowBottomBarExpanded();
        void HideBottomBar();
    }
}
