using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// Forging panel (part "Forging_Main") of one character, opened with its unit id. Holds the master
/// tables its pages read while it is shown, and the star-up page.
/// </summary>
public class Forging_Main : GamePanel
{
    public Text name_text;
    public Forging_CharStarUp charStarUp;

    /// <summary>
    /// Unit id of the character being forged.
    /// </summary>
    public string char_id = string.Empty;

    public Dictionary<string, MasterClass.Character_Data> master_Character;
    public Dictionary<string, MasterClass.Vip_Data> master_VipData;
    public Dictionary<string, MasterClass.Quality_Disp_Data> master_QualityDisp;
    public Dictionary<string, MasterClass.Skill_Data> master_Skill;
    public Dictionary<string, MasterClass.Char_Rarity_Data> master_CharRarity;

    private readonly List<ENUM.MasterData> m_ResetList = new List<ENUM.MasterData>();

    public override void SetInfo(params object[] _data)
    {
        char_id = _data[0].LoadString();
    }

    public override void In()
    {
        MasterDataManager masterData = MonoBehaviourSingleton<MasterDataManager>.Instance;
        master_Character = masterData.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(ENUM.MasterData.character_data, m_ResetList);
        master_VipData = masterData.GetMaster_Data<Dictionary<string, MasterClass.Vip_Data>>(ENUM.MasterData.vip_data, m_ResetList);
        master_QualityDisp = masterData.GetMaster_Data<Dictionary<string, MasterClass.Quality_Disp_Data>>(ENUM.MasterData.quality_disp_data, m_ResetList);
        master_Skill = masterData.GetMaster_Data<Dictionary<string, MasterClass.Skill_Data>>(ENUM.MasterData.skill_data, m_ResetList);
        master_CharRarity = masterData.GetMaster_Data<Dictionary<string, MasterClass.Char_Rarity_Data>>(ENUM.MasterData.char_rarity_data, m_ResetList);
        SetCharactertInfo(char_id);
        base.In();
    }

    public override void Out(UnityAction action = null)
    {
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(m_ResetList);
        base.Out(action);
    }

    /// <summary>
    /// Selects the character and refreshes its name and the star-up page.
    /// </summary>
    public void SetCharactertInfo(string charId)
    {
        char_id = charId;
        if (master_Character == null || !master_Character.ContainsKey(char_id))
        {
            return;
        }
        name_text.text = Localization.GetString(master_Character[char_id].name);
        charStarUp.SetFragmentInfo();
    }
}
