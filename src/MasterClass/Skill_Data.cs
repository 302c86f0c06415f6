namespace MasterClass
{
	/// <summary>
	/// Row of skill_data (key = skill id, listed by Character_Data.skills).
	/// </summary>
	public class Skill_Data
	{
		public string name;
		public string icon;
	}
}
