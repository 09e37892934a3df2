/*
 * Holds the two answer ordinals chosen by the bomb power-up, set only by the constructor.
 */
using Garvotor.Fenix.Shared.Core;

namespace Garvotor.Fenix.PowerUps
{
	public class BombedAnswers
	{
		public BombedAnswers(AnswerOrdinal first, AnswerOrdinal second)
		{
			First = first;
			Second = second;
		}

		public AnswerOrdinal First { get; private set; }
		public AnswerOrdinal Second { get; private set; }
	}
}
