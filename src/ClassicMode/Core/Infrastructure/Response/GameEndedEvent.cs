/*
 * Carries the crowns_reward value read from a GAME_ENDED event, or 0 when that field is absent.
 */
namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure.Response
{
    public class GameEndedEvent
    {
        public int crownsReward;

        public GameEndedEvent(int crownsReward)
        {
            this.crownsReward = crownsReward;
        }
    }
}
