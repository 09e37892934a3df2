// Stand-in for the social module library (teams, chat, ranking, item requests): only the members this game calls.
using System.Collections.Generic;

namespace ItemRequests.Presentation.Model
{
    public class ItemRequestContributionView
    {
        public List<string> Ids { get; private set; }
        public string ItemRequestId { get; private set; }
        public string ItemId { get; private set; }

        public ItemRequestContributionView(List<string> ids, string itemRequestId, string itemId)
        {
            Ids = ids;
            ItemRequestId = itemRequestId;
            ItemId = itemId;
        }
    }
}
