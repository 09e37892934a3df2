/*
 * Try-again popup that shows the achieved and required streak and raises OnPlay or OnClose from
 * its buttons. It hides through a PopupDisplayHandler found among its children. It also exposes an
 * embedded minishop widget and switches it on or off.
 */
using System;
using Garvotor.Fenix.Minishop.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.StreaksMode.Presentation;
using Garvotor.Fenix.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Garvotor.Fenix.StreaksMode.UnityDelivery
{
	public class UnityStreaksModeTryAgainModal : MonoBehaviour, StreaksModeTryAgainModal, BackAble
	{
		[SerializeField] private TextMeshProUGUI achievedStreakText;
		[SerializeField] private TextMeshProUGUI requiredStreakText;
		[SerializeField] private Button tryAgainButton;
		[SerializeField] private Button closeButton;
		[SerializeField] private UnityMinishopWidget minishopWidget;
		
		private PopupDisplayHandler popupDisplayHandler;

		public event Action OnPlay;
		public event Action OnClose;

		private void Awake()
		{
			// Looked up at Awake on this object or its children rather than assigned in the
			// inspector.
			popupDisplayHandler = GetComponentInChildren<PopupDisplayHandler>();
			
			popupDisplayHandler.Setup(gameObject);
			gameObject.SetActive(false);
			
			closeButton.onClick.AddListener(() =>
			{
				// Both events are invoked without null checks, so listeners must be attached
				// before the buttons are pressed.
				OnClose();
			});
			
			tryAgainButton.onClick.AddListener(() =>
			{
				OnPlay();
			});
		}

		public virtual void Show(int achievedStreak, int requiredStreak)
		{
			// Activates the GameObject directly, while Hide closes through the handler; the two
			// numbers are shown as plain integers.
			gameObject.SetActive(true);
			achievedStreakText.text = achievedStreak.ToString();
			requiredStreakText.text = requiredStreak.ToString();
		}

		public virtual void Hide()
		{
			popupDisplayHandler.Close("close").Subscribe();
		}

		public virtual UnityMinishopWidget GetMinishopView()
		{
			return minishopWidget;
		}

		public virtual void TogglePowerUpsMinishop(bool minishopEnabled)
		{
			// Only the minishop's own GameObject changes; the rest of the popup stays as it is.
			minishopWidget.gameObject.SetActive(minishopEnabled);
		}

		public void OnBack()
		{
			// Back triggers the close button and so raises OnClose.
			closeButton.SimulateClick();
		}
	}
}
