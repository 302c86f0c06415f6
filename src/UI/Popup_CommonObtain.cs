using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ElneRo;

/// <summary>
/// Rewards just obtained (PopPanelType.CommonObtain): one item slot per entry of
/// DataManager.commonObtainItemInfoArray. OK closes, adds the items to the player's cached items
/// when asked, then runs the caller's action.
/// </summary>
public class Popup_CommonObtain : GamePanel
{
    /// <summary>
    /// Slot template (hidden); each reward gets a copy named after its id.
    /// </summary>
    public GameObject item_obj;
    public GameObject ok_btn;

    private const string OBTAIN_ITEM_TAG = "OBTAIN_ITEM_TAG";
    private List<GameObject> m_ItemList = new List<GameObject>();
    private bool m_RefreshLocalPlayerItemData;
    private UnityAction m_ActionAfterClickOK;

    void Awake()
    {
        EventListener.Get(ok_btn).onClick = OnClickFunction;
    }

    public override void SetInfo(params object[] _data)
    {
        m_RefreshLocalPlayerItemData = (bool)_data[0];
        m_ActionAfterClickOK = (UnityAction)_data[1];
    }

    public override void In()
    {
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(OBTAIN_ITEM_TAG, m_ItemList);
        foreach (CLASS.ItemInfo info in MonoBehaviourSingleton<DataManager>.Instance.commonObtainItemInfoArray)
        {
            GameObject node = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(OBTAIN_ITEM_TAG, item_obj, m_ItemList);
            node.name = info.id;
            node.GetComponent<Item_OneSlot>().SetInfo(info.id, info.count, info.lv, info.type);
            node.SetActive(true);
        }
        base.In();
    }

    void OnClickFunction(GameObject btn)
    {
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Common);
        MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.CommonObtain);
        if (m_RefreshLocalPlayerItemData)
        {
            foreach (CLASS.ItemInfo info in MonoBehaviourSingleton<DataManager>.Instance.commonObtainItemInfoArray)
            {
                if (info.type == ENUM.ItemOneSlotType.Item)
                {
                    MonoBehaviourSingleton<DataManager>.Instance.AddPlayerItem(info.id, info.count);
                }
            }
        }
        if (m_ActionAfterClickOK != null)
        {
            m_ActionAfterClickOK();
        }
    }
}
