using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// Character list of the party panel (part "PartyUnitSelect_Main"): owned and not yet owned
/// pages, and a detail frame with a use button beside a clicked card.
/// </summary>
public class PartyUnitSelect_Main : GamePanel
{
    public GameObject detail_obj;
    public GameObject use_btn;
    public GameObject getPage_obj;
    public GameObject collectPage_obj;

    /// <summary>
    /// True while the detail frame is open.
    /// </summary>
    public bool isShowDetail;

    /// <summary>
    /// True while an unlock animation plays; cards ignore clicks meanwhile.
    /// </summary>
    public bool isShowing;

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
    /// After a unit was unlocked: ends the unlock state and turns to the owned page, where unitId
    /// now is.
    /// </summary>
    public void turnToGetPage(string unitId)
    {
        isShowing = false;
        ResetCharObj();
        getPage_obj.SetActive(true);
        collectPage_obj.SetActive(false);
    }
}
