/*
 * Checks the settings gateways. A saved toggle is read back from the server, the tag returned by
 * postulating is stored locally, and the app settings that arrive with log-in hold costs and shop
 * items.
 */
using Garvotor.Fenix.PlayerSettings.Core;
using Garvotor.Fenix.Shared.Core.Factories;
using NUnit.Framework;

namespace Garvotor.Fenix.Tests.Gateways
{
    public class SettingsGatewayTests
    {
        [Test]
        public void SavedSettingsAreReadBackFromTheServer()
        {
            Client.SignUp();
            Assert.IsTrue(Client.Wait(Client.Actions.RetrieveSettings().Execute()).MailNews);
            Client.Actions.ToggleSetting().Execute(ToggleProperty.MailNews, false);
            Client.Wait(Client.Actions.SaveSettings().Execute());
            // Toggling back without saving makes the local value differ from the saved one, so the
            // false read below shows that RetrieveSettings returns what was saved.
            Client.Actions.ToggleSetting().Execute(ToggleProperty.MailNews, true);

            var settings = Client.Wait(Client.Actions.RetrieveSettings().Execute());

            Assert.IsFalse(settings.MailNews);
        }

        [Test]
        public void ThePostulatedTagIsKept()
        {
            Client.SignUp();

            var user = Client.Wait(Client.Actions.PostulateUser().Execute(false));

            Assert.IsTrue(user.Success);
            Assert.AreEqual(user.Tag.Value, InfrastructureFactory.PlayerDetails().GetABTestingTag().Value);
        }

        [Test]
        public void AppSettingsComeWithTheLogIn()
        {
            Client.SignUp();

            var settings = InfrastructureFactory.AppSettingsService().Get();

            Assert.Greater(settings.InitialBundle.Gold, 0);
            Assert.Greater(settings.PayToRefillLives.Cost, 0);
            Assert.Greater(settings.ClassicMode.AnotherChanceConfig.Cost, 0);
            Assert.IsNotEmpty(settings.MinishopConfig.Items);
            // RetrieveStages is read without Wait, so the stages must already be loaded by the
            // sign-up.
            Assert.IsNotEmpty(Client.Actions.RetrieveStages().Execute());
        }
    }
}
