// Stand-in for Firebase.DynamicLinks (Firebase invitation links): only the members this game calls.
// Links are not shortened; a link opened with DynamicLinks.Receive reaches the handlers on the next frame.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.DynamicLinks
{
    public static class DynamicLinks
    {
        public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived;

        public static void Receive(Uri url)
        {
            FrameLoop.Post(() => DynamicLinkReceived?.Invoke(null,
                new ReceivedDynamicLinkEventArgs {ReceivedDynamicLink = new ReceivedDynamicLink {Url = url}}));
        }

        public static Task<ShortDynamicLink> GetShortLinkAsync(Uri longDynamicLink, DynamicLinkOptions options)
        {
            return Task.FromResult(new ShortDynamicLink {Url = longDynamicLink});
        }
    }

    public class ReceivedDynamicLinkEventArgs : EventArgs
    {
        public ReceivedDynamicLink ReceivedDynamicLink { get; internal set; }
    }

    public class ReceivedDynamicLink
    {
        public Uri Url { get; internal set; }
    }

    public class ShortDynamicLink
    {
        public Uri Url { get; internal set; }
    }

    public enum DynamicLinkPathLength
    {
        Default,
        Long,
        Short
    }

    public class DynamicLinkOptions
    {
        public DynamicLinkPathLength PathLength { get; set; }
    }
}
