/*
 * Shows the board's popups through a shared modal widget: a one-button alert and a resign
 * confirmation, with every text looked up through the translator at the moment the popup opens.
 */
using System;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Translation;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Modals
{
    public class BoardModal
    {
        private readonly ModalWidget popUp;
        private readonly Translator translator;

        /// <summary>
        /// These constants are translation keys, not display text; each is passed to the translator
        /// when its popup is shown.
        /// </summary>
        private const string ThirdCharacterTitleKey = "TID_character_first_turn_title";
        private const string ThirdCharacterTextKey = "TID_character_first_turn_txt";
        private const string ThirdCharacterOkButtonTextKey = "TID_ok";

        private const string ResignGameTitle = "TID_attention";
        private const string ResignGameText = "TID_sure_resign";
        private const string ResignGameOkButtonText = "TID_resign";
        private const string ResignGameCancelButtonText = "TID_cancel";

        protected BoardModal() { }

        public BoardModal(ModalWidget popUp, Translator translator)
        {
            this.popUp = popUp;
            this.translator = translator;
        }

        /// <summary>
        /// The caller's OnOk is handed to the widget as the alert's only button action.
        /// </summary>
        public virtual void ShowThirdCharacterAlert(Action OnOk)
        {
            popUp.ShowAlert(translator.Translate(ThirdCharacterTitleKey), translator.Translate(ThirdCharacterTextKey),
                translator.Translate(ThirdCharacterOkButtonTextKey), OnOk);
        }

        /// <summary>
        /// Cancel gets an empty callback, so only the OK button runs caller code.
        /// </summary>
        public virtual void ShowResignGameConfirmation(Action OnOk)
        {
            var title = translator.Translate(ResignGameTitle);
            var text = translator.Translate(ResignGameText);
            var okText = translator.Translate(ResignGameOkButtonText);
            var cancelText = translator.Translate(ResignGameCancelButtonText);
            popUp.ShowConfirmation(title, text, okText, cancelText, OnOk, () => { });
        }

        public virtual void Hide()
        {
            popUp.Hide();
        }
    }
}
