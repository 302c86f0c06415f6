// Stands in for the game's server: the player's own data (units, parties, items, stamina, profile).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Game
    {
        private JObject UserData(PlayerState p)
        {
            UpdateSkillPoint(p);
            int cd = MasterData.Int(VipRow(p), "sp_cd_time", 300);
            JObject u = new JObject
            {
                ["uid"] = p.Uid, ["nickname"] = p.Nickname, ["level"] = p.Level, ["exp"] = p.Exp,
                ["vip_level"] = p.VipLevel, ["vip_exp"] = p.VipExp,
                ["ap"] = p.Ap, ["ap_max"] = p.ApMax, ["ap_restore_sec"] = p.ApRestoreSec,
                ["ap_surplus_timestamp"] = p.ApSurplusTimestamp, ["ap_full_timestamp"] = p.ApFullTimestamp,
                ["skill_point"] = p.SkillPoint,
                ["skill_point_countdown"] = p.SkillPoint >= MaxSkillPoint(p) ? 0 : Math.Max(0, p.SkillPointTime + cd - Now),
                ["leader_unit"] = p.Leader,
            };
            foreach (string name in CurrencyNames)
            {
                u[name] = name == "quartz" ? p.Quartz : p.Cur(name);
            }
            return u;
        }

        /// <summary>Power of a unit from its character_data row ("power" per level, default 100) and its grades.</summary>
        private int Power(string unitId, UnitState u)
        {
            int basePower = MasterData.Int(m_Master.Row("character_data", unitId), "power", 100);
            return basePower * u.lv + basePower * (u.star_lv - 1) / 2 + basePower * (u.quality_lv - 1) / 4;
        }

        private JObject UnitJson(string id, UnitState u)
        {
            return new JObject { ["lv"] = u.lv, ["star_lv"] = u.star_lv, ["quality_lv"] = u.quality_lv, ["favorite_lv"] = u.favorite_lv, ["power"] = Power(id, u) };
        }

        private JObject PartyJson(PlayerState p)
        {
            JObject parties = new JObject();
            foreach (KeyValuePair<string, int[]> party in p.Parties)
            {
                parties[party.Key] = new JArray(party.Value);
            }
            return new JObject { ["use_party"] = p.UseParty, ["party_data"] = parties };
        }

        /// <summary>A party as sent by the client: 5 unit ids, 0 = empty, each owned and used once.</summary>
        private static int[] CheckParty(PlayerState p, JToken members)
        {
            int[] ids = (members as JArray ?? new JArray()).Select(t => int.TryParse(t.ToString(), out int n) ? n : -1).ToArray();
            Require(ids.Length == 5 && ids.All(id => id >= 0), BAD_DATA);
            foreach (int id in ids.Where(id => id != 0))
            {
                Require(p.Units.ContainsKey(id.ToString()), UNIT_NOT_OWNED);
                Require(ids.Count(x => x == id) == 1, BAD_DATA);
            }
            return ids;
        }

        /// <summary>Stages of the event range (game_settings bonus_map_type_min..max) or not.</summary>
        private IEnumerable<KeyValuePair<string, JToken>> Stages(bool events)
        {
            int min = MasterData.Int(Settings, "bonus_map_type_min", int.MaxValue), max = MasterData.Int(Settings, "bonus_map_type_max", int.MinValue);
            return m_Master.Rows("stage_data").Where(s => { int t = MasterData.Int(s.Value, "type", 1); return (t >= min && t <= max) == events; });
        }

        private StageProgress Progress(PlayerState p, string stageId)
        {
            StageProgress sp;
            return p.Stages.TryGetValue(stageId, out sp) ? sp : new StageProgress();
        }

        /// <summary>Whether a stage's conditions (cleared stages, player level) are met.</summary>
        private bool StageOpen(PlayerState p, JToken row)
        {
            JToken cond = row.Type == JTokenType.Object ? row["conditions"] : null;
            JArray clear = cond != null && cond.Type == JTokenType.Object ? cond["stage_clear"] as JArray : null;
            return (clear == null || clear.All(s => Progress(p, s.ToString()).is_finished)) && p.Level >= MasterData.Int(cond, "user_lv", 0);
        }

        private static int ApCost(JToken stageRow)
        {
            return MasterData.Int(stageRow, "ap", MasterData.Int(stageRow, "cost_ap", 6));
        }

        private void AddPlayerRoutes()
        {
            Route("Player_Me", c => new JObject { ["user_data"] = UserData(c.Player) });
            Route("Player_Unit", c =>
            {
                JObject units = new JObject();
                foreach (KeyValuePair<string, UnitState> u in c.Player.Units)
                {
                    units[u.Key] = UnitJson(u.Key, u.Value);
                }
                return new JObject { ["unit_data"] = units };
            });
            Route("Player_Party", c => PartyJson(c.Player));
            Route("Player_Item", c => new JObject { ["item_data"] = JObject.FromObject(c.Player.Items) });
            Route("Player_Query_Quartz", c => new JObject { ["quartz_data"] = QuartzData(c.Player) });
            Route("Player_Vip_Status", c => new JObject { ["vip_status"] = new JObject { ["vip_level"] = c.Player.VipLevel, ["vip_exp"] = c.Player.VipExp, ["max_skill_point"] = MaxSkillPoint(c.Player) } });
            Route("Player_Guardian", c =>
            {
                JObject g = new JObject();
                foreach (KeyValuePair<string, int> e in c.Player.Guardians)
                {
                    g[e.Key] = new JObject { ["guardian_using"] = e.Value };
                }
                return new JObject { ["guardian_data"] = g };
            });
            Route("Player_Stage", c =>
            {
                JObject byType = new JObject();
                foreach (KeyValuePair<string, JToken> s in Stages(false))
                {
                    string type = MasterData.Int(s.Value, "type", 1).ToString();
                    if (byType[type] == null)
                    {
                        byType[type] = new JObject { ["stage"] = new JObject() };
                    }
                    StageProgress sp = Progress(c.Player, s.Key);
                    byType[type]["stage"][s.Key] = new JObject { ["sweep_count"] = sp.sweep_count, ["is_finished"] = sp.is_finished, ["stars"] = sp.stars };
                }
                return new JObject { ["stage_data"] = byType };
            });
            Route("Player_Query_Buy_Ap", c => new JObject { ["buy_ap_count"] = new JObject { ["vip_level"] = c.Player.VipLevel, ["buy_ap_count"] = c.Player.BuyApCount } });
            Route("Player_Buy_Ap", c =>
            {
                PlayerState p = c.Player;
                JObject prices = m_Master.Table("energy_charge_data") as JObject;
                int limit = MasterData.Int(VipRow(p), "ap_buy_count", prices == null ? 0 : prices.Count);
                JToken price = prices == null ? null : prices[(p.BuyApCount + 1).ToString()];
                Require(p.BuyApCount < limit && price != null, BUY_LIMIT);
                Require(p.SpendQuartz(price.Value<int>()), NOT_ENOUGH_QUARTZ);
                p.BuyApCount++;
                p.Ap += 120;
                RefreshAp(c);
                RefreshCurrency(c, "quartz");
                return new JObject { ["buy_ap_count"] = new JObject { ["vip_level"] = p.VipLevel, ["buy_ap_count"] = p.BuyApCount } };
            });
            Route("Player_Set_Party_All", c =>
            {
                PlayerState p = c.Player;
                JObject data = c.Params["partyData"] as JObject;
                Require(data != null && data.Count > 0, BAD_DATA);
                Dictionary<string, int[]> checkedParties = new Dictionary<string, int[]>();
                foreach (JProperty party in data.Properties())
                {
                    Require(p.Parties.ContainsKey(party.Name), BAD_DATA);
                    checkedParties[party.Name] = CheckParty(p, party.Value);
                }
                int use = c.Int("useParty", p.UseParty);
                Require(p.Parties.ContainsKey(use.ToString()), BAD_DATA);
                foreach (KeyValuePair<string, int[]> party in checkedParties)
                {
                    p.Parties[party.Key] = party.Value;
                }
                p.UseParty = use;
                return PartyJson(p);
            });
            Route("Player_Set_Party", c =>
            {
                PlayerState p = c.Player;
                string key = c.Int("partyKey", 0).ToString();
                Require(p.Parties.ContainsKey(key), BAD_DATA);
                p.Parties[key] = CheckParty(p, c.Params["members"]);
                return PartyJson(p);
            });
            Route("Player_Set_Leader", c =>
            {
                string unit = c.Int("unitId", 0).ToString();
                Require(c.Player.Units.ContainsKey(unit), UNIT_NOT_OWNED);
                c.Player.Leader = int.Parse(unit);
                return new JObject { ["leader_unit"] = c.Player.Leader };
            });
            Route("Player_Unit_Merge_Fragment", c =>
            {
                PlayerState p = c.Player;
                string unit = c.Int("unitId", 0).ToString();
                JToken row = m_Master.Row("character_data", unit);
                Require(row != null, BAD_DATA);
                Require(!p.Units.ContainsKey(unit), UNIT_OWNED);
                string frag = MasterData.Str(row, "frag");
                int need = MasterData.Int(row, "frag_replace", 0);
                Require(frag != null && p.Item(frag) >= need, NOT_ENOUGH_ITEMS);
                p.Items[frag] -= need;
                p.Units[unit] = new UnitState { star_lv = Math.Max(1, MasterData.Int(row, "star", 1)) };
                return new JObject { ["unit_data"] = new JObject { [unit] = UnitJson(unit, p.Units[unit]) }, ["item_data"] = new JObject { [frag] = p.Items[frag] } };
            });
            Route("Player_Universal_Fragment", c =>
            {
                PlayerState p = c.Player;
                JObject convert = c.Params["convert"] as JObject;
                Require(convert != null && convert.Count > 0, BAD_DATA);
                Dictionary<string, int> toFrag = new Dictionary<string, int>();
                foreach (JProperty e in convert.Properties())
                {
                    // Key: the unit id (as Popup_UniversalFragment sends it) or its fragment item id.
                    string frag = MasterData.Str(m_Master.Row("character_data", e.Name), "frag") ?? (m_Master.Rows("character_data").Any(r => MasterData.Str(r.Value, "frag") == e.Name) ? e.Name : null);
                    int count = int.TryParse(e.Value.ToString(), out int n) ? n : 0;
                    Require(frag != null && count > 0, BAD_DATA);
                    toFrag[frag] = (toFrag.ContainsKey(frag) ? toFrag[frag] : 0) + count;
                }
                Require(p.Item("universal") >= toFrag.Values.Sum(), NOT_ENOUGH_ITEMS);
                JObject changed = new JObject();
                foreach (KeyValuePair<string, int> e in toFrag)
                {
                    p.Items["universal"] -= e.Value;
                    p.AddItem(e.Key, e.Value);
                    changed[e.Key] = p.Items[e.Key];
                }
                changed["universal"] = p.Items["universal"];
                return new JObject { ["item_data"] = changed };
            });
            Route("Player_Set_Signature", c =>
            {
                string text = c.Str("text") ?? string.Empty;
                Require(Encoding.UTF8.GetByteCount(text) <= 90, BAD_DATA);
                c.Player.Signature = text;
                return new JObject { ["signature"] = text };
            });
            Route("Player_User_Info", c =>
            {
                string uid = c.Str("uid");
                PlayerState t = string.IsNullOrEmpty(uid) || uid == c.Player.Uid ? c.Player : FindUid(uid, c.Player.ServerId);
                Require(t != null, NO_SUCH_USER);
                int[] party = t.Parties[t.UseParty.ToString()];
                UnitState leader;
                t.Units.TryGetValue(t.Leader.ToString(), out leader);
                leader = leader ?? new UnitState();
                return new JObject
                {
                    ["userinfo_data"] = new JObject
                    {
                        ["uid"] = t.Uid, ["nickname"] = t.Nickname, ["signature"] = t.Signature, ["level"] = t.Level,
                        ["leader_unit"] = t.Leader.ToString(), ["leader_unit_lv"] = leader.lv, ["leader_unit_star_lv"] = leader.star_lv, ["leader_unit_quality_lv"] = leader.quality_lv,
                        ["used_team_id"] = t.UseParty.ToString(),
                        ["unit_total_power"] = party.Where(id => id != 0 && t.Units.ContainsKey(id.ToString())).Sum(id => Power(id.ToString(), t.Units[id.ToString()])),
                        ["guild_name"] = string.Empty, ["main_stage"] = t.LastMainStage, ["unit_list"] = new JArray(party),
                    }
                };
            });
            Route("Player_User_Teaminfo", c =>
            {
                string uid = c.Str("uid");
                PlayerState t = string.IsNullOrEmpty(uid) || uid == c.Player.Uid ? c.Player : FindUid(uid, c.Player.ServerId);
                Require(t != null, NO_SUCH_USER);
                int[] party;
                Require(t.Parties.TryGetValue(c.Int("teamId", t.UseParty).ToString(), out party), BAD_DATA);
                JArray team = new JArray();
                foreach (int id in party.Where(id => id != 0 && t.Units.ContainsKey(id.ToString())))
                {
                    UnitState u = t.Units[id.ToString()];
                    team.Add(new JObject { ["unit_id"] = id.ToString(), ["lv"] = u.lv, ["star_lv"] = u.star_lv, ["quality_lv"] = u.quality_lv });
                }
                return new JObject { ["teaminfo_data"] = team };
            });
            Route("Friend_Receiveap", c =>
            {
                string uid = c.Str("uid");
                PlayerState friend = uid == c.Player.Uid ? null : FindUid(uid, c.Player.ServerId);
                Require(friend != null, NO_SUCH_USER);
                Require(c.Player.FriendApToday.Add(uid), FRIEND_AP_RECEIVED);
                c.Player.Ap += MasterData.Int(Settings, "friend_ap", 5);
                RefreshAp(c);
                return new JObject();
            });
            Route("System_Set_Setting", c =>
            {
                JToken n = c.Params["notification"];
                if (n != null && (n.Type == JTokenType.Boolean || n.Type == JTokenType.Integer))
                {
                    c.Player.Notification = n.Value<bool>();
                }
                return new JObject { ["notification"] = c.Player.Notification };
            });
            Route("Player_Stage_Victory", c =>
            {
                PlayerState p = c.Player;
                string stageId = c.Str("stageId") ?? Stages(false).Where(s => !Progress(p, s.Key).is_finished && StageOpen(p, s.Value)).Select(s => s.Key).FirstOrDefault();
                JToken row = stageId == null ? null : m_Master.Row("stage_data", stageId);
                Require(row != null && StageOpen(p, row), STAGE_LOCKED);
                int cost = ApCost(row);
                Require(p.Ap >= cost, NOT_ENOUGH_AP);
                p.Ap -= cost;
                StageProgress sp = Progress(p, stageId);
                p.Stages[stageId] = sp;
                sp.is_finished = true;
                JArray evaluate = c.Params["evaluate"] as JArray ?? new JArray();
                sp.stars = Math.Max(sp.stars, evaluate.Count(e => e.Type == JTokenType.Integer && e.Value<int>() > 0));
                if (MasterData.Int(row, "type", 1) == 1)
                {
                    p.LastMainStage = stageId;
                }
                int gold = MasterData.Int(row, "gold", cost * 50);
                Grant(c, REWARD_CURRENCY, "gold", gold);
                AddExp(c, MasterData.Int(row, "exp", cost * 10));
                RefreshAp(c);
                return new JObject { ["stage_id"] = stageId, ["stars"] = sp.stars, ["gold"] = gold, ["shop_mystic_is_active"] = CountVictory(p) };
            });
            Route("Player_Stage_Sweep", c =>
            {
                PlayerState p = c.Player;
                string stageId = c.Str("stageId");
                int count = c.Int("count", 0);
                JToken row = stageId == null ? null : m_Master.Row("stage_data", stageId);
                Require(row != null && count > 0 && count <= 99, BAD_DATA);
                StageProgress sp = Progress(p, stageId);
                Require(sp.is_finished, STAGE_LOCKED);
                int type = MasterData.Int(row, "type", 1);
                Require(sp.sweep_count + count <= MasterData.Int(row, "sweep_max", type == 2 ? 3 : int.MaxValue), SWEEP_LIMIT);
                Require(p.Ap >= ApCost(row) * count, NOT_ENOUGH_AP);
                p.Ap -= ApCost(row) * count;
                sp.sweep_count += count;
                List<string> itemIds = m_Master.Rows("item_data").Select(r => r.Key).ToList();
                JArray loot = new JArray();
                for (int i = 0; i < count; i++)
                {
                    JArray one = new JArray();
                    one.Add(Grant(c, REWARD_CURRENCY, "gold", MasterData.Int(row, "gold", ApCost(row) * 50)));
                    if (row["drop"] is JArray)
                    {
                        foreach (JToken d in GrantList(c, row["drop"]))
                        {
                            one.Add(d);
                        }
                    }
                    else if (itemIds.Count > 0)
                    {
                        one.Add(Grant(c, REWARD_ITEM, itemIds[(stageId.Sum(ch => ch) + sp.sweep_count - count + i) % itemIds.Count], 1));
                    }
                    loot.Add(one);
                }
                AddExp(c, (long)MasterData.Int(row, "exp", ApCost(row) * 10) * count);
                RefreshAp(c);
                return new JObject { ["stage_loot"] = loot, ["shop_mystic_is_active"] = CountVictory(p) };
            });
            Route("Player_Redeem_Code", c =>
            {
                string code = (c.Str("code") ?? string.Empty).Trim().ToUpperInvariant();
                Require(RedeemCodes.Contains(code), CODE_INVALID);
                Require(c.Player.Redeemed.Add(code), CODE_USED);
                return new JObject { ["reward_list"] = GiveRewards(c, code) };
            });
            Route("System_Receive_Systemreward", c =>
            {
                string key = c.Str("rewardKey") ?? string.Empty;
                Require(key == "vip_phone_test", BAD_DATA);
                Require(c.Player.SystemRewards.Add(key), REWARD_RECEIVED);
                return new JObject { ["reward_list"] = GiveRewards(c, key) };
            });
        }

        /// <summary>Redeem codes the server knows; each works once per player.</summary>
        public static readonly string[] RedeemCodes = { "WELCOME", "STAMINA", "UNIVERSAL" };

        /// <summary>The rewards of a redeem code or system reward key, given to the player.</summary>
        private JArray GiveRewards(Call c, string key)
        {
            JArray given = new JArray();
            List<string> staminaItems = m_Master.Rows("item_data").Where(r => MasterData.Int(r.Value, "type", 0) == 3).Select(r => r.Key).ToList();
            switch (key)
            {
                case "WELCOME":
                    given.Add(Grant(c, REWARD_CURRENCY, "quartz", 100));
                    given.Add(Grant(c, REWARD_CURRENCY, "gold", 5000));
                    break;
                case "STAMINA":
                    foreach (string id in staminaItems)
                    {
                        given.Add(Grant(c, REWARD_ITEM, id, 3));
                    }
                    break;
                case "UNIVERSAL":
                    given.Add(Grant(c, REWARD_ITEM, "universal", 10));
                    break;
                case "vip_phone_test":
                    given.Add(Grant(c, REWARD_CURRENCY, "quartz", 50));
                    foreach (string id in staminaItems.Take(1))
                    {
                        given.Add(Grant(c, REWARD_ITEM, id, 1));
                    }
                    break;
            }
            return given;
        }

        /// <summary>Counts a won or swept stage; every 10th opens the travelling (mystic) shop for an hour.</summary>
        private static bool CountVictory(PlayerState p)
        {
            p.Victories++;
            if (p.Victories % 10 == 0)
            {
                p.MysticExpire = Now + 3600;
                return true;
            }
            return false;
        }
    }
}
