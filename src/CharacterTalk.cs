
/*
 * Shows a character's speech bubble. SetTalkInfo records the unit and whether the player owns it,
 * then builds a DOTween sequence that pops the bubble in with a random line for the unit's
 * affection tier, plays the matching voice, holds, hides and waits. If looping, the sequence then
 * rebuilds itself. The tier comes from the unit's favorite level, and PauseTalk, PlayTalk,
 * StopTalk and Reset drive the stored sequence from outside.
 */
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

using ElneRo;

using APIClass;
using MasterClass;
using ENUM;

public class CharacterTalk : MonoBehaviour
{
    public GameObject talk_obj;

    Sequence talkSequence;

    string unit_id;

    int maxFavoriteLv;

    bool isHaveUnit;

    public void SetTalkInfo(string uid, bool isLoop)
    {
        var master_gameSetting = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Game_Settings_Table_Data>(MasterData.game_settings_table_data);
        // Upper bound of the top affection tier in GetIntimateLv; favorite levels above it fall
        // back to tier 1.
        maxFavoriteLv = master_gameSetting.role_level_max;

        unit_id = uid;

        // Ownership is cached here, so GetFavoriteLv keeps using this answer until SetTalkInfo
        // runs again.
        isHaveUnit = MonoBehaviourSingleton<DataManager>.Instance.CheckHaveUnit(unit_id);

        Reset();

        SetTalk(isLoop);
    }

    void SetTalk(bool isLoop)
    {
        // Captured by both the text and the voice callbacks, so the voice played is the one at the
        // same index as the text shown.
        var talkID = 0;
        //循環出現台詞
        if (talkSequence != null)
        {
            talkSequence.Kill(true);
        }

        talkSequence = DOTween.Sequence()
            .PrependCallback(() =>
            {
                //初始化大小
                transform.localScale = Vector3.zero;
                //顯示台詞
                var intimateTalk = GetIntimateTalkData("TalkText");
                // The int overload of Range excludes its upper bound, so with four lines the index
                // is 0 to 3.
                talkID = Random.Range(0, intimateTalk.Length);

                string talk = intimateTalk[talkID];
                Utility.GetComponent<Text>(talk_obj, "Talk_Text").text = Localization.GetString(talk);
            })
            .Append(transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack))
            .AppendCallback(()=> {
                var intimateTalk = GetIntimateTalkData("TalkVoice");
                string talk = intimateTalk[talkID];
                MonoBehaviourSingleton<AudioManager>.Instance.PlayVoice(talk);
            })
            .AppendInterval(5f)
            .Append(transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack))
            .AppendInterval(15f)
            .AppendCallback(() =>
            {
                //残す場合はSetTalkを呼ぶ
                if (isLoop)
                { 
                    // One cycle lasts 0.25 + 5 + 0.25 + 15 = 20.5 seconds before a looping bubble
                    // builds a fresh sequence and replaces talkSequence.
                    SetTalk(true);
                }
            });
    }

    string[] GetIntimateTalkData(string dataType)
    {
        var intimateTalkData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Char_Intimacy_Data>>(MasterData.char_intimacy_data)[unit_id];

        // Any dataType other than "TalkText" selects the voice arrays. The default branch is not
        // reached from GetIntimateLv, which only returns 1 to 4.
        switch(GetIntimateLv())
        { 
            case 1:
                return dataType == "TalkText" ? intimateTalkData.quality_1 : intimateTalkData.quality_voice_1;
            case 2:
                return dataType == "TalkText" ? intimateTalkData.quality_2 : intimateTalkData.quality_voice_2;
            case 3:
                return dataType == "TalkText" ? intimateTalkData.quality_3 : intimateTalkData.quality_voice_3;
            case 4:
                return dataType == "TalkText" ? intimateTalkData.quality_4 : intimateTalkData.quality_voice_4;
            default:
                return new string[2];
        }
    }

    int GetIntimateLv()
    {
        // Tiers are: below 20 is 1, 20 to 39 is 2, 40 to 59 is 3, 60 up to maxFavoriteLv is 4, and
        // anything higher is 1. For example, favorite level 45 gives tier 3.
        if(GetFavoriteLv() < 20)
        { 
            return 1;
        }
        else if(GetFavoriteLv() >= 20 && GetFavoriteLv() < 40)
        {
            return 2;
        }
        else if (GetFavoriteLv() >= 40 && GetFavoriteLv() < 60)
        {
            return 3;
        }
        else if (GetFavoriteLv() >= 60 && GetFavoriteLv() <= maxFavoriteLv)
        {
            return 4;
        }
        else
        {
            return 1;
        }
    }

    int GetFavoriteLv()
    {
        if (isHaveUnit)
        {
            return MonoBehaviourSingleton<DataManager>.Instance.GetUnitData(unit_id).favorite_lv;
        }
        else
        {
            // Units that are not owned count as level 1, so they always draw from the tier 1
            // lines.
            return 1;
        }
    }

    public void PauseTalk(bool isReStart = false)
    {
        // Cancels any pending DelayPlayTalk, so a delayed Play cannot resume the bubble after this
        // pause.
        StopAllCoroutines();
        talkSequence.Pause();
        MonoBehaviourSingleton<AudioManager>.Instance.StopVoice();

        if (isReStart)
        {
            // Rewinds to the start without playing, leaving the sequence paused until PlayTalk.
            talkSequence.Goto(0, false);
        }
    }

    public bool CheckIsSameUnit(string id)
    {
        return id == unit_id;
    }

    public void StopTalk()
    {
        talkSequence.Kill(true);
        transform.localScale = Vector3.zero;
    }
    #region 設定台詞出現時間

    public void PlayTalk(float delayTime = 0.0f)
    {
        StartCoroutine(DelayPlayTalk(delayTime));
    }

    IEnumerator DelayPlayTalk(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        talkSequence.Play();
    }

    #endregion
    public void Reset()
    {
        talkSequence.Kill(true);
        transform.localScale = Vector3.zero;
    }
}
