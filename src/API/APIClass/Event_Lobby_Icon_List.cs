using System.Collections.Generic;

namespace APIClass
{
	/// <summary>
	/// Answer of Event_Lobby_Icon_List: the event icons of the lobby keyed by event id.
	/// </summary>
	public class Event_Lobby_Icon_List
	{
		public Dictionary<string, Lobby_Icons_Data> lobby_icons;

		/// <summary>
		/// end_at 0 means the icon has no end time.
		/// </summary>
		public class Lobby_Icons_Data
		{
			public long end_at;
		}
	}
}
