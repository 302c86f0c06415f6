using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// Asks before entering a stage (PopPanelType.EnterStageConfirm, opened with the stage id): shows
/// the stage's name; confirm enters it through GameManager.SetLastEnterStageInfoAndGotoBattle.
/// </summary>
public class Popup_EnterStageConfirm : GamePanel
{
    public Text name_text;
    public GameObject confirm_btn;
    public GameObject close_btn;

    private string m_StageId = string.Empty;

    void Awake()
    {
        // Both buttons share one handler, which tells them apart by the clicked object.
        EventListener.Get(confirm_btn).onClick = OnClickFunction;
        EventListener.Get(close_btn).onClick = OnClickFunction;
    }

    public override void SetInfo(params object[] _data)
    {
        // Only the first argument is read, as the stage id. Opening with no argument throws
        // IndexOutOfRangeException.
        m_StageId = _data[0].LoadString();
    }

    public override void In()
    {
        Dictionary<string, MasterClass.Stage_Data> stageData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data);
        // Throws KeyNotFoundException for a stage id missing from stage_data, before base.In runs.
        name_text.text = Localization.GetString(stageData[m_StageId].name);
        base.In();
    }

    void OnClickFunction(GameObject btn)
    {
        if (btn == confirm_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Common);
            MonoBehaviourSingleton<GameManager>.Instance.SetLastEnterStageInfoAndGotoBattle(m_StageId);
        }
        else if (btn == close_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(CONST.SE_Close);
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.EnterStageConfirm);
        }
    }
}
