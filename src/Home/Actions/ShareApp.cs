/*
 * Action that passes a share message to the injected Share; the protected constructor leaves share
 * null for subclasses.
 */
using Garvotor.Fenix.Home.Infrastructure;

namespace Garvotor.Fenix.Home.Actions
{
    public class ShareApp
    {
        private readonly Share share;

        protected ShareApp(){}

        public ShareApp(Share share)
        {
            this.share = share;
        }

        public virtual void DoAction(string message)
        {
            share.Text(message);
        }
    }
}
