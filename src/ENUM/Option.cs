namespace ENUM
{
	/// <summary>
	/// Pages of the Setting pop-up opened from Options.
	/// </summary>
	public enum Option
	{
		GameSetting,
		SelectLanguage,
		ExchangeCode,
		WebLogin
	}
}
