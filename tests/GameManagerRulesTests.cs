using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using ElneRo;
using Example;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// GameManager's rules (rewards, text checks, stage entry, unlocks, go-to links, formulas,
    /// save file, server calls with local state), driven as their callers drive them.
    /// </summary>
    public class GameManagerRulesTests
    {
        /// <summary>
        /// Every test drives the same live singleton, so a player's state can carry over from one
        /// test to the next.
        /// </summary>
        private static GameManager Gm { get { return GameManager.Instance; } }

        /// <summary>
        /// A pop-up counts as open when the test host reports an object named "Popup_" plus the
        /// type.
        /// </summary>
        private static bool Popup(string type)
        {
            return TestGame.Shown("Popup_" + type) != null;
        }

        /// <summary>Another device creates a player on server 1 (a friend); returns its uid.</summary>
        private static string NewFriend()
        {
            // A random name gives a new uid on each run, so this friend's once-a-day AP gift is
            // still unclaimed when the test starts.
            return (string)TestGame.ServerCall("Player_Create", "friend_" + Guid.NewGuid().ToString("N"), new JObject { ["serverId"] = "1" })["uid"];
        }

        [Fact]
        public void CommonObtainShowsTheRewards_VipBindClaimsItsRewardOnce()
        {
            TestGame.ToLobby();
            // An empty reward list opens no pop-up at all.
            Gm.ShowCommonObtain(new CLASS.ItemInfo[0]);
            Host.Settle();
            Assert.False(Popup("CommonObtain"));

            bool ok = false;
            // The gold entry has level 5 and gets a "Lv.5" text; the potion has level 0 and gets
            // no level text. The callback runs only when OK is clicked.
            Gm.ShowCommonObtain(new[] { new CLASS.ItemInfo("gold", ENUM.ItemOneSlotType.Currency, 100, 5), new CLASS.ItemInfo("ap_potion_s", ENUM.ItemOneSlotType.Item, 2, 0) }, false, () => ok = true);
            Host.Settle();
            Assert.Equal("Text=\"100\"", TestGame.Shown("Popup_CommonObtain/gold/count_text"));
            Assert.Equal("Text=\"Lv.5\"", TestGame.Shown("Popup_CommonObtain/gold/lv_text"));
            Assert.Null(TestGame.Shown("Popup_CommonObtain/ap_potion_s/lv_text"));
            Assert.Equal("Image=\"icon_ap_potion_s\"", TestGame.Shown("Popup_CommonObtain/ap_potion_s/icon_image"));
            TestGame.Run("click Popup_CommonObtain/ok_btn");
            Assert.False(Popup("CommonObtain"));
            Assert.True(ok);

            // Binding failed: nothing is claimed.
            API.SimulateVipBind(false);
            Host.Settle();
            Assert.False(Popup("CommonObtain"));

            // The baselines are read before the successful bind, which is expected to add 50
            // quartz and one potion.
            long quartz = TestGame.Me.quartz;
            // The item cache is fetched first so that the potion baseline matches the server.
            TestGame.Run("request Player_Item");
            int potions = DataManager.Instance.GetPlayerItem("ap_potion_s");
            API.SimulateVipBind(true);
            Host.Settle();
            Assert.Equal("Text=\"1\"", TestGame.Shown("Popup_CommonObtain/ap_potion_s/count_text"));
            Assert.Equal(quartz + 50, TestGame.Me.quartz);
            TestGame.Run("click Popup_CommonObtain/ok_btn");
            Assert.Equal(potions + 1, DataManager.Instance.GetPlayerItem("ap_potion_s"));   // the cached items, refreshed on OK

            // Already received (903): no pop-up, no change.
            API.SimulateVipBind(true);
            Host.Settle();
            Assert.False(Popup("CommonObtain"));
            Assert.Equal(quartz + 50, TestGame.Me.quartz);
            TestGame.NoErrors();
        }

        [Fact]
        public void SignatureChecksBytesBannedWordsAndSymbols_ALegalOneIsSaved()
        {
            TestGame.ToLobby();
            TestGame.Run("open PlayerInfo \"" + GameAPI.Instance.GetLogin().uid + "\"");
            // Each case pairs the typed text with the message it must raise. The length check
            // counts bytes: a CJK character is 3 bytes, so 31 of them are 93.
            string[][] refused =
            {
                new[] { "hello world", "含有不當文字" },                // a space
                new[] { "a_b", "含有不當文字" },                        // the underscore counts as a symbol
                new[] { "gm", "含有不當文字" },                         // ban word "GM", any case
                new[] { "笨蛋", "含有不當文字" },
                new[] { new string('字', 31), "簽名過長" },             // 93 bytes > 90
            };
            foreach (string[] c in refused)
            {
                TestGame.Run("type Popup_PlayerInfo/introduction_field " + c[0]);
                Assert.Equal("Text=\"" + c[1] + "\"", TestGame.Shown("CommonMessage/Message_Text"));
                // The dialog is dismissed so that the next case reads its own message.
                TestGame.Run("click CommonMessage/Confirm_Btn");
            }

            // 30 CJK characters are exactly 90 bytes; a ban word inside longer text passes.
            string legal = "笨蛋" + new string('字', 28);
            // The legal text is 2 + 28 = 30 CJK characters, 90 bytes, right at the limit.
            TestGame.Run("type Popup_PlayerInfo/introduction_field " + legal);
            Assert.Null(TestGame.Shown("CommonMessage"));
            // The signature is read back from the server, so the check proves it was saved and not
            // only shown.
            TestGame.Run("request Player_User_Info \"" + GameAPI.Instance.GetLogin().uid + "\"");
            Assert.Equal(legal, GameAPI.Instance.GetPlayer_User_Info().userinfo_data.signature);
            TestGame.NoErrors();
        }

        [Fact]
        public void StageEntryToastsUnmetConditionsOrConfirms_EnteringSavesTheStageAndLoadsGameplay()
        {
            TestGame.ToLobby();
            // Elite 1-2: an elite stage to clear and level 5, both listed (no helper test reaches them).
            Gm.TryOpenStageConfirm("201002");
            Host.Settle();
            Assert.Equal("Text=\"需先通關菁英1-1 森林入口・菁英\\n需要玩家等級5\"", TestGame.Shown("Toast/Toast_Text"));
            Assert.False(Popup("EnterStageConfirm"));

            Gm.TryOpenStageConfirm("main_0101");
            Host.Settle();
            Assert.Equal("Text=\"森林入口\"", TestGame.Shown("Popup_EnterStageConfirm/name_text"));

            int stars = DataManager.Instance.GetAreaStarCount("1");
            // The -1 is a marker: the assert below proves that entering the stage overwrote it
            // with the area's current star count.
            DataManager.Instance.oldAreaStarDic["1"] = -1;
            TestGame.Run("click Popup_EnterStageConfirm/confirm_btn");
            Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
            Assert.Equal(stars, DataManager.Instance.oldAreaStarDic["1"]);
            Assert.Equal("main_0101", DataManager.Instance.GetLastEnteredStageInfo().stageId);
            TestGame.NoErrors();
        }

        [Fact]
        public void FeatureUnlockGreysALockedButtonWithTheLevelHint_AnUnlockedOneRunsItsAction()
        {
            TestGame.ToLobby();
            Transform lobby = GameObject.Find("GameLobby_Main").transform;
            int clicks = 0;
            // CheckUIActive returns the unlock level: 10 for the league, which is locked, and 1
            // for the cave, which is open.
            Assert.Equal(10, Gm.CheckUIActive(lobby.Find("arena_btn").gameObject, go => clicks++, ENUM.UI_ACTIVE_TYPE.PlayerLeague));
            Assert.Equal(1, Gm.CheckUIActive(lobby.Find("cave_btn").gameObject, go => clicks += 10, ENUM.UI_ACTIVE_TYPE.SevanaCave));
            Host.Settle();
            Assert.Equal("Text=\"Lv.10開放\"", TestGame.Shown("GameLobby_Main/arena_btn/unLockTip/Tip_Text"));
            Assert.Null(TestGame.Shown("GameLobby_Main/cave_btn/unLockTip"));

            // The arena action adds 1 and the cave action adds 10. A total of 10 therefore proves
            // that only the cave action ran; 11 would mean the locked one ran too.
            TestGame.Run("click GameLobby_Main/arena_btn", "click GameLobby_Main/cave_btn");
            Assert.Equal(10, clicks);
            Assert.False(Gm.UIAchieveActiveLv(ENUM.UI_ACTIVE_TYPE.PlayerLeague));
            Assert.True(Gm.UIAchieveActiveLv(ENUM.UI_ACTIVE_TYPE.SevanaCave));
            TestGame.NoErrors();
        }

        [Fact]
        public void GoToLinksOpenTheirPanelsOrToastTheLevelGate_TravelShopOnlyOnceOpen()
        {
            TestGame.ToLobby();
            Gm.MoveByTypeAndValue((int)ENUM.BUTTON_GOTO_TYPE.CHALLENGE, "1");   // arena, level 10
            Host.Settle();
            Assert.Equal("Text=\"鬥技場Lv.10開放\"", TestGame.Shown("Toast/Toast_Text"));
            // Two seconds pass before the next link, so the toast read next is the new one.
            EngineHost.Run(2f);
            Gm.MoveByTypeAndValue((int)ENUM.BUTTON_GOTO_TYPE.PRACTICE, "5");    // walk, level 30
            Host.Settle();
            Assert.Equal("Text=\"散步Lv.30開放\"", TestGame.Shown("Toast/Toast_Text"));

            Gm.MoveByTypeAndValue((int)ENUM.BUTTON_GOTO_TYPE.CHALLENGE, "4");   // cave, level 1
            Host.Settle();
            Assert.Equal(ENUM.GamePanelType.Cave, GamePanelManager.Instance.CurrentPanel.type);
            Gm.MoveByTypeAndValue((int)ENUM.BUTTON_GOTO_TYPE.STORE, "1");
            Host.Settle();
            Assert.Equal(ENUM.GamePanelType.Shop, GamePanelManager.Instance.CurrentPanel.type);
            Gm.MoveByTypeAndValue((int)ENUM.BUTTON_GOTO_TYPE.MEMBER, "4");      // bond, level 1
            // Both pop-ups open together; the two escapes below close them.
            Gm.MoveByTypeAndValue((int)ENUM.BUTTON_GOTO_TYPE.BUY_AP, "0");
            Host.Settle();
            Assert.True(Popup("Relationship"));
            Assert.True(Popup("BuyAp"));
            TestGame.Run("key escape", "key escape");

            // The closed travelling shop toasts the translated text, not the key.
            EngineHost.Run(2f);
            Gm.MoveByTypeAndValue((int)ENUM.BUTTON_GOTO_TYPE.STORE, "6");
            Host.Settle();
            Assert.Equal("Text=\"旅行商人尚未出現\"", TestGame.Shown("Toast/Toast_Text"));

            // Every 10th stage win opens it; the lobby then refetches the shop, hints at it, and the link opens it.
            // (Other tests win stages of the same player: only a first win here when 1-1 is not cleared.)
            TestGame.Run("request Player_Stage");
            // A sweep needs a cleared stage (801 otherwise), so 1-1 is won first when it has no
            // stars yet.
            if (DataManager.Instance.GetStageStarCount("main_0101") == 0)
            {
                Gm.Player_Stage_Victory(new[] { 1, 1, 1 }, 100);
                Host.Settle();
            }
            // Earlier wins by other tests are unknown, so the 10th win may come on any pass; the
            // loop stops as soon as the flag is set.
            for (int i = 0; i < 10 && !DataManager.Instance.shouldGetTravelShopDataInGameLobby; i++)
            {
                Gm.Player_Stage_sweep("main_0101", 1);
                Host.Settle();
            }
            Assert.True(DataManager.Instance.shouldGetTravelShopDataInGameLobby);
            TestGame.Run("open GamePanelType.GameLobby");
            // Opening the lobby consumes the flag.
            Assert.False(DataManager.Instance.shouldGetTravelShopDataInGameLobby);
            Assert.NotNull(TestGame.Shown("GameLobby_Main/travelShopHint_obj"));
            Gm.MoveByTypeAndValue((int)ENUM.BUTTON_GOTO_TYPE.STORE, "6");
            Host.Settle();
            Assert.Equal(ENUM.GamePanelType.TravelShop, GamePanelManager.Instance.CurrentPanel.type);
            TestGame.NoErrors();
        }

        [Fact]
        public void Formulas_AttributeCostsSkillValuesAttributeNamesAndCharacterPicture()
        {
            TestGame.ToLobby();
            Assert.Equal(1.5333f, Gm.GetAttributeValue(1f, 0, 4));              // 1 + 16/30, 4 decimals
            Assert.Equal(600L, Gm.GetLvUpExpCost(4));
            Assert.Equal(782, Gm.GetGuildGoldCost(3));                          // 782.4
            Assert.Equal(15, Gm.GetUpgradeItemCost(1));                         // 15.44

            Assert.Equal("180", Gm.SwitchSkillContentValue(0, 2, 3, "1006"));   // a + 2b
            Assert.Equal("1.2", Gm.SwitchSkillContentValue(1, 2, 3, "1006"));   // f + 2g
            Assert.Equal("12", Gm.SwitchSkillContentValue(2, 3, 3, "1006"));    // c + 2e
            Assert.Equal("8", Gm.SwitchSkillContentValue(3, 2, 1, "1006"));     // not owned: skill_cd
            Assert.Equal("0", Gm.SwitchSkillContentValue(4, 2, 1, "1006"));

            Assert.Equal("戰力", Gm.GetCharAttributeStr(33));
            // An id that is not a number does not throw; it yields the string asserted here.
            Assert.Equal("036000000", Gm.GetCharAttributeStr("x"));

            // One RawImage is reused for both display types. The second call must set position and
            // scale afresh, with no carry-over from the first.
            RawImage picture = new GameObject("Character_Texture").AddComponent<RawImage>();
            Gm.SetCharTexture(ENUM.CharDisplayType.narrow, "1001", picture);
            Assert.Equal(new Vector2(10f, -40f), picture.GetComponent<RectTransform>().anchoredPosition);
            Assert.Equal(0.8f, picture.transform.localScale.x, 3);
            Gm.SetCharTexture(ENUM.CharDisplayType.wide, "1001", picture);
            Assert.Equal(new Vector2(10f, -60f), picture.GetComponent<RectTransform>().anchoredPosition);
            Assert.Equal(1f, picture.transform.localScale.x, 3);
            TestGame.NoErrors();
        }

        [Fact]
        public void SaveFileWritesTheTextEncryptedIntoData_ASecondSaveReplacesIt()
        {
            TestGame.ToLobby();
            string path = Path.Combine(Application.persistentDataPath, "Data", "party.txt");
            Gm.SaveFile("{\"party\":[1001,1002]}", "party.txt");
            // The plain text must not appear in the file, because the content is stored encrypted.
            Assert.DoesNotContain("party", File.ReadAllText(path));
            Gm.SaveFile("{\"party\":[1003]}", "party.txt");

            // Decryption mirrors the save: AES-CBC over Base64 text, with key and IV each the
            // 16-byte MD5 of GameAPI.KEY and GameAPI.IV, which makes it AES-128.
            using (Aes aes = Aes.Create())
            {
                aes.Key = MD5.HashData(Encoding.UTF8.GetBytes(GameAPI.KEY));
                aes.IV = MD5.HashData(Encoding.UTF8.GetBytes(GameAPI.IV));
                byte[] cipher = Convert.FromBase64String(File.ReadAllText(path));
                // Only the second content decrypts, so a save overwrites the file and does not
                // append to it.
                Assert.Equal("{\"party\":[1003]}", Encoding.UTF8.GetString(aes.DecryptCbc(cipher, aes.IV)));
            }
        }

        [Fact]
        public void FriendApStageWinAndSweepUpdateTheCachedPlayer_RefusalsChangeNothing()
        {
            TestGame.ToLobby();
            // The item cache must be loaded so the sweep loot can be checked per item against it.
            TestGame.Run("request Player_Item");
            string friend = NewFriend();
            int ap = TestGame.Me.ap;
            Gm.Friend_Receiveap(friend);
            Host.Settle();
            Assert.Equal(ap + 5, TestGame.Me.ap);
            Gm.Friend_Receiveap(friend);                                        // once a day (904)
            Gm.Friend_Receiveap(GameAPI.Instance.GetLogin().uid);               // not from oneself (604)
            Host.Settle();
            // Neither refusal changes AP.
            Assert.Equal(ap + 5, TestGame.Me.ap);

            bool won = false;
            Gm.Player_Stage_Victory(new[] { 1, 1, 1 }, 100, () => won = true);
            Host.Settle();
            Assert.True(won);

            bool swept = false;
            Gm.Player_Stage_sweep("201002", 1, () => swept = true);              // not cleared (801)
            Host.Settle();
            Assert.False(swept);

            long gold = TestGame.Me.gold;
            // This is a copy, because the cached dictionary itself changes once the sweep lands.
            var before = GameAPI.Instance.GetPlayer_Item().item_data.ToDictionary(e => e.Key, e => e.Value);
            Gm.Player_Stage_sweep("main_0101", 2, () => swept = true);
            Host.Settle();
            Assert.True(swept);
            var loot = GameAPI.Instance.GetPlayer_Stage_Sweep().stage_loot.SelectMany(l => l).ToList();
            // The two sweeps return four loot entries in total.
            Assert.Equal(4, loot.Count);
            // Currency loot is added to gold, item loot to the item cache, and gold never appears
            // as an item.
            Assert.Equal(gold + loot.Where(l => l.reward_type == (int)ENUM.ItemOneSlotType.Currency).Sum(l => l.quantity), TestGame.Me.gold);
            foreach (var item in loot.Where(l => l.reward_type == (int)ENUM.ItemOneSlotType.Item).GroupBy(l => l.reward_id))
            {
                int had;
                before.TryGetValue(item.Key, out had);
                Assert.Equal(had + item.Sum(l => l.quantity), GameAPI.Instance.GetPlayer_Item().item_data[item.Key]);
            }
            Assert.False(GameAPI.Instance.GetPlayer_Item().item_data.ContainsKey("gold"));
            TestGame.NoErrors();
        }

        [Fact]
        public void SmallBannersLobbyIconsRedPointAndFirstPurchase_ReadWhatTheServerSent()
        {
            TestGame.ToLobby();

            // Small banners: the latest end time of those running.
            bool done = false;
            Gm.System_Get_Small_Banner(() => done = true);
            Host.Settle();
            Assert.True(done);
            // Of the running banners, the one with the latest end time wins.
            Assert.Equal(GameAPI.Instance.GetSystem_Get_Banner().banner_data.Values.Max(b => b.end_time), Gm.GetSmallBannerEndTime());
            Assert.True(Gm.GetSmallBannerEndTime() > Utility.GetUtcTimestamp());

            // Lobby icons: the latest end, first_topup and icons without an end left out.
            Gm.GetEvent_Lobby_Icon_List();
            Host.Settle();
            var icons = GameAPI.Instance.GetEvent_Lobby_Icon_List().lobby_icons;
            Assert.True(icons.ContainsKey("first_topup"));
            Assert.Equal(icons.Where(i => i.Key != "first_topup").Max(i => i.Value.end_at), Gm.GetLobbyIconEndTime());

            // The shop red point: a time already past is ignored, a near one lights it once passed.
            Gm.RegisterOpenShopStoreRedPoint(Utility.GetTimestamp(DateTime.Now) - 5);
            EngineHost.Run(1f);
            Assert.False(Gm.openShopStoreRedPoint);
            Gm.RegisterOpenShopStoreRedPoint(Utility.GetTimestamp(DateTime.Now) + 1);
            // The check reads the device clock, so this waits up to 3 real seconds.
            for (int i = 0; i < 30 && !Gm.openShopStoreRedPoint; i++)                // the device clock
            {
                System.Threading.Thread.Sleep(100);
                EngineHost.Frame();
            }
            Assert.True(Gm.openShopStoreRedPoint);

            // First purchase: shown once, only when flagged for this player and the server says so.
            TestGame.Run("request Event_Firstv2_Transaction");
            Gm.CheckShowNewFirstPurchsePopup();
            Host.Settle();
            // No pop-up appears while the per-player pref is unset, whatever the server sent.
            Assert.False(Popup("NewFirstPurchase"));
            // The pref key includes the player uid, so the flag belongs to this player only.
            ObscuredPrefs.SetBool(CONST.Player_Perfs_Keys_Show_New_First_Purchase_Popup + CONST.Player_Uid, true);
            Gm.CheckShowNewFirstPurchsePopup();
            Host.Settle();
            Assert.True(Popup("NewFirstPurchase"));
            TestGame.Run("key escape");
            // Once closed, the pop-up does not come back.
            Gm.CheckShowNewFirstPurchsePopup();
            Host.Settle();
            Assert.False(Popup("NewFirstPurchase"));
            TestGame.NoErrors();
        }
    }
}
