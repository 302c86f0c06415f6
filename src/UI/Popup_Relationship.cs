using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// Relationship popup of one character (PopPanelType.Relationship, opened with the unit id); shows
/// the grade that the character's favour level has reached.
/// </summary>
public class Popup_Relationship : GamePanel
{
    public Text grade_text;

    private string m_UnitId = string.Empty;
    private readonly List<ENUM.MasterData> m_ResetList = new List<ENUM.MasterData>();

    public override void SetInfo(params object[] _data)
    {
        m_UnitId = _data[0].LoadString();
    }

    public override void In()
    {
        ShowPowerUp();
        base.In();
    }

    public override void Out(UnityAction action = null)
    {
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(m_ResetList);
        base.Out(action);
    }

    /// <summary>
    /// Shows the grade of the unit's current favour level (after a grade-up celebration too).
    /// </summary>
    public void ShowPowerUp()
    {
        APIClass.Player_Unit units = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit();
        Dictionary<string, MasterClass.Intimacy_Lv_Data> intimacyLv = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Intimacy_Lv_Data>>(ENUM.MasterData.intimacy_lv_data, m_ResetList);
        if (units == null || intimacyLv == null || !units.unit_data.ContainsKey(m_UnitId))
        {
            return;
        }
        string favoriteLv = units.unit_data[m_UnitId].favorite_lv.ToString();
        grade_text.text = intimacyLv.ContainsKey(favoriteLv) ? Localization.GetString(intimacyLv[favoriteLv].grade_name) : string.Empty;
    }
}
