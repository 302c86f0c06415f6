/*
 * Runs the unit-selection popup for editing battle parties of five slots each. It edits party_data
 * on GameAPI's Player_Party in place, and keeps per-key copies in defaultPartys so the data can be
 * restored when nothing needs saving. With the shared isCanChangeParty flag from _data[5], the
 * party being edited follows use_party and can be switched through ChangeParty. Without it, the
 * party stays fixed to the key from _data[3]. Every slot edit compacts the party so units come
 * first and zeros fill the end, then redraws the party view. On close or back with at least one
 * unit in the party, changes go to the server and the popup closes when the call succeeds;
 * otherwise the copies are restored and it closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ElneRo;
using APIClass;

public class SelectPartyUnit : ISelectUnitType {
    private SelectUnitView view;
    private UnityAction callback_action;
    private string defaultUseParty;
    /// <summary>
    /// Snapshot of every party at construction, keyed like party_data; it is used to detect edits
    /// and to undo them.
    /// </summary>
    private Dictionary<string, int[]> defaultPartys = new Dictionary<string, int[]>();
    /// <summary>
    /// Filled only in fixed-party mode, with the starting contents of the party under
    /// defaultUseParty.
    /// </summary>
    private int[] defaultParty = new int[5];
    private readonly string useImageName = "Use_Image";
    private readonly string[] outLine_colors = new string[] { "1F4C74FF", "6D2319FF", "000000FF" };
    /// <summary>
    /// False until the first SetOneSlotDefaultStatus, so slots drawn during the first fill use the
    /// view's default-status path.
    /// </summary>
    private bool isOnIn;
    /// <summary>
    /// Set by ChangeParty and cleared again by SetParty, so redraws during a party switch also use
    /// the default-status path.
    /// </summary>
    private bool isChangeParty;

    public SelectPartyUnit(SelectUnitView _view, params object[] _data) {
        view = _view;
        // Static on the base type, so it is shared by all selectors; Reset puts it back to false.
        ISelectUnitType.isCanChangeParty = Utility.LoadBool(_data[5], false);
        // In switchable mode this stores the starting use_party, which CheckIsHaveUpdate compares
        // with and restores on cancel.
        defaultUseParty = ISelectUnitType.isCanChangeParty ? partyData.use_party.ToString() : Utility.LoadString(_data[3], string.Empty);

        foreach (string key in partyData.party_data.Keys) {
            defaultPartys.Add(key, new int[5]);
            Array.Copy(partyData.party_data[key], defaultPartys[key], 5);
        }

        if (!ISelectUnitType.isCanChangeParty) {
            Array.Copy(partyData.party_data[defaultUseParty], defaultParty, 5);
        }
        
        // The callback comes from _data[6] and must be a UnityAction or the cast throws.
        callback_action = (UnityAction)_data[6];
        RegisterBtnEvent();
    }

    private Player_Party partyData {
        get {
            return MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party();
        }
    }

    public override void RegisterBtnEvent() {
        EventListener.Get(view.close_btn).onClick = this.OnClick;
        EventListener.Get(view.left_btn).onClick = this.OnClick;
        EventListener.Get(view.right_btn).onClick = this.OnClick;
        MonoBehaviourSingleton<GameManager>.Instance.onBack = this.OnBack;
    }

    public override void SetOneSlotDefaultStatus() {
        string partyIndex = GetPartyIndex();

        for (int i = 0; i < view.unitOneSlot_class.m_oneSlot_list.Count; i++) {
            string id = view.unitOneSlot_class.GetOneSlotGameObject(i).name;
            UpdateOneSlotStatus(id);
        }
        view.UpdatePartyList(partyData.party_data[partyIndex]);
        view.SetTargetObjList();

        if (!isOnIn) {
            isOnIn = true;
        }
    }

    /// <summary>
    /// For a unit in the party, the view's SetDefaultOneSlotStatus is used while the slots are
    /// first filled or while parties are switched, and UpdateOneSlotStatus otherwise. Units outside
    /// the party always go through UpdateOneSlotStatus with the use mark hidden.
    /// </summary>
    public override void UpdateOneSlotStatus(string _id) {
        string partyIndex = GetPartyIndex();
        bool isInParty = CheckIsInParty(partyIndex, int.Parse(_id));

        if (isInParty) {
            view.UpdateOneSlotUI(_id, CONST.COMMON_BUTTON_BLUE_TYPE_TWO, Localization.GetString("026000045"), outLine_colors[0], "FFFFFFFF", null);
            if (isChangeParty || !isOnIn) {
                view.SetDefaultOneSlotStatus(_id, this.useImageName, new Vector3(0.75f, 0.75f, 1.0f), true);
            }
            else {
                view.UpdateOneSlotStatus(_id, this.useImageName, new Vector3(0.75f, 0.75f, 1.0f), true);
            }
        }
        else {
            view.UpdateOneSlotUI(_id, CONST.COMMON_BUTTON_RED_TYPE_TWO, Localization.GetString("026000046"), outLine_colors[1], "FFFFFFFF", null);
            view.UpdateOneSlotStatus(_id, this.useImageName, new Vector3(0.75f, 0.75f, 1.0f), false);
        }
    }

    private bool CheckIsInParty(string _partyIndex, int _id) {
        return Array.IndexOf(partyData.party_data[_partyIndex], _id) > -1;
    }

    /// <summary>
    /// _index is zero-based while party keys start at 1, so index 0 selects use_party 1. The switch
    /// to use_party and the redraw of all slots happen only when the name of the scroll's first
    /// child's second child equals _index and the first fill has already run; SetParty runs in
    /// every case.
    /// </summary>
    public override void ChangeParty(int _index) {
        if (!isChangeParty) {
            isChangeParty = true;
        }

        if (view.party_scrol.transform.GetChild(0).GetChild(1).name == _index.ToString() && isOnIn) {
            if (ISelectUnitType.isCanChangeParty) {
                partyData.use_party = _index + 1;
            }
            if (isOnIn) {
                this.SetOneSlotDefaultStatus();
            }
        }
        this.SetParty(_index);
    }

    /// <summary>
    /// The party shown comes from GetPartyIndex, not from _index, which only tells the view which
    /// page to update.
    /// </summary>
    private void SetParty(int _index) {
        string partyIndex = GetPartyIndex();
        view.SetPartyUI(_index, partyData.party_data[partyIndex], GetUseCount(partyData.party_data[partyIndex]));
        isChangeParty = false;
    }

    private void EditParty(string _partyIndex, int _targetId, int _id) {
        for (int i = 0; i < partyData.party_data[_partyIndex].Length; i++) {
            if (partyData.party_data[_partyIndex][i] == _targetId) {
                partyData.party_data[_partyIndex][i] = _id;
                break;
            }
        }

        // Compacts the edited party first, then redraws it; key "2" redraws page 1.
        this.SortParty(_partyIndex);
        this.SetParty(int.Parse(_partyIndex) - 1);
    }

    /// <summary>
    /// Moves nonzero ids forward in their order: {0,7,0,3,9} becomes {7,3,9,0,0}.
    /// </summary>
    private void SortParty(string _partyIndex) {
        int[] resultParty = new int[5];
        int index = 0;

        foreach (int unitId in partyData.party_data[_partyIndex]) {
            if (unitId != 0) {
                resultParty[index] = unitId;
                index++;
            }
        }

        Array.Copy(resultParty, partyData.party_data[_partyIndex], 5);
    }

    private string GetPartyIndex() {
        return ISelectUnitType.isCanChangeParty ? partyData.use_party.ToString() : defaultUseParty;
    }

    /// <summary>
    /// Switchable mode sends every party plus use_party; fixed mode sends only the one party under
    /// defaultUseParty.
    /// </summary>
    private void UpdatePartyData() {
        if (ISelectUnitType.isCanChangeParty) {
            MonoBehaviourSingleton<GameAPI>.Instance.Player_Set_Party_All(partyData.party_data, partyData.use_party, OnAPICallBack, true, null);
        }else {
            MonoBehaviourSingleton<GameAPI>.Instance.Player_Set_Party(int.Parse(defaultUseParty), partyData.party_data[defaultUseParty], OnAPICallBack, true, null);
        }
    }

    /// <summary>
    /// In switchable mode, keys are checked one at a time and the loop stops at the first party
    /// that differs from its snapshot.
    /// </summary>
    public override void CheckIsHaveUpdate() {
        bool isHaveUpdateData = false;

        if (ISelectUnitType.isCanChangeParty) {
            foreach (string key in partyData.party_data.Keys) {
                if (!isHaveUpdateData) {
                    isHaveUpdateData = CheckPartyUpdate(key, defaultPartys[key]);
                }
                else {
                    break;
                }
            }
        }
        else {
            isHaveUpdateData = CheckPartyUpdate(defaultUseParty, defaultParty);
        }

        // A different use_party alone counts as a change, but only in switchable mode.
        if (isHaveUpdateData || (defaultUseParty != partyData.use_party.ToString() && ISelectUnitType.isCanChangeParty)) {
            UpdatePartyData();
        }
        else {
            foreach (string key in partyData.party_data.Keys) {
                // With nothing to save, every party is copied back from its snapshot, which also
                // drops any edits that were not detected as changes.
                Array.Copy(defaultPartys[key], partyData.party_data[key], 5);
            }

            if (ISelectUnitType.isCanChangeParty) {
                partyData.use_party = int.Parse(defaultUseParty);
            }

            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.NewSelectUnit);
        }
    }

    /// <summary>
    /// Compared slot by slot in order; because SortParty keeps every party compacted, this matches
    /// any real change of members.
    /// </summary>
    private bool CheckPartyUpdate(string _partyIndex, int[] _targetParty) {
        for (int i = 0; i < partyData.party_data[_partyIndex].Length; i++) {
            if (partyData.party_data[_partyIndex][i] != _targetParty[i]) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only a successful call runs the callback and closes the popup.
    /// </summary>
    private void OnAPICallBack(bool isSuccess, int errorCode, object user_data) {
        if (isSuccess) {
            if (callback_action != null) {
                callback_action();
            }
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.NewSelectUnit);
        }
    }

    public override void OnOneSlotClick(string _id) {
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Common);

        int id = int.Parse(_id);
        string partyIndex = GetPartyIndex();

        if (CheckIsInParty(partyIndex, id)) {
            EditParty(partyIndex, id, 0);
            UpdateOneSlotStatus(_id);
        }
        else {
            // A full party shows a toast and returns before the scroll flag is updated.
            if (GetUseCount(partyData.party_data[partyIndex]) >= 5) {
                MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("024000051"), 1.5f);
                return;
            }
            EditParty(partyIndex, 0, id);
            UpdateOneSlotStatus(_id);
        }

        // In switchable mode, paging to another party is allowed only while the current one holds
        // at least one unit.
        if (ISelectUnitType.isCanChangeParty) {
            view.party_scrol.isCanScrol = GetUseCount(partyData.party_data[partyIndex]) > 0;
        }
    }

    public override void OnClick(GameObject _btn) {
        string soundId = _btn == view.close_btn ? CONST.SE_Close : CONST.SE_Common;
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(soundId);

        // An empty party blocks every button, close included, with a message; left and right do
        // nothing here beyond the sound.
        if (GetUseCount(partyData.party_data[GetPartyIndex()]) < 1) {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("1303"), MessageType.Confirm);
            return;
        }

        if (_btn == view.close_btn) {
            this.CheckIsHaveUpdate();
        }
    }

    public override void OnBack() {
        if (GetUseCount(partyData.party_data[GetPartyIndex()]) < 1) {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("1303"), MessageType.Confirm);
            return;
        }
        this.CheckIsHaveUpdate();
    }

    /// <summary>
    /// Also resets the shared isCanChangeParty flag and clears the global back handler, so the next
    /// selector starts in fixed mode unless its own data says otherwise.
    /// </summary>
    public override void Reset() {
        isOnIn = false;
        ISelectUnitType.isCanChangeParty = false;
        defaultPartys.Clear();
        defaultParty = null;
        callback_action = null;
        MonoBehaviourSingleton<GameManager>.Instance.onBack = null;
    }
}
