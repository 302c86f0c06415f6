namespace ENUM
{
	/// <summary>
	/// Kind of a reward shown by Item_OneSlot; the numbers are the server's reward_type values
	/// (the same as RewardType).
	/// </summary>
	public enum ItemOneSlotType
	{
		Currency = 1,
		Item = 2
	}
}
