/*
 * Share implementation whose Text ignores the message and does nothing.
 */
namespace Garvotor.Fenix.Home.Infrastructure
{
    public class DummySharer : Share
    {
        public void Text(string message)
        {

        }
    }
}
