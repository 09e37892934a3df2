using Garvotor.Fenix.Shared.UnityDelivery.Modals;

namespace Garvotor.Fenix.Shop.Presentation.Modal
{
    /// <summary>
    /// One-button purchase result popup; it starts hidden and hides itself before calling back.
    /// </summary>
    public class PurchaseModalWidget : AlertModalWidget
    {
    }
}
