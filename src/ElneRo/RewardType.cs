namespace ElneRo.GameBase
{
	/// <summary>
	/// Reward kind of master reward rows; the numbers are those of ENUM.ItemOneSlotType, to which
	/// the cave popups cast them.
	/// </summary>
	public enum RewardType
	{
		item = (int)ENUM.ItemOneSlotType.Item,
		currency = (int)ENUM.ItemOneSlotType.Currency,
	}
}
