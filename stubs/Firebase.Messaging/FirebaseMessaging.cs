// Stand-in for Firebase Cloud Messaging (push): only the members this game calls. A device token is handed
// to each TokenReceived handler at the next frame; Receive delivers a message as the service would.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        public const string DeviceToken = "push-token-of-this-device";

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add => FrameLoop.Post(() => value(null, new TokenReceivedEventArgs {Token = DeviceToken}));
            remove { }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public static void Receive(FirebaseMessage message)
        {
            FrameLoop.Post(() => MessageReceived?.Invoke(null, new MessageReceivedEventArgs {Message = message}));
        }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; internal set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; internal set; }
    }

    public class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
        public bool NotificationOpened { get; set; }
    }
}
