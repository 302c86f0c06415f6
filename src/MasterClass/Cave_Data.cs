namespace MasterClass
{
	/// <summary>
	/// Row of cave_data (key = floor): the clear condition shown after a fight. condition_type 1
	/// shows condition_info as it is, 2 and 3 fill condition_value into it.
	/// </summary>
	public class Cave_Data
	{
		public string condition_info;
		public int condition_type;
		public int condition_value;
	}
}
