/*
 * A recyclable scroll item that exposes its index and RectTransform and has an Initialize call.
 */
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll
{
    public interface RecyclerViewItemFenix
    {
        int Index { get; }
        RectTransform RectTransform { get; }
        void Initialize();
    }
}
