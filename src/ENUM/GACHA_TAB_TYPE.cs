namespace ENUM
{
	/// <summary>
	/// Tabs of the gacha reward list; the numbers are Gacha_OneSlot.Type (0 shows every reward).
	/// </summary>
	public enum GACHA_TAB_TYPE
	{
		ALL = 0,
		Unit = 1,
		Equip = 2,
		Item = 3
	}
}
