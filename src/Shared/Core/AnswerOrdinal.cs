/*
 * Positions of the four answers, First through Fourth, used by QuestionView events and feedback.
 */
namespace Garvotor.Fenix.Shared.Core
{
	public enum AnswerOrdinal
	{
		First,
		Second,
		Third,
		Fourth
	}
}
