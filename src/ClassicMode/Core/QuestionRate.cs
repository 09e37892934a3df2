/*
 * A player's rating of a question, which GuessAndGetNextStep sends along with the guesses.
 */
namespace Garvotor.Fenix.ClassicMode.Core
{
	public enum QuestionRate
	{
		Neutral,
		Positive,
		Negative
	}
}
