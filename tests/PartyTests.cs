using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Party cards, the unit pickers, profile party slots and the top bar.
    /// </summary>
    public class PartyTests
    {
        /// <summary>
        /// Rows under the new picker are named by unit id, so Rows + "1001/..." addresses unit
        /// 1001's row.
        /// </summary>
        private const string Rows = "Popup_NewSelectUnit/view/unitRoot_obj/";
        private const string Close = "click Popup_NewSelectUnit/view/close_btn";
        /// <summary>
        /// Got is the page of owned units, and Locked is the page of units still being collected,
        /// whose cards carry fragment bars and a lock.
        /// </summary>
        private const string Got = "PartyUnitSelect_Main/getPage_obj/", Locked = "PartyUnitSelect_Main/collectPage_obj/";
        private const string Row = "Popup_SelectUnit/", Top = "Equip_Top/";

        /// <summary>
        /// Builds the expected shown text for a key as the localization currently resolves it, so
        /// these checks follow the loaded language.
        /// </summary>
        private static string Txt(string key)
        {
            return "Text=\"" + ElneRo.Localization.GetString(key) + "\"";
        }

        /// <summary>
        /// Requests the party again first, so the result is the server's copy and not the cached
        /// arrays that the tests edit in place.
        /// </summary>
        private static int[] ServerParty(string key)
        {
            TestGame.Run("request Player_Party");
            return GameAPI.Instance.GetPlayer_Party().party_data[key];
        }

        /// <summary>
        /// The pop-up info is set before the open command so the picker finds it when it opens.
        /// </summary>
        private static void OpenPicker(params object[] info)
        {
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.NewSelectUnit, info);
            TestGame.Run("open NewSelectUnit");
        }

        [Fact]
        public void LeaderPicker_FromTheProfile_MovesTheMarkAndSavesTheNewLeaderOnClose()
        {
            TestGame.ToLobby();
            TestGame.Run("open PlayerInfo \"" + GameAPI.Instance.GetLogin().uid + "\"", "click Popup_PlayerInfo/editLeader_btn");
            // At the start 1001 is the leader: its row carries the leader label and icon, and the
            // other rows carry 026000052.
            Assert.Equal("Text=\"026000051\"", TestGame.Shown(Rows + "1001/btn_text"));
            Assert.NotNull(TestGame.Shown(Rows + "1001/LeaderIcon_Image"));
            Assert.Equal("Text=\"026000052\"", TestGame.Shown(Rows + "1003/btn_text"));

            // Tapping the leader again changes nothing; tapping another moves the mark.
            TestGame.Run("click " + Rows + "1001/select_btn", "click " + Rows + "1003/select_btn");
            Assert.Equal("Text=\"026000051\"", TestGame.Shown(Rows + "1003/btn_text"));
            Assert.Equal("Text=\"026000052\"", TestGame.Shown(Rows + "1001/btn_text"));
            Assert.Null(TestGame.Shown(Rows + "1001/LeaderIcon_Image"));

            TestGame.Run(Close);
            Assert.Null(TestGame.Shown("Popup_NewSelectUnit"));
            // Closing updates the cached leader right away. The request below then checks the
            // server stored it too, where it comes back as a string.
            Assert.Equal(1003, GameAPI.Instance.GetPlayer_Me().user_data.leader_unit);
            Assert.Contains("character_head/1003", TestGame.Shown("Popup_PlayerInfo/leaderIcon_image/Character/CharHead_RawImage"));
            TestGame.Run("request Player_User_Info");
            Assert.Equal("1003", GameAPI.Instance.GetPlayer_User_Info().userinfo_data.leader_unit);
            TestGame.NoErrors();
        }

        [Fact]
        public void ExplorePicker_ExploringUnitsStay_ASixthPickIsRefused_ClosingAfterAChangeCallsBackWithTheTeam()
        {
            TestGame.ToLobby();
            // Marks 1003 as exploring by writing the cached explore list directly.
            GameAPI.Instance.GetExplore_Get_Explore_List().unit_id_list = new[] { "1003" };
            int[] team = null;
            int calls = 0;
            UnityAction<int, int[]> callback = (zero, t) => { team = t; calls++; };
            // Five units are passed as the current team, so the count starts full at 5 / 5.
            OpenPicker(ENUM.SelectType.Explore, new[] { 1002, 1003, 1004, 1005, 1006 }, null, callback);
            Assert.Equal("Text=\"034000018\"", TestGame.Shown(Rows + "1003/btn_text"));
            Assert.Equal("Text=\"5 / 5\"", TestGame.Shown("Popup_NewSelectUnit/view/useingUnitCount_text"));

            // Tapping an exploring unit changes nothing, and a sixth pick while full is refused
            // with toast 024000051.
            TestGame.Run("click " + Rows + "1003/select_btn", "click " + Rows + "1001/select_btn");
            Assert.Equal(Txt("024000051"), TestGame.Shown("Toast/Toast_Text"));
            Assert.Equal("Text=\"026000046\"", TestGame.Shown(Rows + "1001/btn_text"));

            TestGame.Run("click " + Rows + "1002/select_btn");
            Assert.Equal("Text=\"4 / 5\"", TestGame.Shown("Popup_NewSelectUnit/view/useingUnitCount_text"));
            TestGame.Run("click " + Rows + "1001/select_btn", Close);
            // 1002 dropped and 1001 added: the callback gets the four kept units, last first, then
            // 1001. The check pins this exact order.
            Assert.Equal(new[] { 1006, 1005, 1004, 1003, 1001 }, team);
            Assert.Null(TestGame.Shown("Popup_NewSelectUnit"));

            // Unchanged (in another order): closes without calling back.
            OpenPicker(ENUM.SelectType.Explore, new[] { 1001, 1003, 1004, 1005, 1006 }, null, callback);
            TestGame.Run(Close);
            // The second opening passed the same five units in another order, and calls is still
            // 1, so order alone does not count as a change.
            Assert.Equal(1, calls);
            TestGame.NoErrors();
        }

        [Fact]
        public void PartyPicker_OneArrowClickSwitchesOneParty_AnEmptyPartyStays_ClosingSavesAllParties()
        {
            TestGame.ToLobby();
            int saved = 0;
            object[] info = { ENUM.SelectType.Unit, "026000053", "025000036", "1", true, true, new UnityAction(() => saved++) };
            // Opened and closed unchanged: nothing is sent; a second opening must not double the arrows.
            OpenPicker(info);
            // Removing and re-adding 1003 leaves the party as it was, so closing sends nothing and
            // saved stays 0.
            TestGame.Run("click " + Rows + "1003/select_btn", "click " + Rows + "1003/select_btn", Close);
            Assert.Null(TestGame.Shown("Popup_NewSelectUnit"));
            Assert.Equal(0, saved);

            OpenPicker(info);
            Assert.Equal("Text=\"3 / 5\"", TestGame.Shown("Popup_NewSelectUnit/view/useingUnitCount_text"));
            // A single right-arrow click must move exactly one party, from 1 to 2. Doubled
            // listeners would skip a party.
            TestGame.Run("click Popup_NewSelectUnit/view/right_btn");
            Assert.Equal(2, GameAPI.Instance.GetPlayer_Party().use_party);
            Assert.Equal("Text=\"0 / 5\"", TestGame.Shown("Popup_NewSelectUnit/view/useingUnitCount_text"));

            // Closing with party 2 empty asks first (message 1303) and keeps the picker open.
            TestGame.Run(Close);
            Assert.Equal(Txt("1303"), TestGame.Shown("CommonMessage/Message_Text"));
            Assert.NotNull(TestGame.Shown("Popup_NewSelectUnit"));
            TestGame.Run("click CommonMessage/Confirm_Btn", "click " + Rows + "1002/select_btn", "click " + Rows + "1001/select_btn");
            Assert.Equal("Text=\"026000045\"", TestGame.Shown(Rows + "1002/btn_text"));
            TestGame.Run(Close);
            Assert.Null(TestGame.Shown("Popup_NewSelectUnit"));
            Assert.Equal(1, saved);
            // Picks fill the party in click order from slot 0, and the rest stay 0.
            Assert.Equal(new[] { 1002, 1001, 0, 0, 0 }, ServerParty("2"));
            Assert.Equal(2, GameAPI.Instance.GetPlayer_Party().use_party);
            TestGame.NoErrors();
        }

        [Fact]
        public void PartyPicker_FixedParty_SendsOnlyThatPartyAndRefusesASixthUnit()
        {
            TestGame.ToLobby();
            // Merges 1004's fragments so that it is owned and can be picked.
            TestGame.Run("request Player_Unit_Merge_Fragment 1004");
            object[] info = { ENUM.SelectType.SPParty, "026000053", "025000036", "3", true, false, null };
            OpenPicker(info);
            // With the fixed party, no arrow is shown for switching parties.
            Assert.Null(TestGame.Shown("Popup_NewSelectUnit/view/right_btn"));
            foreach (string id in new[] { "1004", "1001", "1002" }) TestGame.Run("click " + Rows + id + "/select_btn");
            // Fills slots 3 and 4 of the cached party directly, so the party is full and the next
            // pick is refused.
            int[] edited = GameAPI.Instance.GetPlayer_Party().party_data["3"];
            edited[3] = 1005;
            edited[4] = 1006;
            TestGame.Run("click " + Rows + "1003/select_btn");
            Assert.Equal(Txt("024000051"), TestGame.Shown("Toast/Toast_Text"));
            // Empties those slots again, so only the three real picks go to the server.
            edited[3] = edited[4] = 0;
            // Removing 1001 from the middle shifts 1002 left: 1004, 1002, 0, 0, 0.
            TestGame.Run("click " + Rows + "1001/select_btn", Close);
            Assert.Null(TestGame.Shown("Popup_NewSelectUnit"));
            Assert.Equal(new[] { 1004, 1002, 0, 0, 0 }, ServerParty("3"));
            // Only party 3 is sent; party 1 keeps its three units.
            Assert.Equal(new[] { 1001, 1002, 1003, 0, 0 }, ServerParty("1"));
            TestGame.NoErrors();
        }

        [Fact]
        public void PartyCards_OwnedAndLockedPages_LockMergesOrToasts_UseFillsTheFirstEmptySlot_DetailOpensUnitInfo()
        {
            TestGame.ToLobby();
            TestGame.Run("open GamePanelType.Party", "open PartyUnitSelect GamePanelType.Party 4");
            Assert.Equal("Text=\"Lv.1\"", TestGame.Shown(Got + "1001/level_Text"));
            Assert.Equal("Text=\"100\"", TestGame.Shown(Got + "1001/powerRect_Obj/Value_Text"));
            Assert.Equal("Image=\"common_chr_frame02\"", TestGame.Shown(Got + "1001/frame_Image"));
            Assert.NotNull(TestGame.Shown(Got + "1001/crewStamp_Image"));
            // 1004 has all 30 of its 30 fragments, so its lock merges. 1005 has 0 of 30, so its
            // lock toasts 016000048.
            Assert.Equal("Text=\"30/30\"", TestGame.Shown(Locked + "1004/uncollected_Obj/FragmentBar/Amount_Text"));
            Assert.Equal("Image=\"member_chr_unlock\"", TestGame.Shown(Locked + "1004/lock_Obj/lockWord_Image"));
            Assert.Equal("Text=\"0/30\"", TestGame.Shown(Locked + "1005/uncollected_Obj/FragmentBar/Amount_Text"));

            // A card reused for a unit below six stars drops the star-up marks; one emptied and filled again drops the empty mark.
            PartyFrame card = Example.Host.FindObject(Got + "1001").GetComponent<PartyFrame>();
            // A star level of 16 shows the second star-up mark and not the third.
            GameAPI.Instance.GetPlayer_Unit().unit_data["1001"].star_lv = 16;
            card.SetUnitInfo("1001", true);
            Assert.NotNull(TestGame.Shown(Got + "1001/starUp2_obj"));
            Assert.Null(TestGame.Shown(Got + "1001/starUp3_obj"));
            card.SetUnitInfo("1002", true);
            Assert.Null(TestGame.Shown(Got + "1001/starUp1_obj"));
            card.SetEmpty();
            Assert.NotNull(TestGame.Shown(Got + "1001/noCharacter_Obj"));
            // Sets the star level back, so 1001 is drawn on the emptied card as a plain unit.
            GameAPI.Instance.GetPlayer_Unit().unit_data["1001"].star_lv = 1;
            card.SetUnitInfo("1001", true);
            Assert.Null(TestGame.Shown(Got + "1001/noCharacter_Obj"));

            TestGame.Run("click " + Locked + "1005/lock_Obj");
            Assert.Equal(Txt("016000048"), TestGame.Shown("Toast/Toast_Text"));

            // Waits for the merge to finish, then refreshes the units so that the new card can be
            // checked.
            TestGame.Run("click " + Locked + "1004/lock_Obj", "wait 3", "request Player_Unit");
            Assert.True(GameAPI.Instance.GetPlayer_Unit().unit_data.ContainsKey("1004"));
            Assert.Equal("Text=\"Lv.1\"", TestGame.Shown(Got + "1004/level_Text"));
            Assert.NotNull(TestGame.Shown(Got + "1004/unused_Obj"));

            TestGame.Run("click " + Got + "1004/use_Obj");
            // Party 1 had three units, so "use" puts 1004 into index 3, the first empty slot.
            Assert.Equal(new[] { 1001, 1002, 1003, 1004, 0 }, GameAPI.Instance.GetPlayer_Party().party_data["1"]);
            Assert.Contains("character_head/1004", TestGame.Shown("Party_Main/party_obj/Member_3/Character/CharHead_RawImage"));

            TestGame.Run("open PartyUnitSelect");
            // Reopening the panel must list 1004 among the owned cards.
            Assert.NotNull(TestGame.Shown(Got + "1004"));
            TestGame.Run("click " + Locked + "1005/lock_Obj");
            Assert.Equal(Txt("016000048"), TestGame.Shown("Toast/Toast_Text"));
            TestGame.Run("click " + Got + "1002/charDetail_Btn");
            Assert.Equal(ENUM.GamePanelType.PartyUnitInfo, PanelManager.Instance.CurrentPanel.type);
            TestGame.NoErrors();
        }

        [Fact]
        public void OldPicker_ListsOwnedUnitsWithPartyExploringAndLeaderState_AUsePlaysItsAnimation()
        {
            TestGame.ToLobby();
            // 1003 is marked as exploring by the cached list. Only the Explore type labels it that
            // way; the plain picker shows the party label.
            GameAPI.Instance.GetExplore_Get_Explore_List().unit_id_list = new[] { "1003" };
            TestGame.Run("open SelectUnit");
            Assert.Equal("Text=\"026000045\"", TestGame.Shown(Row + "1003/select_btn/Btn_Text"));
            TestGame.Run("open SelectUnit SelectType.Explore");
            Assert.Equal("Text=\"034000018\"", TestGame.Shown(Row + "1003/select_btn/Btn_Text"));
            Assert.Equal("Text=\"026000045\"", TestGame.Shown(Row + "1001/select_btn/Btn_Text"));

            TestGame.Run("request Player_User_Info", "open SelectUnit SelectType.Leader");
            Assert.Equal("Text=\"026000051\"", TestGame.Shown(Row + "1001/select_btn/Btn_Text"));
            Assert.NotNull(TestGame.Shown(Row + "1001/leaderIcon_obj"));
            Assert.Equal("Text=\"026000052\"", TestGame.Shown(Row + "1002/select_btn/Btn_Text"));
            Image use = Example.Host.FindObject(Row + "1002/use_image").GetComponent<Image>();
            // The use image is hidden until its row is used.
            Assert.Equal(0f, use.color.a);
            TestGame.Run("click " + Row + "1002/select_btn");
            // Alpha 1 and a scale of 0.75 right after the click show that the use animation has
            // started.
            Assert.Equal(1f, use.color.a);
            Assert.Equal(0.75f, use.transform.localScale.x);
            TestGame.NoErrors();
        }

        [Fact]
        public void ProfilePartySlots_OwnFromTheCachedUnits_AnotherPlayersFromTheTeamInfo()
        {
            TestGame.ToLobby();
            string self = GameAPI.Instance.GetLogin().uid;
            TestGame.Run("open PlayerInfo \"" + self + "\"");
            // Your own slots are read from the cached party. Past the third unit they read "0".
            Assert.Equal(new[] { "1001", "1002", "1003", "0", "0" }, Enumerable.Range(0, 5).Select(i => new Temp_PartyUnit(true, i).id));
            Assert.Equal("RawImage=\"character_head/1002\"", TestGame.Shown("Popup_PlayerInfo/partyMember_obj[3]/Character/CharHead_RawImage"));
            Assert.NotNull(TestGame.Shown("Popup_PlayerInfo/partyMember_obj[5]/empty_obj"));

            // Another player's slots come from the team info answer; past its end a slot is empty.
            TestGame.Run("request Player_Set_Party 2 1003,1001,0,0,0", "request Player_User_Teaminfo \"" + self + "\" 2");
            Temp_PartyUnit first = new Temp_PartyUnit(false, 0), third = new Temp_PartyUnit(false, 2);
            Assert.Equal("1003", first.id);
            Assert.Equal(1, first.star_lv);
            Assert.Equal("1001", new Temp_PartyUnit(false, 1).id);
            // Slots past the end of another player's team info are empty: id string.Empty and
            // level 0, not "0".
            Assert.Equal(string.Empty, third.id);
            Assert.Equal(0, third.lv);
            TestGame.NoErrors();
        }

        [Fact]
        public void TopBar_ShowsCurrenciesAndTitlePerPanel_RefreshesAndActs_FadesOutFromFull()
        {
            TestGame.ToLobby();
            TestGame.Run("open GamePanelType.Party");
            Assert.Equal("Text=\"10,000\"", TestGame.Shown(Top + "GoldAmount_Text"));
            Assert.Equal("Text=\"300\"", TestGame.Shown(Top + "Gem_Obj/GemAmount_Text"));
            Assert.Equal("Text=\"100\"", TestGame.Shown(Top + "SushiAmount_Text"));
            // Stamina is at its 100 maximum, so no recharge timer is shown.
            Assert.Equal("Text=\" / 100\"", TestGame.Shown(Top + "SushiMax_Text"));
            Assert.Null(TestGame.Shown(Top + "ReChargeTime_Box"));
            Assert.Null(TestGame.Shown(Top + "GuildCoin_Obj"));
            Assert.Equal("RawImage=\"ui/title_team\"", TestGame.Shown(Top + "title_RawImage"));

            TestGame.Run("request Player_Stage_Victory 3,3,3 100");
            // The victory adds 300 gold and spends 6 stamina (100 to 94). Below the maximum, the
            // timer appears and reads under six minutes.
            Assert.Equal("Text=\"10,300\"", TestGame.Shown(Top + "GoldAmount_Text"));
            Assert.Equal("Text=\"94\"", TestGame.Shown(Top + "SushiAmount_Text"));
            Assert.Matches("^Text=\"0[0-5]:[0-5][0-9]\"$", TestGame.Shown(Top + "ReChargeTime_Box/reChargeTime_Text"));

            TestGame.Run("open MythMonster");
            Assert.Equal("RawImage=\"ui/title_myth_creature\"", TestGame.Shown(Top + "title_RawImage"));
            // This panel's bar shows guild coins in place of gems.
            Assert.Equal("Text=\"0\"", TestGame.Shown(Top + "GuildCoin_Obj/GuildCoin_Text"));
            Assert.Null(TestGame.Shown(Top + "Gem_Obj"));

            TestGame.Run("click " + Top + "GetGold_Button", "click " + Top + "GetSushi_Button/PlusBtn_Image");
            Assert.NotNull(TestGame.Shown("Popup_BuyGold"));
            Assert.NotNull(TestGame.Shown("Popup_BuyAp"));
            // Back from the pop-ups returns to the panel the bar belongs to.
            TestGame.Run("click " + Top + "Back_Btn");
            Assert.Equal(ENUM.GamePanelType.Party, PanelManager.Instance.CurrentPanel.type);

            TestGame.Run("click " + Top + "GetGem_Button");
            Assert.Equal(ENUM.GamePanelType.IAP, PanelManager.Instance.CurrentPanel.type);
            Assert.Equal("RawImage=\"ui/title_purchase\"", TestGame.Shown(Top + "title_RawImage"));

            // Back to the lobby, whose top part is its own: the bar fades out.
            Image frame = Example.Host.FindObject(Top + "TitleFrame_obj").GetComponent<Image>();
            // The first Back goes from IAP to Party. The second, below, goes to the lobby.
            TestGame.Run("click " + Top + "Back_Btn");
            // Sets the frame to full alpha so the fade is measured from 1.
            frame.color = Color.white;
            // Clicked directly and run for only 0.1 s, so the fade is caught part-way.
            EngineHost.Click(Example.Host.FindObject(Top + "Back_Btn"));
            EngineHost.Run(0.1f);
            Assert.Equal(ENUM.GamePanelType.GameLobby, PanelManager.Instance.CurrentPanel.type);
            // The bar already counts as not shown while the frame's alpha is still mid-fade, so
            // the fade is read from the component held from before.
            Assert.Null(TestGame.Shown("Equip_Top"));
            Assert.InRange(frame.color.a, 0.01f, 0.99f);
            TestGame.Run("wait 0.3");
            Assert.Equal(0f, frame.color.a);
            TestGame.NoErrors();
        }
    }
}
