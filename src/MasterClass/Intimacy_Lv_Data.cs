namespace MasterClass
{
	/// <summary>
	/// Row of intimacy_lv_data (key = favorite_lv): the intimacy grade of that level.
	/// </summary>
	public class Intimacy_Lv_Data
	{
		public int grade;
		public string grade_name;
	}
}
