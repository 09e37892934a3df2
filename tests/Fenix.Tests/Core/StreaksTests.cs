/*
 * Plays a streaks game through a StreaksModeActionProvider built over a CoreWorld's gateway,
 * consumables and currency actions, so power-ups used through the world's ActionProvider count in
 * the streak. One right answer, one wrong answer and a timeout go out in a single request. The
 * state the server sends back is then checked for each of its three status strings.
 */
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.StreaksMode.Core;
using Garvotor.Fenix.StreaksMode.Core.Domain;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Core
{
    [TestFixture]
    public class StreaksTests
    {
        /// <summary>
        /// Builds one question's JSON, where correct is a zero-based answer index: Q(1, 2, ...)
        /// makes Third correct and Q(2, 0, ...) makes First correct.
        /// </summary>
        private static string Q(int id, int correct, string category) =>
            "{'id':" + id + ",'text':'q" + id + "','answers':['a','b','c','d'],'correct':" + correct +
            ",'category':'" + category + "'}";

        [TestCase("win", StageStatus.Won)]
        [TestCase("lost", StageStatus.Lost)]
        [TestCase("playing", StageStatus.InProgress)]
        public void AStreakCountsRightAnswersAndSendsEveryAnswerWithThePowerUpsSpent(string status, StageStatus stage)
        {
            var world = new CoreWorld();
            var actions = world.Actions;
            var streaks = new StreaksModeActionProvider(new GameRepository(), world.StreaksGateway, world.Errors,
                actions.PowerUpsUsed(), world.Consumables, InfrastructureFactory.AnotherChanceUsesRepository(),
                InfrastructureFactory.GameLanguageService(), actions.HasEnoughCurrency(), actions.SubstractCurrency(),
                InfrastructureFactory.Metrics());
            // The game opens with a streak of 2 and three questions.
            world.Server.Reply("POST", "/streaks/games",
                "{'goal':5,'streak':2,'questions':[" + Q(1, 2, "HISTORY") + "," + Q(2, 0, "ARTS") + "," + Q(3, 1, "SCIENCE") + "]}");
            // current_stage_index 1 selects the second stage, whose reward is 4 crowns; the reply
            // also sets the streak to 9.
            world.Server.Reply("POST", "/streaks/games/guesses", "{'status':'" + status + "','challenge':{" +
                "'current_stage_index':1,'seconds_left':60,'stages':[{'goal':3,'rewards':{'crowns':{'amount':1}}}," +
                "{'goal':5,'rewards':{'crowns':{'amount':4}}}]},'game':{'goal':5,'streak':9,'questions':[]}}");
            actions.AddCurrency().Execute(Currency.Bombs, 1, AddCurrency.Concept.Shop);

            CoreWorld.Run(streaks.StartGame.Execute());
            // The single bomb in stock is used on question 1, so the consumables record holds one
            // bomb.
            actions.BombPowerUp().Execute(streaks.GetCurrentQuestion.Execute().Value, GameMode.STREAKS);
            Assert.That(streaks.Guess.Execute(AnswerOrdinal.Third).IsCorrect, Is.True);
            var wrong = streaks.Guess.Execute(AnswerOrdinal.Second);
            Assert.That((wrong.IsCorrect, wrong.CorrectAnswer), Is.EqualTo((false, AnswerOrdinal.First)));
            // The right answer makes it 2 + 1 = 3, and the wrong answer leaves the count at 3.
            Assert.That(streaks.GetCurrentStreak.Execute(), Is.EqualTo(3));
            // Running out of time moves to question 3 without a guess, and that question is sent
            // with guess_index -1.
            streaks.TimeUp.Execute();
            Assert.That(streaks.GetCurrentQuestion.Execute().Value.Id, Is.EqualTo(3));

            var state = CoreWorld.Run(streaks.SendGuesses.Execute());

            // Guesses are sent as zero-based indexes: 2 for Third, 1 for Second and -1 for the
            // timeout.
            Assert.That(world.Server.Requests[^1], Does.Contain("\"guesses\":[" +
                "{\"question_id\":1,\"second_chance_used\":false,\"guess_index\":2}," +
                "{\"question_id\":2,\"second_chance_used\":false,\"guess_index\":1}," +
                "{\"question_id\":3,\"second_chance_used\":false,\"guess_index\":-1}]," +
                "\"consumables\":{\"items\":[{\"item\":\"bomb\",\"amount\":1}]}"));
            Assert.That((state.Status, state.Challenge.Value.CurrentStageReward), Is.EqualTo((stage, 4)));
            // The server's streak of 9 replaces the local count.
            Assert.That(streaks.GetCurrentStreak.Execute(), Is.EqualTo(9));
        }
    }
}
