namespace MasterClass
{
	/// <summary>
	/// Row of character_data (key = unit id).
	/// </summary>
	public class Character_Data
	{
		public string name;
		public string model_id;
		public int talent;
		public string frag;
		public int frag_replace;
		public string[] skills;
		public string rarity_skill;
		public float picture_big_x;
		public float picture_big_y;
		public float picture_big_scale_xy;
		public float picture_small_x;
		public float picture_small_y;
		public float picture_small_scale_xy;
		public float picture_rotation;
	}
}
