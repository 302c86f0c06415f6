/*
 * Works out one party slot's unit id, level, star and quality when the object is constructed. If
 * isSelf is set, it reads the local player's active party and units; otherwise it reads the team
 * info fetched for another player. Values are fixed after construction and exposed read-only.
 */
using ElneRo;
using ENUM;

public class Temp_PartyUnit
{
    /// <summary>
    /// Stays empty when the slot has no unit, and the levels then stay 0.
    /// </summary>
    private string m_id = string.Empty;
    private int m_lv;
    private int m_star_lv;
    private int m_quality_lv;

    private int m_index;
    private bool m_isSelf;

    public Temp_PartyUnit(bool _isSelf, int _index)
    {
        m_isSelf = _isSelf;
        m_index = _index;
        CheckPartyUnit();
    }

    public string id
    {
        get
        {
            return m_id;
        }
    }

    public int lv
    {
        get
        {
            return m_lv;
        }
    }

    public int star_lv
    {
        get
        {
            return m_star_lv;
        }
    }

    public int quality_lv
    {
        get
        {
            return m_quality_lv;
        }
    }

    #region private function

    private void CheckPartyUnit()
    {
        if (m_isSelf)
        {
            string partyKey = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().use_party.ToString();
            // Parties are keyed by the active party number as a string, and m_index picks the slot
            // within that party.
            m_id = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[partyKey][m_index].ToString();
            APIClass.Player_Unit.Unit_Data data = GetUnitData(m_id);
            // Null when the id fails IsValidID, e.g. "0" for an empty slot, which leaves the
            // levels at 0.
            if (data != null)
            {
                m_lv = data.lv;
                m_star_lv = data.star_lv;
                m_quality_lv = data.quality_lv;
            }
        }
        else
        {
            // An index past the team length leaves the id empty and the levels 0.
            if (m_index < MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Teaminfo().teaminfo_data.Length)
            {
                APIClass.Player_User_Teaminfo.Teaminfo_Data data = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Teaminfo().teaminfo_data[m_index];
                m_id = data.unit_id;
                m_lv = data.lv;
                m_star_lv = data.star_lv;
                m_quality_lv = data.quality_lv;
            }
        }
    }

    private APIClass.Player_Unit.Unit_Data GetUnitData(string id)
    {
        if (IsValidID(id))
        {
            return MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[id];
        }
        else
        {
            return null;
        }
    }

    private bool IsValidID(string id)
    {
        // Rejects "0" as well as whatever StringCheck rejects.
        return id.StringCheck() && id != "0";
    }

    #endregion
}
