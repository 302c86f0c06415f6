namespace APIClass
{
	/// <summary>
	/// Answer of Event_Pvp_Info: the arena fight tickets.
	/// </summary>
	public class Event_Pvp_Info
	{
		public Pvp_Data pvp_data;

		public class Pvp_Data
		{
			public long fight_times_full_timestamp;
			public int fight_times;
			public int fight_times_max;
		}
	}
}
