namespace ENUM
{
	/// <summary>
	/// Placement of a character picture: the big (wide) or the small (narrow) layout of Character_Data.
	/// </summary>
	public enum CharDisplayType
	{
		wide,
		narrow
	}
}
