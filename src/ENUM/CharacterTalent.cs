namespace ENUM
{
	/// <summary>
	/// Rarity of a character; the numbers are Character_Data.talent.
	/// </summary>
	public enum CharacterTalent
	{
		R = 1,
		SR = 2,
		SSR = 3,
		UR = 4
	}
}
