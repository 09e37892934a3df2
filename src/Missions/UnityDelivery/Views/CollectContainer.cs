/*
 * Claim button for one task. Clicks raise OnClaim, and Enable or Disable set whether the button
 * accepts clicks. TaskView exposes OnClaim to other code as OnClaimReward.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Missions.UnityDelivery.Views
{
    public class CollectContainer : MonoBehaviour
    {
        #pragma warning disable 649
        [SerializeField] private Button claimButton;
        #pragma warning restore 649

        public event Action OnClaim;

        void Start()
        {
            claimButton.onClick.AddListener(Claim);
        }

        public void Disable()
        {
            claimButton.interactable = false;
        }

        public void Enable()
        {
            claimButton.interactable = true;
        }

        private void Claim()
        {
            OnClaim();
        }
    }
}
