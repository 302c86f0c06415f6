/*
 * Fills and animates a skill upgrade panel for the character main.char_id. SetInfo fills each
 * skill button from that character's skill ids, reads the VIP skill point cap and recovery period,
 * then sets the name, stars, level, power and skill point text and refreshes the Forging main
 * panel. Each frame Update calls TimeCount, which shows a recovery countdown and adds one local
 * skill point when it reaches 00:00. ShowLevelUp plays a DOTween pulse on a skill level label and
 * the power display, with a particle effect.
 */
using System;
using System.Linq;
using DG.Tweening;
using ElneRo;
using UnityEngine;
using UnityEngine.UI;

public class Forging_SkillUp : MonoBehaviour
{
    public Forging_Main main;
    public Text name_text;
    public Text skillCoolTime_text;

    public GameObject lv_obj;
    public GameObject power_obj;
    public GameObject skill_obj;

    public GameObject[] skills_btn;

    public String[] skill_data = new string[5];
    private int maxSkillPoint;
    /// <summary>
    /// Length of one skill point recovery period. SetInfo reads it from the VIP table row keyed by
    /// the player's vip level, and TimeCount takes the timer interval modulo it.
    /// </summary>
    private float preSPRecoverTime;

    public ParticleSystem levelUp_Particle;

    public StarControl mStarControl;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        TimeCount();
    }


    public void SetInfo()
    {
       MasterClass.Character_Data _tempMasterData = main.master_Character[main.char_id];

        skill_data = MonoBehaviourSingleton<DataManager>.Instance.GetCharacterSkill(main.char_id);

        for (int i = 0; i < skills_btn.Length; i++)
        {
            SetSkillInfo(i);
        }

        maxSkillPoint = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Vip_Status().vip_status.max_skill_point;
        preSPRecoverTime = main.master_VipData[MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.vip_level.ToString()].sp_cd_time;

        int _quality_lv = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[main.char_id].quality_lv;

        // The unit's quality_lv, turned into a string, keys master_QualityDisp. That row's
        // equip_frame is cast to CharacterQuality and picks the name colour from
        // CONST.characterQualityDic.
        name_text.color = CONST.characterQualityDic[(ENUM.CharacterQuality)main.master_QualityDisp[MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[main.char_id].quality_lv.ToString()].equip_frame];
        int _quality_star = main.master_QualityDisp[_quality_lv.ToString()].quality_star;
        // A quality_star of 2 gives "Name + 2". A quality_star of 0 leaves the name bare.
        string _quality_star_str = _quality_star > 0 ? " + " + _quality_star : string.Empty;
        name_text.text = Localization.GetString(_tempMasterData.name.ToString()) + _quality_star_str;


        mStarControl.SetAmount(MonoBehaviourSingleton<DataManager>.Instance.GetUnitData(main.char_id).star_lv);

        MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(lv_obj, "Lv.", MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[main.char_id].lv.ToString());
        SetPower();
        SetSkillPoint();

        MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<Forging_Main>(ENUM.GamePanelType.Forging, ENUM.PanelType.Main).SetCharactertInfo(main.char_id);

    }

    public void SetSkillInfo(int index)
    {
        SkillUp_Btn _tempSkill = skills_btn[index].GetComponent<SkillUp_Btn>();
        // skill_data must hold at least as many ids as there are skill buttons, and each id must
        // be a key in master_Skill.
        _tempSkill.skill_data = main.master_Skill[skill_data[index]];

        _tempSkill.SetInfo(index);
    }

    


    private void SetLv()
    {
        MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(lv_obj,"Lv.",MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Unit().unit_data[main.char_id].lv.ToString());
    }

    private void SetPower()
    {
        MonoBehaviourSingleton<CharacterStatManager>.Instance.Init();
        MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(power_obj, Localization.GetString("036000033"), MonoBehaviourSingleton<CharacterStatManager>.Instance.GetPower(main.char_id).ToString());
    }

    private void SetSkillPoint()
    {
        // Shows current over maximum, for example "3/10". When the current count is 0 it is
        // wrapped in red rich-text tags, so "0" shows red before "/10".
        string _tempShowString = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.skill_point == 0 ? "<color=#FF0000FF>" + MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.skill_point + "</color>" + "/" + maxSkillPoint : MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.skill_point + "/" + maxSkillPoint;
        MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(skill_obj,Localization.GetString("036000056"), _tempShowString);
    }


    /// <summary>
    /// Latch that keeps the countdown from adding more than one point while the display stays at
    /// 00:00 over several frames. It clears once a nonzero time shows again.
    /// </summary>
    private bool isalreadyplus = false;

    private void TimeCount()
    {
        // Before SetInfo runs, preSPRecoverTime is 0, so the floating remainder below is NaN. The
        // countdown text then stays hidden.
        if (Utility.GetTimerInterval(CONST.SPTIMEKEY) > 0)
        {
            // Time left in the current period. An interval of 650 with a period of 300 gives 50.
            // No countdown shows once skill_point reaches maxSkillPoint.
            var _tempcoutdown = Utility.GetTimerInterval(CONST.SPTIMEKEY) % preSPRecoverTime;
            if (_tempcoutdown > 0 && MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.skill_point < maxSkillPoint)
            {
                MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.skill_point_countdown = Utility.LoadInt(Utility.GetTimerInterval(CONST.SPTIMEKEY));

                skillCoolTime_text.gameObject.SetActive(true);
                skillCoolTime_text.text = Localization.GetString("036000057", Utility.GetCountdownTimeSpan(_tempcoutdown).Minutes.ToString("00"), Utility.GetCountdownTimeSpan(_tempcoutdown).Seconds.ToString("00"));
                if (Utility.GetCountdownTimeSpan(_tempcoutdown).Minutes == 0 && Utility.GetCountdownTimeSpan(_tempcoutdown).Seconds == 0)
                {
                    if (!isalreadyplus)
                    {
                        MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.skill_point += 1;
                        SetSkillPoint();
                        isalreadyplus = true;
                    }
                   
                }
                else
                {
                    isalreadyplus = false;
                }
            }
            else
            {
                skillCoolTime_text.gameObject.SetActive(false);
            }
        }
        else
        {
            skillCoolTime_text.gameObject.SetActive(false);
        }

      
    }

    public void ShowLevelUp(GameObject mobj,GameObject targetskillBtn)
    {
        // Timeline: from 0 to 0.3 the skill level object and power_obj both scale to 1.2. At 0.1
        // their colours switch to the highlight set. From 0.3 to 0.6 both scale back to 1, and
        // then the colours are restored.
        Sequence mySequence = DOTween.Sequence();

        mySequence.Append(targetskillBtn.GetComponent<SkillUp_Btn>().skillLevel_Obj.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.3f));
        mySequence.Join(power_obj.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.3f));
        mySequence.InsertCallback(0.1f, () => {
            power_obj.SetActive(false);
            Utility.GetComponent<TextGradient>(power_obj, "Title_Text").topColor = new Color(255/255f, 240/255f, 1/255f);
            Utility.GetComponent<TextGradient>(power_obj, "Title_Text").bottomColor = new Color(150/255f, 255/255f, 93/255f);
            Utility.GetComponent<TextGradient>(power_obj, "Value_Text").topColor = new Color(255/255f, 240/255f, 1/255f);
            Utility.GetComponent<TextGradient>(power_obj, "Value_Text").bottomColor = new Color(150/255f, 255/255f, 93/255f);
            // Highlight: both power gradients shade from yellow to green, and the skill level text
            // turns green.
            Utility.GetComponent<Text>(targetskillBtn.GetComponent<SkillUp_Btn>().skillLevel_Obj, "SkillLevel_Text").color = new Color(126/255f, 255/255f, 100/255f);
            power_obj.SetActive(true);
        });

        mySequence.Append(targetskillBtn.GetComponent<SkillUp_Btn>().skillLevel_Obj.transform.DOScale(new Vector3(1, 1, 1), 0.3f));
        mySequence.Join(power_obj.transform.DOScale(new Vector3(1, 1, 1), 0.3f));
        mySequence.AppendCallback(() =>
        {
            // Restores the power gradients to yellow over red and sets the skill level text back
            // to white.
            power_obj.SetActive(false);
            Utility.GetComponent<TextGradient>(power_obj, "Title_Text").topColor = new Color(255 / 255f, 240 / 255f, 1 / 255f);
            Utility.GetComponent<TextGradient>(power_obj, "Title_Text").bottomColor = new Color(238 / 255f, 48 / 255f, 61 / 255f);
            Utility.GetComponent<TextGradient>(power_obj, "Value_Text").topColor = new Color(255 / 255f, 240 / 255f, 1 / 255f);
            Utility.GetComponent<TextGradient>(power_obj, "Value_Text").bottomColor = new Color(238 / 255f, 48 / 255f, 61 / 255f);
            Utility.GetComponent<Text>(targetskillBtn.GetComponent<SkillUp_Btn>().skillLevel_Obj, "SkillLevel_Text").color = Color.white;
            power_obj.SetActive(true);
        });
        // The particle is moved to mobj and started at once, outside the sequence, so it plays
        // alongside the scaling.
        levelUp_Particle.gameObject.transform.position = mobj.transform.position;
        levelUp_Particle.gameObject.SetActive(true);
        levelUp_Particle.Play();
    }
}
