/// <summary>
/// Equipment panel (part "Equip_Main"); nowCharId is the character whose equipment it shows.
/// </summary>
public class Equip_Main : GamePanel
{
    public string nowCharId = string.Empty;
}
