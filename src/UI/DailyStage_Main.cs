using UnityEngine;
using ElneRo;

/// <summary>
/// Daily stage panel (part "DailyStage_Main"). While a new-unit reveal or a story event is pending, event_mask_obj
/// covers the stage list; CheckEvent lifts it once both are over.
/// </summary>
public class DailyStage_Main : GamePanel
{
    public GameObject event_mask_obj;

    private bool m_IsGetNewUnit;

    /// <summary>
    /// True while the new-unit reveal shows; false once it has ended.
    /// </summary>
    public void SetGetNewUnitEnd(bool isGetNewUnit)
    {
        m_IsGetNewUnit = isGetNewUnit;
    }

    /// <summary>
    /// Resumes the stage list unless a reveal or story event still runs.
    /// </summary>
    public void CheckEvent()
    {
        event_mask_obj.SetActive(m_IsGetNewUnit || MonoBehaviourSingleton<EventManager>.Instance.IsPlaying);
    }
}
