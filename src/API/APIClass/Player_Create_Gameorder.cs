namespace APIClass
{
	/// <summary>
	/// Answer of Player_Create_Gameorder: the order the store purchase is made against.
	/// </summary>
	public class Player_Create_Gameorder
	{
		public Buy_Quartz_Order_Data buy_quartz_order;

		public class Buy_Quartz_Order_Data
		{
			public string server_number;
			public string gameorder;
		}
	}
}
