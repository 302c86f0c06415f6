using UnityEngine.UI;
using ElneRo;

/// <summary>
/// Lobby header (part "GameLobby_Top"): the player's VIP level and VIP points.
/// </summary>
public class GameLobby_Top : GamePanel
{
    public Text vipLevel_text;
    public Text vipExp_text;

    protected override void OnIn()
    {
        SetVipInfo();
    }

    /// <summary>
    /// Shows the VIP values of the cached player data (which callers raise locally).
    /// </summary>
    public void SetVipInfo()
    {
        APIClass.Player_Me me = MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me();
        if (me == null)
        {
            return;
        }
        vipLevel_text.text = "VIP" + me.user_data.vip_level;
        vipExp_text.text = me.user_data.vip_exp.ToString();
    }
}
