using System.Collections.Generic;

namespace APIClass
{
	/// <summary>
	/// Answer of Cave_Current: today's cave floor and the buffs held, buff id to value.
	/// </summary>
	public class Cave_Current
	{
		public int today_floor;
		public Dictionary<string, int> buff_list;
	}
}
