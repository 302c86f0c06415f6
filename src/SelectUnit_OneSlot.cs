/*
 * Holds one unit entry in the selection list. SetOneSlotInfo stores the unit id and an optional
 * click handler, then fills in the name, the power label and the icon. In challenge stages it can
 * also start a looping bonus highlight. SetButtonUI sets the button's sprite, label, colors and
 * material on its own, and a click on the select button passes the stored unit id to the handler.
 * Reset stops the highlight and hides the overlays so the object can be filled again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ElneRo;
using APIClass;

public class SelectUnit_OneSlot : MonoBehaviour, IReset {
    public GameObject select_btn;
    public CharacterFrame unitIcon;
    public Image bonusEffect_image;
    public Image btn_image;
    public Image use_image;
    public Image leader_image;
    public Text btn_text;
    public Text name_text;
    public Text power_text;
    public Text bonus_text;
    public BetterOutline btnText_outLine;
    private Action<string> btnAction;
    private string unitId;
    private Sequence bonusSequence;

    /// <summary>
    /// Looked up by unitId on each access, so SetOneSlotInfo must run before SetUI or any power
    /// read.
    /// </summary>
    private Player_Unit.Unit_Data unitData {
        get {
            return MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[unitId];
        }
    }

    private void Start() {
        RegisterBtnEvent();
    }

    private void RegisterBtnEvent() {
        EventListenerScroll.Get(select_btn).onClick = this.OnClickFunction;
    }

    public void SetOneSlotInfo(string _unitId, bool _isNeedCheck, Action<string> _action = null) {
        this.unitId = _unitId;
        // A null action keeps the handler from an earlier call, so a reused slot still responds to
        // clicks.
        if (_action != null) {
            btnAction = _action;
        }
        bool isShowEffect = false;
        // The bonus highlight is considered only when the caller asks for it, and then only if the
        // SPStage main panel reports a Challenge stage.
        if (_isNeedCheck) {
            isShowEffect = MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<SPStage_Main>(ENUM.GamePanelType.SPStage, ENUM.PanelType.Main).GetStageType() == ENUM.StageType.Challenge;
        }
        this.SetUI(isShowEffect);
    }

    private void SetUI(bool _isShowEffect) {
        name_text.text = Localization.GetString(MonoBehaviourSingleton<DataManager>.Instance.GetCharacterData(this.unitId).name.ToString());
        power_text.text = Localization.GetString("010000062") + unitData.power;
        unitIcon.SetInfo(unitId);
        // Forces the head image to a white tint each time the slot is filled.
        Utility.GetComponent<RawImage>(unitIcon.gameObject, "Character/CharHead_RawImage").color = Color.white;

        if (_isShowEffect) {
            ShowBounsEffect();
        }
    }

    /// <summary>
    /// Colors are hex strings converted by Utility.HexToColor; passing no material clears any
    /// material set before.
    /// </summary>
    public void SetButtonUI(string _btnBg, string _btnText, string _outLineColor, string _textColor = "FFFFFFFF", Material _btnMat = null) {
        btn_image.material = _btnMat;
        btn_image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(_btnBg);
        btn_text.text = _btnText;
        btn_text.color = Utility.HexToColor(_textColor);
        btnText_outLine.effectColor = Utility.HexToColor(_outLineColor);
    }

    /// <summary>
    /// The tween loops forever in yoyo between the current color and half alpha; a new one and
    /// Reset stop the one before.
    /// </summary>
    public void ShowBounsEffect() {
        // The highlight and bonus text are turned on only when the stage panel reports a bonus for
        // this unit; otherwise they keep whatever state they had.
        if (MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<SPStage_Main>(ENUM.GamePanelType.SPStage, ENUM.PanelType.Main).CheckHaveBonus(unitId)) {
            bonusEffect_image.gameObject.SetActive(true);
            bonus_text.gameObject.SetActive(true);
            bonusSequence.Kill();
            bonusSequence = DOTween.Sequence();
            bonusSequence.Append(bonusEffect_image.DOColor(new Color(1.0f, 1.0f, 1.0f, 0.5f), 0.5f)).SetLoops(-1, LoopType.Yoyo);
        }
    }

    private void OnClickFunction(GameObject _btn) {
        if (btnAction != null) {
            btnAction(unitId);
        }
    }

    /// <summary>
    /// Clears the button material, hides the use and leader marks and resets the icon, but keeps
    /// the stored unit id and click handler.
    /// </summary>
    public void Reset() {
        bonusSequence.Kill();
        this.bonusEffect_image.gameObject.SetActive(false);
        this.bonus_text.gameObject.SetActive(false);
        this.use_image.gameObject.SetActive(false);
        this.leader_image.gameObject.SetActive(false);
        btn_image.material = null;
        unitIcon.Reset();
    }
}
