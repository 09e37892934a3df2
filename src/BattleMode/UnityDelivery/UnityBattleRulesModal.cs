/*
 * Rules modal that shows each player's chances. Awake wires the close button, hides the object and
 * hands it to a PopupDisplayHandler, which then performs the opening and closing. Open writes the
 * chances text before asking the handler to open. Close subscribes to the handler's close
 * observable itself, so callers need not.
 */
using Garvotor.Fenix.BattleMode.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Utils;
using Garvotor.Translation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Garvotor.Fenix.BattleMode.UnityDelivery
{
    public class UnityBattleRulesModal : MonoBehaviour, BattleRulesModal, BackAble
    {
        [SerializeField] private Button closeButton;
        [SerializeField] private PopupDisplayHandler popupDisplayHandler;
        [SerializeField] private TextMeshProUGUI chancesText;

        private void Awake()
        {
            closeButton.onClick.AddListener(Close);
            gameObject.SetActive(false);
            popupDisplayHandler.Setup(gameObject);
        }

        public virtual IObservable<Unit> Open(string chancesByPlayer)
        {
            chancesText.text = chancesByPlayer;
            return popupDisplayHandler.Open(string.Empty);
        }

        public virtual void Close()
        {
            popupDisplayHandler.Close("close").Subscribe();
        }

        public void OnBack()
        {
            // Back navigation clicks the close button, so it ends in the same Close call as a tap.
            closeButton.SimulateClick();
        }
    }
}
