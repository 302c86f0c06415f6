using System;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using ElneRo;

/// <summary>
/// The player's state as the client sees it: reads GameAPI's cached answers and the master
/// tables, keeps what the screens hand over to each other (last stage, banners, reward lists) and
/// saves per player what must outlive the run.
/// </summary>
public class DataManager : MonoBehaviourSingleton<DataManager>
{
	/// <summary>
	/// Item_Data.type of a stamina potion.
	/// </summary>
	private const int ITEM_TYPE_AP = 3;

	private const string LAST_ENTERED_STAGE_ID_KEY = "Player_Perfs_Key_Last_Entered_Stage_Id";

	public CLASS.ItemInfo[] commonObtainItemInfoArray = new CLASS.ItemInfo[0];

	public bool shouldGetTravelShopDataInGameLobby;

	public bool showTravelShopHint;

	/// <summary>
	/// Area id -> its stars before the last battle.
	/// </summary>
	public Dictionary<string, int> oldAreaStarDic = new Dictionary<string, int>();

	private CLASS.StageInfo m_LastEnteredStageInfo;

	private APIClass.System_Get_Banner m_BigBannerData;

	private List<string> m_TodayNeedToShowBigBannerIdList = new List<string>();

	private HashSet<string> m_ApReceivedFriendUids = new HashSet<string>();

	public string NowLoginServerId { get; set; }

	#region friend

	/// <summary>
	/// Marks the friends whose stamina gift was received.
	/// </summary>
	public void SuccessReceiveApFromFriendPage(string[] uids)
	{
		foreach (string uid in uids)
		{
			m_ApReceivedFriendUids.Add(uid);
		}
	}

	#endregion

	#region stage

	public ENUM.AreaType GetStageAreaType(string stageId)
	{
		return (ENUM.AreaType)GetStageMaster()[stageId].type;
	}

	/// <summary>
	/// Stars of a stage: all of them once it is cleared.
	/// </summary>
	public int GetStageStarCount(string stageId)
	{
		Dictionary<string, MasterClass.Stage_Data> stages = GetStageMaster();
		if (stages == null || !stages.ContainsKey(stageId))
		{
			return 0;
		}
		string typeKey = stages[stageId].type.ToString();

		if (GameManager.Instance.IsEventStage(stageId))
		{
			APIClass.Player_Event_Stage eventStage = GameAPI.Instance.GetPlayer_Event_Stage();
			bool finished = eventStage != null && eventStage.stage_data != null && eventStage.stage_data.ContainsKey(typeKey)
				&& eventStage.stage_data[typeKey].stage != null && eventStage.stage_data[typeKey].stage.ContainsKey(stageId)
				&& eventStage.stage_data[typeKey].stage[stageId].is_finished;
			return finished ? CONST.MAX_STAGE_STAR_COUNT : 0;
		}

		APIClass.Player_Stage playerStage = GameAPI.Instance.GetPlayer_Stage();
		bool cleared = playerStage != null && playerStage.stage_data != null && playerStage.stage_data.ContainsKey(typeKey)
			&& playerStage.stage_data[typeKey].stage != null && playerStage.stage_data[typeKey].stage.ContainsKey(stageId)
			&& playerStage.stage_data[typeKey].stage[stageId].is_finished;
		return cleared ? CONST.MAX_STAGE_STAR_COUNT : 0;
	}

	public int GetAreaStarCount(string areaId)
	{
		MasterClass.Area_Data areaData = MasterDataManager.Instance.GetMaster_Data<MasterClass.Area_Data>(ENUM.MasterData.area_data);
		int count = 0;
		if (areaData != null && areaData.area.ContainsKey(areaId) && areaData.area[areaId].stages != null)
		{
			foreach (string stageId in areaData.area[areaId].stages.Keys)
			{
				count += GetStageStarCount(stageId);
			}
		}
		return count;
	}

	public void SetStageID(string stageId)
	{
	}

	/// <summary>
	/// Starts a new record for the stage being entered (drops and gold are filled in by the
	/// battle) and remembers, per player, the stage and, for master stages, its type and the
	/// area of its kind.
	/// </summary>
	public void SetLastEnteredStageInfo(string stageId)
	{
		m_LastEnteredStageInfo = new CLASS.StageInfo(stageId);
		string uid = CONST.Player_Uid;
		ObscuredPrefs.SetString(LAST_ENTERED_STAGE_ID_KEY + uid, stageId);

		Dictionary<string, MasterClass.Stage_Data> stages = GetStageMaster();
		if (stages == null || !stages.ContainsKey(stageId))
		{
			return;
		}
		int type = stages[stageId].type;
		ObscuredPrefs.SetInt(CONST.Player_Perfs_Key_Last_Entered_Stage_Type + uid, type);

		MasterClass.Area_Data areaData = MasterDataManager.Instance.GetMaster_Data<MasterClass.Area_Data>(ENUM.MasterData.area_data);
		if (areaData == null || areaData.area_of_stage == null || !areaData.area_of_stage.ContainsKey(stageId))
		{
			return;
		}
		if (type == (int)ENUM.AreaType.Normal)
		{
			ObscuredPrefs.SetString(CONST.Player_Perfs_Key_Last_Entered_Normal_AreaId + uid, areaData.area_of_stage[stageId]);
		}
		else if (type == (int)ENUM.AreaType.Elite)
		{
			ObscuredPrefs.SetString(CONST.Player_Perfs_Key_Last_Entered_Elite_AreaId + uid, areaData.area_of_stage[stageId]);
		}
	}

	/// <summary>
	/// The record of the last stage entered; after a restart a fresh one for the saved stage id.
	/// </summary>
	public CLASS.StageInfo GetLastEnteredStageInfo()
	{
		if (m_LastEnteredStageInfo == null)
		{
			m_LastEnteredStageInfo = new CLASS.StageInfo(ObscuredPrefs.GetString(LAST_ENTERED_STAGE_ID_KEY + CONST.Player_Uid, string.Empty));
		}
		return m_LastEnteredStageInfo;
	}

	private Dictionary<string, MasterClass.Stage_Data> GetStageMaster()
	{
		return MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data);
	}

	#endregion

	#region item

	public void AddPlayerItem(string itemId, int quantity)
	{
		APIClass.Player_Item playerItem = GameAPI.Instance.GetPlayer_Item();
		if (playerItem == null)
		{
			return;
		}
		if (playerItem.item_data == null)
		{
			playerItem.item_data = new Dictionary<string, int>();
		}
		int count;
		playerItem.item_data.TryGetValue(itemId, out count);
		playerItem.item_data[itemId] = count + quantity;
	}

	public int GetPlayerItem(string itemId)
	{
		APIClass.Player_Item playerItem = GameAPI.Instance.GetPlayer_Item();
		int count;
		if (playerItem != null && playerItem.item_data != null && itemId != null && playerItem.item_data.TryGetValue(itemId, out count))
		{
			return count;
		}
		return 0;
	}

	/// <summary>
	/// Item_Data.type of the item (4 equipment, 6 artifact...), 0 for an unknown id.
	/// </summary>
	public int GetItemType(string itemId)
	{
		MasterClass.Item_Data item = GetItemMaster(itemId);
		return item != null ? item.type : 0;
	}

	public bool CheckItemIsAPItem(string itemId)
	{
		return GetItemType(itemId) == ITEM_TYPE_AP;
	}

	/// <summary>
	/// Paid and free quartz together (the quartz query's balances).
	/// </summary>
	public int GetPlayerTotalQuartz()
	{
		int total = 0;
		foreach (int value in GameAPI.Instance.GetPlayer_Query_Quartz().quartz_data.Values)
		{
			total += value;
		}
		return total;
	}

	private MasterClass.Item_Data GetItemMaster(string itemId)
	{
		Dictionary<string, MasterClass.Item_Data> items = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Item_Data>>(ENUM.MasterData.item_data);
		MasterClass.Item_Data item;
		if (items != null && itemId != null && items.TryGetValue(itemId, out item))
		{
			return item;
		}
		return null;
	}

	#endregion

	#region banner

	/// <summary>
	/// Today's big banners: the given ones except those the player chose not to see again today
	/// (ids saved by Popup_BigBanner with the date as yyyyMMdd); on another day those choices expire.
	/// </summary>
	public void CheckSaveBigBannerId(List<string> bannerIds)
	{
		string uid = CONST.Player_Uid;
		List<string> skipped = new List<string>();
		if (ObscuredPrefs.GetInt(CONST.Player_Perfs_Key_SkipBigBanner + uid, 0) == int.Parse(DateTime.Now.ToString("yyyyMMdd")))
		{
			skipped.AddRange(ObscuredPrefs.GetString(CONST.Player_Perfs_Key_BigBannerIds + uid, string.Empty).Split(','));
		}
		else
		{
			ObscuredPrefs.DeleteKey(CONST.Player_Perfs_Key_BigBannerIds + uid);
		}

		m_TodayNeedToShowBigBannerIdList = new List<string>();
		foreach (string id in bannerIds)
		{
			if (!skipped.Contains(id))
			{
				m_TodayNeedToShowBigBannerIdList.Add(id);
			}
		}
	}

	public void SaveBigBannerData(APIClass.System_Get_Banner data)
	{
		m_BigBannerData = data;
	}

	public APIClass.System_Get_Banner GetBigBannerData()
	{
		return m_BigBannerData;
	}

	public List<string> GetTodayNeedToShowbigBannerIdList()
	{
		return m_TodayNeedToShowBigBannerIdList;
	}

	public void SetTodayNeedToShowbigBannerIdList(List<string> idList)
	{
		m_TodayNeedToShowBigBannerIdList = idList ?? new List<string>();
	}

	#endregion

	#region unit

	public bool CheckHaveUnit(string unitId)
	{
		APIClass.Player_Unit playerUnit = GameAPI.Instance.GetPlayer_Unit();
		return playerUnit != null && playerUnit.unit_data != null && unitId != null && playerUnit.unit_data.ContainsKey(unitId);
	}

	public bool HasCharacter(string unitId)
	{
		return CheckHaveUnit(unitId);
	}

	public APIClass.Player_Unit.Unit_Data GetUnitData(string unitId)
	{
		return GameAPI.Instance.GetPlayer_Unit().unit_data[unitId];
	}

	public MasterClass.Character_Data GetCharacterData(string unitId)
	{
		return MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(ENUM.MasterData.character_data)[unitId];
	}

	/// <summary>
	/// Fragments of the unit owned (the item Character_Data.frag).
	/// </summary>
	public int GetCharacterFrag(string unitId)
	{
		return GetPlayerItem(GetCharacterData(unitId).frag);
	}

	public void DeductCharacterFrag(string unitId, int amount)
	{
		string fragId = GetCharacterData(unitId).frag;
		int left = GetPlayerItem(fragId) - amount;
		APIClass.Player_Item playerItem = GameAPI.Instance.GetPlayer_Item();
		if (playerItem != null && playerItem.item_data != null)
		{
			playerItem.item_data[fragId] = left > 0 ? left : 0;
		}
	}

	public bool IsCharacterInParty(string partyKey, string unitId)
	{
		APIClass.Player_Party party = GameAPI.Instance.GetPlayer_Party();
		int id;
		if (party == null || party.party_data == null || !party.party_data.ContainsKey(partyKey) || !int.TryParse(unitId, out id))
		{
			return false;
		}
		return Array.IndexOf(party.party_data[partyKey], id) >= 0;
	}

	/// <summary>
	/// Star-up marks of a star level: 0 up to star 5, then one more every ten levels (6..15 give
	/// 1, 16..25 give 2, ... 46..55 give 5).
	/// </summary>
	public int GetUnitStarCount(int starLv)
	{
		if (starLv < 6)
		{
			return 0;
		}
		int count = (starLv - 6) / 10 + 1;
		return count > 5 ? 5 : count;
	}

	/// <summary>
	/// Sum of the power of the party's units (the party in use when partyKey is empty).
	/// </summary>
	public int GetPartyPower(string partyKey = null)
	{
		APIClass.Player_Party party = GameAPI.Instance.GetPlayer_Party();
		APIClass.Player_Unit playerUnit = GameAPI.Instance.GetPlayer_Unit();
		if (party == null || party.party_data == null || playerUnit == null || playerUnit.unit_data == null)
		{
			return 0;
		}
		if (!partyKey.StringCheck())
		{
			partyKey = party.use_party.ToString();
		}
		if (!party.party_data.ContainsKey(partyKey))
		{
			return 0;
		}

		int power = 0;
		foreach (int id in party.party_data[partyKey])
		{
			if (id != 0 && playerUnit.unit_data.ContainsKey(id.ToString()))
			{
				power += playerUnit.unit_data[id.ToString()].power;
			}
		}
		return power;
	}

	/// <summary>
	/// The name to show: the nickname trimmed, or the default name when it is blank.
	/// </summary>
	public string GetNickName(string rawNickname)
	{
		return rawNickname.StringCheck() && rawNickname.Trim().Length > 0 ? rawNickname.Trim() : Localization.GetString("021000020");
	}

	public string[] GetCharacterSkill(string charId)
	{
		string[] skills = GetCharacterData(charId).skills;
		return skills ?? new string[0];
	}

	/// <summary>
	/// The unit's bonus per star level "6".."55" (its Character_Data.rarity_skill group).
	/// </summary>
	public Dictionary<string, MasterClass.Char_Rarity_Skill_Data.Star_Level_List_Data> GetCharRaritySkillList(string unitId)
	{
		Dictionary<string, MasterClass.Char_Rarity_Skill_Data> groups = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Rarity_Skill_Data>>(ENUM.MasterData.char_rarity_skill_data);
		return groups[GetCharacterData(unitId).rarity_skill].star_level_list;
	}

	/// <summary>
	/// The label of a stat (first text key of CONST.StatStatusDict).
	/// </summary>
	public string GetValueTypeString(string type)
	{
		ENUM.StatType stat;
		if (Enum.TryParse(type, out stat) && CONST.StatStatusDict.ContainsKey(stat))
		{
			return Localization.GetString(CONST.StatStatusDict[stat][0]);
		}
		return Localization.GetString(type);
	}

	/// <summary>
	/// A stat value as shown: rates ("..._rate") as percentages (0.05 -> "5%"), other stats as
	/// numbers; showSign puts "+" before values that are not negative.
	/// </summary>
	public string GetValueString(string type, float value, bool showSign)
	{
		string text = type != null && type.EndsWith("_rate")
			? (value * 100f).ToString("0.##", CultureInfo.InvariantCulture) + "%"
			: value.ToString("0.##", CultureInfo.InvariantCulture);
		return showSign && value >= 0f ? "+" + text : text;
	}

	#endregion
}
