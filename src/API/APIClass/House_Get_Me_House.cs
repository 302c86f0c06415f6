namespace APIClass
{
	/// <summary>
	/// Answer of House_Get_Me_House; the points are rewritten by pushes.
	/// </summary>
	public class House_Get_Me_House
	{
		public int wood_point;
		public int stone_point;
	}
}
