/*
 * Keeps the buffs and debuffs of one creature. Each half is a BuffDebuff with one solo slot and a
 * dictionary of multi buffs keyed by type. ApplyBuff either asks the server, for creatures not
 * under local control, or runs the gate in CheckAndApplyBuff: scene, invalid id, ignore time,
 * attribute mask, immunity, renewal, then adding by category. Buffs enter and leave the halves
 * only through the OnAddBuff and OnRemoveBuff callbacks handed to each new Buff. Every change is
 * reported to an observer picked anew from the creature's control state on each access.
 */
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;


// 크리쳐가 가지고 있는 버프 매니저.
public class BuffManager : IBuffManager
{
    /// <summary>
    /// Additions go to m_buffs for the Buff_ categories and to m_debuffs for the Debuff_
    /// categories. Lookups, renewal and removal check m_buffs first.
    /// </summary>
    protected readonly BuffDebuff m_buffs;
    protected readonly BuffDebuff m_debuffs;
    protected readonly CreatureScript m_creature;

    /// <summary>
    /// There are three observers, and BuffEventObserver picks one of them at each use. The empty
    /// one is chosen when the creature is not under local control.
    /// </summary>
    private readonly IBuffEventObserver m_myPlayerBuffEventObserver;
    private readonly IBuffEventObserver m_underMyControlBuffEventObserver;
    private readonly IBuffEventObserver m_emptyBuffEventObserver;

    /// <summary>
    /// While any handle from LockDebuffImmunity is held, every debuff is refused; buffs are
    /// unaffected.
    /// </summary>
    private readonly MultipleLocker m_deBuffImmunityLocker = new MultipleLocker();
    /// <summary>
    /// Blocks a buff type from being applied again for the buff's IgnoreTime after it was newly
    /// added.
    /// </summary>
    private readonly BuffIgnoreTimeChecker m_ignoreTimeChecker = new BuffIgnoreTimeChecker();

    public BuffManager(CreatureScript creature)
    {
        m_myPlayerBuffEventObserver = new MyBuffEventObserver(creature);
        m_underMyControlBuffEventObserver = new UnderControlBuffEventObserver(creature);
        m_emptyBuffEventObserver = new EmptyBuffEventObserver();
        m_creature = creature;
        m_buffs = new BuffDebuff(this);
        m_debuffs = new BuffDebuff(this);
    }

    /// <summary>
    /// Reads the control flags on each access, so a creature that changes control switches
    /// observers without extra wiring.
    /// </summary>
    private IBuffEventObserver BuffEventObserver
    {
        get
        {
            if (m_creature.IsUnderMyControl == false)
            {
                return m_emptyBuffEventObserver;
            }
            else if(m_creature.IsMySelf)
            {
                return m_myPlayerBuffEventObserver;
            }
            else
            {
                return m_underMyControlBuffEventObserver;
            }
        }
    }

    /// <summary>
    /// Reflects the count from the last Update of the debuff half. A poisoning buff in m_buffs is
    /// not counted.
    /// </summary>
    public bool IsPoisoning { get { return m_debuffs.PoisoningCount > 0; } }

    protected class BuffDebuff
    {
        /// <summary>
        /// Holds at most one solo buff per half. A new solo buff added through OnAddBuff replaces
        /// and ends whichever solo buff was there, whatever its type.
        /// </summary>
        public Buff m_soloBuff;
        public readonly Dictionary<BuffTypeID, Buff> m_multiBuffs = new Dictionary<BuffTypeID, Buff>();
        /// <summary>
        /// GetBuffs returns this one list and refills it on each call, so a caller must not keep it
        /// across another GetBuffs call.
        /// </summary>
        private readonly List<Buff> m_buffsCache = new List<Buff>();
        private int m_poisoningCount = 0;
        private readonly BuffManager m_owner;

        public BuffDebuff(BuffManager onwer)
        {
            m_owner = onwer;
        }

        public int PoisoningCount { get { return m_poisoningCount; } }

        /// <summary>
        /// Recounts poisoning from zero on each update and skips buffs that ended during this
        /// update. The loop walks the snapshot list, not the dictionary, so it stays valid if
        /// ending a buff removes it from m_multiBuffs.
        /// </summary>
        public void Update(float deltaTime)
        {
            m_poisoningCount = 0;

            var buffs = GetBuffs();
            for (int i = 0; i < buffs.Count; i++)
            {
                var buff = buffs[i];
                buff.Update(deltaTime);

                if (buff.IsEnd)
                    continue;

                if (buff.Data.Attribute == BuffAttribute.Poisoning)
                {
                    m_poisoningCount++;
                }
            }
            
        }

        public void CountingDefeat()
        {
            var buffs = GetBuffs();
            for (int i = 0; i < buffs.Count; i++)
            {
                buffs[i].CountingDefeat();
            }
        }

        public void CountingAttack()
        {
            var buffs = GetBuffs();
            for (int i = 0; i < buffs.Count; i++)
            {
                buffs[i].CountingAttack();
            }
        }

        /// <summary>
        /// Renews only a buff of the same type that already sits in this half. CanRenewal may veto
        /// or adjust the level through ref. A new Buff is then built, and through OnAddBuff it
        /// replaces and ends the old one. It returns false both when the type is absent and when
        /// renewal is refused, and CheckAndApplyBuff then goes on to the add step.
        /// </summary>
        public bool RenewalBuff(BuffTypeID typeID, int level, CreatureScript origin, int currentGeneration, int seedDamage)
        {
            // soloBuff
            if (m_soloBuff != null && m_soloBuff.Data.TypeID == typeID)
            {
                var data = m_soloBuff.Data;

                // 갱신 불가능하면 추가할 수 없다.
                if (m_soloBuff.CanRenewal(ref level) == false)
                    return false;

                CreateBuff(data, level, origin, currentGeneration, seedDamage);
                return true;
            }

            // multiBuff
            Buff multiBuff;
            if (m_multiBuffs.TryGetValue(typeID, out multiBuff))
            {
                var data = multiBuff.Data;

                // 갱신 불가능하면 추가할 수 없다.
                if (multiBuff.CanRenewal(ref level) == false)
                    return false;

                CreateBuff(data, level, origin, currentGeneration, seedDamage);
                return true;
            }

            // 존재하지 않음.
            return false;
        }

        /// <summary>
        /// Creates without checks. OnAddBuff then places the buff by data.IsSolo, so
        /// ForceAddSoloBuff and ForceAddMultiBuff end up the same way.
        /// </summary>
        public void ForceAddSoloBuff(BuffData data, int level, CreatureScript origin, int currentGeneration, int seedDamage)
        {
            CreateBuff(data, level, origin, currentGeneration, seedDamage);
        }

        public void ForceAddMultiBuff(BuffData data, int level, CreatureScript origin, int currentGeneration, int seedDamage)
        {
            CreateBuff(data, level, origin, currentGeneration, seedDamage);
        }

        /// <summary>
        /// Fails while any solo buff occupies the slot, so a solo buff of another type cannot
        /// displace it here; only the force path can.
        /// </summary>
        public bool AddSoloBuff(BuffData data, int level, CreatureScript origin, int currentGeneration, int seedDamage)
        {
            if (m_soloBuff != null)
                return false;

            CreateBuff(data, level, origin, currentGeneration, seedDamage);
            return true;
        }

        /// <summary>
        /// Fails when the type is present, including after a refused renewal of that type.
        /// </summary>
        public bool AddMultiBuff(BuffData data, int level, CreatureScript origin, int currentGeneration, int seedDamage)
        {
            if (m_multiBuffs.ContainsKey(data.TypeID))
                return false;

            CreateBuff(data, level, origin, currentGeneration, seedDamage);
            return true;
        }

        public bool RemoveBuff(BuffTypeID typeId)
        {
            if (m_soloBuff != null && m_soloBuff.Data.TypeID == typeId)
            {
                m_soloBuff.End(true);
                return true;
            }

            Buff buff;
            if (m_multiBuffs.TryGetValue(typeId, out buff))
            {
                buff.End(true);
                return true;
            }

            return false;
        }

        public bool HasBuff(BuffTypeID typeId)
        {
            if (m_soloBuff != null && m_soloBuff.Data.TypeID == typeId)
            {
                return true;
            }

            if (m_multiBuffs.ContainsKey(typeId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// With checkRemainDie true, buffs whose data has RemainDie survive.
        /// </summary>
        public void Clear(bool checkRemainDie)
        {
            var buffs = GetBuffs();
            for (int i = 0; i < buffs.Count; i++)
            {
                var buff = buffs[i];
                if (checkRemainDie && buff.Data.RemainDie)
                    continue;

                buff.End(true);
            }
        }

        /// <summary>
        /// The new Buff is not stored here. OnAddBuff is the only code that puts a buff into
        /// m_soloBuff or m_multiBuffs, so placement depends on the Buff invoking that callback.
        /// </summary>
        private void CreateBuff(BuffData buffData, int level, CreatureScript origin, int currentGeneration, int seedDamage)
        {
            new Buff(buffData, level, m_owner.m_creature, origin, OnAddBuff, OnRemoveBuff, OnPrepareToTimeover, currentGeneration, seedDamage);
        }

        /// <summary>
        /// The new buff takes the slot before the old one ends. OnRemoveBuff checks reference
        /// identity, so the old buff's removal then neither clears the slot nor sends RemoveBuff to
        /// the observer; the observer only sees AddBuff for the replacement.
        /// </summary>
        private void OnAddBuff(Buff buff, CreatureScript origin)
        {
            Buff oldBuff = null;

            if (buff.Data.IsSolo)
            {
                oldBuff = m_soloBuff;
                m_soloBuff = buff;
            }
            else if (m_multiBuffs.TryGetValue(buff.Data.TypeID, out oldBuff) == false)
            {
                m_multiBuffs.Add(buff.Data.TypeID, buff);
            }
            else
            {
                m_multiBuffs[buff.Data.TypeID] = buff;
            }

            // 기존 버프가 있다면 종료 시킨다.
            if (oldBuff != null)
            {
                oldBuff.End(true);
            }

            m_owner.BuffEventObserver.AddBuff(buff.Data, buff.CurrentLevel, buff.CurrentGeneration, origin, buff.SeedDamage);

            ShowCreatureMark(buff);
        }

        private void ShowCreatureMark(Buff buff)
        {
            // Skips the mark when the owner, creature or mark is missing; Util.IsNull is used for
            // the creature check.
            if (m_owner == null || Util.IsNull(m_owner.m_creature) || m_owner.m_creature.CreatureMark == null)
            {
                return;
            }

            // Example: override -1 and NameTableID 12 show name 12; an override of 5 shows name 5;
            // both at -1 show nothing.
            var nameId = buff.Data.GetLevelData(buff.CurrentLevel).OverrideNameTableID;
            if (nameId < 0)
                nameId = buff.Data.NameTableID;

            if (nameId >= 0)
            {
                var speed = Engine.Instance.DataManager.m_buffContentsSpeed;
                m_owner.m_creature.CreatureMark.ShowContents(NameTable.GetFullName(nameId), speed);
            }
        }

        /// <summary>
        /// Acts only when the ending buff is still the one stored. A buff already replaced by
        /// OnAddBuff is ignored here.
        /// </summary>
        private void OnRemoveBuff(Buff buff)
        {
            if (buff.Data.IsSolo)
            {
                if (object.ReferenceEquals(m_soloBuff, buff))
                {
                    m_owner.BuffEventObserver.RemoveBuff(buff.Data);
                    m_soloBuff = null;
                }
            }
            else
            {
                Buff oldBuff;
                if (m_multiBuffs.TryGetValue(buff.Data.TypeID, out oldBuff) && object.ReferenceEquals(oldBuff, buff))
                {
                    m_owner.BuffEventObserver.RemoveBuff(buff.Data);
                    m_multiBuffs.Remove(buff.Data.TypeID);
                }
            }
        }

        /// <summary>
        /// TagIn and TagOut replay every current buff to the observer without changing any state.
        /// </summary>
        public void TagIn()
        {
            var buffs = GetBuffs();
            for (int i = 0; i < buffs.Count; i++)
                m_owner.BuffEventObserver.TagIn(buffs[i].Data, buffs[i].CurrentLevel);
        }

        public void TagOut()
        {
            var buffs = GetBuffs();
            for (int i = 0; i < buffs.Count; i++)
                m_owner.BuffEventObserver.TagOut(buffs[i].Data);
        }

        private void OnPrepareToTimeover(Buff buff)
        {
            m_owner.BuffEventObserver.PrepareToTimeover(buff.Data);
        }

        /// <summary>
        /// Ends every buff with false, unlike Clear and RemoveBuff, which pass true.
        /// </summary>
        public void Destroy()
        {
            var buffs = GetBuffs();
            for (int i = 0; i < buffs.Count; i++)
            {
                buffs[i].End(false);
            }
        }

        /// <summary>
        /// Writes buffTime only when found; otherwise the caller's value stays as it was.
        /// </summary>
        public bool TryGetBuffTime(BuffTypeID typeId, ref float buffTime)
        {
            if (m_soloBuff != null && m_soloBuff.Data.TypeID == typeId)
            {
                buffTime = m_soloBuff.Time;
                return true;
            }

            Buff buff;
            if (m_multiBuffs.TryGetValue(typeId, out buff))
            {
                buffTime = buff.Time;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Puts the solo buff first and then the multi buffs in dictionary order.
        /// </summary>
        public List<Buff> GetBuffs()
        {
            m_buffsCache.Clear();

            if (m_soloBuff != null)
            {
                m_buffsCache.Add(m_soloBuff);
            }

            m_buffsCache.AddRange(m_multiBuffs.Values);
            return m_buffsCache;
        }
    }

    /// <summary>
    /// For a creature under local control it rolls probabilityPerTT with Util.RandomSuccessMan and
    /// then runs CheckAndApplyBuff. Otherwise it always returns false, and it sends a
    /// RequestBuffPacket only when isLaunched_ForEachClient is false; a null origin is sent as
    /// NetID.Invalid.
    /// </summary>
    public bool ApplyBuff(BuffTypeID typeID, int level, int probabilityPerTT, int currentGeneration, CreatureScript origin, int seedDamage, bool isLaunched_ForEachClient)
    {
        // 내 권한이 아니면
        if(m_creature.IsUnderMyControl == false)
        {
            if (isLaunched_ForEachClient == false)
            {
                var request = new RequestBuffPacket(m_creature.NetID, origin == null ? NetID.Invalid : origin.NetID, typeID, level, probabilityPerTT, currentGeneration, seedDamage);
                Engine.Instance.Player.SendPacket(request);
            }
            // 서버에 요청하니 여기선 실패!
            return false;
        }


        // 완료 확률이 실패하면 어떤 처리도 할 필요가 없다. 거짓을 반환.
        if (Util.RandomSuccessMan(probabilityPerTT) == false)
            return false;

        return CheckAndApplyBuff(typeID, level, currentGeneration, origin, seedDamage);
    }
    
    /// <summary>
    /// The checks run in order, and each failure returns false before anything changes. Only a buff
    /// that was not renewed reaches the ignore-time record and the add.
    /// </summary>
    private bool CheckAndApplyBuff(BuffTypeID typeID, int level, int currentGeneration, CreatureScript origin, int seedDamage)
    {
        // 기본 필드에서만 디버프. 마을에서는 진입 불가.
        if (Engine.Instance.SceneLogicType != SceneLogicType.Field && Engine.Instance.SceneLogicType != SceneLogicType.VillageBattle)
            return false;

        // 버프타입이 없는 경우 조건과 상관없이 버프를 적용하지 않는다.
        if (typeID == BuffTypeID.Invalid)
            return false;

        // 무시해야하는 시간 내라면 리턴.
        if (m_ignoreTimeChecker.IsInIgnoreTime(typeID))
            return false;

        // The data comes from the shared buff table; BuffTable.GetBuffData returns null for an id
        // it does not hold.
        var data = Engine.Instance.DataManager.m_buffTable.GetBuffData(typeID);

        // 시전한 자의 버프 어트리뷰트 마스크로 체크
        // 버프 어트리뷰트 마스킹시 IceAttribute 는 모두 같은 속성으로 본다. 다른 속성은 ==.
        if (origin != null && CheckBuffAttributeMask(origin.BuffAttributeMask, data.Attribute) == false)
        {
            // REMARK : BuffAttribute 가 None 그러니까 0 인 버프는 모든 버프에 항상 통과된다.            
            return false;
        }

        // 디버프 면역 상태로 인하여 버프 추가에 실패.
        if (IsDebuffImmunity(data))
            return false;

        // 버프에 대한 디버프 면역력 체크
        if (IsDebuffImmunity_ForOption(data))
            return false;

        // 버프 갱신시도
        if(m_buffs.RenewalBuff(typeID, level, origin, currentGeneration, seedDamage))
        {
            return true;
        }

        // 디버프 갱신시도
        if(m_debuffs.RenewalBuff(typeID, level, origin, currentGeneration, seedDamage))
        {
            return true;
        }

        // 버프 타입 무시 시간 설정
        m_ignoreTimeChecker.Add(typeID, data.IgnoreTime);

        // The ignore time was recorded just above, before this switch, so it stays set even when
        // the add below fails. Its Dictionary.Add cannot meet a duplicate key because
        // IsInIgnoreTime already returned false for this type. An unknown category adds nothing.
        switch (data.Category)
        {
            case BuffCategory.Buff_Solo:
                return m_buffs.AddSoloBuff(data, level, origin, currentGeneration, seedDamage);

            case BuffCategory.Buff_Multi:
                return m_buffs.AddMultiBuff(data, level, origin, currentGeneration, seedDamage);

            case BuffCategory.Debuff_Solo:
                return m_debuffs.AddSoloBuff(data, level, origin, currentGeneration, seedDamage);

            case BuffCategory.Debuff_Multi:
                return m_debuffs.AddMultiBuff(data, level, origin, currentGeneration, seedDamage);

            default:
                return false;
        }
    }

    /// <summary>
    /// Skips the control, scene, probability, ignore-time, attribute and immunity checks. An
    /// existing buff of the same solo slot or multi type is replaced and ended through OnAddBuff.
    /// </summary>
    public bool ForceApplyBuff(BuffTypeID typeID, int level, int currentGeneration, CreatureScript origin, int seedDamage)
    {
        // 버프 타입이 없는 경우 조건과 상관없이 버프를 적용하지 않는다.
        if (typeID == BuffTypeID.Invalid)
            return false;

        var data = Engine.Instance.DataManager.m_buffTable.GetBuffData(typeID);
        switch (data.Category)
        {
            case BuffCategory.Buff_Solo:
                m_buffs.ForceAddSoloBuff(data, level, origin, currentGeneration, seedDamage);
                return true;

            case BuffCategory.Buff_Multi:
                m_buffs.ForceAddMultiBuff(data, level, origin, currentGeneration, seedDamage);
                return true;

            case BuffCategory.Debuff_Solo:
                m_debuffs.ForceAddSoloBuff(data, level, origin, currentGeneration, seedDamage);
                return true;

            case BuffCategory.Debuff_Multi:
                m_debuffs.ForceAddMultiBuff(data, level, origin, currentGeneration, seedDamage);
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Passes when either side is None. It also passes when both are ice attributes; otherwise
    /// the two attributes must be equal.
    /// </summary>
    private bool CheckBuffAttributeMask(BuffAttribute buffAttributeMask, BuffAttribute buffAttribute)
    {
        // BuffAttribute 가 None 그러니까 0 인 버프는 모든 버프에 항상 통과된다.
        if (buffAttributeMask == BuffAttribute.None || buffAttribute == BuffAttribute.None)
            return true;

        // Ice 속성은 같은 어트리뷰트로 본다.
        if (BuffAttributeHelper.IsIceAttribute(buffAttributeMask) && BuffAttributeHelper.IsIceAttribute(buffAttribute))
            return true;

        // Example: with neither side None and not both ice, Flame against Frost fails and Flame
        // against Flame passes.
        return buffAttributeMask == buffAttribute;
    }

    /// <summary>
    /// Debuffs only. The general and per-attribute percentages are added and rolled once, so a
    /// general 10 plus a Frost 5 gives one roll against 15.
    /// </summary>
    private bool IsDebuffImmunity_ForOption(BuffData data)
    {
        if (data.IsDebuff == false)
            return false;

        var percent = m_creature.Stat.DebuffImmunPercent.Raw;
        percent += GetImmunPercentMan_EachAttribute(data);
        return Util.RandomSuccessMan(percent);
    }

    /// <summary>
    /// Attributes not listed in the switch add 0.
    /// </summary>
    private long GetImmunPercentMan_EachAttribute(BuffData data)
    {
        switch (data.Attribute)
        {
            case BuffAttribute.Poisoning: return m_creature.Stat.PoisoningDebuffImmunPercent.Raw;
            case BuffAttribute.Flame: return m_creature.Stat.FlameDebuffImmunPercent.Raw;
            case BuffAttribute.Stone: return m_creature.Stat.StoneDebuffImmunPercent.Raw;
            case BuffAttribute.Frost: return m_creature.Stat.FrostDebuffImmunPercent.Raw;
            case BuffAttribute.Freezing: return m_creature.Stat.FreezingDebuffImmunPercent.Raw;
            case BuffAttribute.Electric: return m_creature.Stat.ElectricDebuffImmunPercent.Raw;
            case BuffAttribute.Curse: return m_creature.Stat.CurseDebuffImmunPercent.Raw;
        }

        return 0;
    }

    /// <summary>
    /// Refuses only debuffs, and only while the locker holds at least one lock.
    /// </summary>
    private bool IsDebuffImmunity(BuffData data)
    {
        // 차단되어 있지 않음.
        if (m_deBuffImmunityLocker.IsLocked == false)
            return false;

        // 디버프 아님.
        return data.IsDebuff;
    }

    /// <summary>
    /// Forwards to both halves so each live buff can count defeats toward its limits.
    /// </summary>
    public void CountingDefeat()
    {
        // 내 권한이 아니면 사망카운트를 체크하지 않는다.
        if (m_creature.IsUnderMyControl == false)
            return;
        m_buffs.CountingDefeat();
        m_debuffs.CountingDefeat();
    }

    public void CountingAttack()
    {
        // 내 권한이 아니면 공격카운트를 체크하지 않는다.
        if (m_creature.IsUnderMyControl == false)
            return;
        m_buffs.CountingAttack();
        m_debuffs.CountingAttack();
    }

    /// <summary>
    /// Stops at the first half that removes the type, and ignores Invalid.
    /// </summary>
    public void RemoveBuff(BuffTypeID typeID)
    {
        if (typeID == BuffTypeID.Invalid)
            return;

        if (m_buffs.RemoveBuff(typeID))
            return;
        if (m_debuffs.RemoveBuff(typeID))
            return;
    }
    
    /// <summary>
    /// Defaults to ending every buff; passing true keeps those whose data has RemainDie.
    /// </summary>
    public void Clear(bool checkRemainDie = false)
    {
        m_buffs.Clear(checkRemainDie);
        m_debuffs.Clear(checkRemainDie);
    }

    public void Destroy()
    {
        m_buffs.Destroy();
        m_debuffs.Destroy();
    }

    /// <summary>
    /// Creatures not under local control never update here, so their buffs and ignore times do not
    /// advance on this client.
    /// </summary>
    public void Update(float deltaTime)
    {
        // 내 권한이 아니면 아무것도 하지 않는다.
        if (m_creature.IsUnderMyControl == false)
            return;

        m_buffs.Update(deltaTime);
        m_debuffs.Update(deltaTime);

        m_ignoreTimeChecker.Update(deltaTime);
    }

    public bool HasBuff(BuffTypeID typeID)
    {
        if (typeID == BuffTypeID.Invalid)
            return false;

        // 내가 가지고 있는 버프 혹은 디버프 중에 왔다면 true.
        if (m_buffs.HasBuff(typeID))
            return true;

        if (m_debuffs.HasBuff(typeID))
            return true;

        return false;
    }

    /// <summary>
    /// Returns float.MaxValue both for Invalid and for a type that neither half holds.
    /// </summary>
    public float GetBuffTime(BuffTypeID typeID)
    {
        if (typeID == BuffTypeID.Invalid)
            return float.MaxValue;

        float buffTime = float.MaxValue;
        if (m_buffs.TryGetBuffTime(typeID, ref buffTime))
            return buffTime;
        if (m_debuffs.TryGetBuffTime(typeID, ref buffTime))
            return buffTime;
        return buffTime;
    }

    /// <summary>
    /// The time is a field of a class, not a dictionary value, so Update can decrease it while
    /// enumerating the dictionary; assigning to a dictionary entry during foreach would break the
    /// enumeration.
    /// </summary>
    private class BuffIgnoreElement
    {
        public float RemainTime;

        public BuffIgnoreElement(float remainTime)
        {
            RemainTime = remainTime;
        }
    }

    private class BuffIgnoreTimeChecker
    {
        private readonly Dictionary<BuffTypeID, BuffIgnoreElement> m_remainIgnoreTime = new Dictionary<BuffTypeID, BuffIgnoreElement>();
        /// <summary>
        /// Expired keys are collected here and removed only after the enumeration ends.
        /// </summary>
        private readonly List<BuffTypeID> m_deleteList = new List<BuffTypeID>();

        /// <summary>
        /// Dictionary.Add throws on a key already present, so this is only called after
        /// IsInIgnoreTime returned false.
        /// </summary>
        public void Add(BuffTypeID buffTypeId, float ignoreTime)
        {
            m_remainIgnoreTime.Add(buffTypeId, new BuffIgnoreElement(ignoreTime));
        }

        public bool IsInIgnoreTime(BuffTypeID buffTypeId)
        {
            return m_remainIgnoreTime.ContainsKey(buffTypeId);
        }

        /// <summary>
        /// Example: an ignore time of 0.5 with two 0.3 steps leaves 0.2 and then -0.1, so the entry
        /// is removed on the second update. An ignore time of 0 still blocks the type until the
        /// next Update.
        /// </summary>
        public void Update(float deltaTime)
        {
            // 내부 저장소가 비었다면, 볼 필요조차 없다.
            if (m_remainIgnoreTime.Count == 0)
                return;

            m_deleteList.Clear();

            foreach (var element in m_remainIgnoreTime)
            {
                element.Value.RemainTime -= deltaTime;

                if (element.Value.RemainTime <= 0.0f )
                {
                    m_deleteList.Add(element.Key);
                }
            }

            for (int i = 0; i < m_deleteList.Count; i++)
            {
                m_remainIgnoreTime.Remove(m_deleteList[i]);
            }
        }
    }

    /// <summary>
    /// 디버프 면역에 대한 락을 잠근다.
    /// </summary>
    public Handle LockDebuffImmunity()
    {
        // The returned handle must be passed to UnLockDebuffImmunity to release this lock.
        return m_deBuffImmunityLocker.Lock();
    }

    /// <summary>
    /// 디버프 막기 락을 푼다.
    /// </summary>
    public void UnLockDebuffImmunity(Handle handle)
    {
        m_deBuffImmunityLocker.Unlock(handle);
    }

    /// <summary>
    /// Ends every debuff, including those marked RemainDie.
    /// </summary>
    public void RemoveAllDebuff()
    {
        m_debuffs.Clear(false);        
    }

    public void TagIn()
    {
        m_buffs.TagIn();
        m_debuffs.TagIn();
    }

    public void TagOut()
    {
        m_buffs.TagOut();
        m_debuffs.TagOut();
    }
}
