namespace CLASS
{
	/// <summary>
	/// The player's level and experience before the last server push, for the level-up animation.
	/// </summary>
	public class PlayerExpLvData
	{
		public int oldLv;
		public long oldExp;
		public bool needShowLvUpAnimation;
	}
}
