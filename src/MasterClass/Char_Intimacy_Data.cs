namespace MasterClass
{
	/// <summary>
	/// Row of char_intimacy_data (key = unit id): lines (text keys) and voices of each intimacy
	/// grade; quality_n and quality_voice_n have the same length.
	/// </summary>
	public class Char_Intimacy_Data
	{
		public string motto_voice_1;
		public string[] quality_1;
		public string[] quality_2;
		public string[] quality_3;
		public string[] quality_4;
		public string[] quality_voice_1;
		public string[] quality_voice_2;
		public string[] quality_voice_3;
		public string[] quality_voice_4;
	}
}
