namespace APIClass
{
	/// <summary>
	/// Answer of Explore_Get_Explore_List: the units out exploring.
	/// </summary>
	public class Explore_Get_Explore_List
	{
		public string[] unit_id_list;
	}
}
