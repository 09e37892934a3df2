/*
 * Tutorial overlay calls, one for each step, each returning IObservable<Unit> so that steps can be
 * chained. ShowFreeHelp takes the correct answer, and HideOverlay is the only member that returns
 * void.
 */
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.Tutorial.Presentation{
	
	public interface TutorialView
	{
		void HideOverlay();
		IObservable<Unit> ShowWelcome();
		IObservable<Unit> ShowGameCreation();
		IObservable<Unit> ShowWinCharacters();
		IObservable<Unit> ShowCrownCharge();
		IObservable<Unit> ShowFullCrown();
		IObservable<Unit> ShowFreeHelp(AnswerOrdinal correctAnswer);
		IObservable<Unit> ShowUnlockedLevel();
		IObservable<Unit> ShowCollection();
		IObservable<Unit> ShowBoard();
		IObservable<Unit> ShowAnotherChance();
	}
}
