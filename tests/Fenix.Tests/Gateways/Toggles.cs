using System.IO;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Tests.Gateways;
using NUnit.Framework;

/// <summary>
/// Outside any namespace, so it runs before every test of the assembly: the remote toggles of the
/// jobs under test (lives, missions, A/B postulation, the server's shop) on, as the Loader refreshes
/// them before the Main scene builds anything; the shop's is read only at the first build.
/// </summary>
[SetUpFixture]
public class Toggles
{
    [OneTimeSetUp]
    public void On()
    {
        var file = Path.Combine(Path.GetTempPath(), "fenix-toggles-" + Path.GetRandomFileName() + ".json");
        File.WriteAllText(file, "{\"lives_enabled\": true, \"missions_enabled\": true, \"shop_enabled_v2\": true, " +
                                "\"postulate_ab_testing_users_enabled\": true}");
        Environment.SetEnvironmentVariable("FENIX_REMOTE_CONFIG", file);
        Client.Wait(FirebaseFeatureFactory.FeatureToggleService().Refresh());
    }
}
