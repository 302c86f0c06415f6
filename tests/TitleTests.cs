using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using ElneRo;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The title: sign-in, server choice, news, player creation, data download, restart, clear-save, account.</summary>
    public class TitleTests
    {
        /// <summary>
        /// The server label appears only while the title's buttons are shown, so a null here means
        /// the title is blocked by a message or still signing in.
        /// </summary>
        private const string SERVER_TEXT = "Title_Main/info_Obj/Server_Button/Texts/Server_Text";
        private const string TOUCH = "click Title_Main/touchButton_Obj";

        [Fact]
        public void FailedSignInRetriesFiveTimesTwoSecondsApartThenItsMessageRetries()
        {
            TestGame.Boot();
            API.SignInFails = true;
            try
            {
                // Back through the logo (clear-save) to sign in again, now failing.
                TestGame.Run("click Title_Main/clearSaveButton_Obj", "click CommonMessage/Confirm_Btn", "wait 15");
                Assert.Equal("Text=\"017000065\"", TestGame.Shown("CommonMessage/Message_Text"));
                // Until a sign-in succeeds, the server label stays hidden behind the failure
                // message.
                Assert.Null(TestGame.Shown(SERVER_TEXT));

                // The message's button starts a fresh round: the message comes back after 4 more waits of 2 s.
                TestGame.Run("click CommonMessage/Confirm_Btn");
                // Four waits of 2 s take 8 s, so at 7 s the message is still gone and by 8.5 s it
                // is back.
                EngineHost.Run(7f);
                Assert.Null(TestGame.Shown("CommonMessage"));
                EngineHost.Run(1.5f);
                Assert.Equal("Text=\"017000065\"", TestGame.Shown("CommonMessage/Message_Text"));

                // Clearing the flag before confirming lets the next round succeed at once, which
                // brings the server label back.
                API.SignInFails = false;
                TestGame.Run("click CommonMessage/Confirm_Btn");
                Assert.Equal("Text=\"1 Server 1\"", TestGame.Shown(SERVER_TEXT));
                TestGame.NoErrors();
            }
            finally
            {
                // Reset in finally so that a failed assertion does not leave sign-in failing for
                // the tests that follow.
                API.SignInFails = false;
            }
        }

        [Fact]
        public void ChosenServerIsUsedAndShownNextTime_NewsOpensFirstThenOnlyAfterDays()
        {
            TestGame.Boot();
            Assert.NotNull(TestGame.Shown("Popup_News"));
            Assert.Equal("Text=\"1 Server 1\"", TestGame.Shown(SERVER_TEXT));

            TestGame.Run("click Title_Main/serverButton_Obj");
            Assert.Equal("Text=\"1 Server 1\"", TestGame.Shown("Popup_ChoiceServer/1"));
            TestGame.Run("click Popup_ChoiceServer/2");
            Assert.Null(TestGame.Shown("Popup_ChoiceServer"));
            Assert.Equal("Text=\"2 Server 2\"", TestGame.Shown(SERVER_TEXT));
            TestGame.Run(TOUCH, "click AssetMessage/Confirm_Btn");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            // The last field of the event follows the chosen server, as "ROLE_CREATE 1 1" does for
            // server 1 in the new-player test.
            Assert.Equal("2", DataManager.Instance.NowLoginServerId);
            Assert.Contains("ROLE_CREATE 1 2", API.Events);

            // Next start: the last-login server, no news the same day; the news button still opens it.
            TestGame.Boot(false);
            Assert.Equal("Text=\"2 Server 2\"", TestGame.Shown(SERVER_TEXT));
            Assert.Null(TestGame.Shown("Popup_News"));
            TestGame.Run("click Title_Main/newsButton_Obj");
            Assert.NotNull(TestGame.Shown("Popup_News"));

            // A news time three days back counts as stale, so the news opens again; the save makes
            // the next boot read it.
            ObscuredPrefs.SetLong("newsTime", DateTime.Now.AddDays(-3).GetTimestamp());
            PlayerPrefs.Save();
            TestGame.Boot(false);
            Assert.NotNull(TestGame.Shown("Popup_News"));
        }

        [Fact]
        public void NewPlayerShowsTheCreatingDotsWhileItIsCreated()
        {
            TestGame.Boot();
            EngineHost.Click(Host.FindObject("Title_Main/touchButton_Obj"));
            HashSet<string> seen = new HashSet<string>();
            // The set can also collect values other than the four dot states, such as null, so the
            // loop stops at five distinct values or after 5 s, and the check below uses Superset.
            EngineHost.RunUntil(() => { seen.Add(TestGame.Shown("Title_Main/creating_Text")); return seen.Count > 4; }, 5f);
            Assert.Superset(seen, new HashSet<string> { "Text=\"015000060\"", "Text=\"015000060.\"", "Text=\"015000060..\"", "Text=\"015000060...\"" });
            // Let the creation finish before the events are read.
            Host.Settle();
            Assert.Equal(new[] { "ROLE_CREATE 0 1", "ROLE_CREATE 1 1" }, API.Events.Where(e => e.StartsWith("ROLE_CREATE")));
            Assert.NotNull(TestGame.Shown("AssetMessage"));
        }

        [Fact]
        public void SizeDialogShowsTheTotal_CancelBringsTheButtonsBack_OkDownloadsWithProgress_OnlyChangedTablesNextTime()
        {
            TestGame.Boot();
            TestGame.Run(TOUCH);
            double total = GameAPI.Instance.GetMaster_Version_V2().data_version.master_data.Values.Sum(d => d.size);
            // Sizes are divided by 1000 and shown with two decimals, so 123456 becomes "123.46
            // KB".
            Assert.Equal("Text=\"需要下載" + (total / 1000).ToString("N2") + " KB的資料，是否繼續？\"", TestGame.Shown("AssetMessage/Message_Text"));   // the shipped text before the download
            TestGame.Run("click AssetMessage/Cancel_Btn");
            Assert.NotNull(TestGame.Shown("Title_Main/buttons_Obj"));
            Assert.NotNull(TestGame.Shown(SERVER_TEXT));

            TestGame.Run(TOUCH);
            EngineHost.Click(Host.FindObject("AssetMessage/Confirm_Btn"));
            List<string> progress = new List<string>();
            // Each distinct progress text is recorded once, until the lobby loads or 30 s pass.
            EngineHost.RunUntil(() =>
            {
                string text = TestGame.Shown("Title_Main/loading_Obj/Info/Texts/Percentage_Text");
                if (text != null && !progress.Contains(text)) progress.Add(text);
                return SceneManager.GetActiveScene().name == "Menu";
            }, 30f);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.NotEmpty(progress);
            Assert.All(progress, p => Assert.Matches("^Text=\"[0-9.,]+ KB/[0-9.,]+ KB\"$", p));

            // Same saved data: nothing to download, straight to the lobby.
            TestGame.Boot(false);
            TestGame.Run(TOUCH);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);

            // A changed table version: only that table is offered, with its size.
            TestGame.Boot(false);
            // Both version keys are removed, yet the expected message uses the daily table's size
            // alone.
            ObscuredPrefs.DeleteKey(CONST.MASTER_VERSION);
            ObscuredPrefs.DeleteKey(CONST.MASTER_VERSION_DAILY);
            TestGame.Run(TOUCH);
            double size = GameAPI.Instance.GetMaster_Version_V2().data_version.master_data[CONST.MASTER_VERSION_DAILY].size;
            Assert.Equal("Text=\"" + Localization.GetString("015000089", (size / 1000).ToString("N2") + " KB") + "\"", TestGame.Shown("AssetMessage/Message_Text"));
            TestGame.Run("click AssetMessage/Confirm_Btn");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            TestGame.NoErrors();
        }

        [Fact]
        public void FailedDownloadRestartsFromTheLogo_ClearSaveDownloadsEverythingAgain()
        {
            TestGame.Boot();
            TestGame.Run(TOUCH);
            // A suffix on this table's URL makes its download fail.
            GameAPI.Instance.GetMaster_Version_V2().data_version.master_data["trans_data"].download_url += ".missing";
            TestGame.Run("click AssetMessage/Confirm_Btn");
            Assert.Equal("Text=\"下載失敗，請重新啟動遊戲\"", TestGame.Shown("CommonMessage/Message_Text"));
            TestGame.Run("click CommonMessage/Confirm_Btn", "wait 5");
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.Equal("Text=\"1 Server 1\"", TestGame.Shown(SERVER_TEXT));
            TestGame.Run(TOUCH, "click AssetMessage/Confirm_Btn");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);

            TestGame.Boot(false);
            Assert.True(ObscuredPrefs.HasKey(CONST.MASTER_VERSION));
            // Clear-save removes the saved master version, so the next touch asks to download
            // everything again.
            TestGame.Run("click Title_Main/clearSaveButton_Obj", "click CommonMessage/Confirm_Btn", "wait 5");
            Assert.False(ObscuredPrefs.HasKey(CONST.MASTER_VERSION));
            Assert.Equal("Text=\"1 Server 1\"", TestGame.Shown(SERVER_TEXT));
            TestGame.Run(TOUCH);
            Assert.NotNull(TestGame.Shown("AssetMessage"));
            TestGame.NoErrors();
        }

        [Fact]
        public void AccountButtonShowsTheBindingAndRestarts_OrTheFailure()
        {
            TestGame.Boot();
            TestGame.Run("click Title_Main/accountButton_Obj");
            Assert.Equal("Text=\"015000061\"", TestGame.Shown("CommonMessage/Message_Text"));
            // The binding message has no cancel; its only way out is the restart.
            Assert.Null(TestGame.Shown("CommonMessage/Cancel_Btn"));
            TestGame.Run("click CommonMessage/Confirm_Btn", "wait 5");
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.Equal("Text=\"1 Server 1\"", TestGame.Shown(SERVER_TEXT));

            API.SignInFails = true;
            try
            {
                TestGame.Run("click Title_Main/accountButton_Obj");
                Assert.Equal("Text=\"015000049\"", TestGame.Shown("CommonMessage/Message_Text"));
            }
            finally
            {
                API.SignInFails = false;
            }
            TestGame.NoErrors();
        }
    }
}
