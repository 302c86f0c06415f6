/*
 * Shows a newly obtained unit. SetInfo stores the unit id and fills the talent, type and cv texts
 * from master data, then In resets the UI and loads the name image, spine, light effect and
 * portrait. Entry waits for the portrait; a DOTween sequence then slides the unit in, brings in
 * the frames, name and talent badge, and finally shows the looping spine and the OK button. Skip
 * jumps to the end of the sequence, OK notifies a current stage panel and closes the popup, and
 * Out/OnOut clear data, assets and tweens.
 */
using ElneRo;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class Popup_GetNewUnit : GamePanel {

    // Rect
    public RectTransform frameTop_obj;
    public RectTransform frameBottom_obj;
    public RectTransform name_obj;
    public RectTransform type_obj;

    // Btn
    public GameObject ok_btn;
    public GameObject skip_btn;

    // Obj
    public GameObject light_obj;
    GameObject lightEffect_obj;

    // Image
    public Image nameBg_image;
    public Image talent_image;

    // RawImage
    public RawImage nameTW_rawImage;
    public RawImage unit_rawImage;

    public SkeletonGraphic sdUnit_spine;
    public CloudAnimation cloud_animation;

    Sequence m_Sequence;

    // Text
    public Text type_text;
    public Text cv_text;

    // 辨別偷跑的Sequence
    Sequence unitMoveInSequence;

    /// <summary>
    /// Set by SetInfo and used by every asset load in In, so SetInfo must run before In.
    /// </summary>
    string unitId;

    // 新手劇情Key
    readonly string STORYDATA_CHECK_KEY = "newbie008";

    Color alphaMin = new Color(1, 1, 1, 0);

    List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();
    string voiceKey = string.Empty;

    void Awake() {
        RegisterBtnEvent();
        SetUILocalizationLabel();
    }

    void RegisterBtnEvent() {
        EventListener.Get(ok_btn).onClick = OnClickFunction;
        EventListener.Get(skip_btn).onClick = OnClickFunction;
    }

    void SetUILocalizationLabel() {
        ok_btn.GetComponent<Text>("Btn_Text").text = Localization.GetString("016000005");
    }

    public override void In() {
        Init();

        // The four loads run independently, and only the portrait callback calls base.In. Entry
        // therefore waits for that image, while the name, spine and light effect may finish before
        // or after it.
        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacterName(unitId, nameTW_rawImage, () => {
            nameTW_rawImage.color = Color.white;
            nameTW_rawImage.SetNativeSize();
            // The name background keeps its width and takes the name image's native height plus
            // 203.5; a name 300 tall gives 503.5.
            Vector2 newSize = new Vector2(
                nameBg_image.GetComponent<RectTransform>().sizeDelta.x,
                nameTW_rawImage.GetComponent<RectTransform>().sizeDelta.y + 203.5f);

            nameBg_image.GetComponent<RectTransform>().sizeDelta = newSize;
        });

        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacterSpine(unitId, sdUnit_spine, () => {
            sdUnit_spine.transform.SetAlpha(1f);
            // AnimationState is only available after Initialize, so the idle/attack loop starts in
            // a coroutine that waits for it.
            StartCoroutine(WaitUnitSpine());
        });

        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadParticleEffectByPath("gacha/light", (obj) => {
            lightEffect_obj = obj;
            lightEffect_obj.transform.SetParent(light_obj.transform);
            lightEffect_obj.transform.localPosition = Vector3.zero;
            lightEffect_obj.transform.localRotation = new Quaternion(0, 0, 0, 0);
            lightEffect_obj.transform.localScale = Vector3.one;
        });

        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacter(unitId, unit_rawImage, () => {
            unit_rawImage.color = Color.white;
            base.In();
        });
    }

    protected override void OnIn() {
        light_obj.SetActive(true);
        NormalUnitMoveInAnimation();
    }

    protected override void OnOut() {
        // Removes the light effect instance that In's load parented under light_obj.
        Destroy(light_obj.transform.GetChild(0).gameObject);
        cloud_animation.Reset();
        unit_rawImage.texture = null;
        sdUnit_spine.Clear();
        nameTW_rawImage.texture = null;
        talent_image.sprite = null;
        // Kill(true) completes the move-in sequence before killing it, whereas the attack timer is
        // killed where it stands.
        unitMoveInSequence.Kill(true);
        m_Sequence.Kill();
    }

    public override void Out(UnityEngine.Events.UnityAction action) {
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
        base.Out(action);
    }

    public override void SetInfo(params object[] _data) {
        // Both lookups receive resetList, the same list Out later hands to ResetMasterData before
        // base.Out.
        Dictionary<string, MasterClass.Char_Info_Data> char_info = ElneRo.MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Info_Data>>(ENUM.MasterData.char_info_data, resetList);
        Dictionary<string, MasterClass.Char_Intimacy_Data> char_intimacy = ElneRo.MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Intimacy_Data>>(ENUM.MasterData.char_intimacy_data, resetList);

        // The unitId must be a key in both tables, or the indexers below throw.
        unitId = Utility.LoadString(_data[0], string.Empty);
        talent_image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetTalentImage(unitId);

        type_text.text = Localization.GetString(char_info[unitId].position);
        voiceKey = char_intimacy[unitId].motto_voice_1;
        // The cv line joins a fixed localized prefix with the localized cv entry of this unit.
        cv_text.text = Localization.GetString("036000091") + Localization.GetString(char_info[unitId].cv);
    }

    IEnumerator WaitUnitSpine() {
        sdUnit_spine.Initialize(true);
        yield return new WaitUntil(() => sdUnit_spine.AnimationState != null);
        // Removing the handler before adding it keeps a single Complete handler when the panel is
        // shown again.
        sdUnit_spine.AnimationState.Complete -= OnAnimationComplete;
        sdUnit_spine.AnimationState.Complete += OnAnimationComplete;
        sdUnit_spine.AnimationState.SetAnimation(0, "idle", true);

        PlaySpine();
    }

    void OnAnimationComplete(Spine.TrackEntry entry) {
        // Only the end of attack matters, and idle completions, which come every loop, are
        // ignored. After attack the unit returns to looping idle, and PlaySpine schedules the next
        // attack 5 s later.
        switch (entry.Animation.Name) {
            case "attack":
                sdUnit_spine.AnimationState.SetAnimation(0, "idle", true);
                PlaySpine();
                break;
            default:
                break;
        }
    }

    void PlaySpine() {
        // m_Sequence is overwritten each cycle; OnOut kills the pending one, so its callback never
        // fires on the cleared spine.
        m_Sequence = DOTween.Sequence();
        m_Sequence.AppendInterval(5f).AppendCallback(() => {
            sdUnit_spine.AnimationState.SetAnimation(0, "attack", false);
        });
    }

    void NormalUnitMoveInAnimation() {
        // Each fade has its own alpha, so the talent badge fades in from 0 after the name.
        float alpha = 0;
        float talentAlpha = 0;
        unitMoveInSequence = DOTween.Sequence();

        // Timeline: the entry sound plays and the unit slides over 2 s, then a 0.5 s pause, and at
        // 2.5 s the light turns off. By 2.6 s the unit has moved and shrunk from Init's scale 2 to
        // 1, the sound plays and the badge appears. A 0.5 s shake runs with the frames, the name
        // and the name fade until 3.1 s, and the badge shrinks from 1.5 to 0.7 and fades in until
        // 3.6 s.
        unitMoveInSequence.PrependCallback(() => {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("bat_ma_he03");
        }).Append(unit_rawImage.GetComponent<RectTransform>().DOAnchorPosY(-1555, 2f)
        ).AppendInterval(0.5f).AppendCallback(() => {
            light_obj.SetActive(false);
        }).Append(unit_rawImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-253f, -1015), 0.1f).SetEase(Ease.InExpo)
        ).Join(unit_rawImage.transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f).SetEase(Ease.InExpo)
        ).AppendCallback(() => {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("char_get_sound");
            talent_image.gameObject.SetActive(true);
        }).Append(unit_rawImage.GetComponent<RectTransform>().DOShakeAnchorPos(0.5f, new Vector2(10f, 10f), 10, 90f, false, true).SetEase(Ease.InExpo)
        ).Join(frameTop_obj.DOAnchorPosY(0f, 0.25f).SetEase(Ease.OutQuint)
        ).Join(frameBottom_obj.DOAnchorPosY(0f, 0.25f).SetEase(Ease.OutQuint)
        ).Join(name_obj.DOAnchorPosX(0f, 0.25f).SetEase(Ease.OutQuint)
        ).Join(DOTween.To(() => alpha, x => alpha = x, 1f, 0.5f).SetEase(Ease.OutBack).OnUpdate(() => { name_obj.transform.SetAlpha(alpha); })
        ).Append(talent_image.transform.DOScale(new Vector3(0.7f, 0.7f, 1f), 0.25f).SetEase(Ease.InExpo)
        ).Join(DOTween.To(() => talentAlpha, x => talentAlpha = x, 1f, 0.5f).SetEase(Ease.OutBack).OnUpdate(() => { talent_image.transform.SetAlpha(talentAlpha); })
        ).InsertCallback(3.3f, () => {
            // Inserted at the absolute 3.3 s mark, so this second sound lands midway through the
            // badge animation.
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("char_get_sound");
        }).AppendCallback(() => {
            // Runs once the badge fade ends, about 3.6 s in. It reveals the spine unit and swaps
            // skip for OK, while type_obj widens from Init's 73.5 to 500.
            MonoBehaviourSingleton<AudioManager>.Instance.PlayVoice(voiceKey);
            sdUnit_spine.gameObject.SetActive(true);
            ok_btn.SetActive(true);
            skip_btn.SetActive(false);
        }).Join(type_obj.DOSizeDelta(new Vector2(500f, 88f), 0.25f).SetEase(Ease.OutExpo));
    }

    void Init() {
        cloud_animation.Initialize(false);
        // Init sets the start state the sequence animates from: frames 1500 units above and below,
        // name 1500 to the left, unit at scale 2, and images transparent.
        frameTop_obj.GetComponent<RectTransform>().anchoredPosition = new Vector3(-6f, 1500f, 0f);
        frameBottom_obj.GetComponent<RectTransform>().anchoredPosition = new Vector3(-6f, -1500f, 0f);
        unit_rawImage.color = alphaMin;

        unit_rawImage.transform.localScale = new Vector3(2f, 2f, 2f);
        unit_rawImage.transform.localPosition = Vector3.zero;

        sdUnit_spine.transform.SetAlpha(0);

        nameTW_rawImage.color = alphaMin;
        name_obj.GetComponent<RectTransform>().anchoredPosition = new Vector3(-1500f, 0, 0f);
        name_obj.transform.SetAlpha(0);

        talent_image.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        talent_image.color = alphaMin;

        sdUnit_spine.gameObject.SetActive(false);
        light_obj.SetActive(false);

        type_obj.GetComponent<RectTransform>().sizeDelta = new Vector2(73.5f, 88f);

        ok_btn.SetActive(false);
        // The skip button appears only once EventManager reports the event under
        // STORYDATA_CHECK_KEY as finished.
        skip_btn.SetActive(MonoBehaviourSingleton<EventManager>.Instance.IsEventFinished(STORYDATA_CHECK_KEY));
    }

    void OnClickFunction(GameObject btn) {
        if (btn == ok_btn) {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Close);
            // When a Stage or DailyStage panel is current, its main script gets
            // SetGetNewUnitEnd(false) and CheckEvent before the popup closes; on other panels only
            // the close runs.
            if (MonoBehaviourSingleton<GamePanelManager>.Instance.CurrentPanel.type == ENUM.GamePanelType.Stage) {
                PanelManager.Instance.GetPanelScript<Stage_Main>(ENUM.GamePanelType.Stage, ENUM.PanelType.Main).SetGetNewUnitEnd(false);
                PanelManager.Instance.GetPanelScript<Stage_Main>(ENUM.GamePanelType.Stage, ENUM.PanelType.Main).CheckEvent();
            }
            else if (MonoBehaviourSingleton<GamePanelManager>.Instance.CurrentPanel.type == ENUM.GamePanelType.DailyStage) {
                PanelManager.Instance.GetPanelScript<DailyStage_Main>(ENUM.GamePanelType.DailyStage, ENUM.PanelType.Main).SetGetNewUnitEnd(false);
                PanelManager.Instance.GetPanelScript<DailyStage_Main>(ENUM.GamePanelType.DailyStage, ENUM.PanelType.Main).CheckEvent();
            }
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.GetNewUnit);
        }
        else if (btn == skip_btn) {
            // Complete(true) fires the sequence's callbacks while jumping to its end, so the
            // voice, spine reveal and OK button still happen.
            unitMoveInSequence.Complete(true);
        }
    }
}
