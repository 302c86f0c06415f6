namespace APIClass
{
	/// <summary>
	/// Answer of Player_Stage_Victory.
	/// </summary>
	public class Player_Stage_Victory
	{
		public bool shop_mystic_is_active;
	}
}
