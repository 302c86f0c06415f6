using System;
using DG.Tweening;
using ElneRo;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>What GameManager does for the rest of the game.</summary>
    public class GameManagerTests
    {
        private static GameManager GM { get { return GameManager.Instance; } }

        /// <summary>
        /// This returns null when no CommonMessage is shown.
        /// </summary>
        private static string Message()
        {
            return TestGame.Shown("CommonMessage/Message_Text");
        }

        /// <summary>
        /// The key press is handled only when a frame runs.
        /// </summary>
        private static void Escape()
        {
            EngineHost.PressKey(KeyCode.Escape);
            EngineHost.Frame();
        }

        [Fact]
        public void Boot_SetsTheFrameRateHooksTheServerAndPassesTheLogoToTheTitle()
        {
            System.Collections.Generic.List<string> log = TestGame.Boot();
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.Equal(60, Application.targetFrameRate);
            Assert.NotNull(GameAPI.Instance.onNotification);
            Assert.NotNull(GameAPI.Instance.onError);
            Assert.Contains(log, l => l.Contains("Firebase Message Token"));   // the logo scene's Init ran
            TestGame.NoErrors();
        }

        [Fact]
        public void InputLock_HoldsWhileARequestIsOutAPanelWaitsTheBackKeyCoolsOrALockIsSet()
        {
            TestGame.Boot();
            Assert.False(GM.IsButtonLocked);

            // The request has no callback. It stays out until the next frame, and input is locked
            // meanwhile.
            GameAPI.Instance.System_Nowtime(null);    // out until the next frame
            Assert.True(GM.IsButtonLocked);
            EngineHost.Frame();
            Assert.False(GM.IsButtonLocked);

            // A 0.3 s panel transition locks input; 0.4 s covers it.
            PanelManager.Instance.ShowPanel(ENUM.GamePanelType.Title, 0.3f);
            Assert.True(GM.IsButtonLocked);
            EngineHost.Run(0.4f);
            Assert.False(GM.IsButtonLocked);

            // A set lock swallows the back key: the news pop-up of the title stays open.
            GM.SetButtonLock(true);
            Escape();
            Assert.NotNull(TestGame.Shown("Popup_News"));
            GM.SetButtonLock(false);

            // The first escape closes the news pop-up and starts the back-key cool-down.
            Escape();
            Assert.Null(TestGame.Shown("Popup_News"));
            Assert.True(GM.IsButtonLocked);          // the back key cools down
            Escape();                                 // ignored: no exit dialog yet
            Assert.Null(Message());
            // 0.6 s is enough for the cool-down to end.
            EngineHost.Run(0.6f);
            Assert.False(GM.IsButtonLocked);
        }

        [Fact]
        public void BackKey_TitleAsksToExit_MenuClosesThePopupThenGoesBack_OnBackComesFirst()
        {
            TestGame.Boot();
            TestGame.Run("key escape");                                    // closes the news pop-up
            TestGame.Run("key escape");
            Assert.Contains(Localization.GetString("015000054"), Message());
            TestGame.Run("key escape");                                    // dismisses the exit dialog
            Assert.Null(Message());
            // The exit dialog's confirm quits the app.
            TestGame.Run("key escape", "click CommonMessage/Confirm_Btn");
            Assert.Contains("[Quit]", EngineHost.Log);

            TestGame.ToLobby();
            TestGame.Run("key escape");                                    // closes the big banners
            // Escape closes the top pop-up before it leaves the panel.
            TestGame.Run("open GamePanelType.Party", "open BuyAp", "key escape");
            Assert.Null(TestGame.Shown("Popup_BuyAp"));
            Assert.NotNull(TestGame.Shown("Party_Main"));
            TestGame.Run("key escape");
            Assert.Null(TestGame.Shown("Party_Main"));
            Assert.NotNull(TestGame.Shown("GameLobby_Main"));

            int backs = 0;
            // Once onBack is set, escape calls it and the pop-up stays open.
            GM.onBack = () => backs++;
            TestGame.Run("open BuyAp", "key escape");
            Assert.Equal(1, backs);
            Assert.NotNull(TestGame.Shown("Popup_BuyAp"));
            TestGame.NoErrors();
        }

        [Fact]
        public void SceneChange_ShowsLoadingClearsPanelsKillsTweens_RoomAndRoomFriendConfirmTheWayBack()
        {
            TestGame.ToLobby();
            TestGame.Run("open Chat");
            float value = 0f;
            // This is a 10-second tween; after the scene change its value must stop moving.
            DOTween.To(() => value, x => value = x, 1f, 10f);
            // This is set so the test can prove that a scene change clears it.
            GM.onBack = () => { };

            GM.LoadScenes("Room");
            // Wait for the change to end, at most 5 s. The value is then sampled twice, one second
            // apart.
            EngineHost.RunUntil(() => !GM.IsChangingScene, 5f);
            EngineHost.Run(1f);
            float stopped = value;
            EngineHost.Run(1f);
            Assert.Equal("Room", SceneManager.GetActiveScene().name);
            Assert.Equal("Menu", GM.FromSceneName);
            Assert.Equal(stopped, value);
            Assert.Null(GM.onBack);
            Assert.False(PanelManager.Instance.HasPopPanel(ENUM.PopPanelType.Chat));
            Assert.Null(TestGame.Shown("GameLobby_Main"));
            Assert.NotNull(TestGame.Shown("Loading_Main"));

            // In Room, escape asks for confirmation. Cancel stays in Room; confirm returns to
            // Menu.
            TestGame.Run("key escape");
            Assert.Contains(Localization.GetString("805020337"), Message());
            TestGame.Run("click CommonMessage/Cancel_Btn");
            Assert.Equal("Room", SceneManager.GetActiveScene().name);
            TestGame.Run("key escape", "click CommonMessage/Confirm_Btn");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.NotNull(TestGame.Shown("GameLobby_Main"));

            // From RoomFriend, the way back leads to Room, not Menu.
            GM.LoadScenes("RoomFriend");
            TestGame.Run("wait 1", "key escape");
            Assert.Contains(Localization.GetString("805020338"), Message());
            TestGame.Run("click CommonMessage/Confirm_Btn");
            Assert.Equal("Room", SceneManager.GetActiveScene().name);

            GM.LoadScenes("Title");
            TestGame.Run("wait 1");
            Assert.NotNull(TestGame.Shown("Title_Main"));
            Assert.Null(TestGame.Shown("Loading_Main"));
            TestGame.NoErrors();
        }

        [Fact]
        public void ServerError_ANetworkFailureOffersARetryThatSendsTheRequestAgain()
        {
            TestGame.ToLobby();
            // An unreachable server makes the request fail with error 0, whose text comes from
            // localization key "0".
            GameAPI.Instance.SetURL("http://127.0.0.1:1/");
            Assert.Equal("request Player_Query_Buy_Ap: error 0", TestGame.Run("request Player_Query_Buy_Ap true")[0]);
            Assert.Equal("Text=\"" + Localization.GetString("0") + "\"", Message());
            Assert.Null(GameAPI.Instance.GetPlayer_Query_Buy_Ap());

            GameAPI.Instance.SetURL(Environment.GetEnvironmentVariable("GAME_SERVER_URL"));
            // Confirm resends the same request, now against the restored URL.
            TestGame.Run("click CommonMessage/Confirm_Btn");
            Assert.NotNull(GameAPI.Instance.GetPlayer_Query_Buy_Ap());
            Assert.Null(Message());
        }

        [Fact]
        public void LoadingBatchFailure_TheRetryDialogStaysUntilTheBatchGoesThrough()
        {
            TestGame.Boot();
            // The loading batch fails after leaving the title; its retry dialog stays until a
            // confirm gets the batch through.
            TestGame.Run("click Title_Main/touchButton_Obj", "request SetURL http://127.0.0.1:1/", "click AssetMessage/Confirm_Btn", "wait 2");
            Assert.Equal("LoadingTable", SceneManager.GetActiveScene().name);
            Assert.NotNull(Message());
            TestGame.Run("request SetURL " + Environment.GetEnvironmentVariable("GAME_SERVER_URL"), "click CommonMessage/Confirm_Btn");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ServerError_WithoutTheTableTheFallbackRestarts_OnAccountCheck601And606StaySilent()
        {
            TestGame.Boot();   // no master data yet
            // Two creates come first, so the third one gets an error from the server.
            TestGame.Run("request Player_Create 1", "request Player_Create 1");
            PanelManager.Instance.ShowPanel(ENUM.GamePanelType.AccountCheck);
            // While AccountCheck is shown, the error raises no dialog.
            TestGame.Run("request Player_Create 1 true");
            Assert.Null(Message());

            PanelManager.Instance.ShowPanel(ENUM.GamePanelType.Title);
            // On Title the same error shows a dialog. Without master data the text is the built-in
            // fallback, and confirm restarts through the logo scene.
            TestGame.Run("request Player_Create 1 true");
            Assert.Equal("Text=\"發生無法預期的錯誤606\"", Message());
            Assert.Equal("Text=\"系統訊息\"", TestGame.Shown("CommonMessage/Title_Text"));
            TestGame.Run("click CommonMessage/Confirm_Btn");                 // restart: back through the logo
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.NotNull(TestGame.Shown("Title_Main"));
        }

        [Fact]
        public void RefreshNotification_AStageVictoryUpdatesGoldExpAndStaminaAndFiresTheCallbacks()
        {
            TestGame.ToLobby();
            int gold = TestGame.Me.gold, ap = TestGame.Me.ap, exp = TestGame.Me.exp, level = TestGame.Me.level;
            int golds = 0, aps = 0, exps = 0;
            GM.onGoldRefresh += () => golds++;
            GM.onApRefresh += () => aps++;
            GM.onPlayerExpRefresh += () => exps++;

            Assert.Equal("request Player_Stage_Victory: ok", TestGame.Run("request Player_Stage_Victory 1,1,1 100")[0]);
            Assert.True(TestGame.Me.gold > gold);
            Assert.True(TestGame.Me.ap < ap);
            Assert.True(TestGame.Me.exp != exp || TestGame.Me.level != level);
            // oldLv keeps the level from before the win.
            Assert.Equal(level, GM.playerExpLvData.oldLv);
            Assert.Equal(1, golds);
            // This is only at least once, because the AP callback may fire more than once during
            // the call.
            Assert.True(aps >= 1);
            Assert.Equal(1, exps);
            TestGame.NoErrors();
        }

        [Fact]
        public void RefreshNotification_WoodGoesToTheHouse_QuartzPatchesOnlyKnownKeys()
        {
            TestGame.ToLobby();
            int quartzRefreshes = 0, roomRefreshes = 0;
            GM.onQuartzRefresh += () => quartzRefreshes++;
            GM.onRoomRefresh += () => roomRefreshes++;
            bool queried = GameAPI.Instance.GetPlayer_Query_Quartz() != null;

            // Currency "9" goes to the house wood points. The quartz callback fires only if quartz
            // had been queried before; after this the query exists.
            GameAPI.Instance.onNotification("{\"refresh_notification\":{\"currency\":{\"9\":77},\"quartz\":{\"free\":5}}}");
            TestGame.Run("wait 1");
            Assert.Equal(77, GameAPI.Instance.GetHouse_Get_Me_House().wood_point);
            Assert.Equal(1, roomRefreshes);
            Assert.Equal(queried ? 1 : 0, quartzRefreshes);
            Assert.NotNull(GameAPI.Instance.GetPlayer_Query_Quartz());

            // The known key is patched and the unknown key is dropped.
            GameAPI.Instance.onNotification("{\"refresh_notification\":{\"quartz\":{\"free\":5,\"new_key\":9}}}");
            Assert.Equal(5, GameAPI.Instance.GetPlayer_Query_Quartz().quartz_data["free"]);
            Assert.False(GameAPI.Instance.GetPlayer_Query_Quartz().quartz_data.ContainsKey("new_key"));
            Assert.Equal(queried ? 2 : 1, quartzRefreshes);
        }

        [Fact]
        public void Stamina_APointEachIntervalUpToTheCap_AndTheCountdownText()
        {
            TestGame.ToLobby();
            string shown = null;
            GM.onStamina += t => shown = t;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            // Two below the cap with a past timestamp gains one point. The next timestamp lands
            // about one interval ahead, with 2 s of slack.
            TestGame.Me.ap = TestGame.Me.ap_max - 2;
            TestGame.Me.ap_surplus_timestamp = (int)now - 1;
            EngineHost.Frame();
            Assert.Equal(TestGame.Me.ap_max - 1, TestGame.Me.ap);
            Assert.InRange(TestGame.Me.ap_surplus_timestamp, now + TestGame.Me.ap_restore_sec - 2, now + TestGame.Me.ap_restore_sec + 2);
            EngineHost.Frame();
            Assert.Equal(TestGame.Me.ap_max - 1, TestGame.Me.ap);   // one point per interval

            // 3725 s is 62 min 5 s; the pattern allows for up to 2 s passing before the frame.
            TestGame.Me.ap_surplus_timestamp = (int)now + 3725;
            EngineHost.Frame();
            Assert.Matches("^62:0[345]$", shown);

            // A timestamp of 0 is long past. One below the cap reaches the cap; 30 above it stays
            // where it is.
            foreach (int start in new[] { TestGame.Me.ap_max - 1, TestGame.Me.ap_max + 30 })
            {
                TestGame.Me.ap = start;
                TestGame.Me.ap_surplus_timestamp = 0;
                EngineHost.Frame();
                Assert.Equal(Math.Max(start, TestGame.Me.ap_max), TestGame.Me.ap);   // capped; above the cap stays
            }
        }

        [Fact]
        public void Stamina_ResumeRebuildsFromTheFullTime_AndReAuthsAlsoAtFullStamina()
        {
            TestGame.ToLobby();
            // A queued notification lets the test show that resuming clears pending ones.
            API.Instance.RegisterLocalNotification("m", "t", 10);
            int restore = TestGame.Me.ap_restore_sec;
            long now = GM.ServerTime;
            TestGame.Me.ap = 0;
            // With 2 × restore + 100 s still to go, three points are missing, so AP is max - 3 and
            // the next point comes in 100 s.
            TestGame.Me.ap_full_timestamp = now + 2 * restore + 100;
            EngineHost.ApplicationFocus(true);
            Assert.Equal(TestGame.Me.ap_max - 3, TestGame.Me.ap);
            Assert.Equal(now + 100, TestGame.Me.ap_surplus_timestamp);
            Assert.Empty(API.Notifications);
            TestGame.Run("wait 1");

            // Full stamina: nothing to rebuild, but a switched platform account is still caught.
            TestGame.Me.ap = TestGame.Me.ap_max;
            // A switched platform id is caught on resume and raises the message below.
            GameAPI.Instance.SetPlatformID("someone_else");
            EngineHost.ApplicationFocus(true);
            TestGame.Run("wait 1");
            Assert.Equal(TestGame.Me.ap_max, TestGame.Me.ap);
            Assert.Contains(Localization.GetString("805020360"), Message());
        }

        [Fact]
        public void Stamina_PauseSchedulesTheFullStaminaReminderFromNineOnly_NotificationsOffClears()
        {
            TestGame.ToLobby();
            // These are seconds until the next given hour, moved to tomorrow if it is less than a
            // minute away.
            Func<int, int> secondsUntil = hour =>
            {
                DateTime at = DateTime.Today.AddHours(hour);
                if (at <= DateTime.Now.AddMinutes(1)) at = at.AddDays(1);
                return (int)(at - DateTime.Now).TotalSeconds;
            };
            string message = Localization.GetString("015000044");

            int noon = secondsUntil(12);
            // A full time at noon schedules the reminder with exactly that delay.
            TestGame.Me.ap_full_timestamp = GM.ServerTime + noon;
            TestGame.Run("focus false");
            Assert.Contains(API.Notifications, n => n.message == message && n.delaySeconds == noon);
            Assert.Contains(API.Notifications, n => n.message == Localization.GetString("015000082"));   // the event stamina pushes

            TestGame.Run("focus true");
            Assert.Empty(API.Notifications);
            // A full time at 3 o'clock schedules no reminder.
            TestGame.Me.ap_full_timestamp = GM.ServerTime + secondsUntil(3);
            EngineHost.ApplicationFocus(false);
            Assert.DoesNotContain(API.Notifications, n => n.message == message);

            // With notifications off, a pause clears everything, even the one queued just before.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("Notification", false);
            API.Instance.RegisterLocalNotification("m", "t", 10);
            EngineHost.ApplicationFocus(false);
            Assert.Empty(API.Notifications);
        }

        [Fact]
        public void ServerTime_FollowsTheServer_TimeLeftIsColouredByWhatRemains()
        {
            TestGame.ToLobby();
            // The server time must be within 5 s of UTC now.
            Assert.InRange(GM.ServerTime, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 5);

            // 90000 s = 86400 + 3600, shown as 1 d 1 h in white. 3700 s shows as 1 h 1 min in
            // yellow, seconds dropped. 125 s shows as 2 min 5 s in red.
            Assert.Equal("<color=#FFFFFFFF>1天 1時</color>", GM.CheckTimeLeft(90000).displayString);
            Assert.Equal("<color=#FFFF00FF>1時 1分</color>", GM.CheckTimeLeft(3700).displayString);
            Assert.Equal("<color=#FF3000FF>2分 5秒</color>", GM.CheckTimeLeft(125).displayString);
            // With true, the value is an end time; a past one gives timeOut and zeros.
            CLASS.TimeLeftInfo over = GM.CheckTimeLeft(GM.ServerTime - 30, true);
            Assert.True(over.timeOut);
            Assert.Equal("<color=#FF3000FF>0分 0秒</color>", over.displayString);
            Assert.False(GM.CheckTimeLeft(GM.ServerTime + 60, true).timeOut);
        }

        [Fact]
        public void Purchase_CreatesTheOrder_TheUnpaidStoreFails_TheMessageShowsAndTheLockIsReleased()
        {
            TestGame.ToLobby();
            bool ready = false, bought = false;
            // The callback runs before InitIAPInfo returns.
            GM.InitIAPInfo(new[] { "quartz_60", "quartz_300" }, () => ready = true);
            Assert.True(ready);
            Assert.Equal(2, API.Instance.GetProductInfo().products.Count);

            // The test store fails the payment. The lock is released, a cancel event is logged and
            // the message shows.
            GM.Purchase(1, "", "", "1", "quartz_60", () => bought = true);
            TestGame.Run("wait 1");
            Assert.False(bought);
            Assert.False(GM.IsButtonLocked);
            Assert.Contains("PURCHASE_START quartz_60", API.Events);
            Assert.Contains("PURCHASE_CANCEL", API.Events);
            Assert.Contains(Localization.GetString("001000027"), Message());
            TestGame.Run("click CommonMessage/Confirm_Btn");

            // A store failure other than the general one shows its own text; an order the server
            // refuses (no product) never reaches the store.
            API.PurchaseError = -5;
            // finally restores -11, the general failure, so later calls see the default.
            try
            {
                GM.Purchase(1, "", "", "1", "quartz_60");
                TestGame.Run("wait 1");
                Assert.Contains(Localization.GetString("001000087"), Message());
            }
            finally { API.PurchaseError = -11; }
            TestGame.Run("click CommonMessage/Confirm_Btn");
            API.Events.Clear();
            // An empty fourth argument makes the server refuse the order, so the store is never
            // started.
            GM.Purchase(1, "", "", "", "quartz_60");
            TestGame.Run("wait 1");
            Assert.DoesNotContain("PURCHASE_START quartz_60", API.Events);
            Assert.Contains(Localization.GetString("001000027"), Message());
            Assert.False(GM.IsButtonLocked);
            TestGame.NoErrors();
        }
    }
}
