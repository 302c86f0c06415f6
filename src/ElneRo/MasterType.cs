namespace ElneRo
{
	/// <summary>
	/// The master data files, one per update frequency (CONST.MASTER_DATA_* / MASTER_VERSION_*).
	/// </summary>
	public enum MasterType
	{
		Sometimes,
		Month,
		Daily,
		Idle,
		Char,
		Seldom,
	}
}
