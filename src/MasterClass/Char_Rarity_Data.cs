namespace MasterClass
{
	/// <summary>
	/// Row of char_rarity_data (key = star level): fragments needed to reach it.
	/// </summary>
	public class Char_Rarity_Data
	{
		public int frag_cost;
	}
}
