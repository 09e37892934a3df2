/*
 * Spends a skip power-up through PowerUpService. If it succeeds, it hands back the question
 * group's replacement question; otherwise it returns Nothing.
 */
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.PowerUps.Actions
{
	public class SkipQuestionPowerUp
	{
		readonly PowerUpService powerUpService;
		
		public SkipQuestionPowerUp()
		{
		}
		
		public SkipQuestionPowerUp(PowerUpService powerUpService)
		{
			this.powerUpService = powerUpService;
		}

		public virtual Maybe<Question> Execute(QuestionGroup questionGroup, GameMode gameMode, string stepType)
		{
			// The charge uses the default question's category, and success yields the group's
			// PowerUpQuestion in its place.
			var skipReceipt = this.powerUpService.UsePowerUp(PowerUp.Skip, questionGroup.DefaultQuestion.Category, gameMode, stepType);
            if (skipReceipt.Succeed())
                return questionGroup.PowerUpQuestion.ToMaybe();
            else
                return Maybe<Question>.Nothing;
		}
	}
}
