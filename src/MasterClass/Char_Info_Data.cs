namespace MasterClass
{
	/// <summary>
	/// Row of char_info_data (key = unit id): text keys of the unit's role and voice actor.
	/// </summary>
	public class Char_Info_Data
	{
		public string position;
		public string cv;
	}
}
