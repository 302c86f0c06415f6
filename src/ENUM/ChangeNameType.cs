namespace ENUM
{
	/// <summary>
	/// What the ChangeName pop-up renames.
	/// </summary>
	public enum ChangeNameType
	{
		Player
	}
}
