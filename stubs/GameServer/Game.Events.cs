// Stands in for the game's server: events, cave, house, shop, gacha, banners and store orders.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Game
    {
        private const int PVP_FIGHTS_MAX = 5, PVP_RESTORE_SEC = 3600;

        /// <summary>The bonus (first) reward of giftbox "cave_reward_&lt;floor&gt;_1", as a one-entry list.</summary>
        private JArray CaveBonus(int floor)
        {
            JArray list = m_Master.Row("giftbox_reward_data", "cave_reward_" + floor + "_1") is JObject box ? box["reward_list"] as JArray : null;
            JArray bonus = new JArray();
            if (list != null && list.Count > 0)
            {
                JToken r = list[0];
                bonus.Add(new JObject { ["reward_id"] = MasterData.Str(r, "item_id"), ["reward_type"] = MasterData.Int(r, "type", REWARD_ITEM), ["quantity"] = MasterData.Int(r, "count", 1), ["reward_lv"] = MasterData.Int(r, "lv", 0) });
            }
            return bonus;
        }

        /// <summary>Banners offered while the master data has no banner_data: {id, kind}; this server serves
        /// their pictures (GET &lt;base&gt;banner/&lt;id&gt;.png).</summary>
        private static readonly string[][] DefaultBanners = { new[] { "big_1", "1" }, new[] { "big_2", "1" }, new[] { "big_3", "1" }, new[] { "small_1", "2" } };

        /// <summary>A 1x1 PNG: the picture of every default banner.</summary>
        public static readonly byte[] BannerPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        /// <summary>Pvp fights left now (one back per hour up to the maximum).</summary>
        private static void UpdatePvp(PlayerState p)
        {
            if (p.PvpTime == 0 || p.PvpFights >= PVP_FIGHTS_MAX)
            {
                p.PvpFights = PVP_FIGHTS_MAX;
                p.PvpTime = Now;
                return;
            }
            long gained = (Now - p.PvpTime) / PVP_RESTORE_SEC;
            p.PvpFights = (int)Math.Min(PVP_FIGHTS_MAX, p.PvpFights + gained);
            p.PvpTime = p.PvpFights >= PVP_FIGHTS_MAX ? Now : p.PvpTime + gained * PVP_RESTORE_SEC;
        }

        private void AddEventRoutes()
        {
            Route("Player_Event_Stage", c =>
            {
                JObject byType = new JObject();
                foreach (KeyValuePair<string, JToken> s in Stages(true))
                {
                    string type = MasterData.Int(s.Value, "type", 0).ToString();
                    if (byType[type] == null)
                    {
                        byType[type] = new JObject { ["end_at"] = WeekEnd, ["stage"] = new JObject() };
                    }
                    byType[type]["stage"][s.Key] = new JObject { ["is_finished"] = Progress(c.Player, s.Key).is_finished };
                }
                return new JObject { ["stage_data"] = byType };
            });
            Route("Event_Lobby_Icon_List", c =>
            {
                JObject icons = new JObject();
                icons["first_topup"] = new JObject { ["end_at"] = 0 };
                if (Stages(true).Any())
                {
                    icons["event_stage"] = new JObject { ["end_at"] = WeekEnd };
                }
                if (c.Player.MysticExpire > Now)
                {
                    icons["travel_shop"] = new JObject { ["end_at"] = c.Player.MysticExpire };
                }
                return new JObject { ["lobby_icons"] = icons };
            });
            Route("Event_Pvp_Info", c =>
            {
                PlayerState p = c.Player;
                UpdatePvp(p);
                long full = p.PvpFights >= PVP_FIGHTS_MAX ? 0 : p.PvpTime + (long)(PVP_FIGHTS_MAX - p.PvpFights) * PVP_RESTORE_SEC;
                return new JObject { ["pvp_data"] = new JObject { ["fight_times"] = p.PvpFights, ["fight_times_max"] = PVP_FIGHTS_MAX, ["fight_times_full_timestamp"] = full } };
            });
            Route("Event_Get_Push_At", c =>
            {
                DateTime today = DateTime.Now.Date;
                return new JObject { ["time"] = new JArray(new[] { 12, 18 }.Select(h => new DateTimeOffset(today.AddHours(h)).ToUnixTimeSeconds())) };
            });
            Route("Event_Firstv2_Transaction", c => new JObject { ["view_status"] = true });
            Route("House_Get_Me_House", c => new JObject { ["wood_point"] = c.Player.Cur("wood_point"), ["stone_point"] = c.Player.Cur("stone_point") });
            Route("Explore_Get_Explore_List", c => new JObject { ["unit_id_list"] = new JArray() });
            Route("Cave_Current", c => new JObject { ["today_floor"] = c.Player.CaveFloor, ["buff_list"] = JObject.FromObject(c.Player.CaveBuffs) });
            Route("Cave_Fight_Start", c =>
            {
                PlayerState p = c.Player;
                Require(m_Master.Table("cave_data") == null || m_Master.Row("cave_data", p.CaveFloor.ToString()) != null, CAVE_DONE);
                p.CaveFightFloor = p.CaveFloor;
                return new JObject { ["today_floor"] = p.CaveFloor, ["cave_special_loot"] = p.CaveFloor % 5 == 0 ? CaveBonus(p.CaveFloor) : new JArray() };
            });
            Route("Cave_Special_Fight_Start", c =>
            {
                string stage = c.Str("stageId");
                int floor = c.Int("floor", stage != null && stage.StartsWith("cave_") && int.TryParse(stage.Substring(5), out int n) ? n : 0);
                if (floor == 0)
                {
                    floor = m_Master.Rows("cave_data").Select(r => int.TryParse(r.Key, out int f) ? f : 0).Where(f => f > 1000).DefaultIfEmpty(1001).First();
                }
                Require(floor > 1000 && (m_Master.Table("cave_data") == null || m_Master.Row("cave_data", floor.ToString()) != null), BAD_DATA);
                c.Player.CaveFightFloor = floor;
                return new JObject { ["cave_special_loot"] = CaveBonus(floor) };
            });
            Route("Cave_Fight_End", c =>
            {
                PlayerState p = c.Player;
                int floor = p.CaveFightFloor;
                Require(floor > 0, BAD_DATA);
                p.CaveFightFloor = 0;
                JToken win = c.Params["win"] ?? c.Params["isWin"];
                JObject answer = new JObject { ["get_buff_list"] = new JObject(), ["reward_list"] = new JArray(), ["today_floor"] = p.CaveFloor };
                if (win != null && (win.Type == JTokenType.Boolean || win.Type == JTokenType.Integer) && !win.Value<bool>())
                {
                    return answer;
                }
                JArray rewards = m_Master.Row("giftbox_reward_data", "cave_reward_" + floor) is JObject box ? GrantList(c, box["reward_list"]) : new JArray();
                if (floor > 1000 || floor % 5 == 0)
                {
                    JToken bonus = CaveBonus(floor).FirstOrDefault();
                    if (bonus != null)
                    {
                        rewards.Add(Grant(c, (int)bonus["reward_type"], (string)bonus["reward_id"], (int)bonus["quantity"], (int)bonus["reward_lv"]));
                    }
                }
                answer["reward_list"] = rewards;
                if (floor <= 1000)
                {
                    List<string> buffs = m_Master.Rows("cave_buff_data").Select(r => r.Key).ToList();
                    if (buffs.Count > 0)
                    {
                        string buff = buffs[(floor - 1) % buffs.Count];
                        p.CaveBuffs[buff] = (p.CaveBuffs.ContainsKey(buff) ? p.CaveBuffs[buff] : 0) + 1;
                        answer["get_buff_list"] = new JObject { [buff] = p.CaveBuffs[buff] };
                    }
                    p.CaveFloor = floor + 1;
                    answer["today_floor"] = p.CaveFloor;
                }
                return answer;
            });
            Route("Gacha_List", c =>
            {
                JArray rewards = new JArray();
                // What the gacha gives: the units, the equipment and artifacts (item_data type 4 and 6), ...
                foreach (KeyValuePair<string, JToken> ch in m_Master.Rows("character_data"))
                {
                    rewards.Add(new JObject { ["reward_id"] = ch.Key, ["reward_type"] = REWARD_ITEM, ["quantity"] = 1 });
                }
                foreach (KeyValuePair<string, JToken> item in m_Master.Rows("item_data").Where(r => MasterData.Int(r.Value, "type", 0) == 4 || MasterData.Int(r.Value, "type", 0) == 6))
                {
                    rewards.Add(new JObject { ["reward_id"] = item.Key, ["reward_type"] = REWARD_ITEM, ["quantity"] = 1 });
                }
                // ... and a unit's fragments (enough to unlock a unit not owned yet).
                foreach (KeyValuePair<string, JToken> ch in m_Master.Rows("character_data"))
                {
                    string frag = MasterData.Str(ch.Value, "frag");
                    if (frag != null)
                    {
                        rewards.Add(new JObject { ["reward_id"] = frag, ["reward_type"] = REWARD_ITEM, ["quantity"] = c.Player.Units.ContainsKey(ch.Key) ? 5 : MasterData.Int(ch.Value, "frag_replace", 10) });
                    }
                }
                return new JObject { ["reward_list"] = rewards };
            });
            Route("System_Get_Banner", c =>
            {
                int kind = c.Int("kind", 1);
                JObject banners = new JObject();
                IEnumerable<KeyValuePair<string, JToken>> rows = m_Master.Table("banner_data") != null ? m_Master.Rows("banner_data")
                    : DefaultBanners.Select(d => new KeyValuePair<string, JToken>(d[0], new JObject { ["kind"] = int.Parse(d[1]), ["url"] = m_BaseUrl + "banner/" + d[0] + ".png" }));
                foreach (KeyValuePair<string, JToken> b in rows.Where(b => MasterData.Int(b.Value, "kind", kind) == kind))
                {
                    long end = MasterData.Int(b.Value, "end_time", (int)WeekEnd);
                    if (end > Now)
                    {
                        banners[b.Key] = new JObject { ["end_time"] = end, ["url"] = MasterData.Str(b.Value, "url") ?? string.Empty };
                    }
                }
                return new JObject { ["banner_data"] = banners };
            });
            Route("Player_Shop_Info", c => new JObject { ["shop_mystic_expired_at"] = c.Player.MysticExpire > Now ? c.Player.MysticExpire : 0 });
            Route("Player_Create_Gameorder", c =>
            {
                PlayerState p = c.Player;
                Require(!string.IsNullOrEmpty(c.Str("product_serial_number")), BAD_DATA);
                string order = p.ServerId + "-" + p.Uid + "-" + (p.Orders.Count + 1) + "-" + Now;
                p.Orders.Add(order);
                return new JObject { ["buy_quartz_order"] = new JObject { ["server_number"] = p.ServerId, ["gameorder"] = order } };
            });
            Route("Player_Buy_Quartz_Result", c =>
            {
                Require(c.Player.Orders.Contains(c.Str("gameorder") ?? string.Empty), NO_ORDER);
                throw new GameError(ORDER_UNPAID);
            });
        }
    }
}
