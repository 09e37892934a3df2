/*
 * Shows one power-up button whose visibility and clickability come from a State, with Lock as a
 * separate disabled look. Stock and cost are stored and redrawn together on every change.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets
{
    /// <summary>
    /// One power-up button on the question screen: shows the stock when there is some and the gold
    /// cost otherwise.
    /// </summary>
    public class PowerUpWidget : MonoBehaviour
    {
        /// <summary>
        /// Active is shown and clickable, Inactive is shown but not clickable, and Hidden
        /// deactivates the object.
        /// </summary>
        public enum State
        {
            Active,
            Inactive,
            Hidden
        }

        [SerializeField] private Button button;
        [SerializeField] private TextMeshProUGUI stockText;
        [SerializeField] private GameObject stockHolder;
        [SerializeField] private TextMeshProUGUI costText;
        [SerializeField] private GameObject costHolder;
        [SerializeField] private GameObject lockedIcon;
        [SerializeField] private AudioClip useSound;

        public event Action OnClick = () => { };

        private int stock;
        private int cost;

        /// <summary>
        /// Each call adds another listener, so calling it twice plays the sound and raises OnClick
        /// twice per click; the sound plays before OnClick.
        /// </summary>
        public void Setup(SoundPlayer soundPlayer)
        {
            button.onClick.AddListener(() =>
            {
                soundPlayer.Play(useSound);
                OnClick();
            });
        }

        public void SetState(State state)
        {
            // lockedIcon is left as it is here.
            gameObject.SetActive(state != State.Hidden);
            button.interactable = state == State.Active;
        }

        /// <summary>
        /// A locked feature cannot be used at all, whatever its stock or cost.
        /// </summary>
        public void Lock()
        {
            gameObject.SetActive(true);
            button.interactable = false;
            lockedIcon.SetActive(true);
        }

        public void SetStock(int amount)
        {
            stock = amount;
            Refresh();
        }

        public void SetCost(int goldCost)
        {
            cost = goldCost;
            Refresh();
        }

        private void Refresh()
        {
            stockText.text = stock.ToString();
            costText.text = cost.ToString();
            stockHolder.SetActive(stock > 0);
            // Stock 0 with cost 50 shows the cost holder with "50", while stock 3 shows the stock
            // holder instead; a negative stock counts as none.
            costHolder.SetActive(stock <= 0);
        }
    }
}
