using System.Collections.Generic;
using System.IO;
using System.Linq;
using MasterClass;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// What the game's scripts rest on, seen through the scripts themselves: prefabs loaded by name, Update,
    /// coroutines and tweens on the frame loop, a pop-up opened through PanelManager, the master data.
    /// </summary>
    public class EngineTests
    {
        [Fact]
        public void MasterTablesAreEmptyBeforeTheDownload_AndHoldTheShippedRowsAfterIt()
        {
            TestGame.Boot();
            MasterDataManager master = MasterDataManager.Instance;
            Assert.Null(master.GetMaster_Data<Dictionary<string, Character_Data>>(ENUM.MasterData.character_data));

            TestGame.Run("click Title_Main/touchButton_Obj", "click AssetMessage/Confirm_Btn");
            JObject shipped = JObject.Parse(File.ReadAllText(DataFile("Master_Data_Char.txt")));
            List<ENUM.MasterData> loaded = new List<ENUM.MasterData>();
            Dictionary<string, Character_Data> characters = master.GetMaster_Data<Dictionary<string, Character_Data>>(ENUM.MasterData.character_data, loaded);
            Assert.Equal(((JObject)shipped["character_data"]).Properties().Select(p => p.Name), characters.Keys);
            Assert.True(characters.Count > 1);
            Assert.Equal(new[] { ENUM.MasterData.character_data }, loaded);
            Assert.Same(characters, master.GetMaster_Data<Dictionary<string, Character_Data>>(ENUM.MasterData.character_data));

            // A screen's release makes the next read a fresh one, from another file as well.
            master.ResetMasterData(loaded);
            Assert.Empty(loaded);
            Assert.NotSame(characters, master.GetMaster_Data<Dictionary<string, Character_Data>>(ENUM.MasterData.character_data));
            Assert.True(master.GetMaster_Data<Dictionary<string, Stage_Data>>(ENUM.MasterData.stage_data).Count > 1);
        }

        [Fact]
        public void ARewoundCharacterTalkWaitsForItsCoroutinesDelayBeforeTalkingAgain()
        {
            TestGame.ToLobby();
            GameObject go = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefabs/CharacterTalk"));
            CharacterTalk talk = go.GetComponent<CharacterTalk>();
            talk.SetTalkInfo("1001", false);
            EngineHost.Run(0.5f);
            Assert.Equal(Vector3.one, go.transform.localScale);

            talk.PauseTalk(true);                             // rewound to the start and paused ...
            talk.PlayTalk(2f);                                // ... until WaitForSeconds(2) has passed
            EngineHost.Run(1.5f);
            Assert.Equal(Vector3.zero, go.transform.localScale);
            Assert.Null(AudioManager.Instance.Voice);
            EngineHost.Run(1f);
            Assert.Equal(Vector3.one, go.transform.localScale);
            Assert.StartsWith("voice_1001_grade1_", AudioManager.Instance.Voice);
            TestGame.NoErrors();
        }

        [Fact]
        public void HoldingADropOfTheCavePreviewOpensItsDetailPopUp_AShortTapDoesNot()
        {
            TestGame.ToLobby();
            TestGame.Run("request Cave_Current", "open CaveDrop");
            TestGame.Run("click Popup_CaveDrop/item_Obj[3]");      // a tap: down and up at once
            Assert.False(PanelManager.Instance.HasPopPanel(ENUM.PopPanelType.CommonInfo));

            EngineHost.Find("Popup_CaveDrop/item_Obj[3]").GetComponent<Item_OneSlot>().OnPointerDown(null);
            EngineHost.Run(0.4f);                                  // held: Update opens the detail after half a second
            Assert.False(PanelManager.Instance.HasPopPanel(ENUM.PopPanelType.CommonInfo));
            EngineHost.Run(0.2f);
            Item_Data fragment = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Item_Data>>(ENUM.MasterData.item_data)["frag_1001"];
            Assert.StartsWith("Text=\"" + ElneRo.Localization.GetString(fragment.name) + " x", TestGame.Shown("Popup_CommonInfo/main_Text"));
            Assert.Equal(ENUM.PopPanelType.CommonInfo, PanelManager.Instance.CurrentPopPanelType);
            TestGame.NoErrors();
        }

        private static string DataFile(string name)
        {
            DirectoryInfo dir = new DirectoryInfo(System.AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "src", "Data", name))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "src", "Data", name);
        }
    }
}
