/*
 * Rules popup that starts inactive and hands its GameObject to a PopupDisplayHandler, which opens
 * and closes it; the close button and the back action both end in Close.
 */
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Utils;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Garvotor.Fenix.StreaksMode.Presentation
{
	public class StreaksRulesModal : MonoBehaviour, BackAble
	{
		[SerializeField] private Button closeButton;
		[SerializeField] PopupDisplayHandler popupDisplayHandler;

		private void Awake()
		{
			closeButton.onClick.AddListener(Close);
			gameObject.SetActive(false);
			popupDisplayHandler.Setup(gameObject);
		}

		public virtual IObservable<Unit> Open()
		{
			return popupDisplayHandler.Open(string.Empty);
		}

		private void Close()
		{
			// Subscribed here so the close runs without callers handling the observable.
			popupDisplayHandler.Close("close").Subscribe();
		}

		public void OnBack()
		{
			// Back goes through the same button listener as a tap.
			closeButton.SimulateClick();
		}
	}
}
