/*
 * Checks that winning one streak stage moves user progress on: stage 1 becomes current, points and
 * level both rise, and the level matches what the stage computes from the points.
 */
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Gateways
{
    public class ProgressGatewayTests
    {
        [Test]
        public void CrownsWonRaiseTheLevelOfTheStage()
        {
            Client.SignUp();
            var before = Client.Wait(Client.Actions.RetrieveUserProgress().Execute());
            Client.WinStreakStage();

            var progress = Client.Wait(Client.Actions.RetrieveUserProgress().Execute());

            Assert.IsTrue(progress.IsInProgress());
            var stage = progress.GetStage().Value;
            Assert.AreEqual(1, stage.StageNumber);
            Assert.Greater(progress.GetPoints(), before.GetPoints());
            Assert.Greater(progress.GetLevel(), before.GetLevel());
            Assert.AreEqual(stage.GetLevelFromPoints(progress.GetPoints()), progress.GetLevel());
        }
    }
}
