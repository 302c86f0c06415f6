namespace MasterClass
{
	/// <summary>
	/// Row of ui_activate_data (key = (int)ENUM.UI_ACTIVE_TYPE): the player level that unlocks it.
	/// </summary>
	public class UI_Activate_Data
	{
		public int act_lv;
	}
}
