using System.Collections.Generic;
using ElneRo;

/// <summary>
/// Stats of the player's units, taken from their unit data (power as the server computes
/// it). Values are cached per unit; Init drops every cached value and
/// ShouldCheckPower the value of one unit, so the next read takes the current unit data.
/// </summary>
public class CharacterStatManager : MonoBehaviourSingleton<CharacterStatManager>
{
	/// <summary>
	/// The stats of one unit.
	/// </summary>
	public class Stat_Data
	{
		public int power;
	}

	private Dictionary<string, Stat_Data> m_Stats = new Dictionary<string, Stat_Data>();

	public void Init()
	{
		m_Stats.Clear();
	}

	public void ShouldCheckPower(string charId)
	{
		if (charId != null)
		{
			m_Stats.Remove(charId);
		}
	}

	public Stat_Data ConvertToData(string unitId, APIClass.Player_Unit.Unit_Data unit)
	{
		Stat_Data stats = new Stat_Data();
		if (unit != null)
		{
			stats.power = unit.power;
		}
		return stats;
	}

	/// <summary>
	/// The power of an owned unit; 0 for a unit the player does not have.
	/// </summary>
	public int GetPower(string charId)
	{
		Stat_Data stats;
		if (!m_Stats.TryGetValue(charId, out stats))
		{
			if (!DataManager.Instance.CheckHaveUnit(charId))
			{
				return 0;
			}
			stats = ConvertToData(charId, DataManager.Instance.GetUnitData(charId));
			m_Stats[charId] = stats;
		}
		return stats.power;
	}

	/// <summary>
	/// The skill's cooldown (effect_data skill_cd) for a unit with these stats. The shipped
	/// unit data carries no cooldown-reduction stat, so it is the table's cooldown.
	/// </summary>
	public float CDReductionTime(Stat_Data stats, string effectKey)
	{
		Dictionary<string, MasterClass.Effect_Data> effects = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Effect_Data>>(ENUM.MasterData.effect_data);
		MasterClass.Effect_Data effect;
		if (effects == null || effectKey == null || !effects.TryGetValue(effectKey, out effect))
		{
			return 0f;
		}
		return effect.skill_cd;
	}
}
