// Stand-in for the social module library (teams, chat, ranking, item requests): only the members this game calls.
using ItemRequests.Presentation.Model;

namespace SocialModule.Core.Domain.Events
{
    /// <summary>Teammates' contributions to one of the player's item requests, ready to claim.</summary>
    public class ContributionToClaimEvent
    {
        private readonly ItemRequestContributionView contribution;

        public ContributionToClaimEvent(ItemRequestContributionView contribution)
        {
            this.contribution = contribution;
        }

        public ItemRequestContributionView GetContribution()
        {
            return contribution;
        }
    }
}
