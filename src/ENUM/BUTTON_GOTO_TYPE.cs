namespace ENUM
{
	/// <summary>
	/// Move types of GameManager.MoveByTypeAndValue (1 stages, 2 shop, 3 gacha, 4 challenges,
	/// 6 item event stages, 7 events, 8 elf world, 9 partner, 14 buy gold, 15 buy stamina, 16 mail,
	/// 23 light spirit).
	/// </summary>
	public enum BUTTON_GOTO_TYPE
	{
		NORMAL_STAGE = 1,
		STORE = 2,
		GACHA = 3,
		CHALLENGE = 4,
		EVENT_STAGE = 6,
		EVENT = 7,
		PRACTICE = 8,
		MEMBER = 9,
		BUY_GOLD = 14,
		BUY_AP = 15,
		SOCIALITY = 16,
		GUARDIAN = 23,
		ELITE_STAGE = 24
	}
}
