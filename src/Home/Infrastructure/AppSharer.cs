/*
 * Share implementation that hands the text to NatShare's ShareText and then records a friend
 * invitation metric.
 */
using Garvotor.Fenix.Shared.Infrastructure;

namespace Garvotor.Fenix.Home.Infrastructure
{
    public class AppSharer : Share
    {
        private readonly Metrics metrics;

        protected AppSharer(){}

        public AppSharer(Metrics metrics)
        {
            this.metrics = metrics;
        }

        public void Text(string message)
        {
            NatShareU.NatShare.ShareText(message);
            metrics.FriendInvitation();
        }
    }
}
