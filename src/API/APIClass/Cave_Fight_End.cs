using System.Collections.Generic;

namespace APIClass
{
	/// <summary>
	/// Answer of Cave_Fight_End: the buffs offered for choice, buff id to value.
	/// </summary>
	public class Cave_Fight_End
	{
		public Dictionary<string, int> get_buff_list;
	}
}
