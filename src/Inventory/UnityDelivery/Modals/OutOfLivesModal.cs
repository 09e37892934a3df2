/*
 * Unity view for the out-of-lives popup: it shows the refill cost, toggles the pay and
 * life-request buttons, and forwards button clicks as events. Opening and closing go through
 * PopupDisplayHandler. The close path raises OnClose, and the back action reuses the close button.
 */
using System;
using Garvotor.Fenix.DevelopmentTools;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Utils;
using Garvotor.Fenix.Inventory.UnityDelivery.Widgets;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Inventory.UnityDelivery.Modals
{
	public class OutOfLivesModal : MonoBehaviour, BackAble
	{
		public event Action OnClose = () =>{};
		public event Action OnPayToRefillClick;
		public event Action OnLifeRequestButtonClick;
		
		[SerializeField]
		public UnityLivesCounterWidget timer;

		[SerializeField]
		private PopupDisplayHandler popupDisplayHandler;

		[SerializeField]
		private Button closeButton;

		[SerializeField]
		private Button payToRefillButton;

		[SerializeField]
		private Button lifeRequestButton;

		[SerializeField]
		private TextMeshProUGUI payToRefillLivesText;

		private void Awake(){
			popupDisplayHandler.Setup(gameObject);
			
			// Starts inactive; Show opens it through the popup handler.
			gameObject.SetActive(false);
			closeButton.onClick.AddListener(OnCloseButtonClick);
			payToRefillButton.onClick.AddListener(() => {OnPayToRefillClick();});
			lifeRequestButton.onClick.AddListener(() => {OnLifeRequestButtonClick();});
		}
		
		public virtual void Show(int cost)
		{
			payToRefillLivesText.text = cost.ToString();
			payToRefillButton.gameObject.SetActive(true);
			popupDisplayHandler.Open(String.Empty).Subscribe();
		}

		public virtual IObservable<Unit> Hide()
		{
			// OnClose fires only when the returned observable is subscribed and emits.
			return popupDisplayHandler.Close("close").Do(_ => OnClose());
		}

		public virtual void ShowPayToRefillButton(bool enabled)
		{
			payToRefillButton.gameObject.SetActive(enabled);
		}

		public virtual void ShowLifeRequestButton(bool enabled)
		{
			lifeRequestButton.gameObject.SetActive(enabled);
		}

		private void OnCloseButtonClick()
		{
			Hide().Subscribe();
		}

		public void OnBack()
		{
			// Goes through the close button so back behaves exactly like a close click.
			closeButton.SimulateClick();
		}
	}
}
