namespace APIClass
{
	/// <summary>
	/// Answer of Player_Me. The cached object is patched in place by pushes: the currency fields
	/// are written by name (one per ENUM.Currency member except wood and stone points).
	/// </summary>
	public class Player_Me
	{
		public User_Data user_data;

		public class User_Data
		{
			public int ap;
			public int ap_max;
			public int ap_restore_sec;
			public int ap_surplus_timestamp;
			public long ap_full_timestamp;
			public int level;
			public int exp;
			public int vip_exp;
			public int vip_level;
			public int skill_point;
			public int skill_point_countdown;
			public int leader_unit;
			public int gold;
			public int quartz;
			public int honor_gold;
			public int honor_silver;
			public int equip_frag_gold;
			public int guild_gold;
			public int friend_point;
			public int exp_point;
			public int room_exp_point;
		}
	}
}
