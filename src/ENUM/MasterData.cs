namespace ENUM
{
	/// <summary>
	/// Master tables; the name is the table's key in the master data files.
	/// </summary>
	public enum MasterData
	{
		// Master_Data_Seldom.txt
		error_code_data,
		game_settings_table_data,
		ui_activate_data,
		user_level_data,
		vip_data,
		energy_charge_data,
		// Master_Data_Month.txt
		stage_data,
		area_data,
		// Master_Data_Daily.txt
		item_data,
		giftbox_reward_data,
		// Master_Data_Idle.txt
		cave_data,
		cave_buff_data,
		// Master_Data_Char.txt
		character_data,
		char_info_data,
		char_intimacy_data,
		intimacy_lv_data,
		quality_disp_data,
		char_rarity_data,
		char_rarity_skill_data,
		// Master_Data_Sometimes.txt
		skill_data,
		effect_data
	}
}
