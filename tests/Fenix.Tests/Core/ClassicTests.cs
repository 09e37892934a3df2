/*
 * Checks the classic-mode core actions against a fake server: rating a stored answer when a
 * pending game is resumed, which side of the game JSON is mine, and whether a game in my turn is
 * playable. World registers one game JSON for both GET /v4/games/7 and the dashboard list. It
 * passes feature toggles such as lives_enabled on to CoreWorld.
 */
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Factories;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Core
{
    [TestFixture]
    public class ClassicTests
    {
        /// <summary>
        /// Builds a question JSON with text q plus the id, answers a to d and the index of the
        /// right one; Q(11, 2, "SCIENCE") is id 11 with correct_answer 2.
        /// </summary>
        private static string Q(int id, int correct, string category, string media = "TEXT") =>
            "{'id':" + id + ",'text':'q" + id + "','answers':['a','b','c','d'],'correct_answer':" + correct +
            ",'category':'" + category + "','media_type':'" + media + "'}";

        /// <summary>
        /// Game 7 in my turn at a crown step (or a normal one, which takes the first set): science (ask
        /// 11, skip to 12, second chance 13) and geography, whose image question 21 gives way to 24.
        /// </summary>
        private static string Game(int myPlayerNumber = 1, string extra = "", string spin = "CROWN") =>
            "{'id':7,'type':'NORMAL','my_turn':true,'game_status':'ACTIVE','round_number':3,'my_player_number':" +
            myPlayerNumber + extra + ",'player_one':{'charges':2,'crowns':['HISTORY']}," +
            "'player_two':{'charges':0,'crowns':['SPORTS','ARTS']},'created':'01/02/2024 10:00:00 EST'," +
            "'expiration_date':'01/09/2024 10:00:00 EST','spins_data':{'spins':[{'type':'" + spin + "'," +
            "'second_chance_available':true,'questions':[" +
            "{'question':" + Q(11, 2, "SCIENCE") + ",'powerup_question':" + Q(12, 0, "SCIENCE") +
            ",'second_chance_question':" + Q(13, 3, "SCIENCE") + "}," +
            "{'question':" + Q(21, 1, "GEOGRAPHY", "IMAGE") + ",'backup_question':" + Q(24, 3, "GEOGRAPHY") +
            ",'powerup_question':" + Q(22, 1, "GEOGRAPHY") + ",'second_chance_question':" + Q(23, 0, "GEOGRAPHY") + "}]}]}}";

        /// <summary>
        /// The same game JSON answers the single-game and the dashboard requests, so RetrieveGames
        /// and the game actions see one game.
        /// </summary>
        private static CoreWorld World(string game, params string[] toggles)
        {
            var world = new CoreWorld(toggles);
            world.Server.Reply("GET", "/v4/games/7", game);
            world.Server.Reply("GET", "/dashboard", "{'list':[" + game + "]}");
            return world;
        }

        /// <summary>
        /// A known id (11, 12, 13, 24) is rated against that question's right answer; unknown id 99
        /// is rated as question 11, where answer 2 is right; a time-up (-1) is rated wrong.
        /// </summary>
        [TestCase(Category.Science, 12, 0, 12L, true)]
        [TestCase(Category.Science, 11, 0, 11L, false)]
        [TestCase(Category.Science, 13, 3, 13L, true, true)]
        [TestCase(Category.Science, 11, -1, 11L, false)]
        [TestCase(Category.Science, 12, -1, 12L, false)]
        [TestCase(Category.Science, 99, 2, 11L, true)]
        [TestCase(Category.Geography, 24, 3, 24L, true)]
        [TestCase(Category.Geography, 99, 2, 11L, true, false, "NORMAL")]
        public void ResumingAGameRatesTheStoredAnswerAgainstTheQuestionItAnswered(Category category, long questionId,
            int answer, long ratedQuestion, bool correct, bool afterAWrongAnswer = false, string spin = "CROWN")
        {
            var actions = World(Game(1, "", spin), "lives_enabled").Actions;
            // Its AnswerOrdinal.First does not decide the result: question 11 with answer 0 is
            // rated wrong, since its correct_answer is 2.
            var asked = new Question(questionId, "q", null, AnswerOrdinal.First, category);
            actions.StartStep().Execute(7);
            // A power-up used in the step is stored along with the answer.
            actions.AddCurrency().Execute(Currency.ExtraTimes, 1, AddCurrency.Concept.Shop);
            actions.ExtraTime().Execute(category, spin);
            if (afterAWrongAnswer)
                actions.ClassicGuess().Execute(7, new Question(11, "q", null, AnswerOrdinal.Third, category),
                    AnswerOrdinal.Fourth, spin);
            if (answer == -1)
                actions.ClassicTimeUp().Execute(7, asked, spin);
            else
                actions.ClassicGuess().Execute(7, asked, answer.ToAnswerOrdinal(), spin);

            // As after a restart: the game list comes first, then the pending game is resumed.
            var games = CoreWorld.Run(actions.RetrieveGames().Execute());
            var resumed = CoreWorld.Run(actions.ResumeGameIfPending().Execute(games));
            // Cleared once read, because the repository is reached through the static
            // InfrastructureFactory rather than through this test's world.
            InfrastructureFactory.PendingGameRepository().Clear();

            // Stays at zeros if IfPendingRate never calls back, so the comparison then fails.
            var rated = (0L, "", 0L, false);
            resumed.IfPendingRate((question, stepType, gameId, isCorrect) =>
                rated = (question.Id, stepType, gameId, isCorrect));
            Assert.That(rated, Is.EqualTo((ratedQuestion, spin, 7L, correct)));
        }

        /// <summary>
        /// As player 1 my side is player_one, with History and 2 charges; as player 2 it is Sports
        /// and Arts with 0 charges.
        /// </summary>
        [TestCase(1, new[] {Category.History}, new[] {Category.Sports, Category.Arts}, 2)]
        [TestCase(2, new[] {Category.Sports, Category.Arts}, new[] {Category.History}, 0)]
        public void TheGameStateTakesMySideFromMyPlayerNumber(int myPlayerNumber, Category[] mine, Category[] theirs,
            int myCharges)
        {
            var actions = World(Game(myPlayerNumber)).Actions;

            var state = CoreWorld.Run(actions.GetGameState().Execute(7));
            var summary = CoreWorld.Run(actions.RetrieveGames().Execute()).Single();

            Assert.That((state.Id, state.Round, state.MyCharges), Is.EqualTo((7L, 3, myCharges)));
            Assert.That(state.MyCharacters, Is.EqualTo(mine));
            Assert.That(state.OpponentCharacters, Is.EqualTo(theirs));
            // The dashboard score counts characters per side, 1 against 2 for player 1.
            Assert.That((summary.Score.Mine, summary.Score.Opponent, summary.IsInMyTurn()),
                Is.EqualTo((mine.Length, theirs.Length, true)));
        }

        /// <summary>
        /// Short lives only block play with lives_enabled on; without the field the game is
        /// playable.
        /// </summary>
        [TestCase("", true, true)]
        [TestCase(",'enough_lives_to_play':false", true, false)]
        [TestCase(",'enough_lives_to_play':false", false, true)]
        public void AGameInMyTurnIsPlayableUnlessTheServerSaysLivesAreShort(string lives, bool livesOn, bool playable)
        {
            var actions = (livesOn ? World(Game(1, lives), "lives_enabled") : World(Game(1, lives))).Actions;

            var game = CoreWorld.Run(actions.ResumeGame().Execute(7));

            var outcome = "";
            // outcome stays empty if neither callback runs, which fails the assertion.
            game.IfPlayable((state, step) => outcome = "playable").IfNotEnoughLives(() => outcome = "no lives");
            Assert.That(outcome, Is.EqualTo(playable ? "playable" : "no lives"));
        }
    }
}
