namespace MasterClass
{
	/// <summary>
	/// Row of giftbox_reward_data (keys "cave_reward_n" and "cave_reward_n_1").
	/// </summary>
	public class Reward_Data
	{
		public Reward_List_Data[] reward_list;

		/// <summary>
		/// One reward: type is the reward type (1 currency, 2 item), lv the level of equipment.
		/// </summary>
		public class Reward_List_Data
		{
			public int type;
			public string item_id;
			public int count;
			public int lv;
		}
	}
}
