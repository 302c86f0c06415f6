namespace ENUM
{
	/// <summary>
	/// Parts of a panel: the part whose name ends in "_Main", "_Top" or "_Bottom".
	/// </summary>
	public enum PanelType
	{
		Main,
		Top,
		Bottom
	}
}
