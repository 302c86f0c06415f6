/*
 * Shows a player's profile popup, for the local player or for another player chosen by uid.
 * SetInfo must run before In: it stores the uid and whether it matches the logged-in uid, and that
 * flag decides which edit controls appear and where party data comes from. In requests the
 * profile, then fills the header and state rows through SetUI. For another player it requests
 * their team before building the party slots, so base.In runs only once the party exists.
 * Signature edits go through ValueCheck, and Out destroys both slot sets.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

using ElneRo;


public class Popup_PlayerInfo : GamePanel
{
    /// <summary>
    /// Slot containers built in Awake: stateOneSlot_class holds the five state rows and
    /// partyOneSlot_class the five party frames.
    /// </summary>
    private IOne_Slot stateOneSlot_class;
    private IOne_Slot partyOneSlot_class;

    public GameObject close_btn;

    public GameObject editName_btn;

    public GameObject editLeader_btn;

    public GameObject state_obj;

    public GameObject partyMember_obj;

    public Text title_text;

    public Text name_text;

    public InputField introduction_field;

    public CharacterFrame leaderIcon_image;

    private APIClass.Player_User_Info.UserInfo_Data userInfoData;
    private string uid;
    private bool isSelf;

    /// <summary>
    /// Together with _byte this sets the signature limit passed to CheckTextBytes: 3 * 30 = 90.
    /// </summary>
    private int max_textCount = 30;
    private int _byte = 3;

    private void Awake()
    {
        RegisterBtnEvent();
        SetLocalization();

        InitOneSlot();
    }

    private void RegisterBtnEvent()
    {
        // All three buttons share OnClick, which tells them apart by reference.
        EventListener.Get(close_btn).onClick = OnClick;
        EventListener.Get(editName_btn).onClick = OnClick;
        EventListener.Get(editLeader_btn).onClick = OnClick;
        // Validation and submission run when editing ends, not on each keystroke.
        introduction_field.onEndEdit.AddListener((string text) => {
            ValueCheck(introduction_field);
        });
    }

    private void SetLocalization()
    {
        editLeader_btn.GetComponent<Text>("Btn_Text").text = Localization.GetString("021000013");
    }
    
    private void InitOneSlot()
    {
        stateOneSlot_class = new IOne_Slot("PLAYERSTATE_ITEM_TAG", state_obj);
        partyOneSlot_class = new IOne_Slot("PLAYERINFO_PARTY_ITEM_TAG", partyMember_obj);
    }

    public override void In()
    {
        // The panel is shown only after the requests succeed; on a failed request base.In is never
        // called.
        MonoBehaviourSingleton<GameAPI>.Instance.Player_User_Info(uid, (bool isSuccess, int errorCode, object userData) => {
            if (isSuccess)
            {
                SetUI();
                if(!isSelf)
                {
                    // Another player's party needs their team info, so showing the panel waits for
                    // OnPlayer_User_Teaminfo; the team id comes from the user info just loaded.
                    MonoBehaviourSingleton<GameAPI>.Instance.Player_User_Teaminfo(userData.LoadString(), int.Parse(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Info().userinfo_data.used_team_id), OnPlayer_User_Teaminfo, true, null);
                }
                else
                {
                    CreateParty();
                    base.In();
                }
            }
        }, true, uid);
    }

    public override void Out(UnityAction action)
    {
        stateOneSlot_class.OnDestroy();

        partyOneSlot_class.OnDestroy();

        base.Out(action);        
    }

    public override void SetInfo(params object[] _data)
    {
        // Expects the target uid as the first argument; if it equals the logged-in uid, every
        // later step takes the self path.
        uid = _data[0].LoadString();      
        isSelf = MonoBehaviourSingleton<GameAPI>.Instance.GetLogin().uid == uid;
    }

    private void SetUI()
    {
        // Reads the cached result of the Player_User_Info request made in In, so SetUI must run
        // after that request succeeds.
        userInfoData = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Info().userinfo_data;

        string title_id = isSelf ? "021000001" : "021000014";
        title_text.text = Localization.GetString(title_id);
        name_text.text = MonoBehaviourSingleton<DataManager>.Instance.GetNickName(userInfoData.nickname);

        editName_btn.SetActive(isSelf);
        editLeader_btn.SetActive(isSelf);
        introduction_field.enabled = isSelf;
        // An empty signature is shown as a localized placeholder instead.
        introduction_field.text = userInfoData.signature == string.Empty ? Localization.GetString("021000016") : userInfoData.signature;

        leaderIcon_image.SetInfo(userInfoData.leader_unit, userInfoData.leader_unit_lv, userInfoData.leader_unit_star_lv, userInfoData.leader_unit_quality_lv);

        CreateState();
    }

    public void UpdateNickName(string nickName)
    {
        name_text.text = nickName;
    }

    public void UpdateLeader(string unit_id)
    {
        leaderIcon_image.SetInfo(unit_id);
    }

    public void ValueCheck(InputField target)
    {
        // An empty field is replaced with the placeholder before the checks, so the placeholder
        // itself is what gets validated and sent.
        if(target.text == string.Empty)
        {
            target.text = Localization.GetString("021000016");
        }

        // The limit is _byte * max_textCount = 90; longer text shows a message and nothing is
        // sent.
        if (!MonoBehaviourSingleton<GameManager>.Instance.CheckTextBytes(target.text, _byte * max_textCount))
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("021000012"), MessageType.Confirm);
            return;
        }

        if(!MonoBehaviourSingleton<GameManager>.Instance.CheckTextLegal(target.text))
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("024000036"), MessageType.Confirm);
            return;
        }

        // The text also goes as user data, so OnPlayerSetSignature can write back exactly what was
        // sent.
        MonoBehaviourSingleton<GameAPI>.Instance.Player_Set_Signature(target.text, OnPlayerSetSignature, false, target.text);
    }

    private void OnPlayer_User_Teaminfo(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            CreateParty();
            base.In();
        }
    }

    private void OnPlayerSetSignature(bool isSuccess, int errorCode, object user_data)
    {
        if (isSuccess)
        {
            introduction_field.text = user_data.LoadString();           
        }
    }

    private void CreateState()
    {
        // Clears earlier rows first, because SetUI runs on every In.
        stateOneSlot_class.OnDestroy();

        for (int i = 0; i < 5; i++)
        {
            // Row 1 is shown only for the local player, and every other row is always shown; e.g.
            // i = 1 with isSelf false gives false || false = false.
            bool isActive = (1 != i || 1 == i && isSelf);
            stateOneSlot_class.OnCreate(false, () => {
                stateOneSlot_class.GetOneSlotComponent<PlayerState_OneSlot>(i).SetPlayerStateInfo(new object[] { i });
            });

            stateOneSlot_class.m_oneSlot_list[i].SetActive(isActive);
        }
    }

    private void CreateParty()
    {
        for (int i = 0; i < 5; i++)
        {
            // Temp_PartyUnit reads slot i from the local party or from the fetched team, depending
            // on isSelf.
            Temp_PartyUnit tmp_unit = new Temp_PartyUnit(isSelf, i);

            partyOneSlot_class.OnCreate(true, () => {

                // An empty id means the slot has no unit, so the frame receives only the id.
                if (tmp_unit.id == string.Empty)
                {
                    partyOneSlot_class.GetOneSlotComponent<CharacterFrame>(i).SetInfo(tmp_unit.id);
                }
                else
                {
                    partyOneSlot_class.GetOneSlotComponent<CharacterFrame>(i).SetInfo(tmp_unit.id, tmp_unit.lv, tmp_unit.star_lv, tmp_unit.quality_lv);
                }
            });
        }
    }

    private void OnClick(GameObject btn)
    {
        // The close button plays the close sound; the edit buttons play the common one.
        string sound = btn == close_btn ? CONST.SE_Close : CONST.SE_Common;
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(sound);

        if (btn == close_btn)
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(popPanelType);
        }
        else if (btn == editName_btn)
        {
            MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.ChangeName, new object[] { ENUM.ChangeNameType.Player, false });
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.ChangeName);
        }
        else if (btn == editLeader_btn)
        {
            // The unit picker receives UpdateLeader as its callback, so the chosen unit id
            // refreshes the leader icon.
            MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.NewSelectUnit, new object[] { ENUM.SelectType.Leader, new UnityAction<string>(UpdateLeader) });
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.NewSelectUnit);
        }
    }
}
