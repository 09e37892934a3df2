/*
 * Spends a bomb power-up through PowerUpService and, if the receipt succeeds, picks two wrong
 * answer ordinals to remove. On failure, it returns Nothing and removes none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.PowerUps.Actions
{
	public class BombPowerUp
	{
		readonly Random random;
		readonly PowerUpService powerUpService;
		readonly ICollection<AnswerOrdinal> answerOrdinals;

		/// <summary>
		/// Leaves every field null, so Execute works on such an instance only through an override.
		/// </summary>
		public BombPowerUp()
		{
		}

		public BombPowerUp(Random random, PowerUpService powerUpService)
		{
			this.random = random;
			this.powerUpService = powerUpService;
			this.answerOrdinals = EnumEx.GetValues<AnswerOrdinal>().ToList();
		}

		public virtual Maybe<BombedAnswers> Execute(Question question, GameMode gameMode, string stepType = null)
		{
			var bombReceipt = this.powerUpService.UsePowerUp(PowerUp.Bomb, question.Category, gameMode, stepType);
            if (bombReceipt.Succeed())
			    return ExecuteBomb(question);
            else
                return Maybe<BombedAnswers>.Nothing;
		}

		Maybe<BombedAnswers> ExecuteBomb(Question question)
		{
			// The upper bound of Random.Next is exclusive, so the index falls between 0 and Count
			// - 2, which covers every position in the list of wrong answers.
			var incorrectAnswerIndex = this.random.Next(0, this.answerOrdinals.Count - 1);

			// With four ordinals and the second correct, the wrong list is first, third and
			// fourth. An index of 2 drops the fourth, leaving first and third to be bombed.
			var incorrect = answerOrdinals.Where(ordinal => ordinal != question.CorrectAnswer)
					.Where((ordinal, index) => index != incorrectAnswerIndex)
					.ToList();
                
			// ElementAt needs at least two wrong answers left after the drop.
			return (new BombedAnswers(incorrect.ElementAt(0), incorrect.ElementAt(1))).ToMaybe();
		}
	}
}
