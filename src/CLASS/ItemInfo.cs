using ENUM;

namespace CLASS
{
	/// <summary>
	/// One reward or drop: id, kind and count.
	/// </summary>
	public class ItemInfo
	{
		public string id;
		public ItemOneSlotType type;
		public int count;

		public ItemInfo(string rewardId, ItemOneSlotType type, int quantity, int lv)
		{
			this.id = rewardId;
			this.type = type;
			this.count = quantity;
		}
	}
}
