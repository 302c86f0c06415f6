namespace MasterClass
{
	/// <summary>
	/// Row of skill_data (key = skill id, listed by Character_Data.skills); effect is the
	/// effect_data key of its numbers.
	/// </summary>
	public class Skill_Data
	{
		public string name;
		public string info;
		public string icon;
		public int effect;
		public int max_lv;
	}
}
