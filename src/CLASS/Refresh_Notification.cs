using System.Collections.Generic;

namespace CLASS
{
	/// <summary>
	/// A server answer read for its "refresh_notification" part (CONST.Refresh_Notification_Key).
	/// </summary>
	public class Refresh_Notification
	{
		public Refresh_Notification_Data refresh_notification;

		/// <summary>
		/// Changed player values: currency by (int)ENUM.Currency, stamina fields by User_Data field
		/// name, level, experience and quartz by quartz_data key.
		/// </summary>
		public class Refresh_Notification_Data
		{
			public Dictionary<string, int> currency;
			public Dictionary<string, long> ap_info;
			public int player_level;
			public int player_exp;
			public Dictionary<string, int> quartz;
		}
	}
}
