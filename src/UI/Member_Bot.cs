using ElneRo;

/// <summary>
/// Bottom strip of the member panels (part "Member_Bot"): the character being worked on. Opened
/// with the character id as its panel info.
/// </summary>
public class Member_Bot : GamePanel
{
    public CharacterFrame select_frame;

    private string m_CharId = string.Empty;

    public override void SetInfo(params object[] _data)
    {
        SetCharacteID(_data[0].LoadString());
    }

    /// <summary>
    /// Selects the character and shows it in the strip.
    /// </summary>
    public void SetCharacteID(string charId)
    {
        m_CharId = charId;
        select_frame.SetInfo(m_CharId);
    }
}
