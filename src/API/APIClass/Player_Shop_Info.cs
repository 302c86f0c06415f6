namespace APIClass
{
	/// <summary>
	/// Answer of Player_Shop_Info; shop_mystic_expired_at 0 means no travelling shop.
	/// </summary>
	public class Player_Shop_Info
	{
		public long shop_mystic_expired_at;
	}
}
