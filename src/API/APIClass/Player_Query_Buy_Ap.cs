namespace APIClass
{
	/// <summary>
	/// Answer of Player_Query_Buy_Ap: how many stamina purchases were made today.
	/// </summary>
	public class Player_Query_Buy_Ap
	{
		public Buy_Ap_Count_Data buy_ap_count;

		public class Buy_Ap_Count_Data
		{
			public int vip_level;
			public int buy_ap_count;
		}
	}
}
