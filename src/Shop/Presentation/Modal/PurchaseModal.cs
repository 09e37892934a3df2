/*
 * Both methods show the one shared widget and translate their keys at call time.
 */
using System;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Translation;

namespace Garvotor.Fenix.Shop.Presentation.Modal
{
    /// <summary>
    /// Tells the player how a purchase ended; the widget is created on the first message.
    /// </summary>
    public class PurchaseModal
    {
        private readonly LazyInit<PurchaseModalWidget> widget;
        private readonly Translator translator;

        public PurchaseModal(LazyInit<PurchaseModalWidget> widget, Translator translator)
        {
            this.widget = widget;
            this.translator = translator;
        }

        public virtual void ShowPurchaseConfirmed(Action onClosed)
        {
            widget.Get().Show(translator.Translate("TID_purchase_confirmed_title"),
                translator.Translate("TID_purchase_confirmed"), translator.Translate("TID_ok"), onClosed);
        }

        public virtual void ShowPurchaseError(string message)
        {
            // The message is shown as given, not translated, and closing it does nothing further.
            widget.Get().Show(translator.Translate("TID_error"), message, translator.Translate("TID_ok"), () => { });
        }
    }
}
