// Stands in for Firebase.Messaging (Firebase Cloud Messaging): a local device token and messages delivered by the host.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token) { Token = token; }

        public string Token { get; private set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }

        public FirebaseMessage Message { get; private set; }
    }

    /// <summary>A push message: its sender and data payload.</summary>
    public class FirebaseMessage
    {
        public string From { get; set; }
        public IDictionary<string, string> Data { get; set; }
    }

    /// <summary>
    /// Each TokenReceived handler gets the device's token as soon as it is added; DeliverMessage raises
    /// MessageReceived. Handlers are dropped when the engine resets.
    /// </summary>
    public static class FirebaseMessaging
    {
        private static EventHandler<TokenReceivedEventArgs> m_TokenReceived;
        private static EventHandler<MessageReceivedEventArgs> m_MessageReceived;

        /// <summary>Registration token of this machine and user, the same on every run.</summary>
        public static string LocalToken
        {
            get
            {
                byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("fcm:" + Environment.UserName + "@" + Environment.MachineName));
                return "local-fcm-" + Convert.ToHexString(hash).ToLowerInvariant().Substring(0, 32);
            }
        }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                Hook();
                m_TokenReceived += value;
                if (value != null) value(null, new TokenReceivedEventArgs(LocalToken));
            }
            remove { m_TokenReceived -= value; }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add { Hook(); m_MessageReceived += value; }
            remove { m_MessageReceived -= value; }
        }

        /// <summary>Delivers a push message to the MessageReceived handlers (for tests and the host).</summary>
        public static void DeliverMessage(string from, IDictionary<string, string> data)
        {
            if (m_MessageReceived != null)
            {
                m_MessageReceived(null, new MessageReceivedEventArgs(new FirebaseMessage { From = from, Data = data ?? new Dictionary<string, string>() }));
            }
        }

        private static void Hook()
        {
            EngineHost.Resetting -= OnResetting;
            EngineHost.Resetting += OnResetting;
        }

        private static void OnResetting()
        {
            m_TokenReceived = null;
            m_MessageReceived = null;
        }
    }
}
