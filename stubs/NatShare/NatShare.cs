// Stand-in for NatShareU (native share sheet): only the members this game calls; it logs.
namespace NatShareU
{
    public static class NatShare
    {
        public static void ShareText(string text)
        {
            UnityEngine.Debug.Log("[Share] " + text);
        }
    }
}
