namespace APIClass
{
	/// <summary>
	/// Answer of System_Receive_Systemreward: the rewards granted.
	/// </summary>
	public class System_Receive_Systemreward
	{
		public Reward_List_Data[] reward_list;

		/// <summary>
		/// One reward; reward_type is an ENUM.ItemOneSlotType number.
		/// </summary>
		public class Reward_List_Data
		{
			public string reward_id;
			public int reward_type;
			public int quantity;
			public int reward_lv;
		}
	}
}
