/*
 * Maps every TutorialStep value used by the tutorial events to a lowercase string name, for
 * example CLASSIC_BOARD to "classic_board_first".
 */
using Garvotor.Collections;

namespace Garvotor.Fenix.Tutorial.Presentation
{
    public class TutorialStepMapper
    {
        public static Map<TutorialStep, string> GetSteps()
        {
            // A new map is built on each call, so GetStepName reconstructs the whole table for
            // every lookup.
            var steps = Map.Of(
                Entry.Create(TutorialStep.WELCOME, "welcome"),
                Entry.Create(TutorialStep.CLASSIC_BOARD, "classic_board_first"),
                Entry.Create(TutorialStep.CLASSIC_GAME_CREATION, "classic_game_creation"),
                Entry.Create(TutorialStep.CLASSIC_WIN_CHARACTER, "classic_win_character"),
                Entry.Create(TutorialStep.CLASSIC_FIRST_CROWN_CHARGE, "classic_first_crown_charge"),
                Entry.Create(TutorialStep.CLASSIC_ALL_CROWN_CHARGES, "classic_all_crown_charges"),
                Entry.Create(TutorialStep.CLASSIC_FREE_HELP, "classic_free_help"),
                Entry.Create(TutorialStep.PROGRESS_CHARACTER, "progress_character"),
                Entry.Create(TutorialStep.PROGRESS_COLLECTION, "progress_collection"),
                Entry.Create(TutorialStep.SHOW_ANOTHER_CHANCE, "show_another_chance"));          
            return steps;
        }

        public static string GetStepName(TutorialStep step)
        {
            return GetSteps().Get(step).Value;
        }
    }
}
