namespace ENUM
{
	/// <summary>
	/// Currencies. The number is the key of refresh_notification.currency, the name the
	/// Player_Me.User_Data field (wood and stone live on the house data).
	/// </summary>
	public enum Currency
	{
		gold = 1,
		quartz = 2,
		honor_gold = 3,
		honor_silver = 4,
		equip_frag_gold = 5,
		guild_gold = 6,
		friend_point = 7,
		exp_point = 8,
		wood_point = 9,
		stone_point = 10,
		room_exp_point = 11
	}
}
