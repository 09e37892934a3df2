/*
 * Drives a battle screen's per-category display from BattleGame snapshots, reading each category's
 * scores from the side of the player whose id comes from PlayerDetails. Reset clears every
 * category to unowned and 0–0. ShowBattleTransition first renders the previous snapshot, then
 * builds one animation per changed category and starts them 0.2 s apart. ShowPlayerProgress
 * animates a single category's gain and returns the resulting status, which callers can pass back
 * as previousOverride. Score changes are sent straight to the widget, while owner changes run as
 * observable sequences of hide, an optional running character, and show.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Utilities.Rx;
using UnityEngine;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Presentation.BattleContent
{
    public class BattleContentPresenter
    {
        private readonly BattleContentWidget widget;
        private readonly PlayerDetails playerDetails;
        /// <summary>
        /// Provided by the caller; animations started inside ShowBattleTransition are added here
        /// rather than returned.
        /// </summary>
        private readonly Disposer subscriptions;

        // for mocks
        protected BattleContentPresenter(){}

        public BattleContentPresenter(BattleContentWidget widget, PlayerDetails playerDetails, Disposer subscriptions)
        {
            this.widget = widget;
            this.playerDetails = playerDetails;
            this.subscriptions = subscriptions;

            // The lambda reads the event at click time, so handlers added after construction are
            // still reached.
            widget.OnCategoryClick += c => OnCategoryClick(c);
        }

        public event Action<Category> OnCategoryClick;

        /// <summary>
        /// Re-enables buttons and sets every category to unowned and 0–0 directly, without
        /// animation.
        /// </summary>
        public virtual void Reset()
        {
            widget.EnableCategoryButtons();
            foreach (var category in EnumEx.GetValues<Category>())
            {
                widget.SetCategoryOwner(category, Team.None);
                widget.ForceCategoryScore(category, 0, 0);
            }
        }

        public virtual void ToggleButtonsAvailability(bool toggle)
        {
            if (toggle)
            {
                widget.EnableCategoryButtons();
            }
            else
            {
                widget.DisableCategoryButtons();
            }
        }

        /// <summary>
        /// previousOverride replaces the previous battle's status for its one category, such as the
        /// status returned by ShowPlayerProgress.
        /// </summary>
        public virtual IObservable<Unit> ShowBattleTransition(BattleGame previousBattle, BattleGame currentBattle, CategoryStatus previousOverride = null)
        {
            // When both battles compare equal, scores are forced rather than animated, since no
            // transition follows.
            ShowBattle(previousBattle, previousOverride, previousBattle == currentBattle);

            var battleAnimations = new List<BattleAnimation>();
            foreach (var category in EnumEx.GetValues<Category>())
            {
                var previousStatus = GetCategoryStatus(previousBattle, category);
                if (previousOverride != null && previousOverride.Category == category)
                {
                    previousStatus = previousOverride;
                }
                var currentStatus = GetCategoryStatus(currentBattle, category);

                // Equals compares category and both scores, so only changed categories animate;
                // previous 2–1 against current 3–1 gives one animation.
                if (!previousStatus.Equals(currentStatus))
                {
                    battleAnimations.Add(new BattleAnimation(previousStatus, currentStatus));
                }
            }

            // The chain starts with a single unit, and each Do starts one animation as the unit
            // passes before a 0.2 s delay. With three changes, animations start at 0, 0.2 and 0.4
            // s and the result emits at 0.6 s without waiting for them. With no changes it emits
            // at once. Nothing starts until the result is subscribed.
            IObservable<Unit> result = Observable.ReturnUnit();
            foreach (var anim in battleAnimations)
            {
                var anim1 = anim;
                result = result.Do(_ => subscriptions.Add(PerformAnimation(anim1).Subscribe()))
                    .Delay(TimeSpan.FromSeconds(0.2f));
            }

            return result;
        }

        /// <summary>
        /// Renders the previous battle, then adds quantityAnswered to the player's team score. For
        /// example, 1–2 plus 2 becomes 3–2, so ownership moves from opponent to player. Emits the
        /// new status once the owner animation completes.
        /// </summary>
        public virtual IObservable<CategoryStatus> ShowPlayerProgress(BattleGame previousBattle, Category answeredCategory, int quantityAnswered)
        {
            ShowBattle(previousBattle);

            var currentStatus = GetCategoryStatus(previousBattle, answeredCategory);
            var newStatus = new CategoryStatus(answeredCategory, currentStatus.PlayerTeamScore + quantityAnswered, currentStatus.OpponentTeamScore);

            var battleAnimation = new BattleAnimation(currentStatus, newStatus);
            return PerformAnimation(battleAnimation).Select(_ => newStatus);
        }

        /// <summary>
        /// Owners are set directly with no tower animation; only scores are either forced or
        /// animated.
        /// </summary>
        private void ShowBattle(BattleGame battleGame, CategoryStatus categoryOverride = null, bool skipScoreAnimation = false)
        {
            foreach (var category in EnumEx.GetValues<Category>())
            {
                var current = GetCategoryStatus(battleGame, category);
                if (categoryOverride != null && categoryOverride.Category == category)
                {
                    current = categoryOverride;
                }

                widget.SetCategoryOwner(category, current.OwningTeam());
                if (skipScoreAnimation)
                {
                    widget.ForceCategoryScore(category, current.PlayerTeamScore, current.OpponentTeamScore);
                }
                else
                {
                    widget.AnimateMyCategoryScore(category, current.PlayerTeamScore);
                    widget.AnimateOpponentCategoryScore(category, current.OpponentTeamScore);
                }
            }
        }

        private CategoryStatus GetCategoryStatus(BattleGame game, Category category)
        {
            var progress = game.GetProgress(PlayerId());
            var myTeamScore = progress.GetPlayerTeamScore(category);
            var opponentScore = progress.GetOpponentTeamScore(category);

            return new CategoryStatus(category, myTeamScore, opponentScore);
        }

        /// <summary>
        /// Score updates are fire-and-forget on the widget; only the owner change is returned as an
        /// observable.
        /// </summary>
        private IObservable<Unit> PerformAnimation(BattleAnimation battleAnimation)
        {
            if (battleAnimation.OriginPlayerScore != battleAnimation.DestinationPlayerScore)
            {
                widget.AnimateMyCategoryScore(battleAnimation.Category, battleAnimation.DestinationPlayerScore);
            }

            if (battleAnimation.OriginOpponentScore != battleAnimation.DestinationOpponentScore)
            {
                widget.AnimateOpponentCategoryScore(battleAnimation.Category, battleAnimation.DestinationOpponentScore);
            }

            return AnimateTowerOwner(battleAnimation.Category, battleAnimation.OriginTeam(), battleAnimation.DestinationTeam());
        }

        private IObservable<Unit> AnimateTowerOwner(Category category, Team originTeam, Team destinationTeam)
        {
            Debug.Log($"AnimateTowerOwner [{category}], {originTeam} -> {destinationTeam}");

            // Unchanged ownership needs no tower animation, so it completes immediately.
            if (originTeam == destinationTeam)
            {
                return Observable.ReturnUnit();
            }

            // The origin side is always hidden first, even when it is Team.None. The running
            // character appears only when ownership passes between the two teams; None to
            // PlayerTeam is just hide then show.
            var result = widget.HideCategory(originTeam, category);

            if (originTeam != Team.None && destinationTeam != Team.None)
            {
                result = result.SelectMany(_ => widget.ShowRunningCharacter(originTeam, category));
            }

            result = result.SelectMany(_ => widget.ShowCategory(destinationTeam, category));
            return result;
        }

        private long PlayerId()
        {
            return playerDetails.GetId().Value;
        }
    }
}
