using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The cave, gacha, banner and stamina pop-ups, opened as their openers do.</summary>
    public class PopupTests
    {
        /// <summary>Wins cave fights as the battle does: start, then end (the floor goes up, a buff is given).</summary>
        private static void WinCaveFights(int count)
        {
            // Each win is a start followed by an end, as the battle sends them. Every end raises
            // the floor by one.
            for (int i = 0; i < count; i++) TestGame.Run("request Cave_Fight_Start", "request Cave_Fight_End");
        }

        private static bool Active(string path)
        {
            // A path counts as active when Shown finds it.
            return TestGame.Shown(path) != null;
        }

        [Fact]
        public void CaveResult_ShowsLevelTimeDropsInPagesOfFiveBonusAndCondition_SkipGoesToMenu()
        {
            TestGame.ToLobby();
            // Four wins bring the cave to floor 5.
            WinCaveFights(4);
            // The battle of floor 5: it enters "cave_5", starts, ends and records its drops.
            DataManager.Instance.SetLastEnteredStageInfo("cave_5");
            TestGame.Run("request Cave_Current", "request Cave_Fight_Start", "request Cave_Fight_End", "request Player_Me");
            // Drop n counts n * 10, and the first one is the currency "1". Page one ends at 50,
            // and the second item on page two is 70.
            DataManager.Instance.GetLastEnteredStageInfo().dropArray = Enumerable.Range(1, 7)
                .Select(n => new CLASS.ItemInfo(n == 1 ? "1" : "stone_enhance", n == 1 ? ENUM.ItemOneSlotType.Currency : ENUM.ItemOneSlotType.Item, n * 10, 0)).ToArray();
            // 42 is the clear time, shown as it is.
            TestGame.Run("open CaveFinish 42");

            Assert.Equal("Text=\"Lv.1\"", TestGame.Shown("Popup_CaveFinish/playerLvText"));
            // At level 1 the bar reads 0 exp out of that level's 100.
            Assert.Equal("Text=\"0/100\"", TestGame.Shown("Popup_CaveFinish/playerExp_Obj/Text"));
            Assert.Equal("Text=\"通關時間：42\"", TestGame.Shown("Popup_CaveFinish/clearStageTimeText"));
            Assert.Equal("Text=\"8回合內通關\"", TestGame.Shown("Popup_CaveFinish/conditionObj/Text"));
            // 7 drops: a page of five and a page of two, on the first page only the right arrow.
            Assert.Equal("Image=\"common_icon_coin\"", TestGame.Shown("Popup_CaveFinish/itemSnap/itemLayoutObj/itemObj/icon_image"));
            Assert.Equal("Text=\"50\"", TestGame.Shown("Popup_CaveFinish/itemSnap/itemLayoutObj/itemObj[5]/count_text"));
            Assert.Equal("Text=\"70\"", TestGame.Shown("Popup_CaveFinish/itemSnap/itemLayoutObj[2]/itemObj[2]/count_text"));
            Assert.False(Active("Popup_CaveFinish/itemSnap/itemLayoutObj[2]/itemObj[3]"));
            Assert.False(Active("Popup_CaveFinish/leftArrowObj"));
            Assert.True(Active("Popup_CaveFinish/rightArrowObj"));
            // Floor 5's bonus: the sword of "cave_reward_5_1" with its level.
            Assert.Equal("Text=\"額外獎勵\"", TestGame.Shown("Popup_CaveFinish/bonusReward_Obj/Title_Text"));
            Assert.Equal("Image=\"icon_equip_sword\"", TestGame.Shown("Popup_CaveFinish/itemObj/icon_image"));
            Assert.Equal("Text=\"Lv.5\"", TestGame.Shown("Popup_CaveFinish/itemObj/lv_text"));

            // Dragging toward before the first page leaves the page and arrows as they were.
            TestGame.Run("drag Popup_CaveFinish/itemSnap 150");   // before the first page: stays
            Assert.False(Active("Popup_CaveFinish/leftArrowObj"));
            TestGame.Run("drag Popup_CaveFinish/itemSnap -150");
            Assert.True(Active("Popup_CaveFinish/leftArrowObj"));
            Assert.False(Active("Popup_CaveFinish/rightArrowObj"));

            // Escape does not close the result; only skip leaves, and it goes to the Menu scene.
            TestGame.Run("key escape");                            // back is not taken here
            Assert.NotNull(TestGame.Shown("Popup_CaveFinish"));
            TestGame.Run("click Popup_CaveFinish/skipObj");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.Null(TestGame.Shown("Popup_CaveFinish"));

            // At the highest level there is no next level: the bar reads the player's own level's row.
            TestGame.Me.level = 10;
            TestGame.Me.exp = 800;
            TestGame.Run("open CaveFinish 42");
            Assert.Equal("Text=\"Lv.10\"", TestGame.Shown("Popup_CaveFinish/playerLvText"));
            // At level 10 the bar still shows a total, 3200, taken from the player's own level's
            // row.
            Assert.Equal("Text=\"800/3200\"", TestGame.Shown("Popup_CaveFinish/playerExp_Obj/Text"));
            TestGame.NoErrors();
        }

        [Fact]
        public void CaveDrop_ShowsTodaysFloorRewardsPlusTheFifthFloorExtra_InOrderWhenRefilled_ConfirmOrMaskCloses()
        {
            TestGame.ToLobby();
            // Opened twice in a row: item_Obj[4] staying inactive shows the second opening does
            // not add slots.
            TestGame.Run("request Cave_Current", "open CaveDrop", "open CaveDrop");
            Assert.Equal("Text=\"1000\"", TestGame.Shown("Popup_CaveDrop/item_Obj/count_text"));
            Assert.Equal("Image=\"icon_frag_1001\"", TestGame.Shown("Popup_CaveDrop/item_Obj[3]/icon_image"));
            Assert.False(Active("Popup_CaveDrop/item_Obj[4]"));
            TestGame.Run("click Popup_CaveDrop/item_Obj[3]");      // a tap opens nothing; a hold of half a second does
            Assert.False(PanelManager.Instance.HasPopPanel(ENUM.PopPanelType.CommonInfo));
            // Simulates a press and holds past half a second, which opens the item info that a
            // plain tap does not.
            EngineHost.Find("Popup_CaveDrop/item_Obj[3]").GetComponent<Item_OneSlot>().OnPointerDown(null);
            EngineHost.Run(0.6f);
            Assert.Equal(ENUM.PopPanelType.CommonInfo, PanelManager.Instance.CurrentPopPanelType);
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.CommonInfo);
            TestGame.Run("click Popup_CaveDrop/confirm_Btn");
            Assert.Null(TestGame.Shown("Popup_CaveDrop"));

            WinCaveFights(4);
            TestGame.Run("request Cave_Current", "open CaveDrop");
            // On floor 5 the first reward reads 5000, and the extra sword fills a fourth slot.
            Assert.Equal("Text=\"5000\"", TestGame.Shown("Popup_CaveDrop/item_Obj/count_text"));
            Assert.Equal("Image=\"icon_equip_sword\"", TestGame.Shown("Popup_CaveDrop/item_Obj[4]/icon_image"));
            Assert.Equal("Text=\"Lv.5\"", TestGame.Shown("Popup_CaveDrop/item_Obj[4]/lv_text"));
            TestGame.Run("click Popup_CaveDrop/mask_Obj");
            Assert.Null(TestGame.Shown("Popup_CaveDrop"));
            TestGame.NoErrors();
        }

        [Fact]
        public void CaveBuffSelect_OnlyTheFirstBoxOpenedShowsTheFightsBuff_ConfirmClosesAndClearsIt()
        {
            TestGame.ToLobby();
            WinCaveFights(2);   // the second fight gives buff 2
            TestGame.Run("open CaveBuffSelect");
            // Confirm is hidden until a box has been opened.
            Assert.False(Active("Popup_CaveBuffSelect/confirm_Btn"));

            TestGame.Run("click Popup_CaveBuffSelect/Box_Btn_1", "click Popup_CaveBuffSelect/Box_Btn_2");
            Assert.Equal("Text=\"防禦提升\"", TestGame.Shown("Popup_CaveBuffSelect/Box_Btn_1/GetBuff/Text"));
            Assert.Equal("Image=\"status_icon_p_def\"", TestGame.Shown("Popup_CaveBuffSelect/Box_Btn_1/GetBuff/Image"));
            // The second box opened shows no buff, only its own image.
            Assert.False(Active("Popup_CaveBuffSelect/Box_Btn_2/GetBuff"));
            Assert.True(Active("Popup_CaveBuffSelect/Box_Btn_2/Image"));

            TestGame.Run("click Popup_CaveBuffSelect/confirm_Btn");
            Assert.Null(TestGame.Shown("Popup_CaveBuffSelect"));
            // Confirm clears the buffs that the fight's end returned.
            Assert.Empty(GameAPI.Instance.GetCave_Fight_End().get_buff_list);
            TestGame.NoErrors();
        }

        [Fact]
        public void CaveBuffList_OneRowPerBuffWithNameEffectAndIcon_NoneWhenThereIsNone()
        {
            TestGame.ToLobby();
            TestGame.Run("request Cave_Current", "open CaveBuffList");
            // With no buffs, only the "none" row is shown.
            Assert.True(Active("Popup_CaveBuffList/noneBuffObj"));
            Assert.False(Active("Popup_CaveBuffList/buff_Obj"));
            TestGame.Run("click Popup_CaveBuffList/clost_Btn");
            Assert.Null(TestGame.Shown("Popup_CaveBuffList"));

            WinCaveFights(2);
            TestGame.Run("request Cave_Current", "open CaveBuffList");
            Assert.False(Active("Popup_CaveBuffList/noneBuffObj"));
            Assert.Equal("Text=\"攻擊提升\"", TestGame.Shown("Popup_CaveBuffList/buff_Obj/title_Text"));
            Assert.Equal("Text=\"攻擊力提升1%\"", TestGame.Shown("Popup_CaveBuffList/buff_Obj/effect_Text"));
            // Two wins give two buffs: attack first, then defence. No third row is made.
            Assert.Equal("Image=\"status_icon_p_def\"", TestGame.Shown("Popup_CaveBuffList/buff_Obj[2]/icon_Image"));
            Assert.False(Active("Popup_CaveBuffList/buff_Obj[3]"));
            TestGame.Run("click Popup_CaveBuffList/bg_Obj");
            Assert.Null(TestGame.Shown("Popup_CaveBuffList"));
            TestGame.NoErrors();
        }

        [Fact]
        public void EnemySlot_ShowsLevelAndTheHeadOnceLoaded_ResetClearsIt()
        {
            TestGame.ToLobby();
            SimpleEnemy enemy = Object.Instantiate(Resources.Load<GameObject>("SimpleEnemy")).GetComponent<SimpleEnemy>();
            enemy.SetEnemyInfo("1004", 12);
            Assert.Equal("Lv.12", enemy.lv_Text.text);
            // The head stays hidden until its texture has loaded, which takes a frame.
            Assert.False(enemy.characterHead_RawImage.gameObject.activeSelf);
            EngineHost.Frame();
            Assert.True(enemy.characterHead_RawImage.gameObject.activeSelf);
            Assert.Equal("character_head/1004", enemy.characterHead_RawImage.texture.name);
            enemy.Reset();
            // Reset drops the head texture.
            Assert.Null(enemy.characterHead_RawImage.texture);
            TestGame.NoErrors();
        }

        [Fact]
        public void NewUnit_RevealsNameTalentFadingInVoiceAndOk_SkipOnlyAfterTheTutorial_OkTellsTheStagePanel()
        {
            TestGame.ToLobby();
            TestGame.Run("open GamePanelType.Stage", "open GetNewUnit \"1004\"");
            Popup_GetNewUnit popup = PanelManager.Instance.GetPopPanelScript<Popup_GetNewUnit>(ENUM.PopPanelType.GetNewUnit);
            Assert.Equal("Text=\"攻擊\"", TestGame.Shown("Popup_GetNewUnit/type_text"));
            Assert.Equal("Text=\"CV：張子晴\"", TestGame.Shown("Popup_GetNewUnit/cv_text"));
            Assert.Equal("Image=\"common_icon_character_level_ssr\"", TestGame.Shown("Popup_GetNewUnit/talent_image"));
            Assert.False(Active("Popup_GetNewUnit/skip_btn"));      // the tutorial event is not done
            Assert.False(Active("Popup_GetNewUnit/ok_btn"));

            // The badge's fade starts with its shrink: from 0, not from where the name's fade ended.
            Assert.True(EngineHost.RunUntil(() => popup.talent_image.transform.localScale.x < 1.5f, 5f));
            Assert.InRange(popup.talent_image.color.a, 0f, 0.5f);
            TestGame.Run("wait 1");
            // Compared to three decimal places, since the fade ends on a float.
            Assert.Equal(1f, popup.talent_image.color.a, 3);
            Assert.True(Active("Popup_GetNewUnit/ok_btn"));
            Assert.True(Active("Popup_GetNewUnit/sdUnit_spine"));
            Assert.Equal("voice_1004_motto", AudioManager.Instance.Voice);
            Assert.Equal("SkeletonGraphic=\"idle\"", TestGame.Shown("Popup_GetNewUnit/sdUnit_spine"));

            TestGame.Run("click Popup_GetNewUnit/ok_btn");
            Assert.Null(TestGame.Shown("Popup_GetNewUnit"));
            // Closing with ok tells the stage panel, which drops its event mask.
            Assert.False(Active("Stage_Main/event_mask_obj"));

            // Marking the tutorial event done makes skip available.
            ObscuredPrefs.SetBool("Event_newbie008", true);
            TestGame.Run("open GetNewUnit \"1002\"");
            Assert.True(Active("Popup_GetNewUnit/skip_btn"));
            // Skip jumps to the end: ok is shown and the badge is fully visible.
            TestGame.Run("click Popup_GetNewUnit/skip_btn");
            Assert.True(Active("Popup_GetNewUnit/ok_btn"));
            Assert.False(Active("Popup_GetNewUnit/skip_btn"));
            Assert.Equal(1f, PanelManager.Instance.GetPopPanelScript<Popup_GetNewUnit>(ENUM.PopPanelType.GetNewUnit).talent_image.color.a, 3);
            TestGame.NoErrors();
        }

        [Fact]
        public void GachaRates_OneSlotPerRewardSortedByTypeThenTalent_TabsFilter_ConfirmCloses()
        {
            TestGame.ToLobby();
            TestGame.Run("open GamePanelType.GachaInfo", "request Gacha_List", "open GachaInfo @Gacha_List.reward_list");
            // 6 units (highest talent first), then 2 equipment (highest quality first), then 6 fragments.
            Assert.Equal("Image=\"1006\"", TestGame.Shown("Popup_GachaInfo/item_Obj/item_slot/icon_image"));
            Assert.Equal("Image=\"1004\"", TestGame.Shown("Popup_GachaInfo/item_Obj[2]/item_slot/icon_image"));
            Assert.Equal("Image=\"1001\"", TestGame.Shown("Popup_GachaInfo/item_Obj[6]/item_slot/icon_image"));
            Assert.Equal("Image=\"icon_artifact_ring\"", TestGame.Shown("Popup_GachaInfo/item_Obj[7]/item_slot/icon_image"));
            Assert.Equal("Image=\"icon_equip_sword\"", TestGame.Shown("Popup_GachaInfo/item_Obj[8]/item_slot/icon_image"));
            Assert.Equal("Image=\"icon_frag_1001\"", TestGame.Shown("Popup_GachaInfo/item_Obj[9]/item_slot/icon_image"));
            Assert.Equal("Text=\"艾琳碎片\"", TestGame.Shown("Popup_GachaInfo/item_Obj[9]/name_text"));
            // 6 units + 2 equipment + 6 fragments make 14 slots, and the last one shows a count of
            // 50.
            Assert.Equal("Text=\"50\"", TestGame.Shown("Popup_GachaInfo/item_Obj[14]/item_slot/count_text"));

            TestGame.Run("click Popup_GachaInfo/tab_Objs_2");   // equipment
            Assert.Equal("Image=\"icon_artifact_ring\"", TestGame.Shown("Popup_GachaInfo/item_Obj/item_slot/icon_image"));
            Assert.Equal("Image=\"icon_equip_sword\"", TestGame.Shown("Popup_GachaInfo/item_Obj[2]/item_slot/icon_image"));
            // The equipment tab leaves only its two slots with an item.
            Assert.Null(TestGame.Shown("Popup_GachaInfo/item_Obj[3]/item_slot"));
            TestGame.Run("click Popup_GachaInfo/tab_Objs_0");   // all
            Assert.Equal("Image=\"icon_frag_1006\"", TestGame.Shown("Popup_GachaInfo/item_Obj[14]/item_slot/icon_image"));
            // Back on "all" there are again exactly 14 slots.
            Assert.Null(TestGame.Shown("Popup_GachaInfo/item_Obj[15]"));

            TestGame.Run("click Popup_GachaInfo/confirm_Obj");
            Assert.Null(TestGame.Shown("Popup_GachaInfo"));
            TestGame.NoErrors();
        }

        [Fact]
        public void BigBanners_TheLobbyShowsThemOneAtATimeFromTheirUrls_NotTodayTicksAreSavedAndSkipThoseBanners()
        {
            TestGame.ToLobby();
            TestGame.Run("wait 1");
            // The banner image is loaded from its URL on the local test server, on whatever port
            // it listens on.
            Assert.Matches("^Image=\"http://127\\.0\\.0\\.1:\\d+/banner/big_1\\.png\"$", TestGame.Shown("Popup_BigBanner/bannerImage"));
            Assert.False(Active("Popup_BigBanner/loadingImage"));
            Assert.Equal("Text=\"下一張\"", TestGame.Shown("Popup_BigBanner/showNextBannerText"));

            // Ticking "not today" on big_1 moves on, and the tick is cleared for the next banner.
            TestGame.Run("click Popup_BigBanner/skipShowThisBannerTodayBtnObj", "wait 1");   // not today: big_1
            Assert.EndsWith("/banner/big_2.png\"", TestGame.Shown("Popup_BigBanner/bannerImage"));
            Assert.False(Active("Popup_BigBanner/tickImage"));
            TestGame.Run("click Popup_BigBanner/showNextBannerBtnObj", "wait 1");
            Assert.EndsWith("/banner/big_3.png\"", TestGame.Shown("Popup_BigBanner/bannerImage"));
            // On the last banner the next button reads "close", and clicking it ends the sequence.
            Assert.Equal("Text=\"關閉\"", TestGame.Shown("Popup_BigBanner/showNextBannerText"));
            TestGame.Run("click Popup_BigBanner/showNextBannerBtnObj");
            Assert.Null(TestGame.Shown("Popup_BigBanner"));
            Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Coroutine couldn't be started"));   // the loading dots ran

            // Same day, next lobby visit (after a restart too): big_1 is left out.
            TestGame.Boot(false);
            TestGame.Run("click Title_Main/touchButton_Obj", "wait 1");
            Assert.EndsWith("/banner/big_2.png\"", TestGame.Shown("Popup_BigBanner/bannerImage"));
            Assert.Equal(new[] { "big_2", "big_3" }, DataManager.Instance.GetTodayNeedToShowbigBannerIdList());
            TestGame.NoErrors();
        }

        [Fact]
        public void BuyStamina_QueriesFirst_SpendsQuartzForPlus120_TooLittleToasts1007_AtTheLimitOpensVipTips()
        {
            TestGame.ToLobby();
            // Stamina before any buy, used as the base for the +120 steps.
            int ap = GameAPI.Instance.GetPlayer_Me().user_data.ap;
            TestGame.Run("open BuyAp");
            Assert.Equal("Text=\"50\"", TestGame.Shown("Popup_BuyAp/mainInfoObj/Exchange/Quartz/Text"));
            Assert.Equal("Text=\"120\"", TestGame.Shown("Popup_BuyAp/mainInfoObj/Exchange/Ap/Text"));
            // Two buys are left today, and each costs 50 quartz for 120 stamina.
            Assert.Equal("Text=\"2/2\"", TestGame.Shown("Popup_BuyAp/mainInfoObj/Exchange/Hint/Value_Text"));
            TestGame.Run("click Popup_BuyAp/chargeBtn");
            Assert.Null(TestGame.Shown("Popup_BuyAp"));
            Assert.Equal(ap + 120, GameAPI.Instance.GetPlayer_Me().user_data.ap);
            TestGame.Run("request Player_Query_Quartz");
            // 300 quartz less the 50 just spent.
            Assert.Equal(250, DataManager.Instance.GetPlayerTotalQuartz());

            TestGame.Run("open BuyAp");
            Assert.Equal("Text=\"1/2\"", TestGame.Shown("Popup_BuyAp/mainInfoObj/Exchange/Hint/Value_Text"));
            Dictionary<string, int> quartz = GameAPI.Instance.GetPlayer_Query_Quartz().quartz_data;
            Dictionary<string, int> had = new Dictionary<string, int>(quartz);
            // A copy is kept so that every balance can be restored after it is forced down to 10.
            foreach (string key in had.Keys) quartz[key] = 10;   // as the balance shows after spending elsewhere
            TestGame.Run("click Popup_BuyAp/chargeBtn");
            // With too little quartz the pop-up stays open and only a toast is shown.
            Assert.Equal("Text=\"鑽石不足\"", TestGame.Shown("Toast/Toast_Text"));
            Assert.NotNull(TestGame.Shown("Popup_BuyAp"));
            foreach (KeyValuePair<string, int> e in had) quartz[e.Key] = e.Value;
            // With the balance restored, this second buy goes through.
            TestGame.Run("click Popup_BuyAp/chargeBtn");

            TestGame.Run("open BuyAp");
            Assert.Equal("Text=\"0/2\"", TestGame.Shown("Popup_BuyAp/mainInfoObj/Exchange/Hint/Value_Text"));
            TestGame.Run("click Popup_BuyAp/chargeBtn");
            Assert.Equal("Text=\"購買體力\"", TestGame.Shown("Popup_VIPTips/tips_text"));
            // The click at 0/2 opens the VIP tips and adds no stamina, so the total is still two
            // buys (+240).
            Assert.Equal(ap + 240, GameAPI.Instance.GetPlayer_Me().user_data.ap);
            TestGame.Run("click Popup_VIPTips/confirm_btn");
            Assert.Null(TestGame.Shown("Popup_VIPTips"));
            Assert.Null(TestGame.Shown("Popup_BuyAp"));

            // A price table that ends at the day's last buy: at the limit the pop-up still opens.
            MasterDataManager.Instance.GetMaster_Data<Dictionary<string, int>>(ENUM.MasterData.energy_charge_data).Remove("3");
            TestGame.Run("open BuyAp");
            Assert.Equal("Text=\"0/2\"", TestGame.Shown("Popup_BuyAp/mainInfoObj/Exchange/Hint/Value_Text"));
            TestGame.Run("click Popup_BuyAp/chargeBtn");
            Assert.NotNull(TestGame.Shown("Popup_VIPTips"));
            TestGame.NoErrors();
        }

        [Fact]
        public void StaminaItems_OneSlotPerOwnedStaminaItem_Close_InfoTextShowsAndCloses()
        {
            TestGame.ToLobby();
            TestGame.Run("request Player_Item", "open RecoverStamina");
            Assert.Equal("Text=\"x5\"", TestGame.Shown("Popup_RecoverStamina/ap_potion_s/Count_Text"));
            Assert.Equal("Image=\"icon_ap_potion_l\"", TestGame.Shown("Popup_RecoverStamina/ap_potion_l/Icon_Image"));
            Assert.Null(TestGame.Shown("Popup_RecoverStamina/universal"));   // owned, but no stamina item
            TestGame.Run("click Popup_RecoverStamina/close_btn");
            Assert.Null(TestGame.Shown("Popup_RecoverStamina"));

            TestGame.Run("open CommonInfo \"Two lines\\nof info\"");
            Assert.Equal("Text=\"Two lines\\nof info\"", TestGame.Shown("Popup_CommonInfo/main_Text"));
            TestGame.Run("click Popup_CommonInfo/close_btn");
            Assert.Null(TestGame.Shown("Popup_CommonInfo"));
            TestGame.NoErrors();
        }
    }
}
