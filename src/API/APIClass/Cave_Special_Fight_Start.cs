namespace APIClass
{
	/// <summary>
	/// Answer of Cave_Special_Fight_Start, the fight start of the special floors.
	/// </summary>
	public class Cave_Special_Fight_Start
	{
		public Cave_Fight_Start.Cave_Special_Loot_Data[] cave_special_loot;
	}
}
