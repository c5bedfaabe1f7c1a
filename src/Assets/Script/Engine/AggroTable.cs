/*
 * Tracks per-attacker threat for one creature: damage received adds to an attacker's AggroValue
 * and DamageAcc, AggroValue decays by 10% every second through Process, and a raid attack that
 * hits the current target cuts that target's AggroValue by another 10%. The raid path needs
 * OnRaidAttackStart, then NotifyDamaged for each creature hit, then OnRaidAttackEnd. DamageAcc
 * never decays and decides the order when AggroData is sorted.
 */
using System.Collections.Generic;
using ServerLibrary.Packets;

namespace Assets.Script.Engine
{
    public class AggroData : System.IComparable<AggroData>
    {
        public NetID NetID;
        public int AggroValue;
        public int DamageAcc;
        public bool IsCurrentTarget;

        public AggroData()
        {
        }

        public AggroData(NetID netID, int aggroValue, int damageAcc)
        {
            this.NetID = netID;
            this.AggroValue = aggroValue;
            this.DamageAcc = damageAcc;
        }

        /// <summary>
        /// Sorts descending by DamageAcc: for 50 vs 30, 30.CompareTo(50) is negative, so the 50
        /// entry comes first; returning 1 for a null other ranks null ahead of real entries.
        /// </summary>
        public int CompareTo(AggroData other)
        {
            if (other == null)
            {
                return 1;
            }

            return other.DamageAcc.CompareTo(this.DamageAcc);
        }
    }

    public class AggroTable
    {

        #region Private Fields

        /// <summary>
        /// Applied with truncation to int: 100 becomes 90, while 1 becomes 0 (0.9 truncated).
        /// </summary>
        private const float DecreasePerHit     = 0.9f;
        private const float DecreasePerSec     = 0.9f;
        private const float DecreaseInterval   = 1.0f;
        
        private readonly Dictionary<NetID, AggroData> m_aggroDatas;
        /// <summary>
        /// NetIDs hit during the current raid attack; cleared by OnRaidAttackStart.
        /// </summary>
        private readonly HashSet<NetID> m_damagedTarget = new HashSet<NetID>();

        private float m_elapsedTime;

        private NetID m_targetNetID = NetID.Invalid;

        #endregion

        #region Public Accessors

        public Dictionary<NetID, AggroData> AggroDatas
        {
            get { return this.m_aggroDatas; }
        }
        
        #endregion

        #region Public Interface

        public AggroTable(CreatureScript creature, IEnumerable<AggroData> lastAggroSyncData)
        {
            this.m_aggroDatas = new Dictionary<NetID, AggroData>();

            if (lastAggroSyncData != null)
            {
                foreach (AggroData data in lastAggroSyncData)
                {
                    // Dictionary.Add throws if the sync data repeats a NetID.
                    this.m_aggroDatas.Add(data.NetID, data);
                }
            }
        }

        public void OnDamaged(int damage, NetID attackerNetID)
        {
            // Damage with no known attacker is not recorded.
            if (attackerNetID == NetID.Invalid)
            {
                return;
            }
           
            // 공격자가 어그로 감소 버프를 사용중일 때
            CreatureScript attacker = Engine.Instance.CreatureRepository.Get(attackerNetID);
            if (attacker != null && attacker.Stat.ReduceAggroPercent.Raw != 0)
            {
                damage -= attacker.Stat.ReduceAggroPercent.RateInt(damage);
            }

            // Both AggroValue and DamageAcc grow by the reduced damage; the first hit from an
            // attacker creates its entry.
            if (this.m_aggroDatas.ContainsKey(attackerNetID))
            {
                this.m_aggroDatas[attackerNetID].AggroValue += damage;
                this.m_aggroDatas[attackerNetID].DamageAcc += damage;
            }
            else
            {
                this.m_aggroDatas.Add(attackerNetID, new AggroData(attackerNetID, damage, damage));
            }
        }

        public void NotifyDamaged(NetID netID)
        {
            if (this.m_damagedTarget.Contains(netID))
            {
                return;
            }
            this.m_damagedTarget.Add(netID);
        }

        public void OnRaidAttackStart()
        {
            this.m_damagedTarget.Clear();
        }

        public void OnRaidAttackEnd()
        {
            if (this.m_targetNetID == NetID.Invalid)
            {
                return;
            }

            // Only the current target is cut, and only if it was hit during this raid attack:
            // AggroValue 1000 becomes 900.
            foreach (NetID damagedNetID in this.m_damagedTarget)
            {
                if (this.m_targetNetID != damagedNetID)
                {
                    continue;
                }

                if (this.m_aggroDatas.ContainsKey(damagedNetID))
                {
                    int aggroValue = this.m_aggroDatas[damagedNetID].AggroValue;
                    this.m_aggroDatas[damagedNetID].AggroValue = (int)(aggroValue * DecreasePerHit);
                }
            }
        }

        public void Process()
        {
            this.m_elapsedTime += Engine.Instance.DeltaTime;
            // At most one decay per call; surplus time carries over, e.g. 1.3 s leaves 0.3 s
            // toward the next interval.
            if (this.m_elapsedTime > DecreaseInterval)
            {
                this.m_elapsedTime -= DecreaseInterval;
                this.DecreaseAllEugroByTime();
            }
        }

        private void DecreaseAllEugroByTime()
        {
            // Iterates a snapshot of the keys while writing the entries.
            List<NetID> list = new List<NetID>(this.m_aggroDatas.Keys);
            foreach (NetID keyNetID in list)
            {
                this.m_aggroDatas[keyNetID].AggroValue = (int)(this.m_aggroDatas[keyNetID].AggroValue * DecreasePerSec);
            }
        }

        public void SetTargetNetID(NetID targetNetID)
        {
            this.m_targetNetID = targetNetID;
        }

        public NetID TargetNetID
        {
            get
            {
                return this.m_targetNetID;
            }
        }

        #endregion
    }

}
