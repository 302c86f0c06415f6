namespace MasterClass
{
	/// <summary>
	/// Row of effect_data (key = effect id): the numbers of a skill effect by level.
	/// </summary>
	public class Effect_Data
	{
		public float parameter_a;
		public float parameter_b;
		public float parameter_c;
		public float parameter_e;
		public float parameter_f;
		public float parameter_g;
		public float skill_cd;
	}
}
