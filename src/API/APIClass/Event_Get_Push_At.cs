namespace APIClass
{
	/// <summary>
	/// Answer of Event_Get_Push_At: Unix times of the event stamina pushes.
	/// </summary>
	public class Event_Get_Push_At
	{
		public long[] time;
	}
}
