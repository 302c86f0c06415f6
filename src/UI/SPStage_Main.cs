using System;
using ElneRo;

/// <summary>
/// Special stage panel (part "SPStage_Main"), opened with its ENUM.StageType and, for a Challenge
/// stage, the ids of the units that get the stage bonus (string[]).
/// </summary>
public class SPStage_Main : GamePanel
{
    private ENUM.StageType m_StageType = ENUM.StageType.None;
    private string[] m_BonusUnitIds = new string[0];

    public override void SetInfo(params object[] _data)
    {
        m_StageType = (ENUM.StageType)_data[0];
        m_BonusUnitIds = _data.Length > 1 && _data[1] is string[] ? (string[])_data[1] : new string[0];
    }

    public ENUM.StageType GetStageType()
    {
        return m_StageType;
    }

    /// <summary>
    /// True when unitId gets the bonus of the current Challenge stage.
    /// </summary>
    public bool CheckHaveBonus(string unitId)
    {
        return m_StageType == ENUM.StageType.Challenge && Array.IndexOf(m_BonusUnitIds, unitId) > -1;
    }
}
