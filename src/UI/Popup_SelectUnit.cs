using System;
using System.Collections.Generic;
using UnityEngine;
using ElneRo;

/// <summary>
/// Older unit picker (PopPanelType.SelectUnit): one row (Unit_OneSlot, a copy of unitOneSlot_obj)
/// per owned unit; the rows ask it whether a unit is out exploring and where it stands in the
/// player's party in use.
/// </summary>
public class Popup_SelectUnit : GamePanel
{
    public GameObject unitOneSlot_obj;

    private const string UNIT_ITEM_TAG = "SELECTUNIT_ITEM_TAG";
    private List<GameObject> m_SlotList = new List<GameObject>();
    private ENUM.SelectType m_SelectType = ENUM.SelectType.Unit;

    /// <summary>
    /// What the rows pick for (SelectType).
    /// </summary>
    public override void SetInfo(params object[] _data)
    {
        m_SelectType = (ENUM.SelectType)_data[0];
    }

    /// <summary>
    /// Puts up one row per owned unit; a row's button plays its use animation.
    /// </summary>
    public override void In()
    {
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(UNIT_ITEM_TAG, m_SlotList);
        foreach (string id in MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data.Keys)
        {
            GameObject slot = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(UNIT_ITEM_TAG, unitOneSlot_obj, m_SlotList);
            slot.name = id;
            Unit_OneSlot row = slot.GetComponent<Unit_OneSlot>();
            row.SetInfo(id, MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().use_party, m_SelectType, row.UseAnimation);
            slot.SetActive(true);
        }
        base.In();
    }

    /// <summary>
    /// True when the unit is on the current explore list.
    /// </summary>
    public bool CheckIsExploring(int unitId)
    {
        APIClass.Explore_Get_Explore_List explore = MonoBehaviourSingleton<GameAPI>.Instance.GetExplore_Get_Explore_List();
        return explore != null && explore.unit_id_list != null && Array.IndexOf(explore.unit_id_list, unitId.ToString()) > -1;
    }

    /// <summary>
    /// Slot index of the unit in the party in use, -1 when it is not in it.
    /// </summary>
    public int CheckParty(int unitId)
    {
        APIClass.Player_Party party = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party();
        string partyKey = party == null ? null : party.use_party.ToString();
        if (partyKey == null || party.party_data == null || !party.party_data.ContainsKey(partyKey))
        {
            return -1;
        }
        return Array.IndexOf(party.party_data[partyKey], unitId);
    }
}
