using System.Linq;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Classic
{
    public abstract class ClassicTest
    {
        [TearDown]
        public void QuitTheGame()
        {
            Play.Current?.Quit();
            Play.Current = null;
        }
    }

    /// <summary>
    /// A signed-in player past the tutorial, and the taps a classic turn takes.
    /// </summary>
    public static class Play
    {
        /// <summary>The game the running test plays; ClassicTest quits it even when the test fails.</summary>
        public static Game Current;

        private static readonly string[] Answers = {"firstAnswer", "secondAnswer", "thirdAnswer", "fourthAnswer"};

        /// <summary>
        /// Signs in on a fresh install (a new account, or the one given), so no tutorial runs.
        /// </summary>
        public static Game Player(string email = null)
        {
            email = email ?? Account().Email;
            var game = Game.Start();
            game.LogIn(email);
            Current = game;
            return game;
        }

        /// <summary>A new account (signed up without password, then left); its e-mail and username.</summary>
        public static (string Email, string Username) Account()
        {
            var email = Game.NewEmail();
            var game = Game.Start();
            game.Do("tap emailLogInButton");
            game.Do("type email " + email);
            game.Do("tap okButton");
            var home = game.Do("tap ModalWidget(Clone)/okButton");
            game.Quit();
            return (email, Line(home, "userProfileWidget/nameLabel: "));
        }

        /// <summary>Changes an account on the server before it signs in.</summary>
        public static void SetUp(string email, Action<GameServer.User> change)
        {
            lock (GameServer.Store.Gate)
                change(GameServer.Store.Users.Values.Single(u => u.Email == email));
        }

        /// <summary>One right answer rated, back on the board.</summary>
        public static string PlayRight(this Game game)
        {
            game.SpinToQuestion();
            game.Answer(true);
            return game.Do("tap ratePositiveButton");
        }

        public static string CreateRandomGame(this Game game)
        {
            game.Do("tap createGameButton");
            game.Do("tap randomOponentButton");
            return game.Do("tap gameCreationView/createGameButton");
        }

        /// <summary>Creates a game against the account found by username in the search box.</summary>
        public static string CreateFriendGame(this Game game, string username)
        {
            game.Do("tap createGameButton");
            game.Do("type searchBar " + username.TrimStart('@'));
            game.Do("wait 1");
            game.Do("tap itemContainer/oponentWidgetItemPrefab(Clone)/button");
            return game.Do("tap gameCreationView/createGameButton");
        }

        /// <summary>
        /// Creates a game against the account found by username in the search box, then answers
        /// wrong, so the turn passes to the invited friend.
        /// </summary>
        public static void InviteAndPass(this Game game, string username)
        {
            game.CreateFriendGame(username);
            game.SpinToQuestion();
            game.Answer(false);
            game.Do("tap AnotherChancePopUp(Clone)/closeButton");
            game.Do("tap rateNegativeButton");
        }

        /// <summary>Spins and opens the question of the category the wheel lands on.</summary>
        public static string SpinToQuestion(this Game game)
        {
            game.Do("tap spinButton");
            game.Do("wait 5");
            return game.Do("tap proceedButton");
        }

        /// <summary>Taps the right (or a wrong) answer of the question on screen, found in the server's data.</summary>
        public static string Answer(this Game game, bool right)
        {
            var statement = Line(game.Screen, "questionWidget/statement: ");
            GameServer.Question question;
            lock (GameServer.Store.Gate)
                question = GameServer.Store.Questions.Values.First(q => q.Text == statement);
            var screen = game.Screen;
            var index = right ? question.Correct : Enumerable.Range(0, 4).First(i => i != question.Correct && screen.Contains(Answers[i] + "/button"));
            return game.Do("tap " + Answers[index] + "/button");
        }

        /// <summary>The server's record of the player's newest game.</summary>
        public static GameServer.Game ServerGame(this Game game)
        {
            var me = Garvotor.Fenix.Shared.Core.Factories.InfrastructureFactory.PlayerDetails().GetId().Value;
            lock (GameServer.Store.Gate)
                return GameServer.Store.Games.Values.Last(g => g.PlayerNumber(me) != 0);
        }

        /// <summary>The question clock runs on the wall clock: lets real time pass until it runs out.</summary>
        public static string WaitForTimeUp(this Game game)
        {
            while (!game.Do("wait 0.1").Contains("timerWidget.Text: 0"))
                System.Threading.Thread.Sleep(200);
            return game.Do("wait 1");
        }

        public static string Line(string screen, string marker)
        {
            var line = screen.Split('\n').FirstOrDefault(l => l.Contains(marker));
            Assert.IsNotNull(line, marker + " in\n" + screen);
            return line.Substring(line.IndexOf(marker) + marker.Length).TrimEnd('\r');
        }
    }
}
