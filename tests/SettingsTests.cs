using System.Collections.Generic;
using System.Linq;
using ElneRo;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The options pop-up and its setting sections: toggles, redeem codes, web login.</summary>
    public class SettingsTests
    {
        /// <summary>
        /// Path prefix of the toggle buttons in the settings section.
        /// </summary>
        private const string SETTING = "Popup_Setting/setting_obj/";

        /// <summary>Reaches the lobby and opens the options pop-up.</summary>
        private static void OpenOptions()
        {
            TestGame.ToLobby();
            TestGame.Run("open Options");
        }

        [Fact]
        public void SettingTogglesShowTheirStateAndEachClickFlipsAndStoresIt()
        {
            OpenOptions();
            TestGame.Run("click Popup_Options/buttons_obj_0");
            Assert.Equal("Text=\"032000001\"", TestGame.Shown("Popup_Setting/title_text"));
            // Section 0 shows only the toggles, not the redeem-code or web-login parts.
            Assert.Null(TestGame.Shown("Popup_Setting/exchangeCode_obj"));
            Assert.Null(TestGame.Shown("Popup_Setting/webLogin_obj"));
            // These five start on (setting_button_1); fps starts on the other sprite.
            string[] on = { "bgm_btn", "se_btn", "notification_btn", "marquee_btn", "system_message_btn" };
            foreach (string b in on) Assert.Equal("Image=\"setting_button_1\"", TestGame.Shown(SETTING + b));
            Assert.Equal("Image=\"setting_button_2\"", TestGame.Shown(SETTING + "fps_btn"));

            // A pending notification lets the test check that turning notifications off clears it.
            API.Instance.RegisterLocalNotification("ap full", "title", 60);
            foreach (string b in on.Concat(new[] { "fps_btn" })) TestGame.Run("click " + SETTING + b);
            foreach (string b in on)
            {
                Assert.Equal("Image=\"setting_button_2\"", TestGame.Shown(SETTING + b));
                Assert.Equal("Text=\"016000063\"", TestGame.Shown(SETTING + b + "/Btn_Text"));
                // An off toggle moves its button to x = −37.5, while fps when on sits at x = 39.
                Assert.Equal(new Vector3(-37.5f, 0, 0), Host.FindObject(SETTING + b).transform.localPosition);
            }
            Assert.Equal("Text=\"016000062\"", TestGame.Shown(SETTING + "fps_btn/Btn_Text"));
            Assert.Equal(new Vector3(39, 0, 0), Host.FindObject(SETTING + "fps_btn").transform.localPosition);
            Assert.False(AudioManager.Instance.IsBGMOn);
            Assert.False(AudioManager.Instance.IsEffectOn);
            Assert.False(GameManager.Instance.IsNotificationOn || GameManager.Instance.IsChatMarqueeOn || GameManager.Instance.IsShowSystemMessage);
            // Turning fps on turns on battery saving at 30 fps; turning it off again restores 60.
            Assert.True(GameManager.Instance.IsBatterySaving);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Empty(API.Notifications);

            TestGame.Run("click " + SETTING + "fps_btn", "click " + SETTING + "bgm_btn");
            Assert.Equal(60, Application.targetFrameRate);
            Assert.True(AudioManager.Instance.IsBGMOn);
            Assert.Equal("Image=\"setting_button_1\"", TestGame.Shown(SETTING + "bgm_btn"));

            // The saved sound settings hold on the next start.
            TestGame.Boot(false);
            Assert.True(AudioManager.Instance.IsBGMOn);
            Assert.False(AudioManager.Instance.IsEffectOn);
            TestGame.NoErrors();
        }

        [Fact]
        public void TitleMusicFollowsTheSavedSetting_ToggleClicksSoundOnlyWhileEffectsAreOn()
        {
            const string TOUCH = "click Title_Main/touchButton_Obj", OPTION_0 = "click Popup_Options/buttons_obj_0";
            OpenOptions();
            // Turns effects off, then music off.
            TestGame.Run(OPTION_0, "click " + SETTING + "se_btn", "click " + SETTING + "bgm_btn");

            // Restarts: the title applies the saved music setting; with effects off a click sounds nothing.
            TestGame.Boot(false);
            // The title applies the saved setting, so the music is muted.
            Assert.Equal("AudioSource=\"bgmClip (muted)\"", TestGame.Shown("AudioManager"));
            TestGame.Run(TOUCH, "open Options", OPTION_0, "click " + SETTING + "bgm_btn");
            Assert.Equal("AudioSource=\"bgmClip\"", TestGame.Shown("AudioManager"));
            TestGame.Boot(false);
            Assert.Equal("AudioSource=\"bgmClip\"", TestGame.Shown("AudioManager"));
            // Effects go on before the music click, so that click plays sys_ui_con02.
            TestGame.Run(TOUCH, "open Options", OPTION_0, "click " + SETTING + "se_btn", "click " + SETTING + "bgm_btn");
            Assert.Equal("AudioSource=\"bgmClip (muted)\"  AudioSource=\"sys_ui_con02\"", TestGame.Shown("AudioManager"));
            TestGame.NoErrors();
        }

        [Fact]
        public void ClosingTheSettingPopupSendsTheNotificationFlagOnlyWhenItChanged()
        {
            OpenOptions();
            List<string> answers = new List<string>();
            GameAPI.OnNotificationCallback game = GameAPI.Instance.onNotification;
            // Wraps the game's callback so each reply is recorded and still handled.
            GameAPI.Instance.onNotification = json => { answers.Add(json); game(json); };

            TestGame.Run("click Popup_Options/buttons_obj_0", "click " + SETTING + "bgm_btn", "click Popup_Setting/close_btn");
            Assert.Null(TestGame.Shown("Popup_Setting"));
            // Changing only the music sends nothing when the pop-up closes.
            Assert.Empty(answers);

            TestGame.Run("click Popup_Options/buttons_obj_0", "click " + SETTING + "notification_btn", "click Popup_Setting/close_btn");
            Assert.Single(answers);
            // Spaces are removed so JSON formatting does not matter.
            Assert.Contains("\"notification\":false", answers[0].Replace(" ", ""));
        }

        [Fact]
        public void RedeemCode_EmptyShowsAToast_KnownCodeSucceeds_UnknownCodeShowsTheError()
        {
            OpenOptions();
            TestGame.Run("click Popup_Options/buttons_obj_5");
            Assert.Equal("Text=\"032000007\"", TestGame.Shown("Popup_Setting/title_text"));
            // The redeem section hides the toggles.
            Assert.Null(TestGame.Shown("Popup_Setting/setting_obj"));

            TestGame.Run("click Popup_Setting/exchangeCode_obj/change_btn");
            // An empty code shows a toast instead of sending a request.
            Assert.Equal("Text=\"032000018\"", TestGame.Shown("Toast/Toast_Text"));

            long quartz = GameAPI.Instance.GetPlayer_Me().user_data.quartz;
            TestGame.Run("type Popup_Setting/exchangeCode_obj/code_input WELCOME", "click Popup_Setting/exchangeCode_obj/change_btn");
            Assert.Equal("Text=\"041000007\"", TestGame.Shown("CommonMessage/Message_Text"));
            // The code WELCOME grants 100 quartz.
            Assert.Equal(quartz + 100, GameAPI.Instance.GetPlayer_Me().user_data.quartz);
            TestGame.Run("click CommonMessage/Confirm_Btn", "type Popup_Setting/exchangeCode_obj/code_input NOPE", "click Popup_Setting/exchangeCode_obj/change_btn");
            // The server's CODE_INVALID is formatted into message 040000008.
            Assert.Equal("Text=\"" + string.Format(ElneRo.Localization.GetString("040000008"), GameServer.Game.CODE_INVALID) + "\"", TestGame.Shown("CommonMessage/Message_Text"));
            Assert.Equal("Text=\"" + ElneRo.Localization.GetString("016000012") + "\"", TestGame.Shown("CommonMessage/Title_Text"));
            TestGame.Run("click CommonMessage/Confirm_Btn");           // closing does not send the refused code again
            Assert.Null(TestGame.Shown("CommonMessage/Message_Text"));
            Assert.False(GameAPI.Instance.IsQuerying);
        }

        [Fact]
        public void WebLoginShowsThePlatformAccountAndCopiesEachPart()
        {
            OpenOptions();
            TestGame.Run("click Popup_Options/buttons_obj_4");
            Assert.Equal("Text=\"032000006\"", TestGame.Shown("Popup_Setting/title_text"));
            API.WebLoginInfo info = API.Instance.GetWebLoginInfo();
            Assert.Contains(info.account, TestGame.Shown("Popup_Setting/webLogin_obj/account_input"));

            TestGame.Run("click Popup_Setting/webLogin_obj/accountCopy_btn");
            Assert.Equal(info.account, API.Clipboard);
            Assert.Equal("Text=\"015000058\"", TestGame.Shown("Toast/Toast_Text"));
            TestGame.Run("click Popup_Setting/webLogin_obj/loginCodeCopy_btn");
            Assert.Equal(info.password, API.Clipboard);
        }

        [Fact]
        public void OptionsShowTheUid_TransferAndBackToTitle_SystemGuardHidesTheAccountButtons()
        {
            OpenOptions();
            Assert.Equal("Text=\"UID：" + GameAPI.Instance.PlatformID + "\"", TestGame.Shown("Popup_Options/uid_text"));
            // Button 1 is hidden by default; buttons 2 to 6 are shown.
            Assert.Null(TestGame.Shown("Popup_Options/buttons_obj_1"));
            for (int i = 2; i <= 6; i++) Assert.NotNull(TestGame.Shown("Popup_Options/buttons_obj_" + i));

            TestGame.Run("click Popup_Options/buttons_obj_2");
            // Transfer logs an event with the uid and 1.
            Assert.Contains("TRANSFER_ACCOUNT " + GameAPI.Instance.GetLogin().uid + " 1", API.Events);
            Assert.Equal("Text=\"015000046\"", TestGame.Shown("CommonMessage/Message_Text"));

            TestGame.ToLobby();
            GameAPI.Instance.GetLogin().system_guard = true;
            TestGame.Run("open Options");
            // With system_guard set, buttons 1 to 5 are hidden; button 6, back to title, stays.
            for (int i = 1; i <= 5; i++) Assert.Null(TestGame.Shown("Popup_Options/buttons_obj_" + i));
            // Cancel keeps the game in the Menu scene; confirming and waiting 5 s reaches Title.
            TestGame.Run("click Popup_Options/buttons_obj_6", "click CommonMessage/Cancel_Btn");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            TestGame.Run("click Popup_Options/buttons_obj_6", "click CommonMessage/Confirm_Btn", "wait 5");
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.NotNull(TestGame.Shown("Title_Main/info_Obj/Server_Button/Texts/Server_Text"));
            TestGame.NoErrors();
        }
    }
}
