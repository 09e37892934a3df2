/*
 * Shows the dialogs for the account-settings flow on a ModalWidget: an exit confirmation, a
 * save-success alert, and error alerts for a failed save and for invalid passwords or user names.
 * Every error alert uses modalWidget.Hide as its OK action, so pressing OK only closes it. OK,
 * Cancel and Error are translated once at construction; all other keys are translated on each
 * call.
 */
using System;
using Garvotor.Fenix.PlayerSettings.Core.Actions.Messages;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Translation;

namespace Garvotor.Fenix.PlayerSettings.UnityDelivery.Widgets
{
	public class UserAccountSettingsModal
	{
		readonly Translator translator;
		readonly ModalWidget modalWidget;
		readonly CommonTranslatedWords commonTranslatedWords;

		protected UserAccountSettingsModal()
		{
			
		}
		
		public UserAccountSettingsModal(Translator translator, ModalWidget modalWidget)
		{
			this.translator = translator;
			this.modalWidget = modalWidget;
			// Translated once here, so a later language change does not reach these words.
			this.commonTranslatedWords = new CommonTranslatedWords(Translate("TID_ok"), Translate("TID_cancel"), Translate("TID_error"));
		}

		public virtual void ViewConfirmationToExit(Action onExitAction, Action aCancelAction)
		{
			// OK runs onExitAction and "no thanks" runs aCancelAction.
			modalWidget.ShowConfirmation(Translate("TID_attention"), Translate("TID_are_you_sure_save"), commonTranslatedWords.Ok, Translate("TID_no_thanks"), onExitAction, aCancelAction);
		}

		public virtual void ViewSavedSettingsSuccess(Action aOkAction)
		{
			// The alert has an empty title, and its OK runs the caller's action instead of just
			// closing.
			modalWidget.ShowAlert(string.Empty, Translate("TID_update_profile_success"), commonTranslatedWords.Ok, aOkAction);
		}

		public virtual void ViewSavedSettingsError(Error resultError)
		{
			// Only EXISTING_USERNAME gets its own message; every other Error value shows the
			// unknown-error text.
			var description = resultError == Error.EXISTING_USERNAME ? Translate("TID_username_already_registered") : Translate("TID_unknown_error");
			modalWidget.ShowAlert(commonTranslatedWords.Error, description, commonTranslatedWords.Ok, modalWidget.Hide);
		}

		public virtual void ViewInvalidPasswordLengthError()
		{
			modalWidget.ShowAlert(commonTranslatedWords.Error, Translate("TID_error_password_length"), commonTranslatedWords.Ok, modalWidget.Hide);
		}

		public virtual void ViewPasswordAndRepeatedPasswordNotMatchedError()
		{
			modalWidget.ShowAlert(commonTranslatedWords.Error, Translate("TID_error_passwords_not_match"), commonTranslatedWords.Ok, modalWidget.Hide);
		}

		public virtual void ViewEmptyUserNameError()
		{
			modalWidget.ShowAlert(commonTranslatedWords.Error, Translate("TID_error_username_required"), commonTranslatedWords.Ok, modalWidget.Hide);
		}

		public virtual void ViewInvalidUserNameLengthError()
		{
			modalWidget.ShowAlert(commonTranslatedWords.Error, Translate("TID_username_minimum"), commonTranslatedWords.Ok, modalWidget.Hide);
		}

		public virtual void ViewInvalidUserNameFormatError()
		{
			modalWidget.ShowAlert(commonTranslatedWords.Error, Translate("TID_error_invalid_username_format"), commonTranslatedWords.Ok, modalWidget.Hide);
		}

		string Translate(string key)
		{
			return this.translator.Translate(key);
		}

		/// <summary>
		/// Holds the words translated once in the constructor.
		/// </summary>
		class CommonTranslatedWords
		{
			public CommonTranslatedWords(string ok, string cancel, string error)
			{
				this.Ok = ok;
				this.Cancel = cancel;
				this.Error = error;
			}

			public string Ok { get; private set; }
			public string Cancel { get; private set; }
			public string Error { get; private set; }
		}
	}
}
