namespace MasterClass
{
	/// <summary>
	/// Row of quality_disp_data (key = quality_lv): name suffix, colour (ENUM.CharacterQuality)
	/// and "+n" stars of a quality level.
	/// </summary>
	public class Quality_Disp_Data
	{
		public string quality_tag;
		public int equip_frame;
		public int quality_star;
	}
}
