// Stand-in for Garvotor.Utils.Log (log levels): only the members this game calls.
namespace Garvotor.Utils
{
    public static class Log
    {
        public enum State
        {
            None,
            Debug
        }
    }
}
