/*
 * Plays the intimacy grade-up popup. SetInfo stores the unit, level, icon sprite and bonus lists;
 * In loads the master tables, the unit image and the stat rows, then calls base.In once the
 * background has loaded. PlayAnimation builds one DOTween sequence that fades the scene in, zooms
 * the unit with a heart, shows a random voiced line, then settles on the grade icon and stat list.
 * A tap on the mask while that sequence plays kills it and jumps to the end pose through
 * AfterClickPlay; a later tap closes the popup. OnOut clears the textures and despawns the stat
 * rows, and Out resets the master data listed in resetList.
 */
using ElneRo;
using DG.Tweening;
using ENUM;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Popup_RelationshipHigherGradeUp : GamePanel
{
    public GameObject		main_obj;
    public GameObject		relationIcon_obj;
    public GameObject		tap_obj;
    public GameObject		state_obj;
    public GameObject		add_state_obj;
    public GameObject		mask_image;
    public GameObject		talk_obj;

    public ParticleSystem	fadeIn_particle;
    public ParticleSystem	gradeLevel3_particle;
    public ParticleSystem	explosion_particle;
    public ParticleSystem	quick_bubble_light_particle;
    public ParticleSystem	bubble_light_particle;
    public ParticleSystem	pink_heart_particle;

    public RawImage			background_rawImage;
    public RawImage			unit_rawImage;
    public RawImage			talking_mask;

    public Image			heart_image;
    public Image			ink_image;
	public Image			transition_mask;

	public Text				title_text;
	public Text				button_text;

    /// <summary>
    /// Tuning values read by PlayAnimation. delayTime is the wait after the fade-in and delayTime4
    /// the wait before the icon rises. The speeds are passed as tween durations in seconds, not as
    /// rates.
    /// </summary>
    public float			delayTime;
    public float			delayTime4;
    public float			unitMoveSpeed;
    public float			heartAlphaSpeed;
    public float			inkScaleSpeed;
    public float			iconMoveSpeed;

    private Sequence 		gradeUpSequence;
    private Sequence 		talk_sequence;

    private string 									unit_id;
    private int										favorite_lv;
    private string 									relation_bg;
    /// <summary>
    /// Both arrays are replaced in SetInfo. SetAddValue reads index grade-1 for each grade up to
    /// the current one, so each array needs at least that many entries.
    /// </summary>
    private string[] 								add_type = new string[4];
    private string[] 								add_type_value = new string[4];

    private string 									char_voice;
    private string 									char_word;

    private Dictionary<string, MasterClass.Char_Intimacy_Data> 		char_intimacy_data;
    private Dictionary<string, MasterClass.Intimacy_Lv_Data> 		intimacy_lv_data;
    
    private List<GameObject> 						m_Add_State_Obj = new List<GameObject>();
    /// <summary>
    /// Collects every master table loaded here, so Out can pass them all to ResetMasterData in one
    /// call.
    /// </summary>
    private List<MasterData> 						resetList = new List<MasterData>();
    
    /// <summary>
    /// Pool key for the stat rows; the spawn in SetAddValue and the despawn in OnOut must use the
    /// same key.
    /// </summary>
    private readonly string 						ADD_STATE_OBJ = "Stat_OneSlot";

    public override void SetInfo(params object[] _data)
    {
        unit_id = Utility.LoadString(_data[0]);
        favorite_lv = Utility.LoadInt(_data[1]);
        relation_bg = Utility.LoadString(_data[2]);
        add_type = (string[])_data[3];
        add_type_value = (string[])_data[4];
    }

    public override void In()
    {
        // Both tables must be loaded before SetAddValue, which indexes them by level and by
        // unit_id.
        char_intimacy_data = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Intimacy_Data>>(MasterData.char_intimacy_data, resetList);
        intimacy_lv_data = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Intimacy_Lv_Data>>(MasterData.intimacy_lv_data, resetList);
        AssetBundleManager.Instance.LoadCharacter(unit_id, unit_rawImage);
        SetAddValue();
        EventListener.Get(mask_image).onClick = OnClickFunction;
        // base.In runs only in the load callback, so the panel does not appear until the
        // background texture is ready.
        AssetBundleManager.Instance.LoadBackground("member_background2",background_rawImage,
		() => {base.In();});
    }

    protected override void OnIn()
    {
        PlayAnimation();
    }

    protected override void OnOut()
    {
        background_rawImage.texture = null;
        unit_rawImage.texture = null;

        // Kill(true) completes the sequence, so its tweens jump to their end values instead of
        // stopping midway.
        gradeUpSequence.Kill(true);

        // Despawns every stat row spawned by SetAddValue, so the next grade-up starts with an
        // empty list.
        PoolManager.Instance.DespawnList(ADD_STATE_OBJ,m_Add_State_Obj);
    }

    public override void Out(UnityEngine.Events.UnityAction action)
    {
        MasterDataManager.Instance.ResetMasterData(resetList);

        base.Out(action);
    }

    private void OnClickFunction(GameObject obj)
    {
        if(obj == mask_image)
        {
            // Kill(false) stops the sequence where it is, so its final callback never runs.
            // ShowPowerUp is therefore called here directly after the end pose is queued.
            if(gradeUpSequence.IsPlaying())
            {
                gradeUpSequence.Kill(false);
                AfterClickPlay();
                PanelManager.Instance.GetPopPanelScript<Popup_Relationship>(PopPanelType.Relationship).ShowPowerUp();
                talk_obj.SetActive(false);
            }
            else
            {
                talk_obj.SetActive(false);
                // Once the animation has finished, the same tap closes the popup instead.
                PanelManager.Instance.ClosePopPanel(PopPanelType.RelationshipHigherGradeUp);
            }
        }
    }

    private void PlayAnimation()
    {
        // These locals are captured by the DOTween.To getter and setter, and OnUpdate copies their
        // current value to the images on each update of the tween.
        float background_alpha  = 0.0f;
        float heart_alpha       = 1.0f;

        // The previous run is completed and killed first, so a replay never stacks two sequences
        // on the same transforms.
        gradeUpSequence.Kill(true);
        gradeUpSequence = DOTween.Sequence();

        // AnimtionInit runs at time zero, so every run starts from the hidden pose.
        this.gradeUpSequence.PrependCallback(()=> 
        { 
            AnimtionInit();
            fadeIn_particle.Play();
        })
        .Append(DOTween.To(() => background_alpha, x => background_alpha = x, 1.0f, 0.5f).OnUpdate(()=>
        {
            SetBackgroundAlpha(background_alpha);
        }))
        .AppendInterval(delayTime)
        .AppendCallback(()=> {gradeLevel3_particle.Play();})
        .AppendInterval(1.0f)
        .AppendCallback(()=> {pink_heart_particle.Play();})
        .AppendCallback(()=> {quick_bubble_light_particle.Play();})
        .Join(heart_image.transform.DOLocalMoveY(100.0f,1.0f))
        .Join(heart_image.transform.DOScale(new Vector3(1.5f,1.5f,1.0f),3.0f).SetEase(Ease.OutQuart))
        .Join(unit_rawImage.transform.DOScale(new Vector3(1.65f,1.65f,1.0f),1.0f))
        .Join(unit_rawImage.transform.DOLocalMoveY(-250.0f,unitMoveSpeed))
        .AppendCallback(()=>
        {
            transition_mask.transform.gameObject.SetActive(true);
        })
        .Join(transition_mask.DOColor(new Color(1.0f,1.0f,1.0f,1.0f),1.5f))
        .Append(transition_mask.DOColor(new Color(1.0f,1.0f,1.0f,0.0f),1.0f))
        .Join(heart_image.transform.DOScale(new Vector3(0.0f,0.0f,1.0f),0.1f))
        .AppendCallback(()=>
        {
            transition_mask.transform.gameObject.SetActive(false); 
            talking_mask.transform.gameObject.SetActive(true);
            bubble_light_particle.Play();
            // Show_Message runs its own bubble sequence of 0.1+0.3+5+0.3 = 5.7s alongside the 5s
            // wait below. The bubble is therefore still up when the next flash starts and finishes
            // shrinking about 0.7s later.
            Show_Message(char_voice,char_word);
        })
        .AppendInterval(5.0f)
        .AppendCallback(()=>
        {
            transition_mask.transform.gameObject.SetActive(true); 
            talking_mask.transform.gameObject.SetActive(false);
        })
        .Join(transition_mask.DOColor(new Color(1.0f,1.0f,1.0f,1.0f),0.5f))
        .AppendCallback(()=>
        {
            transition_mask.transform.gameObject.SetActive(false);
        })
        .Join(unit_rawImage.transform.DOScale(new Vector3(1.0f,1.0f,1.0f),0.5f))
        .Join(unit_rawImage.transform.DOLocalMoveX(-395.0f,unitMoveSpeed))
        .Join(unit_rawImage.transform.DOLocalMoveY(0.0f,unitMoveSpeed))
        .AppendCallback(()=> 
        {
            explosion_particle.Play();
            relationIcon_obj.gameObject.SetActive(true);
        })
        .Append(ink_image.rectTransform.DOSizeDelta(new Vector2(0.0f, 316.0f), inkScaleSpeed).SetEase(Ease.OutBack))
        .Join(DOTween.To(() => heart_alpha, x => heart_alpha = x, 0.0f, heartAlphaSpeed).OnUpdate(()=>
        {
            heart_image.transform.SetAlpha(heart_alpha);
        }))
        .AppendInterval(delayTime4)
        .Append(relationIcon_obj.transform.DOLocalMoveY(345.0f,iconMoveSpeed))
        .AppendCallback(()=>
        {
            state_obj.SetActive(true);
            tap_obj.SetActive(true);
            PanelManager.Instance.GetPopPanelScript<Popup_Relationship>(PopPanelType.Relationship).ShowPowerUp();
        });
    }

    /// <summary>
    /// Skip version: everything moves to its final pose in 0.1s steps. The background and unit
    /// show at full alpha at once and the white flash and talk masks are hidden, whichever phase
    /// the tap stopped.
    /// </summary>
    private void AfterClickPlay()
    {
        float heart_alpha       = 1.0f;

        SetBackgroundAlpha(1.0f);
        transition_mask.transform.gameObject.SetActive(false);
        talking_mask.transform.gameObject.SetActive(false);

        // The caller has already killed the old sequence. Unlike PlayAnimation, this path skips
        // AnimtionInit, so each tween starts from wherever the tap left its object.
        gradeUpSequence = DOTween.Sequence();

        this.gradeUpSequence.Append(unit_rawImage.transform.DOLocalMoveX(-395.0f,0.1f))
        .Join(unit_rawImage.transform.DOLocalMoveY(0.0f,0.1f))
        .Join(unit_rawImage.transform.DOScale(new Vector3(1.0f,1.0f,1.0f),0.1f))
        .AppendCallback(()=> 
        {
            relationIcon_obj.gameObject.SetActive(true);
        })
        .Append(ink_image.rectTransform.DOSizeDelta(new Vector2(0.0f, 316.0f),0.1f).SetEase(Ease.OutBack))
        .Join(DOTween.To(() => heart_alpha, x => heart_alpha = x, 0.0f, 0.1f).OnUpdate(()=>
        {
            heart_image.transform.SetAlpha(heart_alpha);
        }))
        .Join(relationIcon_obj.transform.DOLocalMoveY(345.0f,0.1f))
        .AppendCallback(()=>
        {
            state_obj.SetActive(true);
            tap_obj.SetActive(true);
        });

        talk_obj.SetActive(false);
    }

    private void SetBackgroundAlpha(float alpha)
    {
        // Fades the background and the unit together; used by the fade-in tween and by the skip
        // path at full alpha.
        background_rawImage.transform.SetAlpha(alpha);
        unit_rawImage.transform.SetAlpha(alpha);
    }

    private void AnimtionInit()
    {
        background_rawImage.transform.SetAlpha(0.0f);
        unit_rawImage.transform.SetAlpha(0.0f);
        heart_image.transform.SetAlpha(1.0f);

        unit_rawImage.transform.localPosition = Vector3.zero;
        // The heart is reparented under the unit so it follows the unit's moves and scale. Its
        // position and scale are then zeroed relative to that parent, and its scale grows from
        // zero in the animation.
        heart_image.transform.SetParent(unit_rawImage.transform);
        heart_image.transform.localPosition = Vector3.zero;
        heart_image.transform.localScale = Vector3.zero;

        relationIcon_obj.gameObject.SetActive(false);
        ink_image.rectTransform.sizeDelta = new Vector2(0.0f, 0.0f);
        // Keeps the icon's x but resets y and z to 0, the start of its rise to 345.
        relationIcon_obj.transform.localPosition = new Vector3(relationIcon_obj.transform.localPosition.x, 0f ,0f);

        state_obj.SetActive(false);
        tap_obj.SetActive(false);
    }
    
    private void SetAddValue()
    {
        // Grade for the current level, looked up with the level as a string key. It sets both the
        // number of stat rows and the voice set.
        int level = intimacy_lv_data[favorite_lv.ToString()].grade;
        // One row per grade reached: grade 3 spawns three rows from add_type[0..2] and
        // add_type_value[0..2].
        for(int i=1; i<=level; ++i)
        {
            GameObject addState_obj = PoolManager.Instance.SpawnInList(ADD_STATE_OBJ, add_state_obj, m_Add_State_Obj);
            Utility.GetComponent<Text>(addState_obj,"Name_Text").text = add_type[i-1];
            Utility.GetComponent<Text>(addState_obj,"Number_Text").text = "+" + add_type_value[i-1];
            addState_obj.SetActive(true);
        }

        Utility.GetComponent<Image>(relationIcon_obj,"Image").sprite = SpriteManager.Instance.LoadSprite(relation_bg);
        Utility.GetComponent<Text>(relationIcon_obj,"Text").text = Localization.GetString(intimacy_lv_data[favorite_lv.ToString()].grade_name);
        Utility.GetComponent<Text>(relationIcon_obj,"GradeUp_Prompt_Text").text = Localization.GetString("016000071");

        title_text.text = Localization.GetString("016000067");
        button_text.text = Localization.GetString("009000028");

        string voice_field  = "quality_voice_0";
        string word_field   = "quality_0";

        // Replace swaps every '0' in the template, so grade 2 gives quality_voice_2 and quality_2,
        // and grade 10 gives quality_voice_10.
        voice_field = voice_field.Replace("0",level.ToString());
        word_field = word_field.Replace("0",level.ToString());

        // The arrays are read by field name from the unit's intimacy entry; an unknown unit_id key
        // throws.
        string[] char_voice_arr = Utility.GetValue<string[]>(char_intimacy_data[unit_id],voice_field);
        string[] char_word_arr  = Utility.GetValue<string[]>(char_intimacy_data[unit_id],word_field);

        // Random.Range with ints excludes the maximum, so the index runs from 0 to Length-1. The
        // same index picks the word, so the word array must be at least as long as the voice
        // array, and an empty voice array makes the lookup throw.
        int random_num  = Random.Range(0,char_voice_arr.Length);

        char_voice      = char_voice_arr[random_num];
        char_word       = char_word_arr[random_num];
    }
    
    private void Show_Message(string voiceKey, string wordKey)
    {
        // The voice key is played as given, while the word key is passed through Localization for
        // the bubble text.
        AudioManager.Instance.PlayVoice(voiceKey);

        Utility.GetComponent<Text>(talk_obj,"Talk_Text").text = Localization.GetString(wordKey);

        // The bubble pops in: it is hidden and scaled to 0 in 0.1s, shown, grows to 1 over 0.3s,
        // holds for 5s, shrinks over 0.3s and is hidden again. Each call replaces talk_sequence.
        talk_sequence = DOTween.Sequence();

        this.talk_sequence.AppendCallback(()=> {talk_obj.SetActive(false);})
        .Append(talk_obj.transform.DOScale(new Vector3(0.0f,0.0f,0.0f),0.1f))
        .AppendCallback(()=> {talk_obj.SetActive(true);})
        .Append(talk_obj.transform.DOScale(new Vector3(1.0f,1.0f,1.0f),0.3f).SetEase(Ease.InOutQuart))
        .AppendInterval(5.0f)
        .Append(talk_obj.transform.DOScale(new Vector3(0.0f,0.0f,0.0f),0.3f).SetEase(Ease.InOutQuart))
        .AppendCallback(()=> {talk_obj.SetActive(false);});
    }
}
