using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using ElneRo;
using Facebook.Unity;
using Firebase.Messaging;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Facebook and Firebase wrappers (ElneRo.FBAPI, ElneRo.FirebaseAPI) as the game boots them.</summary>
    public class WrapperTests
    {
        private readonly List<string> m_Calls = new List<string>();

        private FBAPI.OnCallback Record(string name)
        {
            return (ok, data) => m_Calls.Add(name + ":" + ok + ":" + data);
        }

        [Fact]
        public void FacebookLoginKeepsTheTokenAcrossRuns_MeFillsTheProfile_LogoutClearsBoth()
        {
            // Without the SDK's init (a fresh engine, no boot) the login fails with the SDK's error.
            TestGame.NewData();
            EngineHost.Reset();
            FBAPI.Instance.Login(new List<string> { "public_profile" }, Record("early"), 1);
            Assert.Equal(new[] { "early:False:1" }, m_Calls);
            Assert.Equal("FB is not initialized", FBAPI.Instance.GetLoginInfo().error);

            // GameManager's boot initialises the SDK once and activates the app.
            TestGame.Boot(false);
            Assert.True(FB.IsInitialized);
            Assert.Contains("[Log] FB.ActivateApp", EngineHost.Log);
            FBAPI fb = FBAPI.Instance;
            fb.Me(100, Record("me-out"), null);
            fb.Login(new List<string> { "public_profile", "email" }, Record("login"), "u");
            FBAPI.LoginInfo login = fb.GetLoginInfo();
            Assert.Equal(FB.LocalUserId, login.userID);
            Assert.StartsWith("EAAL", login.accessToken);
            Assert.True(login.expiration > DateTimeOffset.UtcNow.AddDays(59).ToUnixTimeSeconds());
            Assert.Equal(new[] { "public_profile", "email" }, login.grantedPermissions);
            Assert.Empty(login.declinedPermissions);
            Assert.True(fb.IsLoggedIn && fb.HasAccessToken);

            fb.Me(100, Record("me"), null);
            Assert.Equal(new[] { "early:False:1", "me-out:False:", "login:True:u", "me:True:" }, m_Calls);
            Assert.Equal(FB.LocalUserId, fb.GetUserInfo().id);
            Assert.Equal(Environment.UserName, fb.GetUserInfo().name);
            Assert.Equal("local://facebook/" + FB.LocalUserId + "/picture", fb.GetUserInfo().url);

            // The next run (same saved data) has the stored token but no session; logging out then fails.
            TestGame.Boot(false);
            fb = FBAPI.Instance;
            Assert.True(fb.HasAccessToken);
            Assert.False(fb.IsLoggedIn);
            m_Calls.Clear();
            fb.Logout(Record("logout-out"), null);
            fb.Login(new List<string> { "public_profile" }, Record("login"), null);
            fb.Logout(Record("logout"), null);
            Assert.Equal(new[] { "logout-out:False:", "login:True:", "logout:True:" }, m_Calls);
            Assert.False(fb.IsLoggedIn || fb.HasAccessToken);
            Assert.Equal("", fb.GetLoginInfo().userID);
            Assert.Equal("", fb.GetUserInfo().id);
            Assert.Equal("", ObscuredPrefs.GetString("FBAccessToken"));
        }

        [Fact]
        public void SharesAndRequestsAnswerWithTheirIdsWhenLoggedIn_AndFalseWhenNot()
        {
            TestGame.Boot();
            FBAPI fb = FBAPI.Instance;
            fb.Share("https://example.invalid/a", "t", "d", "https://example.invalid/p.png", Record("share-out"), null);
            fb.AppRequest("m", OGActionType.SEND, "o", new List<string> { "11" }, "", "t", Record("request-out"), null);
            Texture2D shot = new Texture2D(4, 4);
            fb.ShareScreenShot(shot);                       // logged out: it logs in with publish_actions
            Assert.True(fb.IsLoggedIn);
            Assert.Equal(new[] { "publish_actions" }, fb.GetLoginInfo().grantedPermissions);

            fb.Share("https://example.invalid/a", "t", "d", "https://example.invalid/p.png", Record("share"), null);
            string sharePost = fb.GetShareInfo().postID;
            fb.FeedShare("", new Uri("https://example.invalid/a"), callback: Record("feed"));
            Assert.StartsWith(FB.LocalUserId + "_", sharePost);
            Assert.NotEqual(sharePost, fb.GetShareInfo().postID);
            fb.AppRequest("m", OGActionType.SEND, "o", new List<string> { "11", "12" }, "", "t", Record("request"), "r");
            Assert.Equal(new[] { "11", "12" }, fb.GetAppRequestInfo().toID);
            Assert.NotEqual("", fb.GetAppRequestInfo().requestID);
            Assert.Equal(new[] { "share-out:False:", "request-out:False:", "share:True:", "feed:True:", "request:True:r" }, m_Calls);

            int logged = EngineHost.Log.Count;
            fb.ShareScreenShot(shot);                       // logged in: posts to me/photos and logs the answer
            Assert.Contains(EngineHost.Log.GetRange(logged, EngineHost.Log.Count - logged), l => l.Contains("\"id\":\"" + FB.LocalUserId + "_"));
            fb.Logout(null, null);
        }

        [Fact]
        public void ADuplicateRequestAnswersItsOwnCaller_ThePendingOneStillWaits_APhotoIsOptional()
        {
            TestGame.Boot();
            FBAPI fb = FBAPI.Instance;
            // A login whose token cannot be saved stays pending (its answer is never delivered).
            string tmp = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json.tmp");
            Directory.CreateDirectory(tmp);
            Assert.ThrowsAny<Exception>(() => fb.Login(new List<string> { "email" }, Record("login1"), null));
            Directory.Delete(tmp);
            // A share with no photo url goes out without a picture; one whose link is no url throws and stays pending.
            fb.Share("https://example.invalid/a", "t", "d", null, Record("share1"), null);
            Assert.Throws<UriFormatException>(() => fb.Share("not a url", "t", "d", null, Record("share2"), null));

            fb.Logout(Record("logout"), null);
            // Logged out: the duplicate share fails at once and tells its own caller ...
            fb.Share("https://example.invalid/a", "t", "d", "https://example.invalid/p.png", Record("share3"), null);
            // ... while the pending login and share still wait and get the next answers.
            fb.Login(new List<string> { "email" }, Record("login2"), null);
            fb.Share("https://example.invalid/a", "t", "d", "", Record("share4"), null);
            Assert.Equal(new[] { "share1:True:", "logout:True:", "share3:False:", "login1:True:", "share2:True:" }, m_Calls);
            fb.Logout(null, null);
        }

        [Fact]
        public void FirebaseTokenReachesGameManagerAndTheUninstallTracker_MessagesReachTheHandler()
        {
            TestGame.Boot();
            Assert.Equal(FirebaseMessaging.LocalToken, GameManager.Instance.FirebaseToken);
            Assert.Equal(FirebaseMessaging.LocalToken, API.PushToken);

            int logged = EngineHost.Log.Count;
            FirebaseMessaging.DeliverMessage("sender-1", new Dictionary<string, string> { { "k", "v" } });
            Assert.Contains(EngineHost.Log.GetRange(logged, EngineHost.Log.Count - logged), l => l.Contains("Firebase Message From => sender-1"));

            // An empty token is kept as "0" by the game manager, while the tracker gets it as it came.
            GameManager.Instance.onTokenReceive("");
            Assert.Equal("0", GameManager.Instance.FirebaseToken);
            Assert.Equal("", API.PushToken);
            TestGame.NoErrors();
        }
    }
}
