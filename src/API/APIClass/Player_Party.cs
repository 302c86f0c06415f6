using System.Collections.Generic;

namespace APIClass
{
	/// <summary>
	/// Answer of Player_Party: parties "1".."5" of five unit ids each (0 = empty) and the key of
	/// the party in use. Screens edit the cached object in place.
	/// </summary>
	public class Player_Party
	{
		public int use_party;
		public Dictionary<string, int[]> party_data;
	}
}
