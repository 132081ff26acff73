// Stand-in for the Firebase SDK's analytics and cloud messaging: events are printed, the device gets a registration token.
using System;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Debug.Log("[analytics] " + name);
        }
    }
}

namespace Firebase.Messaging
{
    public sealed class FirebaseMessage
    {
        public string From { get; internal set; }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage message)
        {
            Message = message;
        }

        public FirebaseMessage Message { get; }
    }

    public static class FirebaseMessaging
    {
        static string token;

        static FirebaseMessaging()
        {
            Engine.Resetting += () => token = null;
        }

        // The device registers once; each handler added gets the registration token on a later frame.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                if (token == null)
                {
                    token = Guid.NewGuid().ToString("N");
                }
                string current = token;
                SdkCallbacks.Later(() => value(null, new TokenReceivedEventArgs(current)));
            }
            remove
            {
            }
        }

        // No messaging server sends to this device, so no message arrives.
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add
            {
            }
            remove
            {
            }
        }
    }
}
