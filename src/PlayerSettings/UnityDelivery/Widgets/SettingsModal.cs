/*
 * Shows two translated confirmation dialogs on a ModalWidget, one for logout and one for having to
 * set a password, each with OK and Cancel buttons. The text keys are translated on every call.
 */
using System;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Translation;

namespace Garvotor.Fenix.PlayerSettings.UnityDelivery.Widgets
{
	public class SettingsModal
	{
		/// <summary>
		/// Leaves modal and translator null, so the public methods on an instance built this way
		/// work only if they are overridden.
		/// </summary>
		protected SettingsModal()
		{
		}

		readonly ModalWidget modal;
		readonly Translator translator;

		public SettingsModal(ModalWidget modalWidget, Translator translator)
		{
			this.modal = modalWidget;
			this.translator = translator;
		}

		public virtual void ShowLogoutConfirmation(Action onOk, Action onCancel)
		{
			this.modal.ShowConfirmation(Translate("TID_attention"),
				Translate("TID_confirm_exit_app"),
				Translate("TID_ok"),
				Translate("TID_cancel"),
				onOk, onCancel);
		}

		public virtual void ShowSetPassword(Action onOk, Action onCancel)
		{
			this.modal.ShowConfirmation(Translate("TID_must_set_pass_title"),
				Translate("TID_must_set_pass_desc"),
				Translate("TID_ok"),
				Translate("TID_cancel"),
				onOk, onCancel);
		}

		string Translate(string key)
		{
			return this.translator.Translate(key);
		}
	}
}
