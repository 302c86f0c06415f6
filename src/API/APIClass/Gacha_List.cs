namespace APIClass
{
	/// <summary>
	/// Answer of Gacha_List: the rewards that the gacha can give.
	/// </summary>
	public class Gacha_List
	{
		public Reward_List[] reward_list;

		public class Reward_List
		{
			public string reward_id;
			public int reward_type;
			public int quantity;
		}
	}
}
