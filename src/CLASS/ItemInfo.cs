using ENUM;

namespace CLASS
{
	/// <summary>
	/// One reward or drop: id, kind, count and level.
	/// </summary>
	public class ItemInfo
	{
		public string id;
		public ItemOneSlotType type;
		public int count;
		public int lv;

		public ItemInfo(string rewardId, ItemOneSlotType type, int quantity, int lv)
		{
			this.id = rewardId;
			this.type = type;
			this.count = quantity;
			this.lv = lv;
		}
	}
}
