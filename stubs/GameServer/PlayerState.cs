// Stands in for the game's server: one player's saved state (kept in memory).
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// An owned unit.
    /// </summary>
    public class UnitState
    {
        public int lv = 1;
        public int star_lv = 1;
        public int quality_lv = 1;
        public int favorite_lv = 1;
    }

    /// <summary>
    /// Progress of one stage.
    /// </summary>
    public class StageProgress
    {
        public bool is_finished;
        public int sweep_count;
        public int stars;
    }

    /// <summary>
    /// Everything the server keeps about one player on one game server (platform id + server id).
    /// </summary>
    public class PlayerState
    {
        public string Uid, PlatformId, ServerId, Nickname, Signature = string.Empty;
        public int Level = 1, VipLevel, VipExp;
        public long Exp;
        /// <summary>Stamina at ApTime (Unix s); the current value is worked out on read.</summary>
        public int Ap, ApMax, ApRestoreSec;
        public long ApTime;
        public int SkillPoint;
        public long SkillPointTime;
        /// <summary>Currencies by ENUM.Currency name (quartz excluded: FreeQuartz + PaidQuartz).</summary>
        public Dictionary<string, long> Currency = new Dictionary<string, long>();
        public int FreeQuartz, PaidQuartz;
        public Dictionary<string, UnitState> Units = new Dictionary<string, UnitState>();
        public Dictionary<string, int[]> Parties = new Dictionary<string, int[]>();
        public int UseParty = 1, Leader;
        public Dictionary<string, int> Items = new Dictionary<string, int>();
        public Dictionary<string, StageProgress> Stages = new Dictionary<string, StageProgress>();
        public string LastMainStage = string.Empty;
        /// <summary>Day (yyyy-MM-dd, server time) the daily counters belong to.</summary>
        public string Day = string.Empty;
        public int BuyApCount;
        public HashSet<string> Redeemed = new HashSet<string>();
        public HashSet<string> SystemRewards = new HashSet<string>();
        public HashSet<string> FriendApToday = new HashSet<string>();
        public int CaveFloor = 1, CaveFightFloor;
        public Dictionary<string, int> CaveBuffs = new Dictionary<string, int>();
        public Dictionary<string, int> Guardians = new Dictionary<string, int>();
        /// <summary>Game orders created; the store stand-in never pays them.</summary>
        public HashSet<string> Orders = new HashSet<string>();
        public long MysticExpire;
        public int Victories;
        public bool Notification = true;
        public int PvpFights;
        public long PvpTime;

        /// <summary>Starts a new day's counters when the day changed.</summary>
        public void CheckDay(string today)
        {
            if (Day == today)
            {
                return;
            }
            Day = today;
            BuyApCount = 0;
            FriendApToday.Clear();
            CaveFloor = 1;
            CaveBuffs.Clear();
            foreach (StageProgress p in Stages.Values)
            {
                p.sweep_count = 0;
            }
        }

        /// <summary>Brings stamina up to now: one point per ApRestoreSec below ApMax.</summary>
        public void UpdateAp(long now)
        {
            if (Ap >= ApMax || ApRestoreSec <= 0)
            {
                ApTime = now;
                return;
            }
            long gained = (now - ApTime) / ApRestoreSec;
            if (gained <= 0)
            {
                return;
            }
            if (Ap + gained >= ApMax)
            {
                Ap = ApMax;
                ApTime = now;
            }
            else
            {
                Ap += (int)gained;
                ApTime += gained * ApRestoreSec;
            }
        }

        /// <summary>Unix time of the next stamina point.</summary>
        public long ApSurplusTimestamp { get { return ApTime + ApRestoreSec; } }

        /// <summary>Unix time when stamina is full (now when it is).</summary>
        public long ApFullTimestamp { get { return Ap >= ApMax ? ApTime : ApTime + (long)(ApMax - Ap) * ApRestoreSec; } }

        public int Quartz { get { return FreeQuartz + PaidQuartz; } }

        /// <summary>Spends free quartz first; false when there is not enough.</summary>
        public bool SpendQuartz(int amount)
        {
            if (Quartz < amount)
            {
                return false;
            }
            int free = Math.Min(FreeQuartz, amount);
            FreeQuartz -= free;
            PaidQuartz -= amount - free;
            return true;
        }

        public int Item(string id)
        {
            int n;
            return id != null && Items.TryGetValue(id, out n) ? n : 0;
        }

        public void AddItem(string id, int count)
        {
            Items[id] = Item(id) + count;
        }

        public long Cur(string name)
        {
            long n;
            return Currency.TryGetValue(name, out n) ? n : 0;
        }
    }
}
