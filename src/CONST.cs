/*
 * Holds the game's shared lookup values as static members of CONST: version keys and data file
 * names, sprite and sound names, limits, string keys, and dictionaries that map enums to colors,
 * sprite names, currencies, code strings and panel names. The only member that reads runtime state
 * is Player_Uid, which asks the GameAPI singleton for the current login on every read. All other
 * fields are set by static initializers, which run in declaration order before any static field is
 * first read, so a field built from another field must stay below it. Fields without readonly,
 * including every dictionary and array, can be reassigned or edited by any caller, and the change
 * is seen by all later readers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The class has only static members but is not declared static, so new CONST() still compiles and
/// gives an object with no state of its own.
/// </summary>
public class CONST
{
	/// <summary>
	/// The six MASTER_VERSION_* keys share their suffixes (Sometimes, Month, Daily, Idle, Char,
	/// Seldom) with the six MASTER_DATA_* file names below. Nothing in this class ties each pair
	/// together except the matching suffix.
	/// </summary>
	public static readonly string MASTER_VERSION_SOMETIMES = "Master_Version_Sometimes";

	public static readonly string MASTER_VERSION_MONTH = "Master_Version_Month";

	public static readonly string MASTER_VERSION_DAILY = "Master_Version_Daily";

	public static readonly string MASTER_VERSION_IDLE = "Master_Version_Idle";

	public static readonly string MASTER_VERSION_CHAR = "Master_Version_Char";

	public static readonly string MASTER_VERSION_SELDOM = "Master_Version_Seldom";

	/// <summary>
	/// Pairs by name with TRANS_DATA below. Unlike the master keys, this value is lower case and
	/// does not follow the Master_Version_ pattern.
	/// </summary>
	public static readonly string TRANS_VERSION = "trans_data";

	public static readonly string ERROR_CODE_VERSION = "error_code_data";

	public static readonly string MASTER_VERSION = "master_version";

	/// <summary>
	/// These are file names with a .txt extension, not paths. Any folder must be prefixed by the
	/// code that opens them.
	/// </summary>
	public static readonly string MASTER_DATA_SOMETIMES = "Master_Data_Sometimes.txt";

	public static readonly string MASTER_DATA_MONTH = "Master_Data_Month.txt";

	public static readonly string MASTER_DATA_DAILY = "Master_Data_Daily.txt";

	public static readonly string MASTER_DATA_IDLE = "Master_Data_Idle.txt";

	public static readonly string MASTER_DATA_CHAR = "Master_Data_Char.txt";

	public static readonly string MASTER_DATA_SELDOM = "Master_Data_Seldom.txt";

	public static readonly string TRANS_DATA = "Trans_Data.txt";

	public static readonly string GAME_BID;

	public static readonly string CDN_DOWNLOAD_PATH = "https://cdn.game.example/";

	/// <summary>
	/// Built from CDN_DOWNLOAD_PATH at type initialization, which works only because that field is
	/// declared and initialized first. If this line were moved above it, CDN_DOWNLOAD_PATH would
	/// still be null, and null + "Banner/" in C# yields just "Banner/" without any error.
	/// </summary>
	public static readonly string BANNER_DOWNLOAD_PATH = CONST.CDN_DOWNLOAD_PATH + "Banner/";

	public static readonly int MAGIC_CAREER_END_INDEX = 1;

	public static readonly int EQUIP_AWAKE_INDEX = 0;

	public static readonly string EQUIP_FRAGMENT_KEY = "frag_awa";

	/// <summary>
	/// Frame sprite names for items, equipment and characters. The word BASE in their names is the
	/// only sign that other code may extend them.
	/// </summary>
	public static readonly string ITEM_FRAME_BASE_SPRITE_NAME = "frame_item";

	public static readonly string EQUIP_FRAME_BASE_SPRITE_NAME = "frame_equipment";

	public static readonly string CHARACTER_FRAME_BASE_SPRITE_NAME = "frame_chr";

	public static readonly string CHARACTER_STAR_SPRITE_NAME = "common_icon_star";

	public static readonly string CHARACTER_STAR_SPECIAL_SPRITE_NAME = "common_icon_special_star";

	public static readonly string RANK_TAG_SPRITE_NAME = "guild_button_level";

	/// <summary>
	/// Ends with an underscore, as does STAGE_RANK_BASE_SPRITE_NAME, so a suffix can be appended
	/// directly to form a full sprite name.
	/// </summary>
	public static readonly string FIGHTING_ICON_DEFAULT_NAME = "member_icon_fightingValue_";

	/// <summary>
	/// The horizontal and vertical tab sprites follow the same numbering: 02 is the on state and 01
	/// is the off state. TAB_HB_OFF uses 03 and has no matching on sprite here.
	/// </summary>
	public static readonly string TAB_H_ON_SPRITE_NAME = "common_tab_horizontal02";

	public static readonly string TAB_H_OFF_SPRITE_NAME = "common_tab_horizontal01";

	public static readonly string TAB_V_ON_SPRITE_NAME = "common_tab_vertical02";

	public static readonly string TAB_V_OFF_SPRITE_NAME = "common_tab_vertical01";

	public static readonly string TAB_HB_OFF_SPRITE_NAME = "common_tab_horizontal03";

	/// <summary>
	/// The tab text colors are kept as strings, unlike the Color values in the dictionaries below,
	/// so the reader must convert them before use.
	/// </summary>
	public static readonly string TAB_ON_TEXT_COLOR = "FAF8D9FF";

	public static readonly string TAB_OFF_TEXT_COLOR = "D8AB93FF";

    /// <summary>
    /// Eight button sprite names: four colors for each of two types, with the type number as the
    /// last character of the name.
    /// </summary>
    public static readonly string COMMON_BUTTON_YELLOW_TYPE_ONE = "common_button_yellow1";

    public static readonly string COMMON_BUTTON_RED_TYPE_ONE = "common_button_red1";

    public static readonly string COMMON_BUTTON_GREEN_TYPE_ONE = "common_button_green1";

    public static readonly string COMMON_BUTTON_BLUE_TYPE_ONE = "common_button_blue1";

    public static readonly string COMMON_BUTTON_YELLOW_TYPE_TWO = "common_button_yellow2";

    public static readonly string COMMON_BUTTON_RED_TYPE_TWO = "common_button_red2";

    public static readonly string COMMON_BUTTON_GREEN_TYPE_TWO = "common_button_green2";

    public static readonly string COMMON_BUTTON_BLUE_TYPE_TWO = "common_button_blue2";

    /// <summary>
    /// One icon name per rarity label. The suffixes r, sr, ssr and ur match the R, SR, SSR and UR
    /// members used as keys in characterTalentColorDic.
    /// </summary>
    public static readonly string CHARACTERLEVELR = "common_icon_character_level_r";

	public static readonly string CHARACTERLEVELSR = "common_icon_character_level_sr";

	public static readonly string CHARACTERLEVELSSR = "common_icon_character_level_ssr";

	public static readonly string CHARACTERLEVELUR = "common_icon_character_level_ur";

	/// <summary>
	/// This is a static field with no readonly, so any code can change it at run time, and every
	/// later reader sees the new value.
	/// </summary>
	public static int areaStartIndex = 1;

	/// <summary>
	/// In both star sprite names, 01 is the light star and 02 is the dark star.
	/// </summary>
	public static readonly string LIGHT_STAR_SPRITE_NAME = "story_icon_starpoint01";

	public static readonly string DARK_STAR_SPRITE_NAME = "story_icon_starpoint02";

	public static readonly string STAGE_RANK_BASE_SPRITE_NAME = "story_icon_scores_";

	/// <summary>
	/// Sweep caps by stage kind: event and normal stages allow 10, elite stages allow 3. They are
	/// separate fields, so changing one does not affect the others.
	/// </summary>
	public static readonly int MAX_EVENT_STAGE_SWEEP_COUNT = 10;

	public static readonly int MAX_NORMAL_STAGE_SWEEP_COUNT = 10;

	public static readonly int MAX_ELITE_STAGE_SWEEP_COUNT = 3;

	/// <summary>
	/// Red and green tag backgrounds. The three sign_icon status sprites that follow are reused by
	/// statusImageDic, so renaming them here changes what that dictionary returns.
	/// </summary>
	public static readonly string RED_BG_SPRITE_NAME = "sign_tag_red";

	public static readonly string GREEN_BG_SPRITE_NAME = "sign_tag_green";

	public static readonly string STATUS_FULL_SPRITE_NAME = "sign_icon_red";

	public static readonly string STATUS_MAINTANCE_SPRITE_NAME = "sign_icon_gray";

	public static readonly string STATUS_SMOOTH_SPRITE_NAME = "sign_icon_green";

	/// <summary>
	/// The value is 3, the same as the number of entries in stageThreeStarConditionLocalizationKey.
	/// </summary>
	public static readonly int MAX_STAGE_STAR_COUNT = 3;

	/// <summary>
	/// These are string keys, not sprite names. The SOUL_MINE_ITME_KEY name is kept as spelled, and
	/// any rename must update every reference.
	/// </summary>
	public static readonly string EXPLORE_LV_UP_ITEM_ID = "explore_lvup_item";

	public static readonly string SOUL_MINE_ITME_KEY = "practice_item_1";

	/// <summary>
	/// Three guild time keys. Only their string values matter to lookups that use them.
	/// </summary>
	public static readonly string GUILD_MSG_REFRESH_TIME = "guild_msg_refresh_time";

	public static readonly string GUILD_MSG_AUTO_REFRESH_TIME = "guild_msg_auto_refresh_time";

	public static readonly string GUILD_REFRESHLIST_TIME = "guild_refreshList_time";

	public static readonly int STAGE_EACH_STAR_WORTH_SCORE = 20;

	/// <summary>
	/// Mutable string keys. Renaming a field is harmless, but changing its string changes the key,
	/// so anything earlier recorded under the old text is no longer found under the new one.
	/// </summary>
	public static string Player_Perfs_Key_friendListTabHasRedPoint = "friendListTabHasRedPoint";

	public static string Player_Perfs_Key_friendListIds = "friendListIds";

	public static string Player_Perfs_Key_friendVerifyTabHasRedPoint = "friendVerifyTabHasRedPoint";

	public static string Player_Perfs_Key_friendVerifyIds = "friendVerifyIds";

	public static string Player_Perfs_Key_SkipBigBanner = "SkipBigBanner";

	public static string Player_Perfs_Key_BigBannerIds = "BigBannerIds";

	/// <summary>
	/// From this key on, each value repeats its own field name. The friend and banner keys above
	/// use shorter values.
	/// </summary>
	public static string Player_Perfs_Key_Shop_Store_Type = "Player_Perfs_Key_Shop_Store_Type";

	public static string Player_Perfs_Key_Auto_Show_SignIn = "Player_Perfs_Key_Auto_Show_SignIn";

	public static string Player_Perfs_Key_Area_Box_Show_Ids = "Player_Perfs_Key_Area_Box_Show_Ids";

	public static string Player_Perfs_Key_Star_Box_Show_Ids = "Player_Perfs_Key_Star_Box_Show_Ids";

	public static string Player_Perfs_Key_Stage_Show_Ids = "Player_Perfs_Key_Stage_Show_Ids";

	public static string Player_Perfs_Key_Show_Stage_Bottom_Hint = "Player_Perfs_Key_Show_Stage_Bottom_Hint";

	public static string Player_Perfs_Key_Six_Star_Full_Particle = "Player_Perfs_Key_Six_Star_Full_Particle";

	public static string Player_Perfs_Key_Last_Entered_Stage_Type = "Player_Perfs_Key_Last_Entered_Stage_Type";

	public static string Player_Perfs_Key_Last_Entered_Normal_AreaId = "Player_Perfs_Key_Last_Entered_Normal_AreaId";

	public static string Player_Perfs_Key_Last_Entered_Elite_AreaId = "Player_Perfs_Key_Last_Entered_Elite_AreaId";

	public static string Player_Perfs_Key_Last_Building_State = "Player_Perfs_Key_Last_Building_State";

	public static string Player_Perfs_Key_Event_Flower_Card_Skip_Draw_Confirm = "Player_Perfs_Key_Event_Flower_Card_Skip_Draw_Confirm";

	public static string Player_Perfs_Key_New_First_Purchase_Fake_Time_Left = "Player_Perfs_Key_New_First_Purchase_Fake_Time_Left";

	/// <summary>
	/// Keys from here use the Player_Perfs_Keys_ prefix, with a final s. It is part of the field
	/// name only, so code must use the exact spelling.
	/// </summary>
	public static string Player_Perfs_Keys_Is_PvP_Defense_Team_Setted = "Player_Perfs_Keys_Is_PvP_Defense_Team_Setted";

	public static string Player_Perfs_Keys_Last_Day_Auto_Popup_New_First_Purchase = "Player_Perfs_Keys_Last_Day_Auto_Popup_New_First_Purchase";

	public static string Player_Perfs_Keys_Show_New_First_Purchase_Popup = "Player_Perfs_Keys_Show_New_First_Purchase_Popup";

	public static string Player_Perfs_Keys_Last_Time_Show_New_First_Purchase_Popup = "Player_Perfs_Keys_Last_Time_Show_New_First_Purchase_Popup";

	public static string Player_Perfs_Keys_Last_Time_Click_Endless_Abyss_House = "Player_Perfs_Keys_Last_Time_Click_Endless_Abyss_House";

	public static string Player_Perfs_Keys_Open_New_System = "Player_Perfs_Keys_Open_New_System";

	/// <summary>
	/// Sound effect names. Close, common, confirm and tab each map to a distinct string, and Common
	/// and Confirm differ only in the digit at the end.
	/// </summary>
	public static string SE_Close = "sys_ui_clo";

	public static string SE_Common = "sys_ui_con02";

	public static string SE_Confirm = "sys_ui_con01";

	public static string SE_Tab = "sys_ui_bo";

	/// <summary>
	/// Mission kinds are stored as the strings "1" and "2", not ints, so comparisons must be string
	/// comparisons.
	/// </summary>
	public static string Mission_Daily = "1";

	public static string Mission_Ache = "2";

	/// <summary>
	/// Refresh_Notification_Key is the outer key, and the five fields after it are sub-keys for
	/// currency, AP, quartz, player level and player experience.
	/// </summary>
	public static string Refresh_Notification_Key = "refresh_notification";

	public static string Refresh_Notification_Key_Currency = "currency";

	public static string Refresh_Notification_Key_Ap = "ap_info";

	public static string Refresh_Notification_Key_Quartz = "quartz";

	public static string Refresh_Notification_Key_Player_Level = "player_level";

	public static string Refresh_Notification_Key_Player_Exp = "player_exp";

	/// <summary>
	/// Key names for the AP and SP recovery times.
	/// </summary>
	public static string APTIMEKEY = "ApRecoverTime";

	public static string SPTIMEKEY = "SpRecoverTime";

	/// <summary>
	/// Icon sprite names for the universal fragment, soul fragment and soul weapon.
	/// </summary>
	public static string FRAGMENT = "icon_universal";

	public static string SOULFRAGMENT = "icon_soul";

	public static string SOULWEAPON = "icon_weapon";

	public static string NOTIFICATIONON = "push_notification_on";

    /// <summary>
    /// Three localization keys, reached by index 0 to 2. The array is public and not readonly, so
    /// callers can replace it or overwrite its elements.
    /// </summary>
    public static string[] stageThreeStarConditionLocalizationKey = new string[]
	{
		"009000029",
		"009000026",
		"009000027"
	};

	/// <summary>
	/// Maps a status int to one of the three sign_icon sprites: 0 is gray, 1 is red and 2 is green.
	/// Any other int is not a key, so the indexer throws KeyNotFoundException and TryGetValue
	/// returns false. This initializer reads the STATUS_* fields, so it must stay below them.
	/// </summary>
	public static Dictionary<int, string> statusImageDic = new Dictionary<int, string>
	{
		{
			0,
			CONST.STATUS_MAINTANCE_SPRITE_NAME
		},
		{
			1,
			CONST.STATUS_FULL_SPRITE_NAME
		},
		{
			2,
			CONST.STATUS_SMOOTH_SPRITE_NAME
		}
	};

	/// <summary>
	/// Covers eight currencies. wood_point, stone_point and room_exp_point have sprites in
	/// currencySpriteMapDic but no color here, so indexing this dictionary with them throws. Colors
	/// built with three arguments get alpha 1.
	/// </summary>
	public static Dictionary<ENUM.Currency, Color> currencyGradientColorMapDic = new Dictionary<ENUM.Currency, Color>
	{
		{
			ENUM.Currency.gold,
			new Color(1f, 1f, 0.36862746f)
		},
		{
			ENUM.Currency.quartz,
			new Color(0.3764706f, 0.99215686f, 0.9843137f)
		},
		{
			ENUM.Currency.honor_gold,
			new Color(1f, 0.78431374f, 0.30980393f)
		},
		{
			ENUM.Currency.honor_silver,
			new Color(0.69411767f, 0.6627451f, 0.56078434f)
		},
		{
			ENUM.Currency.equip_frag_gold,
			new Color(0.17254902f, 0.6784314f, 0.9411765f)
		},
		{
			ENUM.Currency.guild_gold,
			new Color(1f, 0.41568628f, 0.31764707f)
		},
		{
			ENUM.Currency.friend_point,
			new Color(1f, 0.5019608f, 0.5764706f)
		},
		{
			ENUM.Currency.exp_point,
			new Color(0.63529414f, 1f, 0.45882353f)
		}
	};

	/// <summary>
	/// Covers eleven currencies. exp_point and room_exp_point both map to "common_icon_exp". A
	/// collection initializer calls Add, so a duplicate key added here would throw during type
	/// initialization and make CONST unusable.
	/// </summary>
	public static Dictionary<ENUM.Currency, string> currencySpriteMapDic = new Dictionary<ENUM.Currency, string>
	{
		{
			ENUM.Currency.gold,
			"common_icon_coin"
		},
		{
			ENUM.Currency.honor_gold,
			"common_icon_honorg"
		},
		{
			ENUM.Currency.honor_silver,
			"common_icon_honors"
		},
		{
			ENUM.Currency.guild_gold,
			"common_icon_fcoin"
		},
		{
			ENUM.Currency.equip_frag_gold,
			"common_icon_bcoin"
		},
		{
			ENUM.Currency.quartz,
			"common_icon_gem"
		},
		{
			ENUM.Currency.friend_point,
			"common_icon_friend"
		},
		{
			ENUM.Currency.wood_point,
			"house_ui_icon_wood"
		},
		{
			ENUM.Currency.stone_point,
			"house_ui_icon_rock"
		},
		{
			ENUM.Currency.exp_point,
			"common_icon_exp"
		},
		{
			ENUM.Currency.room_exp_point,
			"common_icon_exp"
		}
	};

	/// <summary>
	/// The four talent colors are equal to the Green, Blue, Purple and Orange entries of
	/// characterQualityDic. Color is a struct, so each dictionary holds its own copy, and editing
	/// one does not change the other.
	/// </summary>
	public static Dictionary<ENUM.CharacterTalent, Color> characterTalentColorDic = new Dictionary<ENUM.CharacterTalent, Color>
	{
		{
			ENUM.CharacterTalent.R,
			new Color(0.5686275f, 1f, 0.3647059f)
		},
		{
			ENUM.CharacterTalent.SR,
			new Color(0.4f, 0.8784314f, 1f)
		},
		{
			ENUM.CharacterTalent.SSR,
			new Color(0.9607843f, 0.5568628f, 1f)
		},
		{
			ENUM.CharacterTalent.UR,
			new Color(1f, 0.70980394f, 0.3647059f)
		}
	};

    /// <summary>
    /// Returns the uid of the current login, or string.Empty when GetLogin() returns null, so
    /// callers never receive null from this path.
    /// </summary>
    public static string Player_Uid
    {
        get
        {
            // GetLogin() is called twice, once for the null check and once to read uid, so each
            // read of Player_Uid makes two calls on the singleton.
            return (ElneRo.MonoBehaviourSingleton<GameAPI>.Instance.GetLogin() != null) ? ElneRo.MonoBehaviourSingleton<GameAPI>.Instance.GetLogin().uid : string.Empty;
        }
    }

    /// <summary>
    /// One color per quality, from White to Golden. Only White uses Color.white; the others use
    /// explicit channel values with alpha 1.
    /// </summary>
    public static Dictionary<ENUM.CharacterQuality, Color> characterQualityDic = new Dictionary<ENUM.CharacterQuality, Color>
	{
		{
			ENUM.CharacterQuality.White,
			Color.white
		},
		{
			ENUM.CharacterQuality.Green,
			new Color(0.5686275f, 1f, 0.3647059f)
		},
		{
			ENUM.CharacterQuality.Blue,
			new Color(0.4f, 0.8784314f, 1f)
		},
		{
			ENUM.CharacterQuality.Purple,
			new Color(0.9607843f, 0.5568628f, 1f)
		},
		{
			ENUM.CharacterQuality.Orange,
			new Color(1f, 0.70980394f, 0.3647059f)
		},
		{
			ENUM.CharacterQuality.Red,
			new Color(1f, 0.41568628f, 0.41568628f)
		},
		{
			ENUM.CharacterQuality.Golden,
			new Color(1f, 0.9098039f, 0.32941177f)
		}
	};

	/// <summary>
	/// Each quality maps to a two-color array. In every entry, element 0 is lighter than element 1
	/// in each channel or equal to it. For example, Blue's blue channel is 1 in both elements,
	/// while red drops from 0.78 to 0.12.
	/// </summary>
	public static Dictionary<ENUM.CharacterQuality, Color[]> characterQualityGradientDic = new Dictionary<ENUM.CharacterQuality, Color[]>
	{
		{
			ENUM.CharacterQuality.White,
			new Color[]
			{
				new Color(0.90588236f, 0.9019608f, 0.9019608f),
				new Color(0.45490196f, 0.45882353f, 0.45882353f)
			}
		},
		{
			ENUM.CharacterQuality.Green,
			new Color[]
			{
				new Color(0.7921569f, 0.99607843f, 0.7254902f),
				new Color(0.38431373f, 0.8745098f, 0.06666667f)
			}
		},
		{
			ENUM.CharacterQuality.Blue,
			new Color[]
			{
				new Color(0.78431374f, 0.8980392f, 1f),
				new Color(0.11764706f, 0.5882353f, 1f)
			}
		},
		{
			ENUM.CharacterQuality.Purple,
			new Color[]
			{
				new Color(0.99215686f, 0.8509804f, 1f),
				new Color(0.94509804f, 0.24705882f, 0.94509804f)
			}
		},
		{
			ENUM.CharacterQuality.Orange,
			new Color[]
			{
				new Color(0.9843137f, 0.8901961f, 0.7411765f),
				new Color(0.93333334f, 0.5019608f, 0.14901961f)
			}
		},
		{
			ENUM.CharacterQuality.Red,
			new Color[]
			{
				new Color(1f, 0.69411767f, 0.69411767f),
				new Color(0.83137256f, 0.1882353f, 0.19215687f)
			}
		},
		{
			ENUM.CharacterQuality.Golden,
			new Color[]
			{
				new Color(1f, 0.99215686f, 0.9137255f),
				new Color(0.9843137f, 0.9372549f, 0.2627451f)
			}
		}
	};

	/// <summary>
	/// This dictionary is keyed by CharacterQuality despite its equip name. White maps to two
	/// Color.white entries. For every other quality, element 0 is brighter than element 1 in every
	/// channel.
	/// </summary>
	public static Dictionary<ENUM.CharacterQuality, Color[]> equipQualityColor = new Dictionary<ENUM.CharacterQuality, Color[]>
	{
		{
			ENUM.CharacterQuality.White,
			new Color[]
			{
				Color.white,
				Color.white
			}
		},
		{
			ENUM.CharacterQuality.Green,
			new Color[]
			{
				new Color(0.21960784f, 0.654902f, 0.20784314f),
				new Color(0.13333334f, 0.31764707f, 0.07058824f)
			}
		},
		{
			ENUM.CharacterQuality.Blue,
			new Color[]
			{
				new Color(0.15686275f, 0.69803923f, 0.8352941f),
				new Color(0.07058824f, 0.23921569f, 0.31764707f)
			}
		},
		{
			ENUM.CharacterQuality.Purple,
			new Color[]
			{
				new Color(0.7921569f, 0.1764706f, 0.78431374f),
				new Color(0.20784314f, 0.07058824f, 0.31764707f)
			}
		},
		{
			ENUM.CharacterQuality.Orange,
			new Color[]
			{
				new Color(0.87058824f, 0.44313726f, 0.1254902f),
				new Color(0.32941177f, 0.2f, 0.0627451f)
			}
		},
		{
			ENUM.CharacterQuality.Red,
			new Color[]
			{
				new Color(0.8392157f, 0.08627451f, 0.08627451f),
				new Color(0.32941177f, 0.0627451f, 0.0627451f)
			}
		},
		{
			ENUM.CharacterQuality.Golden,
			new Color[]
			{
				new Color(0.7882353f, 0.6784314f, 0.078431375f),
				new Color(0.4f, 0.30588236f, 0.023529412f)
			}
		}
	};

	/// <summary>
	/// Maps four store types to the currency each store uses. Each mapped currency has an entry in
	/// both currency dictionaries above, so chaining store type to currency to sprite or color
	/// works for these four. Any other store type is not a key.
	/// </summary>
	public static Dictionary<ENUM.SHOP_STORE_TYPE, ENUM.Currency> shopStoreCurrencyMapDic = new Dictionary<ENUM.SHOP_STORE_TYPE, ENUM.Currency>
	{
		{
			ENUM.SHOP_STORE_TYPE.HonorGold,
			ENUM.Currency.honor_gold
		},
		{
			ENUM.SHOP_STORE_TYPE.HonorSilver,
			ENUM.Currency.honor_silver
		},
		{
			ENUM.SHOP_STORE_TYPE.Guild,
			ENUM.Currency.guild_gold
		},
		{
			ENUM.SHOP_STORE_TYPE.Equip,
			ENUM.Currency.equip_frag_gold
		}
	};

	/// <summary>
	/// Maps each stat to a two-element code array. p_atk_rate and m_atk_rate reuse the same arrays
	/// as p_atk and m_atk, so those pairs resolve to identical codes. Because the arrays are
	/// mutable and shared by reference, editing one element changes the result for every caller.
	/// </summary>
	public static Dictionary<ENUM.StatType, string[]> StatStatusDict = new Dictionary<ENUM.StatType, string[]>
	{
		{
			ENUM.StatType.p_atk,
			new string[]
			{
				"201",
				"202"
			}
		},
		{
			ENUM.StatType.m_atk,
			new string[]
			{
				"203",
				"204"
			}
		},
		{
			ENUM.StatType.hp,
			new string[]
			{
				"256",
				"257"
			}
		},
		{
			ENUM.StatType.p_def,
			new string[]
			{
				"205",
				"206"
			}
		},
		{
			ENUM.StatType.m_def,
			new string[]
			{
				"207",
				"208"
			}
		},
		{
			ENUM.StatType.crit_rate,
			new string[]
			{
				"209",
				"210"
			}
		},
		{
			ENUM.StatType.crit_resist_rate,
			new string[]
			{
				"211",
				"212"
			}
		},
		{
			ENUM.StatType.hit_rate,
			new string[]
			{
				"213",
				"214"
			}
		},
		{
			ENUM.StatType.dodge_rate,
			new string[]
			{
				"215",
				"216"
			}
		},
		{
			ENUM.StatType.p_atk_rate,
			new string[]
			{
				"201",
				"202"
			}
		},
		{
			ENUM.StatType.m_atk_rate,
			new string[]
			{
				"203",
				"204"
			}
		},
		{
			ENUM.StatType.pm_atk_rate,
			new string[]
			{
				"241",
				"242"
			}
		},
		{
			ENUM.StatType.pm_def_rate,
			new string[]
			{
				"243",
				"244"
			}
		},
		{
			ENUM.StatType.p_dmg_reduction_rate,
			new string[]
			{
				"219",
				"247"
			}
		},
		{
			ENUM.StatType.m_dmg_reduction_rate,
			new string[]
			{
				"220",
				"248"
			}
		},
		{
			ENUM.StatType.all_dmg_reduction_rate,
			new string[]
			{
				"228",
				"246"
			}
		},
		{
			ENUM.StatType.heal_rate,
			new string[]
			{
				"217",
				"218"
			}
		},
		{
			ENUM.StatType.healed_rate,
			new string[]
			{
				"230",
				"231"
			}
		},
		{
			ENUM.StatType.crit_dmg_rate,
			new string[]
			{
				"252",
				"253"
			}
		},
		{
			ENUM.StatType.crit_dmg_reduction_rate,
			new string[]
			{
				"229",
				"251"
			}
		},
		{
			ENUM.StatType.shield_rate,
			new string[]
			{
				"237",
				"238"
			}
		},
		{
			ENUM.StatType.penetration,
			new string[]
			{
				"224",
				"254"
			}
		},
		{
			ENUM.StatType.energy_regen_rate,
			new string[]
			{
				"258",
				"259"
			}
		},
		{
			ENUM.StatType.reflect_dmg_reduction_rate,
			new string[]
			{
				"239",
				"240"
			}
		},
		{
			ENUM.StatType.all_dmg_rate,
			new string[]
			{
				"227",
				"245"
			}
		},
		{
			ENUM.StatType.max_hp_regen_rate,
			new string[]
			{
				"232",
				"233"
			}
		},
		{
			ENUM.StatType.p_dmg_rate,
			new string[]
			{
				"223",
				"249"
			}
		},
		{
			ENUM.StatType.m_dmg_rate,
			new string[]
			{
				"236",
				"250"
			}
		}
	};

	/// <summary>
	/// Maps a panel type to the names of the parts that make it up. In every entry, element 0 ends
	/// in "_Main", but it cannot be derived from the enum name: Improve maps to "ImproveMenu_Main"
	/// and EventSevenDays to "SevenDays_Main". Shared parts such as "Equip_Top" sit at different
	/// positions, second for Forging but third for Equip, so only index 0 has a fixed meaning.
	/// </summary>
	public static Dictionary<ENUM.GamePanelType, string[]> PanelInfoDict = new Dictionary<ENUM.GamePanelType, string[]>
	{
		{
			ENUM.GamePanelType.Loading,
			new string[]
			{
				"Loading_Main"
			}
		},
		{
			ENUM.GamePanelType.Title,
			new string[]
			{
				"Title_Main"
			}
		},
		{
			ENUM.GamePanelType.GameLobby,
			new string[]
			{
				"GameLobby_Main",
				"GameLobby_Bottom",
				"GameLobby_Top"
			}
		},
		{
			ENUM.GamePanelType.Forging,
			new string[]
			{
				"Forging_Main",
				"Equip_Top",
				"Member_Bot"
			}
		},
		{
			ENUM.GamePanelType.Party,
			new string[]
			{
				"Party_Main",
				"Equip_Top",
				"Party_Bot"
			}
		},
		{
			ENUM.GamePanelType.PartyUnitInfo,
			new string[]
			{
				"PartyUnitInfo_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.PartyUnitSelect,
			new string[]
			{
				"PartyUnitSelect_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.Stage,
			new string[]
			{
				"Stage_Main",
				"Stage_Bottom",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.Bag,
			new string[]
			{
				"Bag_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.NewBag,
			new string[]
			{
				"NewBag_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.GachaInfo,
			new string[]
			{
				"GachaInfo_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.GachaShow,
			new string[]
			{
				"GachaShow_Main"
			}
		},
		{
			ENUM.GamePanelType.Shop,
			new string[]
			{
				"Shop_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.Equip,
			new string[]
			{
				"Equip_Main",
				"Member_Bot",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.IAP,
			new string[]
			{
				"IAP_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.Mail,
			new string[]
			{
				"Mail_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.Gameplay,
			new string[]
			{
				"Gameplay_Main"
			}
		},
		{
			ENUM.GamePanelType.Mission,
			new string[]
			{
				"Mission_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.Leaderboard,
			new string[]
			{
				"Leaderboard_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.Soul,
			new string[]
			{
				"Soul_Main",
				"Equip_Top",
				"Member_Bot"
			}
		},
		{
			ENUM.GamePanelType.PracticeMenu,
			new string[]
			{
				"PracticeMenu_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.Practice,
			new string[]
			{
				"Practice_Main",
				"Equip_Top",
				"Member_Bot"
			}
		},
		{
			ENUM.GamePanelType.Guardian,
			new string[]
			{
				"Guardian_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.TravelShop,
			new string[]
			{
				"TravelShop_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.Arena,
			new string[]
			{
				"Arena_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.SoulWeapon,
			new string[]
			{
				"SoulWeapon_Main",
				"Equip_Top",
				"Member_Bot"
			}
		},
		{
			ENUM.GamePanelType.Improve,
			new string[]
			{
				"ImproveMenu_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.SPStage,
			new string[]
			{
				"SPStage_Main",
				"Equip_Top",
				"SPStage_Bottom"
			}
		},
		{
			ENUM.GamePanelType.FieldExploration,
			new string[]
			{
				"FieldExploration_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.ExploreChoiceDifficulty,
			new string[]
			{
				"ExploreChoiceDifficulty_Main",
				"Equip_Top",
				"SPStage_Bottom"
			}
		},
		{
			ENUM.GamePanelType.Cave,
			new string[]
			{
				"Cave_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.Event,
			new string[]
			{
				"Event_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.SignIn,
			new string[]
			{
				"SignIn_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.FirstPurchase,
			new string[]
			{
				"FirstPurchase_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.EventIAP,
			new string[]
			{
				"EventIAP_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.Collection,
			new string[]
			{
				"Collection_Main"
			}
		},
		{
			ENUM.GamePanelType.EventStage,
			new string[]
			{
				"EventStage_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.GuildIsland,
			new string[]
			{
				"GuildIsland_Main"
			}
		},
		{
			ENUM.GamePanelType.MythEquip,
			new string[]
			{
				"MythEquip_Main"
			}
		},
		{
			ENUM.GamePanelType.GuildWar,
			new string[]
			{
				"GuildWar_Main"
			}
		},
		{
			ENUM.GamePanelType.MythMonster,
			new string[]
			{
				"MythMonster_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.EventSevenDays,
			new string[]
			{
				"SevenDays_Main"
			}
		},
		{
			ENUM.GamePanelType.DailyStage,
			new string[]
			{
				"DailyStage_Main",
				"Stage_Bottom",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.Room,
			new string[]
			{
				"Room_Main"
			}
		},
		{
			ENUM.GamePanelType.Game_1,
			new string[]
			{
				"Game_1_Main"
			}
		},
		{
			ENUM.GamePanelType.Game_2,
			new string[]
			{
				"Game_2_Main"
			}
		},
		{
			ENUM.GamePanelType.Game_3,
			new string[]
			{
				"Game_3_Main"
			}
		},
		{
			ENUM.GamePanelType.CharStage,
			new string[]
			{
				"CharStage_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.Novel,
			new string[]
			{
				"Novel_Main"
			}
		},
		{
			ENUM.GamePanelType.RoomFriend,
			new string[]
			{
				"RoomFriend_Main"
			}
		},
		{
			ENUM.GamePanelType.UserReturn,
			new string[]
			{
				"UserReturn_Main"
			}
		},
		{
			ENUM.GamePanelType.EventSevenDaysExtended,
			new string[]
			{
				"SevenDaysExtended_Main"
			}
		},
		{
			ENUM.GamePanelType.EventPvp,
			new string[]
			{
				"EventPvp_Main",
				"Equip_Top"
			}
		},
		{
			ENUM.GamePanelType.EventBoss,
			new string[]
			{
				"EventBoss_Main",
				"Equip_Top"
			}
		}
	};
}
