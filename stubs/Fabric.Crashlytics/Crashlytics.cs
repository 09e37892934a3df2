// Stand-in for Fabric.Crashlytics (crash reporting): only the members this game calls; it logs.
namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void RecordCustomException(string name, string reason, string stackTrace)
        {
            UnityEngine.Debug.Log("[Crashlytics] " + name + ": " + reason + "\n" + stackTrace);
        }
    }
}
