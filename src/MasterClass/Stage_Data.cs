namespace MasterClass
{
	/// <summary>
	/// Row of stage_data (key = stage id). type: 1 normal, 2 elite, 991..997 daily, and the
	/// event types between game_settings_table_data.bonus_map_type_min and _max.
	/// </summary>
	public class Stage_Data
	{
		public int type;
		public string name;
		public string sub_title;
		public Conditions_Data conditions;

		/// <summary>
		/// What a player needs to enter the stage: cleared stages and a level (0 = none).
		/// </summary>
		public class Conditions_Data
		{
			public string[] stage_clear;
			public int user_lv;
		}
	}
}
