using Garvotor.Fenix.UnityDelivery.Widgets;

namespace Garvotor.Fenix.Package
{
    /// <summary>
    /// The colour tweener as the progress bars carry it.
    /// </summary>
    public class UIColorTweener : ColorTweener
    {
    }
}
