// Stands in for the Facebook SDK (Facebook.Unity): sign-in with a local account of this machine, graph and share answers built locally.
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public enum OGActionType { SEND }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IAppRequestResult : IResult { }

    /// <summary>Answer of every call: an error text or the raw JSON of the reply.</summary>
    internal sealed class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
    {
        internal Result(string error, object reply)
        {
            Error = error;
            RawResult = reply != null ? JsonConvert.SerializeObject(reply) : null;
        }

        public string Error { get; private set; }
        public string RawResult { get; private set; }
        /// <summary>
        /// Always false in this stub; the Facebook SDK sets it when the user closes a dialog
        /// without finishing.
        /// </summary>
        public bool Cancelled { get { return false; } }
    }

    /// <summary>
    /// The SDK: Init succeeds at once; login answers with the local account (user id and token derived from the
    /// machine and user names, the same on every run); every answer is delivered before the call returns.
    /// State is lost when the engine resets (a new app run).
    /// </summary>
    public static class FB
    {
        private static bool m_Initialized;
        private static bool m_LoggedIn;
        private static int m_NextId = 1;

        public static bool IsInitialized { get { return m_Initialized; } }
        public static bool IsLoggedIn { get { return m_LoggedIn; } }

        /// <summary>Numeric user id of the local account.</summary>
        public static string LocalUserId
        {
            get { return (new BigInteger(Hash("user"), true) % BigInteger.Pow(10, 15)).ToString().PadLeft(15, '1'); }
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            EngineHost.Resetting -= OnResetting;
            EngineHost.Resetting += OnResetting;
            m_Initialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
            // This only writes a log line, while the SDK logs an app activation event.
            Debug.Log("FB.ActivateApp");
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Result result;
            if (!m_Initialized)
            {
                result = new Result("FB is not initialized", null);
            }
            else
            {
                m_LoggedIn = true;
                result = new Result(null, new Dictionary<string, object>
                {
                    { "user_id", LocalUserId },
                    { "access_token", "EAAL" + Convert.ToHexString(Hash("token")).ToLowerInvariant() },
                    { "expiration_timestamp", DateTimeOffset.UtcNow.AddDays(60).ToUnixTimeSeconds() },
                    { "granted_permissions", new List<string>(permissions ?? new string[0]) },
                    { "declined_permissions", new string[0] }
                });
            }
            if (callback != null) callback(result);
        }

        public static void LogOut()
        {
            m_LoggedIn = false;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
        {
            // formData is ignored in this stub, while the SDK sends it with the request.
            Graph(query, method, callback);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            Graph(query, method, callback);
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            if (callback != null) callback(new Result(null, new Dictionary<string, object> { { "postId", NewPostId() } }));
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            if (callback != null) callback(m_LoggedIn ? new Result(null, new Dictionary<string, object> { { "postId", NewPostId() } }) : new Result("User is not logged in", null));
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            Dictionary<string, object> reply = new Dictionary<string, object> { { "request", (m_NextId++).ToString() } };
            if (to != null) reply["to"] = new List<string>(to);
            if (callback != null) callback(m_LoggedIn ? new Result(null, reply) : new Result("User is not logged in", null));
        }

        /// <summary>"/me" answers id, name and picture.data.url; any other path answers a new object id.</summary>
        private static void Graph(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result;
            if (!m_LoggedIn)
            {
                result = new Result("User is not logged in", null);
            }
            else if (method == HttpMethod.GET && query.Trim('/').StartsWith("me", StringComparison.Ordinal) && query.Trim('/').Length == 2)
            {
                result = new Result(null, new Dictionary<string, object>
                {
                    { "id", LocalUserId },
                    { "name", Environment.UserName },
                    { "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "local://facebook/" + LocalUserId + "/picture" }, { "is_silhouette", true } } } } }
                });
            }
            else
            {
                result = new Result(null, new Dictionary<string, object> { { "id", NewPostId() } });
            }
            if (callback != null) callback(result);
        }

        private static string NewPostId()
        {
            return LocalUserId + "_" + (m_NextId++);
        }

        private static byte[] Hash(string what)
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes("facebook:" + what + ":" + Environment.UserName + "@" + Environment.MachineName));
        }

        private static void OnResetting()
        {
            m_Initialized = false;
            m_LoggedIn = false;
        }
    }
}
