namespace MasterClass
{
	/// <summary>
	/// Row of user_level_data (key = level): the experience needed to reach that level.
	/// </summary>
	public class User_Level_Data
	{
		public int exp;
	}
}
