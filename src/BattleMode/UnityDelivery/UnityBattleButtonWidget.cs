/*
 * Battle entry button that either starts a new battle or resumes one. Setup stores the sound
 * player and translator, which the click listener and both Show methods use, so Setup must run
 * before the button is shown or clicked. A click plays the configured clip and then raises
 * OnClick. Show and ShowWhenNoGame activate the object and set a translated label, and Hide
 * deactivates it.
 */
using System;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.BattleMode.Presentation.Widget;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Translation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.BattleMode.UnityDelivery
{
    public class UnityBattleButtonWidget : MonoBehaviour, BattleButtonWidget
    {
        [SerializeField] private Button BattleButton;
        [SerializeField] private TextMeshProUGUI StatusButton;
        [SerializeField] private AudioClip buttonSound;
        private SoundPlayer soundPlayer;
        private Translator translator;

        public event Action OnClick;

        public void Setup(SoundPlayer soundPlayer, Translator translator)
        {
            this.soundPlayer = soundPlayer;
            this.translator = translator;
        }

        private void Awake()
        {
            // The listener is added once in Awake and reads soundPlayer only when a click happens,
            // so a Setup call made after Awake still takes effect.
            BattleButton.onClick.AddListener(() =>
            {
                soundPlayer.Play(buttonSound);
                OnClick();
            });
        }
        
        public void Show(BattleState battleState)
        {
            gameObject.SetActive(true);
            // The label is the same resume text whatever battleState holds, because the argument
            // is not read.
            StatusButton.text = translator.Translate("TID_tournament_resume");
        }

        public void ShowWhenNoGame()
        {
            gameObject.SetActive(true);
            StatusButton.text = translator.Translate("TID_start");
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void ShowTimer(int secondsLeft)
        {
            
        }
    }
}
