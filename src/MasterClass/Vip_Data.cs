namespace MasterClass
{
	/// <summary>
	/// Row of vip_data (key = VIP level): stamina purchases a day and the
	/// seconds a skill point takes to recover.
	/// </summary>
	public class Vip_Data
	{
		public int ap_buy_count;
		public float sp_cd_time;
	}
}
