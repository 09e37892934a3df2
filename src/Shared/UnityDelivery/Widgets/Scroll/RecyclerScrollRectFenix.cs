using UnityEngine.UI;

namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll
{
    /// <summary>
    /// The scroll rect that RecyclerViewScrollFenix moves its pooled rows in.
    /// </summary>
    public class RecyclerScrollRectFenix : ScrollRect
    {
    }
}
