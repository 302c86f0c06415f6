using ENUM;
using MasterClass;
using ElneRo;
using System.Collections.Generic;

/// <summary>
/// Popup that lists every item the player owns which counts as a stamina (AP) item, one pooled slot
/// per item id.
/// </summary>
public class Popup_RecoverStamina : GamePanel
{
    /// <summary>
    /// for Set Item
    /// </summary>
    public UnityEngine.GameObject itemOneSlot_obj;

    /// <summary>
    /// Pool tag shared by spawn and despawn; both calls must use the same tag or slots leak from
    /// the pool.
    /// </summary>
    readonly string AP_ITEM_TAG = "AP_ITEM_TAG";
    List<UnityEngine.GameObject> item_list = new List<UnityEngine.GameObject>();
    Dictionary<string, Item_Data> item_data;

    public UnityEngine.GameObject close_btn;

    public UnityEngine.UI.Text title_text;
    public UnityEngine.UI.Text tip_text;

    void Awake()
    {
        RegisterBtnEvent();
        SetLocalization();
    }

    void RegisterBtnEvent()
    {
        EventListener.Get(this.close_btn).onClick = OnClickFunction;
    }

    /// <summary>
    /// Collects what SetMasterData loaded so Out can hand the same list back to ResetMasterData.
    /// </summary>
    readonly List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();
    void SetMasterData()
    {
        item_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Item_Data>>(ENUM.MasterData.item_data, resetList);
    }

    void SetLocalization()
    {
        title_text.text = Localization.GetString("1104");
        tip_text.text = Localization.GetString("805020352");
    }

    /// <summary>
    /// Master data is loaded on each open and released in Out, so it must be fetched before the
    /// list is built.
    /// </summary>
    public override void In()
    {
        SetMasterData();
        CreateItemList();
        base.In();
    }

    public override void Out(UnityEngine.Events.UnityAction action = null)
    {
        // Slots go back to the pool before the master data they were built from is reset.
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(AP_ITEM_TAG, item_list);
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
        base.Out(action);
    }

    void CreateItemList()
    {
        // Clears slots left from an earlier open so reopening never duplicates entries.
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(AP_ITEM_TAG, item_list);

        foreach (string id in MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Item().item_data.Keys)
        {
            if (MonoBehaviourSingleton<DataManager>.Instance.CheckItemIsAPItem(id))
            {
                UnityEngine.GameObject node = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(AP_ITEM_TAG, this.itemOneSlot_obj, item_list);
                node.name = id;
                // Pooled slots keep their component between uses, so Initialize runs only the
                // first time a node gets one.
                if (node.GetComponent<APItem_OneSlot>() == null)
                {
                    node.AddComponent<APItem_OneSlot>();
                    node.GetComponent<APItem_OneSlot>().Initialize();
                }
                node.GetComponent<APItem_OneSlot>().SetAPItemInfo(id, 0);
                node.SetActive(true);
            }
        }
    }

    void OnClickFunction(UnityEngine.GameObject btn)
    {
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Close);

        if (btn == this.close_btn)
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.RecoverStamina);
        }
    }
}
