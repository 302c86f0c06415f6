namespace ENUM
{
	/// <summary>
	/// Order of the unit lists, saved as an int in ObscuredPrefs "SortType" (1 by default).
	/// </summary>
	public enum SORT_TYPE
	{
		Level = 1
	}
}
