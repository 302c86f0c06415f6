/*
 * Shows a player's profile popup for either the local player or another player, with level, power,
 * guild, furthest main stage, signature and five party icons. SetInfo takes the isSelf flag and
 * the cached user info. In loads three master data tables, first fetches the player's units if
 * they are not cached, then fills every field in SetInfomation and shows the panel. Party icons
 * come from a pool and are kept in a static list that OnOut returns to the pool, while Out
 * releases the master data recorded in resetList. Signature edits go through SendSignature, which
 * checks length and content before sending.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

using ElneRo;


public class Popup_PlayerInfo_BackUp : GamePanel
{
    /// <summary>
    /// Static, so every instance shares this list; it holds the pooled icons spawned by the party
    /// methods until OnOut despawns them.
    /// </summary>
    public static List<GameObject> m_slotObjects = new List<GameObject>();

    public GameObject unitIcon_obj;

    public GameObject stateRoot_obj;

    public GameObject power_obj;

    public GameObject guild_obj;

    public GameObject stage_obj;

    public GameObject playerId_obj;

    public GameObject lv_obj;

    public GameObject changeLeader_btn;

    public GameObject changeName_btn;

    public GameObject back_btn;

    public ScrollRect state_scroll;

    public CharacterFrame leaderIcon_image;

    public Text title_text;

    public Text name_text;

    public Text signatureTip_text;

    public InputField signature_text;
    
    private bool isSelf;

    private APIClass.Player_User_Info userInfo;
    private Dictionary<string, MasterClass.Stage_Data> stage_data;
    private Dictionary<string, MasterClass.Quality_Disp_Data> quality_Disp_Data;
    private Dictionary<string, MasterClass.Character_Data> character_data;
    
    /// <summary>
    /// Pool key used both to spawn and to despawn the party icons.
    /// </summary>
    private readonly string ICON_OBJ_NAME = "UNIT_OBJ";

    /// <summary>
    /// The signature limit passed to CheckTextBytes is _byte * max_textCount = 3 * 30 = 90.
    /// </summary>
    private int max_textCount = 30;
    private readonly int maxPartyMember = 5;

    private int _byte = 3;
    /// <summary>
    /// GetMaster_Data fills this with the tables loaded in In, and Out passes it to
    /// ResetMasterData.
    /// </summary>
    private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();

    private void Start()
    {
        RegisterBtnEvent();
        SetUILocalizationLabel();
    }

    public override void In()
    {
        // Master tables are loaded on every In; GetStageName needs stage_data.
        stage_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data, resetList);
        quality_Disp_Data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Quality_Disp_Data>>(ENUM.MasterData.quality_disp_data, resetList);
        character_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(ENUM.MasterData.character_data, resetList);
        // If units are not cached yet, the rest of In moves to OnGetPlayerUnit, which runs the
        // same two steps on success.
        if (MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit() == null)
        {
            MonoBehaviourSingleton<GameAPI>.Instance.Player_Unit(OnGetPlayerUnit, true);
            return;
        }
        SetInfomation();
        base.In();
    }

    protected override void OnIn()
    {
        // Rebuilds the layout first so the content size is current, then scrolls to the top, since
        // 1 is the top for a vertical ScrollRect.
        LayoutRebuilder.ForceRebuildLayoutImmediate(state_scroll.GetComponent<RectTransform>());
        state_scroll.verticalNormalizedPosition = 1;
    }

    protected override void OnOut()
    {
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(ICON_OBJ_NAME, m_slotObjects);
    }

    public override void Out(UnityAction action)
    {
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
        base.Out(action);
    }

    public override void SetInfo(params object[] _data)
    {
        // The first argument tells whether this is the local player's profile; user info is read
        // from the API cache, so it must be fetched before this call.
        isSelf = _data[0].LoadBool();
        userInfo = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Info();
    }

    private void RegisterBtnEvent()
    {
        EventListener.Get(back_btn).onClick = OnClickFunction;
        EventListener.Get(changeName_btn).onClick = OnClickFunction;
        EventListener.Get(changeLeader_btn).onClick = OnClickFunction;
    }

    private void SetUILocalizationLabel()
    {
        changeLeader_btn.GetComponent<Text>("Btn_Text").text = Localization.GetString("021000013");
    }

    private void SetInfomation()
    {
        string title = string.Empty;
        string signature = string.Empty;
        string power = string.Empty;
        string lv = string.Empty;

        // The player id and signature editing are available only on one's own profile.
        playerId_obj.SetActive(isSelf);
        signature_text.enabled = isSelf;

        // The local player's power, level and party come from local data; another player's come
        // from the fetched user info and team info.
        if (isSelf)
        {
            title = Localization.GetString("021000001");
            MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(playerId_obj, Localization.GetString("032000008"), MonoBehaviourSingleton<GameAPI>.Instance.PlatformID);
            power = MonoBehaviourSingleton<DataManager>.Instance.GetPartyPower().ToString();
            lv = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.level.ToString();
            SetSelfParty();
        }
        else
        {
            title = Localization.GetString("021000014");
            power = userInfo.userinfo_data.unit_total_power.ToString();
            lv = userInfo.userinfo_data.level.ToString();
            SetOtherPlayerParty();
        }

        // An empty signature is shown as a localized placeholder.
        signature = userInfo.userinfo_data.signature == string.Empty ? Localization.GetString("021000016") : userInfo.userinfo_data.signature;

        title_text.text = title;
        name_text.text = MonoBehaviourSingleton<DataManager>.Instance.GetNickName(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Info().userinfo_data.nickname);
        signatureTip_text.text = signature;

        changeLeader_btn.SetActive(isSelf);
        stateRoot_obj.SetActive(true);
        changeName_btn.SetActive(isSelf);

        MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(power_obj, Localization.GetString("021000017"), power);
        MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(lv_obj, Localization.GetString("021000002"), lv);

        stateRoot_obj.transform.localPosition = new Vector3(0, 0, 0);
        signature_text.text = userInfo.userinfo_data.signature;

        string guild = string.Empty;
        // An empty guild name is shown as a localized no-guild text.
        guild = userInfo.userinfo_data.guild_name == string.Empty ? Localization.GetString("021000015") : userInfo.userinfo_data.guild_name;

        MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(guild_obj, Localization.GetString("021000003"), guild);
        MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(stage_obj, Localization.GetString("021000004"), GetStageName());
        signature_text.text = userInfo.userinfo_data.signature;
        leaderIcon_image.SetInfo(userInfo.userinfo_data.leader_unit, userInfo.userinfo_data.leader_unit_lv, userInfo.userinfo_data.leader_unit_star_lv, userInfo.userinfo_data.leader_unit_quality_lv);
    }

    private string GetStageName()
    {
        // With no main stage recorded, the first stage id is used; the id must exist in
        // stage_data, or the Dictionary lookup throws.
        string stageId = userInfo.userinfo_data.main_stage == string.Empty ? "main_0101" : userInfo.userinfo_data.main_stage;
        string stage_name = stage_data[stageId].name;
        string stage_sub_title = stage_data[stageId].sub_title;

        string areaHead = string.Empty;
        // Only normal-area stages get the localized prefix, giving prefix + name + " " + sub
        // title; other area types show just name and sub title.
        if (MonoBehaviourSingleton<DataManager>.Instance.GetStageAreaType(stageId) == ENUM.AreaType.Normal)
        {
            areaHead = Localization.GetString("010000047");
        }

        return areaHead + Localization.GetString(stage_name) + " " + Localization.GetString(stage_sub_title);
    }

    private void SetSelfParty()
    {
        for (int i = 0; i < maxPartyMember; i++)
        {
            // Every slot spawns a pooled icon, even empty ones, so all maxPartyMember (5) icons
            // are despawned together on OnOut.
            GameObject iconObject = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(ICON_OBJ_NAME, unitIcon_obj, m_slotObjects);
            // A unit id of 0, or a slot past the end of unit_list, counts as empty; e.g. a
            // unit_list of length 3 leaves slots 3 and 4 empty.
            if (i < userInfo.userinfo_data.unit_list.Length && userInfo.userinfo_data.unit_list[i] != 0)
            {
                string ID = userInfo.userinfo_data.unit_list[i].ToString();
                // Level, star and quality come from the local unit data, looked up once for each
                // field.
                iconObject.GetComponent<CharacterFrame>().SetInfo(ID, MonoBehaviourSingleton<DataManager>.Instance.GetUnitData(ID).lv,
                    MonoBehaviourSingleton<DataManager>.Instance.GetUnitData(ID).star_lv, MonoBehaviourSingleton<DataManager>.Instance.GetUnitData(ID).quality_lv);
            }
            else
            {
                iconObject.GetComponent<CharacterFrame>().SetInfo(string.Empty);
            }
            iconObject.SetActive(true);
        }
    }

    private void SetOtherPlayerParty()
    {
        APIClass.Player_User_Teaminfo teaminfo = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Teaminfo();
        for (int i = 0; i < maxPartyMember; i++)
        {
            GameObject iconObject = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(ICON_OBJ_NAME, unitIcon_obj, m_slotObjects);
            // Slots past the team's length get an empty frame; team entries carry their own level
            // values.
            if (i < teaminfo.teaminfo_data.Length)
            {
                iconObject.GetComponent<CharacterFrame>().SetInfo(teaminfo.teaminfo_data[i].unit_id, teaminfo.teaminfo_data[i].lv, teaminfo.teaminfo_data[i].star_lv, teaminfo.teaminfo_data[i].quality_lv);
            }
            else
            {
                iconObject.GetComponent<CharacterFrame>().SetInfo(string.Empty);
            }
            iconObject.SetActive(true);
        }
    }

    /// <summary>
    /// The checks run in order: empty, then length, then content. The first failure shows a message
    /// and stops.
    /// </summary>
    public void SendSignature(Text text)
    {
        // An empty text is replaced with the placeholder, which is then validated and sent.
        if (text.text == string.Empty)
        {
            text.text = Localization.GetString("021000016");
        }
        if (!MonoBehaviourSingleton<GameManager>.Instance.CheckTextBytes(text.text, _byte * max_textCount))
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("021000012"), MessageType.Confirm);
            return;
        }
        if (!MonoBehaviourSingleton<GameManager>.Instance.CheckTextLegal(text.text))
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("024000036"), MessageType.Confirm);
            return;
        }
        // The text also goes as user data, so the callback can write back exactly what was sent.
        MonoBehaviourSingleton<GameAPI>.Instance.Player_Set_Signature(text.text, OnPlayerSetSignature, false, text.text);
    }

    public void UpdateNickName(string nickName)
    {
        name_text.text = nickName;
    }

    public void UpdateLeader(string unit_id)
    {
        // Only the unit id is passed, so the icon is not given level, star or quality here.
        leaderIcon_image.SetInfo(unit_id);
    }

    #region API

    private void OnPlayerSetSignature(bool isSuccess, int errorCode, object user_data)
    {
        if (isSuccess)
        {
            // Shows the signature the server accepted.
            signature_text.text = user_data.LoadString();
        }
    }

    /// <summary>
    /// Resumes the In sequence that was deferred while units were fetched; on failure the panel is
    /// not shown.
    /// </summary>
    private void OnGetPlayerUnit(bool isSuccess, int errorCode, object user_data)
    {
        if (isSuccess)
        {
            SetInfomation();
            base.In();
        }
    }
    #endregion

    private void OnClickFunction(GameObject btn)
    {
        string sound = btn == back_btn ? CONST.SE_Close : CONST.SE_Common;
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(sound);

        if (btn == back_btn)
        {
            // Back closes this popup through its PlayerInfo type.
            MonoBehaviourSingleton<GamePanelManager>.Instance.ClosePopup(ENUM.PopPanelType.PlayerInfo);
        }
        else if (btn == changeName_btn)
        {
            // The name editor is opened in player mode, with false as its second setting.
            MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.ChangeName, new object[] { ENUM.ChangeNameType.Player, false });
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.ChangeName);
        }
        else if (btn == changeLeader_btn)
        {
            // Opens the unit picker in leader mode.
            MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.SelectUnit, new object[] { ENUM.SelectType.Leader });
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.SelectUnit);
        }
    }
}
