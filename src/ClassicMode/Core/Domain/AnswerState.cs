/*
 * States an answer option can be in: enabled, disabled or incorrect.
 */
namespace Garvotor.Fenix.ClassicMode.Core.Domain
{
	public enum AnswerState
	{
		Enabled,
		Disabled,
		Incorrect
	}
}
