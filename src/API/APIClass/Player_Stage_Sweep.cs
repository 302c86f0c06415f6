namespace APIClass
{
	/// <summary>
	/// Answer of Player_Stage_Sweep: the loot of each sweep run (a run may have none).
	/// </summary>
	public class Player_Stage_Sweep
	{
		public Stage_Loot_Data[][] stage_loot;
		public bool shop_mystic_is_active;

		public class Stage_Loot_Data
		{
			public int reward_type;
			public string reward_id;
			public int quantity;
		}
	}
}
