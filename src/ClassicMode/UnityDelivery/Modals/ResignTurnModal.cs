/*
 * Confirms giving up a turn. Open stores the resign and cancel callbacks and plays the popup's
 * open transition. Each button starts the close transition and then runs its callback, and back is
 * mapped to cancel.
 */
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Modals
{
    public class ResignTurnModal : MonoBehaviour, BackAble
    {
        [SerializeField]
        private PopupDisplayHandler popupDisplayHandler;

        [SerializeField]
        private Button cancelButton;

        [SerializeField]
        private Button resignButton;

        private System.Action CancelAction;
        private System.Action ResignAction;

        void Awake()
        {
            cancelButton.onClick.AddListener(OnCancelClick);

            resignButton.onClick.AddListener(OnResignClick);

            // Setup receives this GameObject so the Open and Close transitions act on it; the
            // modal then starts hidden.
            popupDisplayHandler.Setup(gameObject);

            Hide();
        }

        public virtual void Open(System.Action resignAction, System.Action cancelAction)
        {
            ResignAction = resignAction;
            CancelAction = cancelAction;

            // Subscribed without a handler, so the caller only learns the outcome through the
            // stored callbacks.
            popupDisplayHandler.Open(string.Empty).Subscribe();
        }

        void Close()
        {
            popupDisplayHandler.Close("close").Subscribe();
        }

        /// <summary>
        /// The callback runs right after the close transition starts, without waiting for it to
        /// finish.
        /// </summary>
        void OnCancelClick()
        {
            Close();
            CancelAction();
        }

        void OnResignClick()
        {
            Close();
            ResignAction();
        }

        public void OnBack()
        {
            cancelButton.SimulateClick();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
