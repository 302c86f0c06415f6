using System.Collections.Generic;

namespace APIClass
{
	/// <summary>
	/// Answer of Player_Stage: progress keyed by stage type, then by stage id.
	/// </summary>
	public class Player_Stage
	{
		public Dictionary<string, Stage_Data> stage_data;

		public class Stage_Data
		{
			public Dictionary<string, Progress_Data> stage;
		}

		public class Progress_Data
		{
			public int sweep_count;
			public bool is_finished;
		}
	}
}
