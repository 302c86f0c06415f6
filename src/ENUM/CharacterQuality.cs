namespace ENUM
{
	/// <summary>
	/// Quality colour of a character; the numbers are Quality_Disp_Data.equip_frame.
	/// </summary>
	public enum CharacterQuality
	{
		White = 1,
		Green = 2,
		Blue = 3,
		Purple = 4,
		Orange = 5,
		Red = 6,
		Golden = 7
	}
}
