namespace APIClass
{
	/// <summary>
	/// Answer of Player_Buy_Quartz_Result.
	/// </summary>
	public class Player_Buy_Quartz_Result
	{
		public bool is_first_topup;
		public int total_diamond;
	}
}
