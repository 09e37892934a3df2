/*
 * Declares the battle board area. Its category buttons raise OnCategoryClick and can be enabled or
 * disabled, each side's per-category score can be set instantly or animated, and each category
 * gets an owning Team. The show, hide and running-character steps return observables so callers
 * can chain them. Besides the two sides, Team has a None value.
 */
using System;
using Garvotor.Fenix.Shared.Core.Domain;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Presentation.BattleContent
{
	public interface BattleContentWidget
	{
        event Action<Category> OnCategoryClick;

		void EnableCategoryButtons();
		void DisableCategoryButtons();

		void ForceCategoryScore(Category category, int myScore, int opponentScore);
		void AnimateOpponentCategoryScore(Category category, int finalScore);
		void AnimateMyCategoryScore(Category category, int finalScore);

		void SetCategoryOwner(Category category, Team owningTeam);

        IObservable<Unit> HideCategory(Team team, Category category);
		IObservable<Unit> ShowCategory(Team team, Category category);
        IObservable<Unit> ShowRunningCharacter(Team originTeam, Category category);
	}
    
	public enum Team
	{
		PlayerTeam,
		OpponentTeam,
		None
	}
}
