/*
 * Lists the rewards for the current cave floor. In loads the gift box reward master table and
 * calls SetDropInfo, which first returns the earlier slots to the pool. It then spawns one
 * Item_OneSlot for each entry of the "cave_reward_<floor>" row, and on floors divisible by 5 it
 * adds one more slot from the "cave_reward_<floor>_1" row. The confirm button and the mask both
 * close the popup, and Out releases the master data listed in resetList.
 */
using ElneRo.GameBase;
using DG.Tweening;
using ElneRo;
using UnityEngine;
using UnityEngine.UI;
using ElneRo.GameSetting;
using System.Collections.Generic;

public class Popup_CaveDrop : GamePanel {
    // =======================================
    // Inspector
    // =======================================

    public Text title_Text;
    public GameObject item_Obj;
    public GameObject confirm_Btn;
    public GameObject mask_Obj;
    /// <summary>
    /// Pool tag shared by the despawn and spawn calls in SetDropInfo, so slots from the previous
    /// open are reused.
    /// </summary>
    public const string DROPITEMLIST = "dropItemList";

    private Dictionary<string, MasterClass.Reward_Data> master_GiftBoxReward;
    public List<GameObject> dropItemList = new List<GameObject>();
    private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();

    void Start() {
        EventListener.Get(confirm_Btn).onClick = OnClickFunction;
        EventListener.Get(mask_Obj).onClick = OnClickFunction;

        title_Text.text = Localization.GetString("031000025");
        confirm_Btn.getComponent<Text>("Text").text = Localization.GetString("016000005");
    }

    void Update() {

    }

    public override void Out(UnityEngine.Events.UnityAction action) {
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
        base.Out(action);
    }

    public override void In() {
        master_GiftBoxReward = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Reward_Data>>(ENUM.MasterData.giftbox_reward_data, resetList);

        SetDropInfo();
        base.In();
    }

    public void SetDropInfo() {
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(DROPITEMLIST, dropItemList);
    	// The row key joins the prefix with today_floor, so floor 7 reads "cave_reward_7". If the
    	// row is missing, the indexer throws.
    	for (int i = 0; i < master_GiftBoxReward["cave_reward_" + MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Current().today_floor].reward_list.Length; i++) {
            MasterClass.Reward_Data.Reward_List_Data mrd = master_GiftBoxReward["cave_reward_" + MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Current().today_floor].reward_list[i];
            GameObject item = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(DROPITEMLIST, item_Obj, dropItemList);

            // Items of type 6 or 4 pass the reward's level as an extra argument; other items and
            // currencies are set without it. A reward of any other type still gets a slot
            // activated, but SetInfo is not called on that slot here.
            if (mrd.type == (int)RewardType.item) {
                if (MonoBehaviourSingleton<DataManager>.Instance.GetItemType(mrd.item_id) == 6 || MonoBehaviourSingleton<DataManager>.Instance.GetItemType(mrd.item_id) == 4) {//裝備或是神器
                    item.GetComponent<Item_OneSlot>().SetInfo(mrd.item_id, mrd.count, mrd.lv, (ENUM.ItemOneSlotType)mrd.type).EnableLongPressShowItemDetail();
                } else {
                    item.GetComponent<Item_OneSlot>().SetInfo(mrd.item_id, mrd.count, (ENUM.ItemOneSlotType)mrd.type).EnableLongPressShowItemDetail();
                }
            } else if (mrd.type == (int)RewardType.currency) {
                item.GetComponent<Item_OneSlot>().SetInfo(mrd.item_id, mrd.count, (ENUM.ItemOneSlotType)mrd.type).EnableLongPressShowItemDetail();
            }
            item.SetActive(true);
        }

        // Every fifth floor adds a bonus slot after the regular ones: floor 10 reads
        // reward_list[0] of "cave_reward_10_1", while floor 12 gives 12 % 5 = 2 and skips it. Only
        // the first entry of the bonus row is shown.
        if (MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Current().today_floor % 5 == 0) {
            MasterClass.Reward_Data.Reward_List_Data mrd = master_GiftBoxReward["cave_reward_" + MonoBehaviourSingleton<GameAPI>.Instance.GetCave_Current().today_floor + "_1"].reward_list[0];
            GameObject item = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(DROPITEMLIST, item_Obj, dropItemList);

            if (mrd.type == (int)RewardType.item) {
                if (MonoBehaviourSingleton<DataManager>.Instance.GetItemType(mrd.item_id) == 6 || MonoBehaviourSingleton<DataManager>.Instance.GetItemType(mrd.item_id) == 4) {//裝備或是神器
                    item.GetComponent<Item_OneSlot>().SetInfo(mrd.item_id, mrd.count, mrd.lv, (ENUM.ItemOneSlotType)mrd.type).EnableLongPressShowItemDetail();
                } else {
                    item.GetComponent<Item_OneSlot>().SetInfo(mrd.item_id, mrd.count, (ENUM.ItemOneSlotType)mrd.type).EnableLongPressShowItemDetail();
                }
            } else if (mrd.type == (int)RewardType.currency) {
                item.GetComponent<Item_OneSlot>().SetInfo(mrd.item_id, mrd.count, (ENUM.ItemOneSlotType)mrd.type).EnableLongPressShowItemDetail();
            }
            item.SetActive(true);
        }
    }

    void OnClickFunction(GameObject btn) {
        if (btn == confirm_Btn || btn == mask_Obj) {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Close);

            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.CaveDrop);
        }
    }
}
