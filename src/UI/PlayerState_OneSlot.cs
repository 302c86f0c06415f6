using System.Collections.Generic;
using UnityEngine;
using ElneRo;

/// <summary>
/// One row of the profile's info list, chosen by row index: 0 level, 1 player id (own profile
/// only), 2 power, 3 guild, 4 furthest main stage. Values come from the fetched profile.
/// </summary>
public class PlayerState_OneSlot : MonoBehaviour
{
    /// <summary>
    /// data[0] is the row index.
    /// </summary>
    public void SetPlayerStateInfo(object[] data)
    {
        int row = data[0].LoadInt();
        APIClass.Player_User_Info.UserInfo_Data info = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Info().userinfo_data;
        string title = string.Empty;
        string value = string.Empty;

        switch (row)
        {
            case 0:
                title = Localization.GetString("021000002");
                value = info.level.ToString();
                break;
            case 1:
                title = Localization.GetString("032000008");
                value = MonoBehaviourSingleton<GameAPI>.Instance.PlatformID;
                break;
            case 2:
                title = Localization.GetString("021000017");
                value = info.unit_total_power.ToString();
                break;
            case 3:
                title = Localization.GetString("021000003");
                value = info.guild_name.StringCheck() ? info.guild_name : Localization.GetString("021000015");
                break;
            case 4:
                title = Localization.GetString("021000004");
                value = GetStageName(info.main_stage);
                break;
        }
        MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(gameObject, title, value);
    }

    /// <summary>
    /// Normal-area stages get the area prefix; no recorded stage counts as the first one.
    /// </summary>
    private string GetStageName(string stageId)
    {
        if (!stageId.StringCheck())
        {
            stageId = "main_0101";
        }
        Dictionary<string, MasterClass.Stage_Data> stageData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data);
        if (stageData == null || !stageData.ContainsKey(stageId))
        {
            return string.Empty;
        }
        string areaHead = MonoBehaviourSingleton<DataManager>.Instance.GetStageAreaType(stageId) == ENUM.AreaType.Normal ? Localization.GetString("010000047") : string.Empty;
        return areaHead + Localization.GetString(stageData[stageId].name) + " " + Localization.GetString(stageData[stageId].sub_title);
    }
}
