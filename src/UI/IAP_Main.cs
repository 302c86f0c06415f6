/// <summary>
/// Store panel (part "IAP_Main"); opened with the tab to show as its panel info.
/// </summary>
public class IAP_Main : GamePanel
{
    /// <summary>
    /// Tab of the store panel.
    /// </summary>
    public enum Type
    {
        IAP
    }
}
