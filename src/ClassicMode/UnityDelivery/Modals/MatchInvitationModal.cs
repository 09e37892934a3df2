/*
 * Asks the player to accept or reject a match invitation. Show stores the two callbacks, writes a
 * translated message naming the inviter and opens the modal, and each button runs its callback
 * before hiding the modal.
 */
using Garvotor.Fenix.Utils;
using Garvotor.Translation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Modals
{
    public class MatchInvitationModal : MonoBehaviour, BackAble
    {
        [SerializeField]
        private Button reject;

        [SerializeField]
        private Button accept;

        [SerializeField]
        private Button close;

        [SerializeField]
        private TextMeshProUGUI invitationText;

        System.Action OnAccept;
        System.Action OnReject;

        Translator translator;

        long GameId { get; set; }

        void Awake()
        {
            Hide();

            accept.onClick.AddListener(() =>
            {
                OnAccept();
                Hide();
            });
            reject.onClick.AddListener(() =>
            {
                OnReject();
                Hide();
            });

            // Closing, directly or through OnBack, hides the modal without calling either stored
            // callback.
            close.onClick.AddListener(Hide);
        }

        /// <summary>
        /// Must be called before Show, which uses this translator.
        /// </summary>
        public void Setup(Translator translator)
        {
            this.translator = translator;
        }

        public virtual void Show(long gameId, string inviterUsername, System.Action onAccept, System.Action onReject)
        {
            GameId = gameId;

            OnAccept = onAccept;
            OnReject = onReject;

            // The inviter's name fills the positional parameter of this translation id.
            invitationText.text = translator.TranslateByPosition("TID_NEW_GAME_OPPONENT", inviterUsername);

            gameObject.SetActive(true);
        }

        void Hide() { gameObject.SetActive(false); }
        
        public void OnBack()
        {
            close.SimulateClick();
        }
    }
}
