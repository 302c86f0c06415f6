/*
 * Drives one unit card in a selection list: name, power, portrait and a select button whose look
 * depends on the list mode. SetInfo stores the unit id and mode, then dispatches to the leader,
 * explore or party branch; each branch queries the SelectUnit popup or the user info and styles
 * the button through SetButtonUI. A use icon marks units in the party, set instantly by SetUse or
 * animated by UseAnimation, and a looping bonus glow appears in challenge SP stages. Reset returns
 * the card's visuals to a neutral state for reuse, and clicks forward the stored id to the stored
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using ElneRo;
using ENUM;
using APIClass;

public class Unit_OneSlot : MonoBehaviour, IReset {

    public GameObject leaderIcon_obj;
    public GameObject select_btn;
    public CharacterFrame UnitIcon_image;
    public Image use_image;
    public Image bounsEffect_image;
    public Text name_text;
    public Text power_text;
    public Text bonus_text;
    ENUM.SelectType selectMode;
    /// <summary>
    /// Kept across SetInfo calls that pass no action; a click before any action has been set
    /// invokes null.
    /// </summary>
    System.Action<string> buttonAction;
    string unitId;
    Sequence useSequence;
    Sequence bonusSequence;
    /// <summary>
    /// Outline colors by index: 0 pairs with the blue button, 1 with the red one and 3 with the
    /// exploring state.
    /// </summary>
    string[] outLine_colors = new string[] { "1F4C74FF", "6D2319FF", "134610FF", "000000FF" };

    /// <summary>
    /// Undoes every visual a SetInfo branch may apply: the bonus loop and labels, the tinted text
    /// and background, the gray material and the use icon.
    /// </summary>
    public void Reset() {
        bonusSequence.Kill();
        bounsEffect_image.gameObject.SetActive(false);
        bonus_text.gameObject.SetActive(false);
        Utility.GetComponent<Text>(select_btn, "Btn_Text").color = Color.white;
        Utility.GetComponent<Image>(select_btn, "Bg_Image").color = Color.white;
        Utility.GetComponent<Image>(select_btn, "Bg_Image").material = null;
        use_image.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        use_image.color = new Color(1, 1, 1, 0f);
    }

    void Start() {
        // Subscribed with +=, once per object, since Start runs only once.
        EventListenerScroll.Get(select_btn).onClick += OnClickFunction;
        bonus_text.text = ElneRo.Localization.GetString("015000129");
    }

    /// <summary>
    /// 設定One Slot資訊
    /// </summary>
    /// <param name="unit_id"></param>
    /// <param name="partyIndex"></param>
    /// <param name="_action"></param>
    public void SetInfo(string unit_id, int partyIndex, SelectType _type, System.Action<string> action = null)
    {
        unitId = unit_id;
        selectMode = _type;

        // A null action keeps the previous callback, so a reused card still responds to clicks.
        if (action != null)
        {
            buttonAction = action;
        }

        SetUnitInfo();

        // Leader and Explore have their own branches; every other mode counts as party selection.
        if (_type == SelectType.Leader)
        {
            SetLeader(GameAPI.Instance.GetPlayer_User_Info().userinfo_data.leader_unit);
        }
        else if (_type == SelectType.Explore)
        {
            SetExploreUnit(unitId);
        }
        else
        {
            SetEffect();
            SetPartyUnit();
        }
    }

    /// <summary>
    /// 設定角色資訊
    /// </summary>
    void SetUnitInfo()
    {
        // The character's name field is itself a localization key.
        name_text.text = ElneRo.Localization.GetString(DataManager.Instance.GetCharacterData(unitId).name.ToString());
        GetUnitPower();
        UnitIcon_image.SetInfo(unitId);
    }

    /// <summary>
    /// 激法外設定bonus effect
    /// </summary>
    void SetEffect()
    {
        // The bonus applies only in SPParty mode while the SPStage main panel is in a Challenge
        // stage.
        if (selectMode == SelectType.SPParty && PanelManager.Instance.GetPanelScript<SPStage_Main>(GamePanelType.SPStage, PanelType.Main).GetStageType() == StageType.Challenge)
        {
            bool isBonus = PanelManager.Instance.GetPanelScript<SPStage_Main>(GamePanelType.SPStage, PanelType.Main).CheckHaveBonus(unitId);
            
            if (isBonus)
            {
                ShowBounsEffect();
            }
        }
    }

    /// <summary>
    /// 設定正在使用的狀態
    /// </summary>
    /// <returns></returns>
    void SetUse(bool isUse)
    {
        // Instant version of UseAnimation's end states: 0.75 scale and opaque when used, 1.5 scale
        // and transparent otherwise.
        use_image.transform.localScale = isUse ? new Vector3(0.75f, 0.75f, 1f) : new Vector3(1.5f, 1.5f, 1f);
        use_image.color = isUse ? new Color(1, 1, 1, 1f) : new Color(1, 1, 1, 0f);
    }

    /// <summary>
    /// 使用角色時播放動畫，不是特定隊伍下隱藏動畫
    /// </summary>
    /// EX：第V次使用隊伍1，所以隊伍2內的角色會傳入"0"
    /// <param name="unit_id"></param>
    public void UseAnimation(string unit_id)
    {
        if (unit_id == "0")
        {
            // Complete jumps any running show animation to its end, so the hidden state set next
            // is not overwritten.
            useSequence.Complete();
            use_image.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
            use_image.color = new Color(1, 1, 1, 0f);
        }
        else
        {
            // Resets to 1.5 scale and transparent, then shrinks to 0.75 while fading in, both over
            // 0.5 seconds.
            useSequence = DOTween.Sequence();
            useSequence.PrependCallback(() =>
            {
                use_image.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                use_image.color = new Color(1, 1, 1, 0f);
            });

            useSequence.Append(use_image.GetComponent<RectTransform>().DOScale(new Vector3(0.75f, 0.75f, 1f), 0.5f).SetEase(Ease.InExpo));
            useSequence.Join(use_image.DOColor(new Color(1, 1, 1, 1), 0.5f).SetEase(Ease.InExpo));
        }
    }

    /// <summary>
    /// 顯示激法bonus動畫
    /// </summary>
    void ShowBounsEffect()
    {
        bounsEffect_image.gameObject.SetActive(true);
        bonus_text.gameObject.SetActive(true);
        // The old loop is killed before replacement so two loops never drive the same image.
        bonusSequence.Kill();
        bonusSequence = DOTween.Sequence();
        // SetLoops(-1, Yoyo) pulses the glow between full and half alpha without end; a new one
        // and Reset stop the one before.
        bonusSequence.Append(bounsEffect_image.DOColor(new Color(1, 1, 1, 0.5f), 0.5f)).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// 取得角色能力
    /// </summary>
    void GetUnitPower()
    {
        // unit_data must hold this id; a missing key throws KeyNotFoundException.
        power_text.text = ElneRo.Localization.GetString("010000062") + GameAPI.Instance.GetPlayer_Unit().unit_data[unitId].power;
    }

    /// <summary>
    /// 設定是否為隊長設定按鈕狀態
    /// </summary>
    /// <param name="leader_id"></param>
    public void SetLeader(string leader_id)
    {
        if (leader_id == unitId)
        {
            // The current leader gets the blue button and the leader icon; every other unit gets
            // the red button.
            SetButtonUI(CONST.COMMON_BUTTON_BLUE_TYPE_TWO, ElneRo.Localization.GetString("026000051"), outLine_colors[0]);
        }
        else
        {
            SetButtonUI(CONST.COMMON_BUTTON_RED_TYPE_TWO, ElneRo.Localization.GetString("026000052"), outLine_colors[1]);
        }
        leaderIcon_obj.SetActive(leader_id == unitId);
    }

    /// <summary>
    /// 設定是否為探索中的角色，設定按鈕狀態
    /// </summary>
    /// <param name="unit_id"></param>
    public void SetExploreUnit(string unit_id)
    {
        // Exploring is checked first, so an exploring unit shows the gray look even if it is also
        // in the party. A non-numeric unit id makes int.Parse throw FormatException.
        if (PanelManager.Instance.GetPopPanelScript<Popup_SelectUnit>(PopPanelType.SelectUnit).CheckIsExploring(int.Parse(unit_id)))
        {
            SetButtonUI(CONST.COMMON_BUTTON_BLUE_TYPE_TWO, ElneRo.Localization.GetString("034000018"), outLine_colors[3], "b4fc07", Resources.Load("Materials/Gray") as Material);
        }
        else
        {
            // CheckParty returns -1 for a unit in no party; any other value counts as in the
            // party.
            if (PanelManager.Instance.GetPopPanelScript<Popup_SelectUnit>(PopPanelType.SelectUnit).CheckParty(int.Parse(unit_id)) != -1)
            {
                SetButtonUI(CONST.COMMON_BUTTON_BLUE_TYPE_TWO, ElneRo.Localization.GetString("026000045"), outLine_colors[0]);
                SetUse(true);
            }
            else
            {
                SetButtonUI(CONST.COMMON_BUTTON_RED_TYPE_TWO, ElneRo.Localization.GetString("026000046"), outLine_colors[1]);
                SetUse(false);
            }
        }
    }

    /// <summary>
    /// 設定是否在隊伍內設定按鈕狀態與是否顯示使用中UI
    /// </summary>
    public void SetPartyUnit()
    {
        // Same logic as the non-exploring branch of SetExploreUnit, using the stored unitId.
        if (PanelManager.Instance.GetPopPanelScript<Popup_SelectUnit>(PopPanelType.SelectUnit).CheckParty(int.Parse(unitId)) != -1)
        {
            SetButtonUI(CONST.COMMON_BUTTON_BLUE_TYPE_TWO, ElneRo.Localization.GetString("026000045"), outLine_colors[0]);
            SetUse(true);
        }
        else
        {
            SetButtonUI(CONST.COMMON_BUTTON_RED_TYPE_TWO, ElneRo.Localization.GetString("026000046"), outLine_colors[1]);
            SetUse(false);
        }
    }

    /// <summary>
    /// Button UI
    /// </summary>
    /// <param name="btnBg"></param>
    /// <param name="btnText"></param>
    /// <param name="outLineColor"></param>
    /// <param name="textColor"></param>
    /// <param name="btnMat"></param>
    void SetButtonUI(string btnBg, string btnText, string outLineColor, string textColor = "FFFFFFFF", Material btnMat = null)
    {
        // The material is set first and on every call, so the default null clears a gray material
        // left by an earlier exploring state.
        Utility.GetComponent<Image>(select_btn, "Bg_Image").material = btnMat;
        Utility.GetComponent<Image>(select_btn, "Bg_Image").sprite = SpriteManager.Instance.LoadSprite(btnBg);
        Utility.GetComponent<Text>(select_btn, "Btn_Text").text = btnText;
        // Text color defaults to white when no hex value is given.
        Utility.GetComponent<Text>(select_btn, "Btn_Text").color = Utility.HexToColor(textColor);
        Utility.GetGameObject(select_btn, "Btn_Text").GetComponent<BetterOutline>().effectColor = Utility.HexToColor(outLineColor);
    }

    /// <summary>
    /// 按鈕功能
    /// </summary>
    /// <param name="btn"></param>
    public void OnClickFunction(GameObject btn)
    {
        AudioManager.Instance.PlayEffect(CONST.SE_Common);
        // The owning list receives the card's unit id.
        buttonAction(unitId);
    }
}
