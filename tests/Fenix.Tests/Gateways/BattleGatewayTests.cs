/*
 * Plays a two-player battle through the shared Client. One player answers every History question
 * right, and a second joins and answers every one wrong. The first player then refreshes, finishes
 * and collects the single reward.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Gateways
{
    public class BattleGatewayTests
    {
        /// <summary>Spends every chance of the player on one question of History, right or wrong.</summary>
        private static BattleGame PlayAllChances(BattleGame battle, bool right)
        {
            for (var chance = 0; chance < battle.ChancesByPlayer; chance++)
            {
                var question = Client.Wait(Client.Actions.FindQuestion().Execute(Category.History)).Value;
                // A wrong answer is the next of three options after the correct one: correct index
                // 2 gives (2+1)%3 = 0, and index 0 gives 1.
                var index = right ? question.CorrectAnswer.ToIndex() : (question.CorrectAnswer.ToIndex() + 1) % 3;
                var answers = new List<BattleAnswer> {new BattleAnswer(question.Id, index, right)};
                // Each guess returns the updated battle, which replaces the local one, so the
                // state after the last guess is returned.
                battle = Client.Wait(Client.Actions.GuessBattle().Execute(battle, Category.History, answers));
            }
            return battle;
        }

        [Test]
        public void ADuelIsPlayedToTheEndAndItsRewardCollected()
        {
            var winner = Client.SignUp();
            var battle = Client.Wait(Client.Actions.StartBattle().Execute());
            Assert.AreEqual(BattleState.WAITING_OPPONENTS, battle.State);
            // The returned battle is discarded; only the state after the second player's answers
            // is checked.
            PlayAllChances(battle, true);
            Client.SignUp();
            // The second player's StartBattle must give a battle that is already active rather
            // than waiting for opponents.
            battle = Client.Wait(Client.Actions.StartBattle().Execute());
            Assert.IsTrue(battle.IsActive());
            Assert.AreEqual(TeamStatus.LOSE, PlayAllChances(battle, false).TeamStatus);
            Client.LogIn(winner);
            var pointsBefore = Client.Wait(Client.Actions.RetrieveUserProgress().Execute()).GetPoints();

            // As the first player, this refresh reads the ended battle; after FinishBattle the
            // points must rise by the one reward's amount, and a further refresh must return
            // nothing.
            battle = Client.Wait(Client.Actions.RefreshBattle().Execute()).Value;
            Client.Wait(Client.Actions.FinishBattle().Execute());

            Assert.IsTrue(battle.IsFinished());
            Assert.AreEqual(TeamStatus.WIN, battle.TeamStatus);
            var reward = battle.Rewards.Single();
            Assert.AreEqual(pointsBefore + reward.amount, Client.Wait(Client.Actions.RetrieveUserProgress().Execute()).GetPoints());
            Assert.IsFalse(Client.Wait(Client.Actions.RefreshBattle().Execute()).HasValue);
        }
    }
}
