namespace ENUM
{
	/// <summary>
	/// What the NewSelectUnit pop-up picks a unit for.
	/// </summary>
	public enum SelectType
	{
		Leader,
		Explore,
		SPParty,
		Unit
	}
}
