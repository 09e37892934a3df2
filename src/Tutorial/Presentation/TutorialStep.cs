/*
 * Tutorial steps from WELCOME to SHOW_ANOTHER_CHANCE, whose availability and completion
 * TutorialRepository tracks.
 */
namespace Garvotor.Fenix.Tutorial.Presentation
{
	public enum TutorialStep{
	    WELCOME, CLASSIC_BOARD, CLASSIC_GAME_CREATION, CLASSIC_WIN_CHARACTER, CLASSIC_FIRST_CROWN_CHARGE, CLASSIC_ALL_CROWN_CHARGES, CLASSIC_FREE_HELP, PROGRESS_CHARACTER, PROGRESS_COLLECTION, SHOW_ANOTHER_CHANCE
	}
}
