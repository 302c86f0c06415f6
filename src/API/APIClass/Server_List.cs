using System.Collections.Generic;

namespace APIClass
{
	/// <summary>
	/// Answer of Server_List: every game server keyed by its id, and the servers this account
	/// last logged in to (the first key is the latest one).
	/// </summary>
	public class Server_List
	{
		public Dictionary<string, Server_List_Data> server_list_data;
		public Dictionary<string, long> server_last_login;

		/// <summary>
		/// One game server. server_name is a localization key.
		/// </summary>
		public class Server_List_Data
		{
			public string api_url;
			public string photon_app_id;
			public string server_name;
		}
	}
}
