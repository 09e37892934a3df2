// Stand-in for the social module library (teams, chat, ranking, item requests): only the members this game calls.
namespace ItemRequests.Core.Domain
{
    /// <summary>The requestable item: its id, sprite name and text keys.</summary>
    public class ItemResources
    {
        public readonly string ItemId, SpriteName, NameKey, RequestKey, RequestingKey, ReceivedKey, WaitKey;

        public ItemResources(string itemId, string spriteName, string nameKey, string requestKey,
            string requestingKey, string receivedKey, string waitKey)
        {
            ItemId = itemId;
            SpriteName = spriteName;
            NameKey = nameKey;
            RequestKey = requestKey;
            RequestingKey = requestingKey;
            ReceivedKey = receivedKey;
            WaitKey = waitKey;
        }
    }
}
