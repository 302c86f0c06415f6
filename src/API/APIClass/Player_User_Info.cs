namespace APIClass
{
	/// <summary>
	/// Answer of Player_User_Info: the profile of one player.
	/// </summary>
	public class Player_User_Info
	{
		/// <summary>
		/// GameAPI keeps one answer, so this describes the player of the latest successful
		/// Player_User_Info call.
		/// </summary>
		public UserInfo_Data userinfo_data;

		public class UserInfo_Data
		{
			public string nickname;
			public string signature;
			public string leader_unit;
			public int leader_unit_lv;
			public int leader_unit_star_lv;
			public int leader_unit_quality_lv;
			public string used_team_id;
			public int unit_total_power;
			public int level;
			public string guild_name;
			public string main_stage;
			public int[] unit_list;
		}
	}
}
