/*
 * Styles the question header for the current category and game mode. The header then shows a
 * category title, a streak progress line or a battle score. Setup builds the category-to-style
 * table and hands the sound player to the embedded timer, so it must run before ShowCategory.
 * ShowCategory resets the header by hiding the title and the battle score, and a caller then shows
 * one of them again. The clock methods only forward to the TimerWidget.
 */
using UniRx;
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using Garvotor.Translation;
using Garvotor.UnityTranslationClient;
using Garvotor.Fenix.Shared.UnityDelivery.Translation;
using Garvotor.Utilities.Rx;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets
{
    [System.Serializable]
    public class HeaderWidget : MonoBehaviour
    {
        [SerializeField] private Image Background;

        [SerializeField] private ParameterizedLocalizedTextMeshPro CategoryName;
        [SerializeField] private TimerWidget timerWidget;
        [SerializeField] private GameObject Icon;
        [SerializeField] private GameObject battleScore;
        [SerializeField] private TextMeshProUGUI playerScore;
        [SerializeField] private TextMeshProUGUI opponentScore;

        [SerializeField] private CategoryHeaderProperty arts;
        [SerializeField] private CategoryHeaderProperty sports;
        [SerializeField] private CategoryHeaderProperty entertaiment;
        [SerializeField] private CategoryHeaderProperty science;
        [SerializeField] private CategoryHeaderProperty history;
        [SerializeField] private CategoryHeaderProperty geography;

        [SerializeField] private StreaksModeHeaderProperty streaksMode;

        /// <summary>
        /// Filled only in Setup, with six categories. Any other category makes ShowCategory throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<Category, CategoryHeaderProperty> headersByCategory;

        public void Setup(SoundPlayer soundPlayer)
        {
            headersByCategory = new Dictionary<Category, CategoryHeaderProperty>
            {
                {Category.Arts, arts},
                {Category.Entertainment, entertaiment},
                {Category.Geography, geography},
                {Category.History, history},
                {Category.Science, science},
                {Category.Sports, sports}
            };
            timerWidget.Setup(soundPlayer);
        }

        public void ShowCategory(Category category, GameMode gameMode)
        {

            CategoryHeaderProperty categoryHeaderProperty = headersByCategory[category];
            SetHeaderStyle(categoryHeaderProperty, gameMode);
            battleScore.SetActive(false);
            CategoryName.gameObject.SetActive(false);

        }

        private void SetHeaderStyle(CategoryHeaderProperty categoryHeaderProperty, GameMode gameMode)
        {
            // Classic and battle games use the category's own colors, and every other mode uses
            // the single streaks palette. In every mode the icon sprite comes from the category.
            if (gameMode.Equals(GameMode.CLASSIC) || gameMode.Equals(GameMode.BATTLE))
            {
                Background.color = categoryHeaderProperty.BackgroundColor;
                Icon.GetComponent<Image>().color = categoryHeaderProperty.IconColor;
            }
            else
            {
                Background.color = streaksMode.BackgroundColor;
                Icon.GetComponent<Image>().color = streaksMode.IconColor;
            }
            Icon.GetComponent<Image>().sprite = categoryHeaderProperty.Icon;
            Icon.gameObject.SetActive(true);

        }

        public void SetCategoryTitle(Category category)
        {
            // ShowCategory hides the title object, so it is turned back on before the text is set.
            CategoryName.gameObject.SetActive(true);
            CategoryName.RefreshByPositionWithKey(CategoryKeys.GetKey(category));
        }

        public void SetProgressValue(int currentStreak, int currentGoal)
        {
            CategoryName.gameObject.SetActive(true);
            // The localized text is refreshed first because that rewrites the component, and the
            // counts are appended afterwards. A streak of 3 with a goal of 10 gives the translated
            // text followed by 3/10.
            CategoryName.RefreshByPositionWithKey("TID_triviathlon_lose_goal");
            var text = CategoryName.textComponent;
            text.text += " " + currentStreak + "/" + currentGoal;
        }

        public void ShowBattleScore(int playerScore, int opponentScore)
        {
            battleScore.SetActive(true);
            this.playerScore.text = playerScore.ToString();
            this.opponentScore.text = opponentScore.ToString();
        }

        /// <summary>
        /// Forwards the duration in seconds, the callback to run when time runs out, and the
        /// disposer that receives the timer subscription.
        /// </summary>
        public void SetupClock(int time, System.Action onFinish, Disposer subscriptions)
        {
            timerWidget.SetUpClock(time, onFinish, subscriptions);
        }

        public void StartClock()
        {
            timerWidget.StartClock();
        }

        public void StopClock()
        {
            timerWidget.StopClock();
        }

        public IObservable<Unit> PlayExtraTime()
        {
            return timerWidget.PlayExtraTime();
        }

        /// <summary>
        /// Colors and sprite set in the inspector for one category's header.
        /// </summary>
        [System.Serializable]
        private class CategoryHeaderProperty
        {
            public Color BackgroundColor;
            public Color IconColor;
            public Sprite Icon;
        }

        /// <summary>
        /// Colors shared by all modes other than classic and battle. It holds no sprite because the
        /// category's icon is kept.
        /// </summary>
        [System.Serializable]
        private class StreaksModeHeaderProperty
        {
            public Color BackgroundColor;
            public Color IconColor;
        }
    }
}
