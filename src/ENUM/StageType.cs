namespace ENUM
{
	/// <summary>
	/// Kind of a special stage (SPStage); None means not set.
	/// </summary>
	public enum StageType
	{
		None,
		Coin,
		Exp,
		Challenge
	}
}
