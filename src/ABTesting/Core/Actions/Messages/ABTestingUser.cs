using Functional.Maybe;

namespace Garvotor.Fenix.ABTesting.Core.Actions.Messages
{
    /// <summary>
    /// Outcome of an A/B postulation: the tag assigned to the player, if any, and whether the
    /// server accepted the postulation.
    /// </summary>
    public class ABTestingUser
    {
        public ABTestingUser(Maybe<string> tag, bool success)
        {
            Tag = tag;
            Success = success;
        }

        public Maybe<string> Tag { get; }
        public bool Success { get; }
    }
}
