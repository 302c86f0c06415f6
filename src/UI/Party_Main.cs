using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// Party panel (part "Party_Main"): the five members of the party in use (children "Member_0" ..
/// "Member_4" of party_obj, each a CharacterFrame) and the party's power.
/// </summary>
public class Party_Main : GamePanel
{
    public GameObject party_obj;
    public Text power_text;

    private const int MEMBER_COUNT = 5;

    /// <summary>
    /// Redraws the party from the cached party data (changed locally by the caller); the slot that
    /// just got unitId is marked as selected.
    /// </summary>
    public void SetAllInfo(string unitId, int slotIndex)
    {
        APIClass.Player_Party party = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party();
        string partyKey = party.use_party.ToString();
        int[] members = party.party_data.ContainsKey(partyKey) ? party.party_data[partyKey] : new int[MEMBER_COUNT];

        for (int i = 0; i < MEMBER_COUNT; i++)
        {
            GameObject member = Utility.GetGameObject(party_obj, "Member_" + i);
            string memberId = i < members.Length ? members[i].ToString() : string.Empty;
            member.GetComponent<CharacterFrame>().SetInfo(memberId);
            Utility.GetGameObject(member, "Select_Image").SetActive(i == slotIndex && memberId == unitId);
        }
        power_text.text = Localization.GetString("036000119") + MonoBehaviourSingleton<DataManager>.Instance.GetPartyPower(partyKey);
    }
}
