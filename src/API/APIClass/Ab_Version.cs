namespace APIClass
{
	/// <summary>
	/// Answer of Ab_Version: the asset bundle version the client has to use.
	/// </summary>
	public class Ab_Version
	{
		public int ab_version;
	}
}
