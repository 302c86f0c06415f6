using System;
using System.Linq;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using ElneRo;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Profile, forging, fragments, character talk and the small helpers.</summary>
    public class ProfileTests
    {
        /// <summary>A live instance of the prefab part holding the script T (its Start has run).</summary>
        private static T Part<T>() where T : Component
        {
            // Spawns one prefab part on its own, outside the panel that normally holds it.
            T part = TestGame.Spawn<T>(typeof(T).Name);
            // Start runs on the next frame, not at spawn, so fields it fills are unset until this
            // frame has run.
            EngineHost.Frame();
            return part;
        }

        private static APIClass.Player_Unit.Unit_Data Unit(string id)
        {
            // Tests edit this cached unit data directly to set affection or stars before a part
            // reads them.
            return GameAPI.Instance.GetPlayer_Unit().unit_data[id];
        }

        #region affection grade-up

        [Fact]
        public void GradeUp_ShowsStatRowsVoiceAndBubble_MaskSkipsThenClosesAndTellsRelationship()
        {
            TestGame.ToLobby();
            TestGame.Run("open Relationship 1001");
            Assert.Equal("Text=\"" + Localization.GetString("intimacy_grade_1") + "\"", TestGame.Shown("Popup_Relationship/grade_text"));
            // Matches the 25 passed to the grade-up pop-up, so the cached unit agrees with the
            // grade being shown.
            Unit("1001").favorite_lv = 25;
            // At 7.5 s the stat rows, voice and bubble are up, but the sequence is still playing:
            // state_obj is not shown yet and talking_mask still is.
            TestGame.Run("open RelationshipHigherGradeUp 1001 25 relation_icon_2 [\"ATK\",\"HP\"] [\"10\",\"50\"]", "wait 7.5");

            string show = TestGame.Show();
            Assert.Contains("Name_Text  Text=\"ATK\"", show);
            // Values come from the second array and get a leading plus sign.
            Assert.Contains("Number_Text  Text=\"+50\"", show);
            string talk = TestGame.Shown("Popup_RelationshipHigherGradeUp/talk_obj/Talk_Text");
            // Either line of the grade can be picked, so both are accepted.
            Assert.Contains(talk, new[] { "Text=\"" + Localization.GetString("talk_grade2_1") + "\"", "Text=\"" + Localization.GetString("talk_grade2_2") + "\"" });
            // Only the prefix is fixed, because the voice index follows whichever line was picked.
            Assert.StartsWith("voice_1001_grade2_", AudioManager.Instance.Voice);
            Assert.Null(TestGame.Shown("Popup_RelationshipHigherGradeUp/state_obj"));

            // A tap while it plays skips to the end and tells the relationship pop-up the new grade.
            Popup_RelationshipHigherGradeUp popup = PanelManager.Instance.GetPopPanelScript<Popup_RelationshipHigherGradeUp>(ENUM.PopPanelType.RelationshipHigherGradeUp);
            Assert.NotNull(TestGame.Shown("Popup_RelationshipHigherGradeUp/talking_mask"));
            TestGame.Run("click Popup_RelationshipHigherGradeUp/mask_image");
            Assert.NotNull(TestGame.Shown("Popup_RelationshipHigherGradeUp/state_obj"));
            Assert.Null(TestGame.Shown("Popup_RelationshipHigherGradeUp/talk_obj"));
            Assert.Null(TestGame.Shown("Popup_RelationshipHigherGradeUp/talking_mask"));
            // A skip jumps the character's zoom straight to its end scale of 1.
            Assert.Equal(1f, popup.unit_rawImage.transform.localScale.x);
            Assert.Equal("Text=\"" + Localization.GetString("intimacy_grade_2") + "\"", TestGame.Shown("Popup_Relationship/grade_text"));

            // Once the sequence is over, a second tap on the same mask closes the pop-up.
            TestGame.Run("click Popup_RelationshipHigherGradeUp/mask_image");
            Assert.Null(TestGame.Shown("Popup_RelationshipHigherGradeUp"));

            // A tap during the opening fade shows the character at full alpha; one during the white flash hides it.
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.RelationshipHigherGradeUp, "1001", 25, "relation_icon_2", new[] { "ATK", "HP" }, new[] { "10", "50" });
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.RelationshipHigherGradeUp);
            // 0.2 s falls inside the opening fade, so alpha is strictly between the two ends.
            EngineHost.Run(0.2f);
            // The pop-up was closed and reopened, so the script is looked up again instead of
            // reusing the earlier reference.
            popup = PanelManager.Instance.GetPopPanelScript<Popup_RelationshipHigherGradeUp>(ENUM.PopPanelType.RelationshipHigherGradeUp);
            Assert.InRange(popup.unit_rawImage.color.a, 0.01f, 0.99f);
            TestGame.Run("click Popup_RelationshipHigherGradeUp/mask_image");
            Assert.Equal(1f, popup.unit_rawImage.color.a);
            Assert.Equal(1f, popup.background_rawImage.color.a);
            // Closes the first one and reopens; at 4.5 s the white flash is on screen.
            TestGame.Run("click Popup_RelationshipHigherGradeUp/mask_image", "open RelationshipHigherGradeUp 1001 25 relation_icon_2 [\"ATK\",\"HP\"] [\"10\",\"50\"]", "wait 4.5");
            Assert.NotNull(TestGame.Shown("Popup_RelationshipHigherGradeUp/transition_mask"));
            TestGame.Run("click Popup_RelationshipHigherGradeUp/mask_image");
            Assert.Null(TestGame.Shown("Popup_RelationshipHigherGradeUp/transition_mask"));
            TestGame.NoErrors();
        }

        #endregion

        #region player profile

        [Fact]
        public void OwnProfile_ShowsRowsAndParty_EditsNameLeaderAndMotto()
        {
            TestGame.ToLobby();
            TestGame.Run("open PlayerInfo @Login.uid");
            Assert.Equal("Text=\"玩家資訊\"", TestGame.Shown("Popup_PlayerInfo/title_text"));
            // The row at index 3 of the own profile holds the platform ID.
            Assert.Equal("Text=\"" + GameAPI.Instance.PlatformID + "\"", TestGame.Shown("Popup_PlayerInfo/state_obj[3]/Value_Text"));
            Assert.Equal("RawImage=\"character_head/1003\"", TestGame.Shown("Popup_PlayerInfo/partyMember_obj[4]/Character/CharHead_RawImage"));

            // Picks unit 1002 as leader, then closes the selector without choosing more.
            TestGame.Run("click Popup_PlayerInfo/editLeader_btn", "click Popup_NewSelectUnit/view/unitRoot_obj/1002/select_btn", "click Popup_NewSelectUnit/view/close_btn");
            Assert.Equal("RawImage=\"character_head/1002\"", TestGame.Shown("Popup_PlayerInfo/leaderIcon_image/Character/CharHead_RawImage"));
            TestGame.Run("click Popup_PlayerInfo/editName_btn");
            Assert.NotNull(TestGame.Shown("Popup_ChangeName"));

            // Too long (31 x 3 bytes), then a character the check refuses: neither is sent.
            TestGame.Run("type Popup_PlayerInfo/introduction_field " + new string('長', 31));
            Assert.Equal("Text=\"簽名過長\"", TestGame.Shown("CommonMessage/Message_Text"));
            TestGame.Run("click CommonMessage/Confirm_Btn", "type Popup_PlayerInfo/introduction_field hi there!");
            Assert.Equal("Text=\"含有不當文字\"", TestGame.Shown("CommonMessage/Message_Text"));
            // Refetching from the server proves the signature and leader were saved there, not
            // only changed locally.
            TestGame.Run("click CommonMessage/Confirm_Btn", "type Popup_PlayerInfo/introduction_field 大家好Hello", "request Player_User_Info");
            Assert.Equal("大家好Hello", GameAPI.Instance.GetPlayer_User_Info().userinfo_data.signature);
            Assert.Equal("1002", GameAPI.Instance.GetPlayer_User_Info().userinfo_data.leader_unit);
            TestGame.NoErrors();
        }

        [Fact]
        public void OtherPlayersProfile_ShowsTheirTeamWithoutEdits_UnknownUidOpensNothing()
        {
            TestGame.ToLobby();
            // Takes the first server listed as last logged in, so the other player is made on the
            // same server and can be looked up.
            string serverId = ((JObject)TestGame.ServerCall("Server_List", GameAPI.Instance.PlatformID, new JObject())["server_last_login"]).Properties().First().Name;
            string other = (string)TestGame.ServerCall("Player_Create", "someone-else", new JObject { ["serverId"] = serverId })["uid"];
            TestGame.Run("open PlayerInfo " + other);
            // Another player's profile does not get the own-profile title.
            Assert.NotEqual("Text=\"玩家資訊\"", TestGame.Shown("Popup_PlayerInfo/title_text"));
            Assert.Null(TestGame.Shown("Popup_PlayerInfo/editName_btn"));
            Assert.DoesNotContain("玩家ID", TestGame.Show());
            Assert.Equal("RawImage=\"character_head/1001\"", TestGame.Shown("Popup_PlayerInfo/partyMember_obj[2]/Character/CharHead_RawImage"));
            TestGame.Run("click Popup_PlayerInfo/close_btn");

            // An unknown uid opens no profile and shows a message instead.
            TestGame.Run("open PlayerInfo nobody");
            Assert.Null(TestGame.Shown("Popup_PlayerInfo"));
            Assert.NotNull(TestGame.Shown("CommonMessage"));
        }

        [Fact]
        public void OlderProfile_ShowsTheCachedProfile_SendSignatureChecksThenSaves()
        {
            TestGame.ToLobby();
            // A recorded stage victory gives the stage row a value; the user info is refetched so
            // the pop-up reads it.
            TestGame.Run("request Player_Stage_Victory", "request Player_User_Info");
            Popup_PlayerInfo_BackUp popup = Part<Popup_PlayerInfo_BackUp>();
            popup.SetInfo(true);
            popup.In();
            // One frame lets In() show the pop-up before its rows are read.
            EngineHost.Frame();

            Assert.Equal("Text=\"" + GameAPI.Instance.PlatformID + "\"", TestGame.Shown("Popup_PlayerInfo_BackUp/playerId_obj/Value_Text"));
            Assert.Equal("Text=\"未加入公會\"", TestGame.Shown("Popup_PlayerInfo_BackUp/guild_obj/Value_Text"));
            Assert.Equal("Text=\"" + Localization.GetString("010000047") + Localization.GetString("stage_101001_name") + " " + Localization.GetString("stage_101001_sub_title") + "\"", TestGame.Shown("Popup_PlayerInfo_BackUp/stage_obj/Value_Text"));
            Assert.Equal("Text=\"300\"", TestGame.Shown("Popup_PlayerInfo_BackUp/power_obj/Value_Text"));
            Assert.Equal("RawImage=\"character_head/1002\"", TestGame.Shown("Popup_PlayerInfo_BackUp/unitIcon_obj[3]/Character/CharHead_RawImage"));

            // SendSignature reads only a Text, so a loose Text component serves as its input.
            Text text = new GameObject("Motto").AddComponent<Text>();
            text.text = new string('長', 31);
            popup.SendSignature(text);
            Assert.Equal("Text=\"簽名過長\"", TestGame.Shown("CommonMessage/Message_Text"));
            TestGame.Run("click CommonMessage/Confirm_Btn");
            text.text = "Hello";
            popup.SendSignature(text);
            // The saved signature appears in the field only after the reply, hence the wait.
            TestGame.Run("wait 1");
            Assert.Equal("InputField=\"Hello\"", TestGame.Shown("Popup_PlayerInfo_BackUp/signature_text"));
            TestGame.NoErrors();
        }

        #endregion

        #region forging

        /// <summary>Starts the skill point timer seconds ago, away from a second's edges.</summary>
        private static void StartSkillTimer(int secondsAgo)
        {
            while (DateTimeOffset.UtcNow.Millisecond < 20 || DateTimeOffset.UtcNow.Millisecond > 700) Thread.Sleep(10);
            // The recovery timer is a UTC timestamp in seconds kept in obscured prefs. Waiting for
            // a millisecond between 20 and 700 keeps the next frames inside the same second, so
            // 100 s ago still reads 01:40 and not 01:39.
            ObscuredPrefs.SetLong(CONST.SPTIMEKEY, Utility.GetUtcTimestamp() - secondsAgo);
        }

        [Fact]
        public void SkillTab_ShowsSkillsAndPoints_RecoversToTheCapAndNoFurther_PlaysLevelUp()
        {
            TestGame.ToLobby();
            TestGame.Run("open GamePanelType.Forging 1001");
            Forging_SkillUp skill = Part<Forging_SkillUp>();
            // The part is spawned on its own, so main is pointed at the open forging panel before
            // SetInfo reads skills from it.
            skill.main = PanelManager.Instance.GetPanelScript<Forging_Main>(ENUM.GamePanelType.Forging, ENUM.PanelType.Main);
            skill.SetInfo();
            EngineHost.Frame();
            // Button index 3 shows skill 1001_4: the skill number is one above the button index.
            Assert.Equal("Text=\"" + Localization.GetString(skill.main.master_Skill["1001_4"].name) + "\"", TestGame.Shown("Forging_SkillUp/skills_btn_3/name_text"));
            Assert.Contains("艾琳", TestGame.Shown("Forging_SkillUp/name_text"));
            Assert.Equal("Text=\"10/10\"", TestGame.Shown("Forging_SkillUp/skill_obj/Value_Text"));
            // At full points no countdown is shown.
            Assert.Null(TestGame.Shown("Forging_SkillUp/skillCoolTime_text"));

            // One point short: the countdown runs; at 00:00 one point comes back, then it stops at the cap.
            APIClass.Player_Me.User_Data me = GameAPI.Instance.GetPlayer_Me().user_data;
            me.skill_point = 9;
            StartSkillTimer(100);
            EngineHost.Frame();
            Assert.Equal("Text=\"01:40\"", TestGame.Shown("Forging_SkillUp/skillCoolTime_text"));
            // 300 s is past the 01:40 left at 100 s, so one point returns and 9 + 1 reaches the
            // cap of 10.
            StartSkillTimer(300);
            EngineHost.Frame();
            EngineHost.Frame();
            Assert.Equal(10, me.skill_point);
            Assert.Equal("Text=\"10/10\"", TestGame.Shown("Forging_SkillUp/skill_obj/Value_Text"));
            // At the cap, even 600 s returns nothing and the countdown stays hidden.
            StartSkillTimer(600);
            EngineHost.Frame();
            Assert.Equal(10, me.skill_point);
            Assert.Null(TestGame.Shown("Forging_SkillUp/skillCoolTime_text"));

            skill.ShowLevelUp(skill.skills_btn[1], skill.skills_btn[1]);
            Text level = Utility.GetComponent<Text>(skill.skills_btn[1].GetComponent<SkillUp_Btn>().skillLevel_Obj, "SkillLevel_Text");
            // 0.2 s in, the level text is tinted green (126, 255, 100) and the particle plays; by
            // 0.8 s it is white again.
            EngineHost.Run(0.2f);
            Assert.Equal(new Color(126 / 255f, 1f, 100 / 255f), level.color);
            Assert.True(skill.levelUp_Particle.isPlaying);
            EngineHost.Run(0.6f);
            Assert.Equal(Color.white, level.color);
            TestGame.NoErrors();
        }

        [Fact]
        public void StarBonusPages_LightUpToTheUnitsStars_ArrowsAndDragsTurnPages_Close()
        {
            TestGame.ToLobby();
            // With star_lv 17, the first slot of the 6-star page is lit and the second is not (its
            // icon name ends in 0).
            Unit("1001").star_lv = 17;
            Forging_SixStarInfo info = Part<Forging_SixStarInfo>();
            info.SetSixStarStatusInfo("1001");
            EngineHost.Frame();
            Assert.Equal("Text=\"6星\"", TestGame.Shown("Forging_SixStarInfo/view/title_text"));
            Assert.Equal("Image=\"vip_icon_important\"", TestGame.Shown("Forging_SixStarInfo/view/1/StatusOneSlot_1/Icon_Image"));
            Assert.Equal("Image=\"vip_icon_important0\"", TestGame.Shown("Forging_SixStarInfo/view/1/StatusOneSlot_2/Icon_Image"));

            TestGame.Run("click Forging_SixStarInfo/view/right_btn");
            Assert.Equal("Text=\"7星\"", TestGame.Shown("Forging_SixStarInfo/view/title_text"));
            // Dragging by +200 turns back one page and −200 turns forward one.
            TestGame.Run("drag Forging_SixStarInfo/view/scrollContent_trans 200");
            Assert.Equal("Text=\"6星\"", TestGame.Shown("Forging_SixStarInfo/view/title_text"));
            TestGame.Run("drag Forging_SixStarInfo/view/scrollContent_trans -200");
            Assert.Equal("Text=\"7星\"", TestGame.Shown("Forging_SixStarInfo/view/title_text"));
            // Three left clicks from 7 stars stop at 5 stars: 7 → 6 → 5, then no further, so 5 is
            // the first page.
            TestGame.Run("click Forging_SixStarInfo/view/left_btn", "click Forging_SixStarInfo/view/left_btn", "click Forging_SixStarInfo/view/left_btn");
            Assert.Equal("Text=\"5星\"", TestGame.Shown("Forging_SixStarInfo/view/title_text"));

            TestGame.Run("click Forging_SixStarInfo/view/close_btn");
            Assert.Null(TestGame.Shown("Forging_SixStarInfo/view"));
            TestGame.NoErrors();
        }

        #endregion

        #region fragments

        [Fact]
        public void UniversalExchange_KeepsTheCountInRange_TotalFollows_ExchangeOpensTheConfirm()
        {
            TestGame.ToLobby();
            // Price 20, at most 5 exchanges, for frag_1004; the count starts at 1.
            TestGame.Run("open UniversalExchange APIClass.Master_Data_Daily.Item_Data:{\"sale_price\":20} 5 \"frag_1004\"");
            Assert.Equal("Text=\"1\"", TestGame.Shown("Popup_UniversalExchange/exchangeAmountText"));
            TestGame.Run("click Popup_UniversalExchange/addBtnObj", "click Popup_UniversalExchange/addBtnObj");
            Assert.Equal("Text=\"3\"", TestGame.Shown("Popup_UniversalExchange/exchangeAmountText"));
            // Two adds give 3, and the total is 3 × 20 = 60.
            Assert.Equal("Text=\"+60\"", TestGame.Shown("Popup_UniversalExchange/getFragObj/count_text"));
            // Max sets 5, and the extra add stays at 5.
            TestGame.Run("click Popup_UniversalExchange/maxBtnObj", "click Popup_UniversalExchange/addBtnObj");
            Assert.Equal("Text=\"5\"", TestGame.Shown("Popup_UniversalExchange/exchangeAmountText"));
            // Min sets 1, and the extra decrement stays at 1.
            TestGame.Run("click Popup_UniversalExchange/minBtnObj", "click Popup_UniversalExchange/decBtnObj");
            Assert.Equal("Text=\"1\"", TestGame.Shown("Popup_UniversalExchange/exchangeAmountText"));
            // Moving the slider directly also updates the total: 4 × 20 = 80.
            PanelManager.Instance.GetPopPanelScript<Popup_UniversalExchange>(ENUM.PopPanelType.UniversalExchange).exchangeSlider.value = 4;
            Assert.Equal("Text=\"+80\"", TestGame.Shown("Popup_UniversalExchange/getFragObj/count_text"));

            TestGame.Run("click Popup_UniversalExchange/exchangeBtnObj");
            Assert.NotNull(TestGame.Shown("Popup_ExchangeConfirm"));
            TestGame.NoErrors();
        }

        [Fact]
        public void UniversalFragment_ConvertsOneAndTen_TellsTheServer_RefusesWhenEmpty_CloseClosesItself()
        {
            TestGame.ToLobby();
            TestGame.Run("open GamePanelType.Forging 1001", "open UniversalFragment");
            Assert.Equal("Text=\"5/10\"", TestGame.Shown("Popup_UniversalFragment/amount_text"));
            Assert.Equal("Text=\"轉化10次\"", TestGame.Shown("Popup_UniversalFragment/universalBtn_text"));

            // Starting from 10 universal pieces and 5/10: one conversion leaves 09 (padded to two
            // digits) and gives 6/10.
            TestGame.Run("click Popup_UniversalFragment/change1_btn");
            Assert.Equal("Text=\"09\"", TestGame.Shown("Popup_UniversalFragment/universalFragment_text"));
            Assert.Equal("Text=\"6/10\"", TestGame.Shown("Popup_UniversalFragment/amount_text"));
            // Ten conversions take only the 9 left, giving 15/10 and 0 universal pieces; the bar
            // fill stops at 1 above the target.
            TestGame.Run("click Popup_UniversalFragment/change10_btn");
            Assert.Equal("Text=\"15/10\"", TestGame.Shown("Popup_UniversalFragment/amount_text"));
            Assert.Equal(1f, PanelManager.Instance.GetPopPanelScript<Popup_UniversalFragment>(ENUM.PopPanelType.UniversalFragment).amountBar_image.fillAmount);
            // With 0 universal pieces a conversion is refused by a toast.
            TestGame.Run("click Popup_UniversalFragment/change1_btn");
            Assert.Equal("Text=\"萬能碎片不足\"", TestGame.Shown("Toast/Toast_Text"));

            // Refetching confirms the server holds the same counts as the screen.
            TestGame.Run("request Player_Item");
            Assert.Equal(0, GameAPI.Instance.GetPlayer_Item().item_data["universal"]);
            Assert.Equal(15, GameAPI.Instance.GetPlayer_Item().item_data["frag_1001"]);

            TestGame.Run("click Popup_UniversalFragment/close_btn");
            Assert.Null(TestGame.Shown("Popup_UniversalFragment"));
            // Closing the pop-up refreshes the forging panel's fragment count.
            Assert.Equal("Text=\"15/10\"", TestGame.Shown("Forging_Main/charStarUp/fragment_text"));

            // A bag cached before its fragments were spent elsewhere: the server refuses and the counts go back.
            GameAPI.Instance.GetPlayer_Item().item_data["universal"] = 3;
            TestGame.Run("open UniversalFragment", "click Popup_UniversalFragment/change1_btn");
            Assert.NotNull(TestGame.Shown("CommonMessage"));
            Assert.Equal("Text=\"03\"", TestGame.Shown("Popup_UniversalFragment/universalFragment_text"));
            Assert.Equal("Text=\"15/10\"", TestGame.Shown("Popup_UniversalFragment/amount_text"));
            Assert.Equal(15, GameAPI.Instance.GetPlayer_Item().item_data["frag_1001"]);
            TestGame.NoErrors();
        }

        #endregion

        #region character talk and voice row

        [Fact]
        public void CharacterTalk_PopsInALineWithItsVoice_HoldsShrinksAndRepeats_PauseAndStop()
        {
            TestGame.ToLobby();
            CharacterTalk talk = Part<CharacterTalk>();
            talk.SetTalkInfo("1001", true);
            EngineHost.Run(0.5f);
            string line = TestGame.Shown("CharacterTalk/talk_obj/Talk_Text");
            // The line is picked at random; its text decides which voice index to expect.
            string index = line.EndsWith("_1\"") || line == "Text=\"" + Localization.GetString("talk_grade1_1") + "\"" ? "1" : "2";
            Assert.Equal("voice_1001_grade1_" + index, AudioManager.Instance.Voice);
            Assert.Equal(Vector3.one, talk.transform.localScale);
            // The bubble is gone 6 s in (0.5 + 5.5).
            EngineHost.Run(5.5f);
            Assert.Equal(Vector3.zero, talk.transform.localScale);
            // It is shown again 21.5 s in (6 + 15.5), so the talk repeats.
            EngineHost.Run(15.5f);
            Assert.Equal(Vector3.one, talk.transform.localScale);

            // Pausing stops the voice and holds the bubble as it is for as long as the pause
            // lasts.
            talk.PauseTalk();
            Assert.Null(AudioManager.Instance.Voice);
            EngineHost.Run(10f);
            Assert.Equal(Vector3.one, talk.transform.localScale);
            talk.PlayTalk();
            EngineHost.Run(6f);
            Assert.Equal(Vector3.zero, talk.transform.localScale);
            talk.PauseTalk(true);                             // rewound and paused until PlayTalk's delay has passed
            // With a 2 s delay the bubble is still hidden at 1.5 s and shown by 2.5 s.
            talk.PlayTalk(2f);
            EngineHost.Run(1.5f);
            Assert.Equal(Vector3.zero, talk.transform.localScale);
            EngineHost.Run(1f);
            Assert.Equal(Vector3.one, talk.transform.localScale);

            talk.StopTalk();
            // After StopTalk, 25 s passes with no repeat.
            EngineHost.Run(25f);
            Assert.Equal(Vector3.zero, talk.transform.localScale);
            TestGame.NoErrors();
        }

        /// <summary>
        /// 59 and 60 fall in different tiers, and 61 gives tier 1.
        /// </summary>
        [Theory]
        [InlineData("1001", 20, "2")]
        [InlineData("1001", 59, "3")]
        [InlineData("1001", 60, "4")]
        [InlineData("1001", 61, "1")]
        public void CharacterTalk_PicksTheAffectionTier(string unit, int favorite, string tier)
        {
            TestGame.ToLobby();
            Unit(unit).favorite_lv = favorite;
            CharacterTalk talk = Part<CharacterTalk>();
            talk.SetTalkInfo(unit, false);
            EngineHost.Run(0.5f);
            Assert.StartsWith("voice_" + unit + "_grade" + tier + "_", AudioManager.Instance.Voice);
        }

        [Fact]
        public void VoiceRow_LockedShowsTheGradeAndIgnoresTaps_OpenRaisesOnSoundClick()
        {
            TestGame.ToLobby();
            Sound_OneSlot2 row = Part<Sound_OneSlot2>();
            string heard = null;
            row.OnSoundClick = (voice, word) => heard = voice + "|" + word;
            // With no voice and no line, the row is locked: it shows the grade needed, has no
            // sound icon, and ignores taps.
            row.SetInfo("3", "voice_title_3", "2", "intimacy_grade_2", null, null);
            Assert.Equal("Text=\"3\"", TestGame.Shown("Sound_OneSlot2/voiceNum"));
            Assert.Equal("Text=\"" + Localization.GetString("035000012", Localization.GetString("intimacy_grade_2")) + "\"", TestGame.Shown("Sound_OneSlot2/lockedObj/Locked_Text"));
            Assert.Null(TestGame.Shown("Sound_OneSlot2/soundIcon"));
            TestGame.Run("click Sound_OneSlot2");
            Assert.Null(heard);

            // The same row, given a voice and a line, unlocks and passes both to OnSoundClick when
            // tapped.
            row.SetInfo("1", "voice_title_1", "1", "intimacy_grade_1", "voice_1001_grade1_1", "talk_grade1_1");
            Assert.Null(TestGame.Shown("Sound_OneSlot2/lockedObj"));
            TestGame.Run("click Sound_OneSlot2");
            Assert.Equal("voice_1001_grade1_1|talk_grade1_1", heard);
        }

        #endregion

        #region small helpers

        [Fact]
        public void SmallHelpers_ShakeScrollNextUnitNextBackgroundAndBlinkingHint()
        {
            TestGame.ToLobby();
            ButtonShake shake = Part<ButtonShake>();
            TestGame.Run("click ButtonShake");
            Assert.True(shake.GetComponent<Animation>().IsPlaying("ButtonShake"));

            ScrollPosition scroll = Part<ScrollPosition>();
            scroll.slider.value = 0.25f;
            // The scroll position is the inverse of the slider: 1 − 0.25 = 0.75.
            Assert.Equal(0.75f, scroll.scrollRect.verticalNormalizedPosition, 3);

            ChangeUnit change = Part<ChangeUnit>();
            // Unit 1 is hidden first so exactly one unit shows; each click swaps the two.
            change.units[1].SetActive(false);
            TestGame.Run("click ChangeUnit");
            Assert.False(change.units[0].activeSelf);
            Assert.True(change.units[1].activeSelf);
            TestGame.Run("click ChangeUnit");
            Assert.True(change.units[0].activeSelf);
            Assert.False(change.units[1].activeSelf);

            ChangeLobbyBg lobby = Part<ChangeLobbyBg>();
            // Two textures are assigned, so ChangeBg swaps to the other one and back.
            lobby.backgrounds = new Texture[] { Resources.Load<Texture>("bg_day"), Resources.Load<Texture>("bg_night") };
            TestGame.Run("click ChangeLobbyBg/option_btn");
            Assert.True(lobby.door_animation.IsPlaying("CloseDoor"));
            // ChangeBg is called directly rather than waiting on the door animation.
            lobby.ChangeBg();
            Assert.Equal("bg_night", lobby.bg_rawImage.texture.name);
            lobby.ChangeBg();
            Assert.Equal("bg_day", lobby.bg_rawImage.texture.name);

            UnitTake take = Part<UnitTake>();
            Image hint = take.unit_btn.transform.Find("Bg_Image").GetComponent<Image>();
            // From alpha 0 the hint reaches 1 within 0.6 s, is back to 0 at 5.2 s, and shows again
            // at 35.7 s.
            hint.color = new Color(1, 1, 1, 0);
            EngineHost.Run(0.6f);
            Assert.Equal(1f, hint.color.a, 2);
            EngineHost.Run(4.6f);
            Assert.Equal(0f, hint.color.a, 2);
            EngineHost.Run(30.5f);
            Assert.Equal(1f, hint.color.a, 2);
            TestGame.NoErrors();
        }

        #endregion
    }
}
