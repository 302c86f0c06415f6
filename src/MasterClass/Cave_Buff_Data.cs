namespace MasterClass
{
	/// <summary>
	/// Row of cave_buff_data (key = buff id): text keys and icon sprite of a cave buff.
	/// </summary>
	public class Cave_Buff_Data
	{
		public string buff_name;
		public string buff_info;
		public string status_icon;
	}
}
