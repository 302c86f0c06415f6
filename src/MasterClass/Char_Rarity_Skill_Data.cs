using System.Collections.Generic;

namespace MasterClass
{
	/// <summary>
	/// Row of char_rarity_skill_data (key = Character_Data.rarity_skill): the stat bonus of each
	/// star level from 6 to 55.
	/// </summary>
	public class Char_Rarity_Skill_Data
	{
		public Dictionary<string, Star_Level_List_Data> star_level_list;

		/// <summary>
		/// Bonus of one star level: a stat (ENUM.StatType name) and its value (rates as fractions).
		/// </summary>
		public class Star_Level_List_Data
		{
			public string rarity_skill_type;
			public float rarity_skill_value;
		}
	}
}
