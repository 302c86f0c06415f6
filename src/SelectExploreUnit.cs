/*
 * Runs the unit-selection popup when it picks an exploration party of up to five units. The
 * constructor copies the starting party from _data[1] into both defaultParty and the working
 * partyList, takes the result callback from _data[3], and hooks the close button and the
 * GameManager back handler. Slot clicks edit partyList, where 0 marks an empty place, and redraw
 * that one slot. Units already in GameAPI's explore list are shown grayed and ignore clicks.
 * Closing or going back compares the edited party with the starting one and calls the callback
 * only when they differ; the popup closes either way.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using ElneRo;

public class SelectExploreUnit : ISelectUnitType {
    private SelectUnitView view;
    private Material gray_mat;
    private UnityAction<int, int[]> callback_action;
    /// <summary>
    /// Index 0 styles a unit in the party, 1 a unit outside it, and 2 a unit that is already
    /// exploring.
    /// </summary>
    private string[] outLine_colors = new string[] { "1F4C74FF", "6D2319FF", "000000FF" };
    /// <summary>
    /// Kept unchanged as the starting party so CheckIsHaveUpdate can tell whether partyList was
    /// edited.
    /// </summary>
    private int[] defaultParty = new int[5];
    private int[] partyList = new int[5];

    public SelectExploreUnit(SelectUnitView _view, params object[] _data) {
        view = _view;
        gray_mat = Resources.Load("Materials/Gray") as Material;
        // Exactly five ids are copied, so _data[1] must be an int array of at least five entries
        // or Array.Copy throws.
        Array.Copy((int[])_data[1], defaultParty, 5);
        Array.Copy(defaultParty, partyList, 5);
        callback_action = (UnityAction<int, int[]>)_data[3];
        RegisterBtnEvent();
    }

    /// <summary>
    /// Read from GameAPI on every access, so it always reflects the current explore data; it holds
    /// string ids and is matched against slot names as strings.
    /// </summary>
    private string[] exploreParty {
        get {
            return MonoBehaviourSingleton<GameAPI>.Instance.GetExplore_Get_Explore_List().unit_id_list;
        }
    }

    public override void RegisterBtnEvent() {
        EventListener.Get(view.close_btn).onClick = OnClick;
        MonoBehaviourSingleton<GameManager>.Instance.onBack = OnBack;
    }

    /// <summary>
    /// Each slot GameObject's name is its unit id, and UpdateOneSlotStatus parses it with
    /// int.Parse, so slot names must be numeric.
    /// </summary>
    public override void SetOneSlotDefaultStatus() {
        for (int i = 0; i < view.unitOneSlot_class.m_oneSlot_list.Count; i++) {
            string id = view.unitOneSlot_class.GetOneSlotGameObject(i).name;
            UpdateOneSlotStatus(id);
        }
        view.UpdatePartyList(partyList);
        view.SetTargetObjList();
    }

    /// <summary>
    /// Exploring is tested first, so a unit that is both exploring and in partyList gets the grayed
    /// exploring style with the use mark hidden.
    /// </summary>
    public override void UpdateOneSlotStatus(string _id) {
        bool isInParty = CheckIsInParty(int.Parse(_id));
        bool isExploring = CheckIsExploring(_id);

        if (isExploring) {
            view.UpdateOneSlotUI(_id, CONST.COMMON_BUTTON_BLUE_TYPE_TWO, Localization.GetString("034000018"), outLine_colors[2], "b4fc07", gray_mat);
            view.UpdateOneSlotStatus(_id, "Use_Image", new Vector3(0.75f, 0.75f, 1f), false);
        }
        else if (isInParty) {
            view.UpdateOneSlotUI(_id, CONST.COMMON_BUTTON_BLUE_TYPE_TWO, Localization.GetString("026000045"), outLine_colors[0], "FFFFFFFF", null);
            view.UpdateOneSlotStatus(_id, "Use_Image", new Vector3(0.75f, 0.75f, 1f), true);
        }
        else {
            view.UpdateOneSlotUI(_id, CONST.COMMON_BUTTON_RED_TYPE_TWO, Localization.GetString("026000046"), outLine_colors[1], "FFFFFFFF", null);
            view.UpdateOneSlotStatus(_id, "Use_Image", new Vector3(0.75f, 0.75f, 1f), false);
        }
    }

    private bool CheckIsInParty(int _id) {
        return Array.IndexOf(partyList, _id) > -1;
    }

    private bool CheckIsExploring(string _id) {
        return Array.IndexOf(exploreParty, _id) > -1;
    }

    /// <summary>
    /// Only the first match is replaced. Calling it with (0, id) fills the first empty place and
    /// calling it with (id, 0) empties the unit's place; with no match the array is left unchanged.
    /// </summary>
    private void EditParty(int _targetId, int _id) {
        for (int i = 0; i < partyList.Length; i++) {
            if (partyList[i] == _targetId) {
                partyList[i] = _id;
                break;
            }
        }
    }

    /// <summary>
    /// Both arrays are sorted and then reversed in place, so slot order does not count as a change.
    /// For example, {0,12,0,5,0} becomes {12,5,0,0,0} and matches a default of {5,12,0,0,0}.
    /// </summary>
    public override void CheckIsHaveUpdate() {
        bool isHaveUpdateData = false;

        Array.Sort(partyList);
        Array.Sort(defaultParty);
        Array.Reverse(partyList);
        Array.Reverse(defaultParty);

        for (int i = 0; i < 5; i++) {
            if (partyList[i] != defaultParty[i]) {
                isHaveUpdateData = true;
            }
        }

        if (!isHaveUpdateData) {
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.NewSelectUnit);
        }
        else {
            if (callback_action != null) {
                // The callback receives partyList in its sorted, descending form, with empty zeros
                // at the end, not in the order the player filled it.
                callback_action(0, partyList);
            }
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.NewSelectUnit);
        }
    }

    public override void OnOneSlotClick(string _id) {
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Common);

        int id = int.Parse(_id);

        // Clicks on units that are already exploring play the sound but change nothing.
        if (!CheckIsExploring(_id)) {
            if (CheckIsInParty(id)) {
                this.EditParty(id, 0);
                view.UpdateUseingUnitCount(true, GetUseCount(partyList));
                UpdateOneSlotStatus(_id);
            }
            else {
                // When GetUseCount reports five or more, a toast is shown and the party is left as
                // it is.
                if (GetUseCount(partyList) >= 5) {
                    MonoBehaviourSingleton<PanelManager>.Instance.ShowToastMessage(Localization.GetString("024000051"), 1.5f);
                }
                else {
                    this.EditParty(0, id);
                    view.UpdateUseingUnitCount(true, GetUseCount(partyList));
                    UpdateOneSlotStatus(_id);
                }
            }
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
    /// Drops the material and the callback and clears the global back handler, so a later back
    /// press no longer reaches this instance.
    /// </summary>
    public override void Reset() {
        gray_mat = null;
        callback_action = null;
        MonoBehaviourSingleton<GameManager>.Instance.onBack = null;
    }
}
