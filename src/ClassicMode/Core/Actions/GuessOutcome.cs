/*
 * Outcomes of a classic-mode guess, including another-guess and tutorial cases.
 */
namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
	public enum GuessOutcome
	{
		Correct,
		Incorrect,
		AnotherGuess,
		Tutorial
	}
}
