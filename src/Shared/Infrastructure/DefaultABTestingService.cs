/*
 * Answers A/B test membership from the player's stored tag. HasTag is true only when PlayerDetails
 * holds a tag that equals the argument under ordinal string equality. When there is no tag, the
 * answer is false.
 */
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Functional.Maybe;

namespace Garvotor.Fenix.Shared.Infrastructure
{
    public class DefaultABTestingService : ABTestingService
    {
        private readonly PlayerDetails playerDetails;
        
        public DefaultABTestingService(PlayerDetails playerDetails)
        {
            this.playerDetails = playerDetails;
        }

        public virtual bool HasTag(string tag)
        {
            return playerDetails.GetABTestingTag().Where(playerTag => playerTag == tag).HasValue;
        }
    }
}
