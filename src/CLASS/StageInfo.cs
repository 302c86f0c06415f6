namespace CLASS
{
	/// <summary>
	/// The stage last entered (e.g. "cave_3") and what its fight brought: gold and drops.
	/// </summary>
	public class StageInfo
	{
		public string stageId;
		public int gold;
		public ItemInfo[] dropArray;

		public StageInfo(string stageId)
		{
			this.stageId = stageId;
			this.gold = 0;
			this.dropArray = new ItemInfo[0];
		}
	}
}
