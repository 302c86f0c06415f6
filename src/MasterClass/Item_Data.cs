namespace MasterClass
{
	/// <summary>
	/// Row of item_data (key = item id). type: 1 material, 2 character fragment, 3 stamina
	/// potion, 4 equipment, 5 universal fragment, 6 artifact.
	/// abandon 3 = usable from the bag.
	/// </summary>
	public class Item_Data
	{
		public string name;
		public string info;
		public string icon;
		public int quality;
		public int type;
		public int abandon;
	}
}
