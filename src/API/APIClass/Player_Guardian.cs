using System.Collections.Generic;

namespace APIClass
{
	/// <summary>
	/// Answer of Player_Guardian: the guardians keyed by id; guardian_using 1 = equipped.
	/// </summary>
	public class Player_Guardian
	{
		public Dictionary<string, Guardian_Data> guardian_data;

		public class Guardian_Data
		{
			public int guardian_using;
		}
	}
}
