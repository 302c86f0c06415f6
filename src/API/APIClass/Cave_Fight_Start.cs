namespace APIClass
{
	/// <summary>
	/// Answer of Cave_Fight_Start: the bonus loot of the run (entry 0 is shown).
	/// </summary>
	public class Cave_Fight_Start
	{
		public Cave_Special_Loot_Data[] cave_special_loot;

		public class Cave_Special_Loot_Data
		{
			public string reward_id;
			public int reward_type;
			public int quantity;
			public int reward_lv;
		}
	}
}
