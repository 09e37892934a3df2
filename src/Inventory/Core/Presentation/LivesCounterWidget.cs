/*
 * Drives a lives counter view: it shows a count, runs a timer observable of ints, sets the full
 * and infinite-lives states, and is set up with a Translator.
 */
using Garvotor.Translation;
using UniRx;

namespace Garvotor.Fenix.Inventory.Core.Presentation{

	public interface LivesCounterWidget
	{
		void Show(int currentAmountOfLives);
		void Hide();
		IObservable<int> StartTimer(int seconds);
		void SetFull();
		void SetUp(Translator translator);
		void ToggleInfiniteLives(bool isActive);
	}

}
