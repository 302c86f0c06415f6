using System.Collections.Generic;

namespace MasterClass
{
	/// <summary>
	/// The area_data table (one object): the areas by id, and the area of each stage.
	/// </summary>
	public class Area_Data
	{
		public Dictionary<string, Area> area;
		public Dictionary<string, string> area_of_stage;
	}

	/// <summary>
	/// One area: its group (the stage type of its stages) and its stages (id -> order).
	/// </summary>
	public class Area
	{
		public int group;
		public Dictionary<string, int> stages;
	}
}
