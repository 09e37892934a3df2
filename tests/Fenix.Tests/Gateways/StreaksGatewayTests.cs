/*
 * Checks the streaks gateway. Answering every question of a stage right unlocks the next stage,
 * while a wrong answer loses the stage and keeps the challenge at stage 0.
 */
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Gateways
{
    public class StreaksGatewayTests
    {
        [Test]
        public void AStreakAsLongAsTheGoalUnlocksTheNextStage()
        {
            Client.SignUp();
            var challenge = Client.Wait(Client.Streaks.GetChallenge.Execute());
            Assert.AreEqual(0, challenge.CurrentStage);

            var state = Client.WinStreakStage();

            Assert.IsTrue(state.IsWon);
            Assert.IsTrue(state.StageUnlocked);
            Assert.AreEqual(1, state.Challenge.Value.CurrentStage);
            // The streak reached equals the required streak of the first stage.
            Assert.AreEqual(challenge.Stages[0].RequiredStreak, Client.Streaks.GetCurrentStreak.Execute());
        }

        [Test]
        public void AWrongAnswerLosesTheStage()
        {
            Client.SignUp();
            Client.Wait(Client.Streaks.StartGame.Execute());
            var question = Client.Streaks.GetCurrentQuestion.Execute().Value;
            // The next of three options after the correct one: correct 2 gives (2+1)%3 = 0.
            Client.Streaks.Guess.Execute((Shared.Core.AnswerOrdinal) (((int) question.CorrectAnswer + 1) % 3));

            var state = Client.Wait(Client.Streaks.SendGuesses.Execute());

            Assert.IsTrue(state.IsLost);
            Assert.AreEqual(0, state.Challenge.Value.CurrentStage);
        }
    }
}
