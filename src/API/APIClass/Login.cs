namespace APIClass
{
	/// <summary>
	/// Answer of Login: the session sent with every later request and the player's uid.
	/// </summary>
	public class Login
	{
		public string session;
		public string uid;
		public bool system_guard;
	}
}
