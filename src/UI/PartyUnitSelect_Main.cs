using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// Character list of the party panel (part "PartyUnitSelect_Main"): owned and not yet owned
/// pages of cards (PartyFrame, copies of partyFrame_obj), and a detail frame with a use button
/// beside a clicked card.
/// </summary>
public class PartyUnitSelect_Main : GamePanel
{
    public GameObject detail_obj;
    public GameObject use_btn;
    public GameObject getPage_obj;
    public GameObject collectPage_obj;
    public GameObject partyFrame_obj;

    private const string PARTYFRAME_TAG = "PARTYFRAME_ITEM_TAG";
    private List<GameObject> m_FrameList = new List<GameObject>();
    private ENUM.GamePanelType m_FromPanel = ENUM.GamePanelType.PartyUnitSelect;
    private int m_SelectIndex;

    /// <summary>
    /// True while the detail frame is open.
    /// </summary>
    public bool isShowDetail;

    /// <summary>
    /// True while an unlock animation plays; cards ignore clicks meanwhile.
    /// </summary>
    public bool isShowing;

    /// <summary>
    /// The panel and party slot the list is opened for (GamePanelType, int).
    /// </summary>
    public override void SetInfo(params object[] _data)
    {
        m_FromPanel = (ENUM.GamePanelType)_data[0];
        m_SelectIndex = (int)_data[1];
    }

    /// <summary>
    /// Puts up one card per character of the master data: owned ones on the owned page, the
    /// others on the other page, which shows again after an unlock hid it.
    /// </summary>
    public override void In()
    {
        collectPage_obj.SetActive(true);
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(PARTYFRAME_TAG, m_FrameList);
        foreach (string id in MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(ENUM.MasterData.character_data).Keys)
        {
            bool owned = MonoBehaviourSingleton<DataManager>.Instance.HasCharacter(id);
            GameObject frame = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(PARTYFRAME_TAG, partyFrame_obj, m_FrameList);
            frame.name = id;
            frame.transform.SetParent((owned ? getPage_obj : collectPage_obj).transform);
            frame.GetComponent<PartyFrame>().SetFromPanel(m_FromPanel, m_SelectIndex);
            frame.GetComponent<PartyFrame>().SetUnitInfo(id, owned);
            frame.SetActive(true);
        }
        base.In();
    }

    /// <summary>
    /// Opens the detail frame of unitId at the card's x position; (0, "") closes it.
    /// </summary>
    public void ShowDetailFrame(float x, string unitId)
    {
        isShowDetail = unitId.StringCheck();
        detail_obj.SetActive(isShowDetail);
        if (isShowDetail)
        {
            Vector3 position = detail_obj.transform.position;
            detail_obj.transform.position = new Vector3(x, position.y, position.z);
        }
    }

    /// <summary>
    /// The use button reads "in use" for a party member, otherwise "use".
    /// </summary>
    public void ChangeUseBtnState(bool isInParty)
    {
        Utility.GetComponent<Text>(use_btn, "Btn_Text").text = Localization.GetString(isInParty ? "026000045" : "026000046");
        Utility.GetComponent<Image>(use_btn, "Bg_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(isInParty ? CONST.COMMON_BUTTON_BLUE_TYPE_TWO : CONST.COMMON_BUTTON_RED_TYPE_TWO);
    }

    /// <summary>
    /// Puts the character list back to its resting state: detail frame closed.
    /// </summary>
    public void ResetCharObj()
    {
        ShowDetailFrame(0, string.Empty);
    }

    /// <summary>
    /// After a unit was unlocked: ends the unlock state, moves its card to the owned page as owned
    /// and turns to that page.
    /// </summary>
    public void turnToGetPage(string unitId)
    {
        isShowing = false;
        ResetCharObj();
        GameObject frame = m_FrameList.Find(f => f.name == unitId);
        frame.transform.SetParent(getPage_obj.transform);
        frame.GetComponent<PartyFrame>().SetUnitInfo(unitId, true);
        getPage_obj.SetActive(true);
        collectPage_obj.SetActive(false);
    }
}
