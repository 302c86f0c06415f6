using System;

namespace CLASS
{
	/// <summary>
	/// Result of GameManager.CheckTimeLeft: the end time, what is left and how it is shown.
	/// </summary>
	public class TimeLeftInfo
	{
		public DateTime dateTime;
		public TimeSpan timeSpan;
		public string displayString;
		public string displayStringColorStr;
		public bool timeOut;
	}
}
