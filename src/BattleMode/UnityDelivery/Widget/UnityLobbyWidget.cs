/*
 * Lobby panel holding the play button and a minishop. The button's clicks are raised as
 * OnPlayButtonClick, which starts with an empty handler so raising it needs no null check.
 * EnableButton and DisableButton only toggle the button's interactable flag and leave the listener
 * in place.
 */
using System;
using Garvotor.Fenix.BattleMode.Presentation.Widget;
using Garvotor.Fenix.Minishop.Presentation;
using Garvotor.Fenix.Minishop.UnityDelivery;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.BattleMode.UnityDelivery.Widget
{
    public class UnityLobbyWidget : MonoBehaviour, BattleLobbyWidget
    {
        [SerializeField] private Button playButton;
        [SerializeField] private UnityMinishopWidget minishop;

        public event Action OnPlayButtonClick = () => {};    
        
        private void Awake()
        {
            playButton.onClick.AddListener(() => OnPlayButtonClick());
        }

        public void DisableButton()
        {
            playButton.interactable = false;
        }

        public void EnableButton()
        {
            playButton.interactable = true;
        }

        /// <summary>
        /// Returns the serialized minishop typed as the presentation-layer MinishopWidget.
        /// </summary>
        public MinishopWidget GetMinishopWidget()
        {
            return minishop;
        }
    }
}
