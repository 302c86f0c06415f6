/*
 * Runs the unit-selection popup in leader mode, where exactly one unit is marked as the player's
 * leader. The current leader id is read as a string from GameAPI's user info and compared as a
 * string with slot names. Clicking a different slot moves the mark and redraws the old and new
 * slots. On close or back, an unchanged choice simply closes the popup. A changed choice calls
 * Player_Set_Leader, and only on success does it update the cached leader, call the callback and
 * close.
 */
using UnityEngine;
using UnityEngine.Events;
using ElneRo;
using APIClass;

public class SelectLeader : ISelectUnitType {
    private SelectUnitView view;
    /// <summary>
    /// Leader id as a string, matched against slot GameObject names; it is parsed with int.Parse
    /// before it goes to the view or the server, so it must be numeric.
    /// </summary>
    private string nowLeaderId;
    private string defaultLeaderId;
    private UnityAction<string> callback_action;
    private readonly string[] outLine_colors = new string[] { "1F4C74FF", "6D2319FF" };
    /// <summary>
    /// A one-element array, so the view receives the leader in the same array form it gets for
    /// multi-unit parties.
    /// </summary>
    private int[] partyList = new int[1];

    public SelectLeader(SelectUnitView _view, params object[] _data) {
        view = _view;
        this.nowLeaderId = userInfoData.leader_unit;
        this.defaultLeaderId = this.nowLeaderId;
        // The callback is taken from _data[1] and must be a UnityAction<string> or the cast
        // throws.
        callback_action = (UnityAction<string>)_data[1];
        RegisterBtnEvent();
    }

    private Player_User_Info.UserInfo_Data userInfoData {
        get {
            return MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Info().userinfo_data;
        }
    }

    public override void RegisterBtnEvent() {
        EventListener.Get(view.close_btn).onClick = this.OnClick;
        MonoBehaviourSingleton<GameManager>.Instance.onBack = this.OnBack;
    }

    public override void SetOneSlotDefaultStatus() {
        for (int i = 0; i < view.unitOneSlot_class.m_oneSlot_list.Count; i++) {
            string id = view.unitOneSlot_class.GetOneSlotGameObject(i).name;
            UpdateOneSlotStatus(id);
        }
        partyList[0] = int.Parse(nowLeaderId);
        view.UpdatePartyList(partyList);
        view.SetTargetObjList();
    }

    public override void UpdateOneSlotStatus(string _id) {
        // All three choices depend on the same string comparison with nowLeaderId, so the blue
        // style, its label and the first outline color always go together on the leader slot.
        string btnBg = (_id == nowLeaderId) ? CONST.COMMON_BUTTON_BLUE_TYPE_TWO : CONST.COMMON_BUTTON_RED_TYPE_TWO;
        string text = (_id == nowLeaderId) ? Localization.GetString("026000051") : Localization.GetString("026000052");
        string outLine = (_id == nowLeaderId) ? outLine_colors[0] : outLine_colors[1];

        SetOneSlotBtnUI(_id, btnBg, text, outLine);
    }

    public void SetOneSlotBtnUI(string _id, string _btnBg, string _btnText, string _outLineColor) {
        view.UpdateOneSlotUI(_id, _btnBg, _btnText, _outLineColor, "FFFFFFFF", null);
        // The leader icon is shown only on the slot whose id equals nowLeaderId.
        view.UpdateOneSlotStatus(_id, "LeaderIcon_Image", new Vector3(0.5f, 0.5f, 1f), (nowLeaderId == _id));
    }

    public override void CheckIsHaveUpdate() {
        if (defaultLeaderId == nowLeaderId) {
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.NewSelectUnit);
        }
        else {
            // On success the new leader is written into two cached records: the user info keeps it
            // as a string and the Me data as an int. The popup closes only inside this success
            // branch.
            MonoBehaviourSingleton<GameAPI>.Instance.Player_Set_Leader(int.Parse(nowLeaderId), (isSuccess, errorCode, user_data) => {
                if (isSuccess) {
                    MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_User_Info().userinfo_data.leader_unit = nowLeaderId;
                    MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.leader_unit = int.Parse(nowLeaderId);

                    if (callback_action != null) {
                        callback_action(nowLeaderId);
                    }

                    MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.NewSelectUnit);
                }
            }, true, null);
        }
    }

    public override void OnOneSlotClick(string _id) {
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Common);

        // nowLeaderId is set before both redraws because UpdateOneSlotStatus compares each id with
        // it. The new slot and then the previous one are redrawn, and the single-entry partyList
        // is updated for the view.
        if (_id != nowLeaderId) {
            string preLeaderId = nowLeaderId;
            nowLeaderId = _id;
            UpdateOneSlotStatus(_id);
            UpdateOneSlotStatus(preLeaderId);
            partyList[0] = int.Parse(nowLeaderId);
            view.UpdatePartyList(partyList);
        }
    }

    public override void OnClick(GameObject _btn) {
        string soundId = _btn == view.close_btn ? CONST.SE_Close : CONST.SE_Common;
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(soundId);

        if (_btn == view.close_btn) {
            this.CheckIsHaveUpdate();
        }
    }

    public override void OnBack() {
        this.CheckIsHaveUpdate();
    }

    /// <summary>
    /// Clears the view, the callback and the global back handler; the instance should not receive
    /// slot clicks afterward.
    /// </summary>
    public override void Reset() {
        view = null;
        callback_action = null;
        MonoBehaviourSingleton<GameManager>.Instance.onBack = null;
    }
}
