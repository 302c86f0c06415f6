namespace ENUM
{
	/// <summary>
	/// Features unlocked by player level; the number is the key of ui_activate_data.
	/// </summary>
	public enum UI_ACTIVE_TYPE
	{
		PlayerLeague = 1,
		FieldExploration = 2,
		SevanaCave = 3,
		Trial = 4,
		Treasure = 5,
		TianTower = 6,
		SoulBeacon = 7,
		Relation = 8,
		Train = 9,
		Blacksmith = 10,
		ElvenWorld = 11,
		Room = 12,
		EndlessAbyss = 13
	}
}
