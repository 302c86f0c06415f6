// Stands in for the game's server: accounts, sessions, dispatch and the shared game rules.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// A refused request: the answer is {"error_code": Code}.
    /// </summary>
    public class GameError : Exception
    {
        public readonly int Code;

        public GameError(int code) : base("error " + code)
        {
            Code = code;
        }
    }

    /// <summary>
    /// One request being answered.
    /// </summary>
    public class Call
    {
        public string PlatformId, Session;
        public JObject Params;
        public PlayerState Player;
        /// <summary>The refresh_notification payload built while answering (sent when not empty).</summary>
        public JObject Refresh = new JObject();

        public string Str(string key)
        {
            JToken v = Params[key];
            return v == null || v.Type == JTokenType.Null ? null : v.ToString();
        }

        public int Int(string key, int def)
        {
            JToken v = Params[key];
            int n;
            return v != null && int.TryParse(v.ToString(), out n) ? n : def;
        }
    }

    /// <summary>
    /// The game server's rules: every route of the client's GameAPI, answered from the players'
    /// states and the master data.
    /// </summary>
    public partial class Game
    {
        public const int BAD_DATA = 130, NO_PLAYER = 601, BAD_SESSION = 602, NO_SUCH_USER = 604, PLAYER_EXISTS = 606,
            UNIT_NOT_OWNED = 701, UNIT_OWNED = 702, STAGE_LOCKED = 801, SWEEP_LIMIT = 802, CAVE_DONE = 805,
            CODE_INVALID = 901, CODE_USED = 902, REWARD_RECEIVED = 903, FRIEND_AP_RECEIVED = 904, NO_ORDER = 905,
            NOT_ENOUGH_QUARTZ = 1007, BUY_LIMIT = 1008, NOT_ENOUGH_AP = 1009, NOT_ENOUGH_ITEMS = 1010, ORDER_UNPAID = 1102;

        /// <summary>ENUM.Currency members in order; the refresh_notification key is CURRENCY_BASE + index.</summary>
        public static readonly string[] CurrencyNames = { "gold", "quartz", "honor_gold", "honor_silver", "equip_frag_gold", "guild_gold", "friend_point", "exp_point", "wood_point", "stone_point", "room_exp_point" };
        public const int CURRENCY_BASE = 1;
        /// <summary>RewardType / ENUM.ItemOneSlotType values.</summary>
        public const int REWARD_CURRENCY = 1, REWARD_ITEM = 2;

        private readonly MasterData m_Master;
        private readonly string m_BaseUrl;
        private readonly object m_Lock = new object();
        private readonly Dictionary<string, PlayerState> m_Players = new Dictionary<string, PlayerState>();
        private readonly Dictionary<string, PlayerState> m_Sessions = new Dictionary<string, PlayerState>();
        /// <summary>platform id -> (server id -> Unix time of the last login).</summary>
        private readonly Dictionary<string, Dictionary<string, long>> m_LastLogin = new Dictionary<string, Dictionary<string, long>>();
        private readonly Dictionary<string, Func<Call, JObject>> m_Routes = new Dictionary<string, Func<Call, JObject>>();
        private readonly HashSet<string> m_Public = new HashSet<string> { "Server_List", "Ab_Version", "Master_Version_V2", "System_Nowtime", "Login", "Player_Create" };
        private int m_UidSeq = 100000;

        /// <summary>The game servers offered by Server_List: id -> name.</summary>
        private static readonly string[][] Servers = { new[] { "1", "Server 1" }, new[] { "2", "Server 2" } };

        public Game(MasterData master, string baseUrl)
        {
            m_Master = master;
            m_BaseUrl = baseUrl;
            AddAccountRoutes();
            AddPlayerRoutes();
            AddEventRoutes();
        }

        public byte[] MasterFile(string name)
        {
            byte[] bytes;
            return m_Master.Files.TryGetValue(name, out bytes) ? bytes : null;
        }

        public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

        private static string Today { get { return DateTime.Now.ToString("yyyy-MM-dd"); } }

        /// <summary>Unix time of the end of the current week (next Monday 00:00, server time).</summary>
        private static long WeekEnd
        {
            get
            {
                DateTime today = DateTime.Now.Date;
                int days = ((int)DayOfWeek.Monday - (int)today.DayOfWeek + 7) % 7;
                return new DateTimeOffset(today.AddDays(days == 0 ? 7 : days)).ToUnixTimeSeconds();
            }
        }

        /// <summary>Answers one call of method with the body's platform id and session and these params.</summary>
        public JObject Answer(string method, JObject body, JObject param)
        {
            Call call = new Call { PlatformId = (string)body["platform_id"] ?? string.Empty, Session = (string)body["session"] ?? string.Empty, Params = param ?? new JObject() };
            Func<Call, JObject> route;
            lock (m_Lock)
            {
                try
                {
                    if (method == null || !m_Routes.TryGetValue(method, out route))
                    {
                        throw new GameError(BAD_DATA);
                    }
                    if (!m_Public.Contains(method))
                    {
                        if (!m_Sessions.TryGetValue(call.Session, out call.Player))
                        {
                            throw new GameError(BAD_SESSION);
                        }
                        call.Player.CheckDay(Today);
                        call.Player.UpdateAp(Now);
                    }
                    JObject answer = new JObject { ["error_code"] = 0 };
                    answer.Merge(route(call));
                    if (call.Refresh.Count > 0)
                    {
                        answer["refresh_notification"] = call.Refresh;
                    }
                    return answer;
                }
                catch (GameError e)
                {
                    return new JObject { ["error_code"] = e.Code };
                }
            }
        }

        private void Route(string method, Func<Call, JObject> answer)
        {
            m_Routes[method] = answer;
        }

        private PlayerState FindPlayer(string platformId, string serverId)
        {
            PlayerState p;
            return m_Players.TryGetValue(platformId + "@" + serverId, out p) ? p : null;
        }

        private PlayerState FindUid(string uid, string serverId)
        {
            return m_Players.Values.FirstOrDefault(p => p.Uid == uid && p.ServerId == serverId);
        }

        private static void Require(bool ok, int code)
        {
            if (!ok)
            {
                throw new GameError(code);
            }
        }

        private void AddAccountRoutes()
        {
            Route("Server_List", c =>
            {
                JObject list = new JObject();
                foreach (string[] s in Servers)
                {
                    list[s[0]] = new JObject { ["api_url"] = m_BaseUrl, ["photon_app_id"] = "photon-app-" + s[0], ["server_name"] = s[1] };
                }
                JObject last = new JObject();
                Dictionary<string, long> logins;
                if (m_LastLogin.TryGetValue(c.PlatformId, out logins))
                {
                    foreach (KeyValuePair<string, long> l in logins.OrderByDescending(l => l.Value))
                    {
                        last[l.Key] = l.Value;
                    }
                }
                return new JObject { ["server_list_data"] = list, ["server_last_login"] = last };
            });
            Route("Ab_Version", c => new JObject { ["ab_version"] = 1 });
            Route("Master_Version_V2", c => new JObject { ["system_guard"] = false, ["data_version"] = m_Master.DataVersion(m_BaseUrl) });
            Route("System_Nowtime", c => new JObject { ["server_time"] = Now });
            Route("Login", c =>
            {
                string serverId = c.Str("serverId");
                Require(Servers.Any(s => s[0] == serverId) && c.PlatformId.Length > 0, BAD_DATA);
                PlayerState p = FindPlayer(c.PlatformId, serverId);
                Require(p != null, NO_PLAYER);
                foreach (string old in m_Sessions.Where(s => s.Value == p).Select(s => s.Key).ToList())
                {
                    m_Sessions.Remove(old);
                }
                string session = Guid.NewGuid().ToString("N");
                m_Sessions[session] = p;
                if (!m_LastLogin.ContainsKey(c.PlatformId))
                {
                    m_LastLogin[c.PlatformId] = new Dictionary<string, long>();
                }
                m_LastLogin[c.PlatformId][serverId] = Now;
                return new JObject { ["session"] = session, ["uid"] = p.Uid, ["system_guard"] = false };
            });
            Route("Player_Create", c =>
            {
                string serverId = c.Str("serverId");
                Require(Servers.Any(s => s[0] == serverId) && c.PlatformId.Length > 0, BAD_DATA);
                Require(FindPlayer(c.PlatformId, serverId) == null, PLAYER_EXISTS);
                PlayerState p = NewPlayer(c.PlatformId, serverId);
                m_Players[c.PlatformId + "@" + serverId] = p;
                return new JObject { ["uid"] = p.Uid };
            });
        }

        private JToken Settings { get { return m_Master.Table("game_settings_table_data"); } }

        /// <summary>A new player: level 1, full stamina, the first units of character_data in party 1,
        /// stamina items (item_data type 3), the universal fragment and the unit fragments of item_data.</summary>
        private PlayerState NewPlayer(string platformId, string serverId)
        {
            PlayerState p = new PlayerState { PlatformId = platformId, ServerId = serverId, Uid = (++m_UidSeq).ToString() };
            p.Nickname = "Player" + p.Uid;
            p.Day = Today;
            p.ApRestoreSec = MasterData.Int(Settings, "ap_restore_sec", 300);
            p.ApMax = ApMax(1);
            p.Ap = p.ApMax;
            p.ApTime = Now;
            p.SkillPoint = MaxSkillPoint(p);
            p.SkillPointTime = Now;
            p.Currency["gold"] = MasterData.Int(Settings, "init_gold", 10000);
            p.FreeQuartz = MasterData.Int(Settings, "init_quartz", 300);
            foreach (string name in CurrencyNames.Where(n => n != "gold" && n != "quartz"))
            {
                p.Currency[name] = 0;
            }
            List<KeyValuePair<string, JToken>> chars = m_Master.Rows("character_data");
            foreach (KeyValuePair<string, JToken> ch in chars.Take(3))
            {
                p.Units[ch.Key] = new UnitState { star_lv = Math.Max(1, MasterData.Int(ch.Value, "star", 1)) };
            }
            int[] party = new int[5];
            int slot = 0;
            foreach (string id in p.Units.Keys)
            {
                party[slot++] = int.Parse(id);
            }
            for (int i = 1; i <= 5; i++)
            {
                p.Parties[i.ToString()] = i == 1 ? party : new int[5];
            }
            p.Leader = party[0];
            JObject items = m_Master.Table("item_data") as JObject;
            bool firstLocked = true;
            foreach (KeyValuePair<string, JToken> ch in chars)
            {
                string frag = MasterData.Str(ch.Value, "frag");
                if (frag == null || (items != null && items[frag] == null))
                {
                    continue;
                }
                int count = 0;
                if (p.Units.ContainsKey(ch.Key))
                {
                    count = 5;
                }
                else if (firstLocked)
                {
                    count = MasterData.Int(ch.Value, "frag_replace", 10);
                    firstLocked = false;
                }
                p.Items[frag] = count;
            }
            foreach (KeyValuePair<string, JToken> item in m_Master.Rows("item_data"))
            {
                if (item.Key == "universal")
                {
                    p.Items[item.Key] = 10;
                }
                else if (MasterData.Int(item.Value, "type", 0) == 3)
                {
                    p.Items[item.Key] = 5;
                }
            }
            string guardian = m_Master.Rows("guardian_data").Select(r => r.Key).FirstOrDefault();
            if (guardian != null)
            {
                p.Guardians[guardian] = 1;
            }
            return p;
        }

        private int ApMax(int level)
        {
            return MasterData.Int(m_Master.Row("user_level_data", level.ToString()), "ap_max", MasterData.Int(Settings, "ap_max", 100));
        }

        private JToken VipRow(PlayerState p)
        {
            return m_Master.Row("vip_data", p.VipLevel.ToString());
        }

        private int MaxSkillPoint(PlayerState p)
        {
            return MasterData.Int(VipRow(p), "max_skill_point", 20);
        }

        /// <summary>Brings skill points up to now: one per the VIP row's sp_cd_time below the maximum.</summary>
        private void UpdateSkillPoint(PlayerState p)
        {
            int max = MaxSkillPoint(p), cd = Math.Max(1, MasterData.Int(VipRow(p), "sp_cd_time", 300));
            long gained = (Now - p.SkillPointTime) / cd;
            if (p.SkillPoint >= max)
            {
                p.SkillPointTime = Now;
            }
            else if (gained > 0)
            {
                p.SkillPoint = (int)Math.Min(max, p.SkillPoint + gained);
                p.SkillPointTime = p.SkillPoint >= max ? Now : p.SkillPointTime + gained * cd;
            }
        }

        // ---- refresh_notification parts ----

        private static void RefreshAp(Call c)
        {
            PlayerState p = c.Player;
            c.Refresh["ap_info"] = new JObject { ["ap"] = p.Ap, ["ap_max"] = p.ApMax, ["ap_surplus_timestamp"] = p.ApSurplusTimestamp, ["ap_full_timestamp"] = p.ApFullTimestamp };
        }

        private static void RefreshCurrency(Call c, string name)
        {
            if (c.Refresh["currency"] == null)
            {
                c.Refresh["currency"] = new JObject();
            }
            int index = Array.IndexOf(CurrencyNames, name);
            if (index >= 0)
            {
                c.Refresh["currency"][(CURRENCY_BASE + index).ToString()] = name == "quartz" ? c.Player.Quartz : c.Player.Cur(name);
            }
            if (name == "quartz")
            {
                c.Refresh["quartz"] = QuartzData(c.Player);
            }
        }

        private static JObject QuartzData(PlayerState p)
        {
            return new JObject { ["free"] = p.FreeQuartz, ["paid"] = p.PaidQuartz };
        }

        /// <summary>Adds player exp; levels up while the next user_level_data row's exp is reached.</summary>
        private void AddExp(Call c, long exp)
        {
            PlayerState p = c.Player;
            int oldLevel = p.Level;
            p.Exp += exp;
            JToken next;
            while ((next = m_Master.Row("user_level_data", (p.Level + 1).ToString())) != null && p.Exp >= MasterData.Int(next, "exp", int.MaxValue))
            {
                p.Exp -= MasterData.Int(next, "exp", 0);
                p.Level++;
            }
            c.Refresh["player_exp"] = p.Exp;
            if (p.Level != oldLevel)
            {
                c.Refresh["player_level"] = p.Level;
                p.ApMax = ApMax(p.Level);
                RefreshAp(c);
            }
        }

        /// <summary>Gives a reward (RewardType currency or item) and returns its reward entry.</summary>
        private JObject Grant(Call c, int type, string id, int count, int lv = 0)
        {
            PlayerState p = c.Player;
            if (type == REWARD_CURRENCY)
            {
                int index;
                string name = int.TryParse(id, out index) && index - CURRENCY_BASE >= 0 && index - CURRENCY_BASE < CurrencyNames.Length ? CurrencyNames[index - CURRENCY_BASE] : id;
                index = Array.IndexOf(CurrencyNames, name);
                if (name == "quartz")
                {
                    p.FreeQuartz += count;
                }
                else
                {
                    p.Currency[name] = p.Cur(name) + count;
                }
                RefreshCurrency(c, name);
                id = index >= 0 ? (CURRENCY_BASE + index).ToString() : id; // the client reads the ENUM.Currency number
            }
            else
            {
                p.AddItem(id, count);
            }
            return new JObject { ["reward_id"] = id, ["reward_type"] = type, ["quantity"] = count, ["reward_lv"] = lv };
        }

        /// <summary>Gives the rows of a master reward list ({type, item_id, count, lv}).</summary>
        private JArray GrantList(Call c, JToken rewardList)
        {
            JArray given = new JArray();
            foreach (JToken r in rewardList as JArray ?? new JArray())
            {
                given.Add(Grant(c, MasterData.Int(r, "type", REWARD_ITEM), MasterData.Str(r, "item_id"), MasterData.Int(r, "count", 1), MasterData.Int(r, "lv", 0)));
            }
            return given;
        }
    }
}
