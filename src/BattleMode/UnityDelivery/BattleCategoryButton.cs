/*
 * A category tile on the battle screen that shows both players' scores and reports its category
 * when clicked. The scores can be set at once or counted through AnimatedNumber. Awake caches the
 * button's colour and zeroes both scores, and each enable hides the play label and shows the
 * scores.
 */
using System;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.UnityDelivery.Translation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.BattleMode.UnityDelivery
{
    public class BattleCategoryButton : MonoBehaviour
    {
        [SerializeField] private Category category;
        [SerializeField] private TextMeshProUGUI play;
        [SerializeField] private AnimatedNumber myScoreNumber;
        [SerializeField] private AnimatedNumber opponentScoreNumber;
        [SerializeField] private Image icon;
        [SerializeField] private Button button;
        [SerializeField] private Material greyscaleMaterial;
        
        private Color originalButtonColor;

        private void Awake()
        {
            // Cached before any DisableButton call, so EnableButton can restore the inspector
            // colour after the gray tint.
            originalButtonColor = button.GetComponent<Image>().color;
            ForceMyScore(0);
            ForceOpponentScore(0);
        }

        private void OnEnable()
        {
            play.gameObject.SetActive(false);
            myScoreNumber.gameObject.SetActive(true);
            opponentScoreNumber.gameObject.SetActive(true);
        }

        public void BindButton(Action<Category> onClick)
        {
            // Each call adds another listener, so binding twice reports the category twice per
            // click.
            button.onClick.AddListener(() => onClick(category));
        }

        public void ForceMyScore(int score)
        {
            myScoreNumber.ForceValue(score);    
        }

        public void ForceOpponentScore(int score)
        {
            opponentScoreNumber.ForceValue(score);
        }

        public void AnimateMyScore(int finishAt)
        {
            myScoreNumber.SetTarget(finishAt);
        }

        public void AnimateOpponentScore(int finishAt)
        {
            opponentScoreNumber.SetTarget(finishAt);
        }

        /// <summary>
        /// Only changes the look: greyscale material on the icon and button image plus a gray tint.
        /// Clicks still reach the listeners that BindButton added.
        /// </summary>
        public void DisableButton()
        {
            icon.material = greyscaleMaterial;
            button.GetComponent<Image>().material = greyscaleMaterial;
            button.GetComponent<Image>().color = Color.gray;
        }

        public void EnableButton()
        {
            icon.material = null;
            button.GetComponent<Image>().material = null;
            button.GetComponent<Image>().color = originalButtonColor;
        }

        public Category Category()
        {
            return category;
        }
    }
}
