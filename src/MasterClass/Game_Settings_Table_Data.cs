namespace MasterClass
{
	/// <summary>
	/// The game_settings_table_data table (one object).
	/// </summary>
	public class Game_Settings_Table_Data
	{
		public int bonus_map_type_min;
		public int bonus_map_type_max;
		public int role_level_max;
	}
}
