using System.Collections.Generic;

namespace APIClass
{
	/// <summary>
	/// Answer of System_Get_Banner: the banners of one kind keyed by banner id.
	/// </summary>
	public class System_Get_Banner
	{
		public Dictionary<string, Banner_Data> banner_data;

		public class Banner_Data
		{
			public long end_time;
			public string url;
		}
	}
}
