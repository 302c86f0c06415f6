/*
 * Drives the unit selection view: a scrolling list of the player's units plus an optional party
 * bar with an infinite party scroll. SetUI must run first, because it creates the slot container
 * that CreateUnitList, SetTargetObjList and Reset use, and Reset drops that container again. Each
 * unit slot is renamed to its unit key, so the status and button methods find a slot under
 * unitRoot_obj by that id. Parties are 1-based in data and text but 0-based in scroll objects, so
 * methods convert with +1 or -1. A single DOTween sequence field is shared by every status-icon
 * animation.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using ENUM;
using ElneRo;
using APIClass;
using DG.Tweening;

public class SelectUnitView : MonoBehaviour
{
    public GameObject close_btn;
    public GameObject left_btn;
    public GameObject right_btn;
    public GameObject unitRoot_obj;
    public GameObject unitOneSlot_obj;
    public GameObject bottom_obj;
    public RectTransform scrollRect_rectTrans;
    public ScrollRect scroll_scrollRect;
    public Text useingTitle_text;
    public Text title_text;
    public Text useingUnitCount_text;
    public Text partyNumber_text;
    public Text partyPower_text;
    public Text partyTip_text;
    public SortList unitSort;

    /// <summary>
    /// Created by SetUI and set to null by Reset; it stays null after Reset until SetUI runs again.
    /// </summary>
    public IOne_Slot unitOneSlot_class;
    public InfiniteScroll party_scrol;

    private BetterOutline useingText_outLine;
    /// <summary>
    /// Holds only the latest show animation; ShowStatusIconAnimation and Reset finish or kill
    /// whatever it references.
    /// </summary>
    private Sequence useSequence;
    /// <summary>
    /// Master tables loaded by CreateUnitList, released in Reset.
    /// </summary>
    private List<MasterData> resetList = new List<MasterData>();

    /// <summary>
    /// 設定UI資訊
    /// </summary>
    /// <param name="_title"></param>
    /// <param name="_isShowParty"></param>
    public void SetUI(string _title, bool _isShowParty)
    {
        // Each call makes a new container bound to unitOneSlot_obj and the given tag string.
        unitOneSlot_class = new IOne_Slot("PARTYUNIT_ITEM_TAG", unitOneSlot_obj);
        title_text.text = ElneRo.Localization.GetString(_title);
        SetScrollviewSize(_isShowParty);
        SetOneSlotLocalization();
    }

    /// <summary>
    /// 設定隊伍Scroll資訊
    /// </summary>
    /// <param name="_tipText"></param>
    /// <param name="_partyIndex"></param>
    /// <param name="_isCanChangeParty"></param>
    /// <param name="_action"></param>
    public void SetPartyScrollInfo(string _tipText, int _partyIndex, bool _isCanChangeParty, UnityAction<int> _action = null)
    {
        partyTip_text.text = _tipText;
        // The bottom bar stays hidden until a party scroll is configured; Reset hides it again.
        bottom_obj.SetActive(true);
        left_btn.SetActive(_isCanChangeParty);
        right_btn.SetActive(_isCanChangeParty);
        // The left and right buttons and scrolling are all switched by the same flag, so a party
        // locked by it cannot be changed through any of them.
        party_scrol.isCanScrol = _isCanChangeParty;
        SetPartyInfo(_partyIndex);
        // The scroll is positioned 0-based, so party 1 maps to index 0; the literal 5 is passed
        // through unchanged.
        party_scrol.SetInfo(_action, _partyIndex - 1, 5);
    }

    /// <summary>
    /// 設定隊伍名稱與能力
    /// </summary>
    /// <param name="_useParty"></param>
    public void SetPartyInfo(int _useParty)
    {
        // Power is looked up by the 1-based party number as a string key; for example, party 2
        // uses "2".
        int partyPower = DataManager.Instance.GetPartyPower(_useParty.ToString());
        partyNumber_text.text = ElneRo.Localization.GetString("025000036", _useParty);
        partyPower_text.text = ElneRo.Localization.GetString("036000119") + partyPower;
    }

    /// <summary>
    /// 更新使用中的人數
    /// </summary>
    /// <param name="_isShow"></param>
    /// <param name="_count"></param>
    public void UpdateUseingUnitCount(bool _isShow, int _count = 0)
    {
        // The outline component is fetched once and cached for later calls.
        if (useingText_outLine == null)
        {
            useingText_outLine = useingUnitCount_text.GetComponent<BetterOutline>();
        }

        useingUnitCount_text.gameObject.SetActive(_isShow);
        useingTitle_text.gameObject.SetActive(_isShow);

        useingTitle_text.text = ElneRo.Localization.GetString("026000048");
        // Five is the fixed party size here; for example, a count of 3 shows "3 / 5".
        useingUnitCount_text.text = _count.ToString() + " / 5";
        // At exactly 5 the two hex colors swap between text and outline, marking a full party.
        useingUnitCount_text.color = Utility.HexToColor(_count == 5 ? "A81717FF" : "FFD9CDFF");
        useingText_outLine.effectColor = Utility.HexToColor(_count == 5 ? "FFD9CDFF" : "000000FF");
    }

    /// <summary>
    /// 指定隊伍次序，並設定ScrollItem內容
    /// </summary>
    /// <param name="_objIndex"></param>
    public void SetPartyUI(int _objIndex, int[] _party, int _useCount)
    {
        // Only when the content's second child is named after this 0-based index are the count,
        // the party label (index + 1) and the sort list refreshed; the scroll item itself is
        // updated in every case.
        if (party_scrol.transform.GetChild(0).GetChild(1).name == _objIndex.ToString())
        {
            UpdateUseingUnitCount(true, _useCount);
            SetPartyInfo(_objIndex + 1);
            UpdatePartyList(_party);
        }
        UpdateScrollParty(_objIndex);
    }

    /// <summary>
    /// 設定Scroll隊伍
    /// </summary>
    /// <param name="_objIndex"></param>
    public void UpdateScrollParty(int _objIndex)
    {
        // Party data keys are 1-based strings, so object index 0 reads party "1".
        string partyIndex = (_objIndex + 1).ToString();
        
        for (int i = 0; i < 5; i++)
        {
            // A party absent from party_data yields an empty id for every slot; a present one is
            // read at positions 0 to 4.
            string unitId = GameAPI.Instance.GetPlayer_Party().party_data.ContainsKey(partyIndex) ? GameAPI.Instance.GetPlayer_Party().party_data[partyIndex][i].ToString() : string.Empty;
            
            // SetInfo runs only when the frame's ID differs, so unchanged frames are not reloaded.
            if (party_scrol.transform.GetChild(0).Find(_objIndex.ToString()).GetChild(i).GetComponent<CharacterFrame>().ID != unitId)
            {
                GameObject obj = party_scrol.transform.GetChild(0).Find(_objIndex.ToString()).GetChild(i).gameObject;
                obj.GetComponent<CharacterFrame>().SetInfo(unitId);
                // The head image tint is reset to white whenever a frame receives a new unit.
                Utility.GetComponent<RawImage>(obj, "Character/CharHead_RawImage").color = Color.white;
            }
        }
    }

    /// <summary>
    /// 設定ScrollView大小
    /// </summary>
    /// <param name="_isShowParty"></param>
    void SetScrollviewSize(bool _isShowParty)
    {
        Vector2 temp = scrollRect_rectTrans.sizeDelta;
        // The list is shorter when the party bar is visible; only the height changes and the width
        // stays.
        temp.y = _isShowParty ? 537 : 716;
        scrollRect_rectTrans.sizeDelta = temp;
    }

    /// <summary>
    /// OneSlot多國語系
    /// </summary>
    void SetOneSlotLocalization()
    {
        Utility.GetComponent<Text>(unitOneSlot_obj, "Tip_Text").text = ElneRo.Localization.GetString("015000129");
    }

    /// <summary>
    /// 建立角色UI
    /// </summary>
    /// <param name="_btnAction"></param>
    public void CreateUnitList(bool isShowEffect, System.Action<string> _btnAction = null)
    {
        // The returned table is not kept; resetList is passed along so the table is released with
        // the others in Reset.
        MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(MasterData.character_data, resetList);

        // Clears slots from a previous build before the new ones are created.
        unitOneSlot_class.OnDestroy();
        int tempIndex = 0;
        
        // Slots follow the dictionary's key order; each one is renamed to its unit key, which is
        // how the per-id methods below find it.
        foreach (string key in GameAPI.Instance.GetPlayer_Unit().unit_data.Keys)
        {
            unitOneSlot_class.OnCreate(true, ()=> {
                unitOneSlot_class.GetOneSlotGameObject(tempIndex).name = key;
                unitOneSlot_class.GetOneSlotComponent<SelectUnit_OneSlot>(tempIndex).SetOneSlotInfo(key, isShowEffect, _btnAction);
            });
            tempIndex++;
        }

        // In Unity's normalized scroll position 1 is the top, so every rebuild starts at the first
        // unit.
        scroll_scrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// 設定目標物件陣列
    /// </summary>
    public void SetTargetObjList()
    {
        // Hands the sorter the container's current slots; call this after CreateUnitList so the
        // list is filled.
        unitSort.SetTargetObjList(unitOneSlot_class.m_oneSlot_list);
    }

    /// <summary>
    /// 更改隊伍陣列
    /// </summary>
    /// <param name="_list"></param>
    public void UpdatePartyList(int[] _list)
    {
        unitSort.UpdatePartyList(_list);
    }

    /// <summary>
    /// 更新狀態物件開關
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_targetObjName"></param>
    /// <param name="_scale"></param>
    /// <param name="_isShow"></param>
    public void UpdateOneSlotStatus(string _id, string _targetObjName, Vector3 _scale, bool _isShow)
    {
        // _id is a slot name, meaning a unit key assigned in CreateUnitList.
        GameObject targetObj = Utility.GetGameObject(unitRoot_obj, _id);
        Utility.GetGameObject(targetObj, _targetObjName).SetActive(_isShow);
        // Activation is set before the animation runs, so hiding turns the object off while its
        // state is reset.
        ShowStatusIconAnimation(Utility.GetGameObject(targetObj, _targetObjName), _scale, _isShow);
    }

    /// <summary>
    /// 設定預設狀態
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_targetObjName"></param>
    /// <param name="_scale"></param>
    /// <param name="_isShow"></param>
    public void SetDefaultOneSlotStatus(string _id, string _targetObjName, Vector3 _scale, bool _isShow)
    {
        GameObject targetObj = Utility.GetGameObject(unitRoot_obj, _id);
        GameObject statusObj = Utility.GetGameObject(targetObj, _targetObjName);
        
        // Sets the end state directly, with no animation and at full opacity.
        statusObj.SetActive(_isShow);
        statusObj.transform.localScale = _scale;
        statusObj.GetComponent<Image>().color = Color.white;
    }

    /// <summary>
    /// 狀態播放動畫
    /// </summary>
    /// <param name="_target"></param>
    /// <param name="_scale"></param>
    /// <param name="_isShow"></param>
    void ShowStatusIconAnimation(GameObject _target, Vector3 _scale, bool _isShow)
    {
        if (!_isShow)
        {
            // Completing jumps the running show animation to its end before the hidden state (1.5
            // scale, transparent) is applied over it.
            useSequence.Complete();
            _target.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
            _target.GetComponent<Image>().color = new Color(1, 1, 1, 0f);
        }
        else
        {
            // A new sequence replaces the field reference; a previous sequence is not stopped
            // here.
            useSequence = DOTween.Sequence();
            // Prepending guarantees the start state of 1.5 scale and zero alpha before the tweens
            // run.
            useSequence.PrependCallback(() =>
            {
                _target.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                _target.GetComponent<Image>().color = new Color(1, 1, 1, 0f);
            });

            useSequence.Append(_target.GetComponent<RectTransform>().DOScale(_scale, 0.5f).SetEase(Ease.InExpo));

            // Join runs the fade in parallel with the scale, both over 0.5 seconds.
            useSequence.Join(_target.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.5f).SetEase(Ease.InExpo));
        }
    }

    /// <summary>
    /// 更新OneSlotUI
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_btnBg"></param>
    /// <param name="_btnText"></param>
    /// <param name="_outLineColor"></param>
    /// <param name="_textColor"></param>
    /// <param name="_btnMat"></param>
    public void UpdateOneSlotUI(string _id, string _btnBg, string _btnText, string _outLineColor, string _textColor = "FFFFFFFF", Material _btnMat = null)
    {
        Utility.GetComponent<SelectUnit_OneSlot>(unitRoot_obj, _id).SetButtonUI(_btnBg, _btnText, _outLineColor, _textColor, _btnMat);
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        // Scroll children are renamed "party1", "party2" and so on, so no leftover index name
        // matches the check in SetPartyUI.
        for (int i = 0; i < party_scrol.transform.GetChild(0).childCount; i++)
        {
            party_scrol.transform.GetChild(0).GetChild(i).name = "party" + (i + 1).ToString();
        }
        party_scrol.Reset(false);
        // Kill(true) completes the last status animation before killing it.
        useSequence.Kill(true);
        bottom_obj.SetActive(false);
        MasterDataManager.Instance.ResetMasterData(resetList);
        unitOneSlot_class.OnDestroy();
        // SetUI must run again before the list is rebuilt.
        unitOneSlot_class = null;
    }
}
