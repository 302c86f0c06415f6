namespace APIClass
{
	/// <summary>
	/// Answer of Player_Vip_Status.
	/// </summary>
	public class Player_Vip_Status
	{
		public Vip_Status_Data vip_status;

		public class Vip_Status_Data
		{
			public int max_skill_point;
		}
	}
}
