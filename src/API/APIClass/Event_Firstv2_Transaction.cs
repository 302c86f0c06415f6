namespace APIClass
{
	/// <summary>
	/// Answer of Event_Firstv2_Transaction.
	/// </summary>
	public class Event_Firstv2_Transaction
	{
		public bool view_status;
	}
}
