namespace APIClass
{
	/// <summary>
	/// Answer of System_Nowtime: the server clock in Unix seconds.
	/// </summary>
	public class System_Nowtime
	{
		public long server_time;
	}
}
