/*
 * Mission-won modal that hides itself in Awake. Show activates it and returns the close button's
 * click stream. A close click both hides the modal and reaches subscribers of that stream. Back
 * navigation simulates a close click, so it takes the same path.
 */
using Garvotor.Fenix.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Missions.UnityDelivery.Modals
{
    public class MissionWinModal : MonoBehaviour, BackAble
    {
        #pragma warning disable CS0649
        [SerializeField] private Button closeButton;
        #pragma warning restore CS0649

        private void Awake()
        {
            closeButton.onClick.AddListener(Hide);
            
            Hide();
        }

        public virtual IObservable<Unit> Show()
        {
            gameObject.SetActive(true);
            
            return closeButton.OnClickAsObservable();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnBack()
        {
            closeButton.SimulateClick();
        }
    }
}
