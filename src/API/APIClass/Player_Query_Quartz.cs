using System.Collections.Generic;

namespace APIClass
{
	/// <summary>
	/// Answer of Player_Query_Quartz: quartz balances keyed by kind.
	/// </summary>
	public class Player_Query_Quartz
	{
		public Dictionary<string, int> quartz_data;
	}
}
