using System.Collections.Generic;

namespace APIClass
{
	/// <summary>
	/// Answer of Player_Event_Stage: the open event areas keyed by area id.
	/// </summary>
	public class Player_Event_Stage
	{
		public Dictionary<string, Stage_Data> stage_data;

		public class Stage_Data
		{
			public long end_at;
			public Dictionary<string, Progress_Data> stage;
		}

		public class Progress_Data
		{
			public bool is_finished;
		}
	}
}
