namespace ENUM
{
	/// <summary>
	/// Character stats, as CONST.StatStatusDict lists them; the names are the stat keys of the master data.
	/// </summary>
	public enum StatType
	{
		p_atk,
		m_atk,
		hp,
		p_def,
		m_def,
		crit_rate,
		crit_resist_rate,
		hit_rate,
		dodge_rate,
		p_atk_rate,
		m_atk_rate,
		pm_atk_rate,
		pm_def_rate,
		p_dmg_reduction_rate,
		m_dmg_reduction_rate,
		all_dmg_reduction_rate,
		heal_rate,
		healed_rate,
		crit_dmg_rate,
		crit_dmg_reduction_rate,
		shield_rate,
		penetration,
		energy_regen_rate,
		reflect_dmg_reduction_rate,
		all_dmg_rate,
		max_hp_regen_rate,
		p_dmg_rate,
		m_dmg_rate
	}
}
