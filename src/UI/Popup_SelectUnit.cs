using System;
using ElneRo;

/// <summary>
/// Older unit picker (PopPanelType.SelectUnit); its rows (Unit_OneSlot) ask it whether a unit is
/// out exploring and where it stands in the player's party in use.
/// </summary>
public class Popup_SelectUnit : GamePanel
{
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
