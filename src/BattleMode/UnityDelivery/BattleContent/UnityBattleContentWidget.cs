/*
 * Presents the battle board: category buttons with both teams' scores, and per-category towers for
 * each side, tied characters and running characters. The widget chooses which of these to use from
 * a Category and a Team. Each lookup picks the first list entry whose Category() matches. LINQ
 * First throws when there is none, so every category used must appear in every list that is
 * searched. Instant ownership changes use Show/Hide, and animated changes return the observables
 * of the chosen component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.BattleMode.Presentation.BattleContent;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using Functional.Maybe;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.UnityDelivery.BattleContent {
    public class UnityBattleContentWidget : MonoBehaviour, BattleContentWidget {
        /// <summary>
        /// The Tower lists and the ButtonCharacter list together hold the three per-category
        /// states: player-owned, opponent-owned and tied.
        /// </summary>
        [SerializeField] private List<Tower> myTowers;
        [SerializeField] private List<Tower> opponentTowers;
        [SerializeField] private List<ButtonCharacter> tiedCharacters;
        [SerializeField] private List<BattleCategoryButton> categoryButtons;
        [SerializeField] private List<RunningCharacter> runningCharacters;
        public event Action<Category> OnCategoryClick;

        /// <summary>
        /// Each button is bound once in Awake to raise OnCategoryClick at click time, so
        /// handlers may be attached before or after this component wakes.
        /// </summary>
        private void Awake() {
            categoryButtons.ForEach(
                button => {
                    button.BindButton(clicked => OnCategoryClick?.Invoke(clicked));
                });
        }


        public void EnableCategoryButtons() {
            categoryButtons.ForEach(component => component.EnableButton());
        }

        public void DisableCategoryButtons() {
            categoryButtons.ForEach(component => component.DisableButton());
        }

        /// <summary>
        /// Both calls find the same button by category; each call searches the list again.
        /// </summary>
        public void ForceCategoryScore(Category category, int myScore, int opponentScore) {
            GetButtonOfCategory(category).ForceMyScore(myScore);
            GetButtonOfCategory(category).ForceOpponentScore(opponentScore);
        }

        public void AnimateOpponentCategoryScore(Category category, int finalScore) {
            GetButtonOfCategory(category).AnimateOpponentScore(finalScore);
        }

        public void AnimateMyCategoryScore(Category category, int finalScore) {
            GetButtonOfCategory(category).AnimateMyScore(finalScore);
        }

        /// <summary>
        /// Player-team origin runs left to right, opponent-team origin right to left. Team.None, or
        /// any other value, returns an observable that emits at once and shows nothing.
        /// </summary>
        public IObservable<UniRx.Unit> ShowRunningCharacter(Team originTeam, Category category) {
            var runningCharacter = GetRunningCharacter(category);
            switch (originTeam) {
                case Team.PlayerTeam:
                    return runningCharacter.ShowLeftToRight();
                case Team.OpponentTeam:
                    return runningCharacter.ShowRightToLeft();
                default:
                    return UniRx.Observable.ReturnUnit();
            }
        }

        private BattleCategoryButton GetButtonOfCategory(Category category) {
            return categoryButtons.First(button => button.Category() == category);
        }

        public IObservable<UniRx.Unit> HideCategory(Team team, Category category) {
            var component = GetAnimableCategoryByTeam(team, category);
            return component.HideAnimated();
        }

        public IObservable<UniRx.Unit> ShowCategory(Team team, Category category) {
            var component = GetAnimableCategoryByTeam(team, category);
            return component.ShowAnimated();
        }

        /// <summary>
        /// Exactly one of the three components for the category ends up showing, without animation.
        /// For example, OpponentTeam hides the player tower and the tied character and shows the
        /// opponent tower. Any other Team value throws before anything changes.
        /// </summary>
        public void SetCategoryOwner(Category category, Team owningTeam) {
            switch (owningTeam) {
                case Team.PlayerTeam:
                    GetAnimableCategory(myTowers, category).Show();
                    GetAnimableCategory(tiedCharacters, category).Hide();
                    GetAnimableCategory(opponentTowers, category).Hide();
                    break;
                case Team.OpponentTeam:
                    GetAnimableCategory(myTowers, category).Hide();
                    GetAnimableCategory(tiedCharacters, category).Hide();
                    GetAnimableCategory(opponentTowers, category).Show();
                    break;
                case Team.None:
                    GetAnimableCategory(myTowers, category).Hide();
                    GetAnimableCategory(tiedCharacters, category).Show();
                    GetAnimableCategory(opponentTowers, category).Hide();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(owningTeam), owningTeam, null);
            }
        }

        /// <summary>
        /// Team.None maps to the tied characters, so ShowCategory(Team.None, c) animates the tie
        /// figure rather than a tower.
        /// </summary>
        private AnimableCategory GetAnimableCategoryByTeam(Team team, Category category) {
            switch (team) {
                case Team.PlayerTeam:
                    return GetAnimableCategory(myTowers, category);
                case Team.OpponentTeam:
                    return GetAnimableCategory(opponentTowers, category);
                case Team.None:
                    return GetAnimableCategory(tiedCharacters, category);
                default:
                    throw new ArgumentOutOfRangeException(nameof(team), team, null);
            }
        }

        /// <summary>
        /// The two overloads differ only in list type. Both return the first match as
        /// AnimableCategory.
        /// </summary>
        private AnimableCategory GetAnimableCategory(List<Tower> towers, Category category) {
            return towers.First(tower => tower.Category() == category);
        }

        private AnimableCategory GetAnimableCategory(List<ButtonCharacter> characters, Category category) {
            return characters.First(character => character.Category() == category);
        }

        /// <summary>
        /// Throws when no running character has the category, so ShowRunningCharacter fails for an
        /// unlisted category even with Team.None.
        /// </summary>
        private RunningCharacter GetRunningCharacter(Category category) {
            return runningCharacters.First(character => character.Category() == category);
        }
    }
}
