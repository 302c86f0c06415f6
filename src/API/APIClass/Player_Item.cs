using System.Collections.Generic;

namespace APIClass
{
	/// <summary>
	/// Answer of Player_Item: owned count keyed by item id.
	/// </summary>
	public class Player_Item
	{
		public Dictionary<string, int> item_data;
	}
}
