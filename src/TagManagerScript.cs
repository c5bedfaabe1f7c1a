/*
 * Runs tag battles, where the player swaps between the main creature and a hidden substitute that
 * is parked above the field. Init subscribes to damage events and builds the roster, with the
 * player at index 0. ChangeCreature does every swap: it hides and parks the outgoing creature,
 * places the incoming one, and hands it control, the camera and the Player slot. A swap comes from
 * a direct tag, from a striker skill that finishes in Update, from player death, or from the
 * result screen. Damage the active creature takes between swaps becomes a heal pool, which Update
 * pays out once per second to the benched living creature.
 */
using System;
using System.Collections.Generic;
using Assets.Script;
using Assets.Script.Engine;


using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public class TagManagerScript
{
    public bool IsPlayerAllDie
    {
        get
        {
            // An empty roster also counts as all dead.
            return m_creatures.Count == 0 || m_creatures.TrueForAll(it => it.IsDead);
        }
    }

    private readonly List<CreatureScript> m_creatures = new List<CreatureScript>();
    private TagCameraTarget m_tagCamera;
    private int m_tagIndex;

    // 스트라이커 사용 시작
    private bool m_usingStriker;
    // 바뀔 캐릭터의 어그로맥스 범위 안쪽으로 들어가도록 보정하기
    private Vector3 m_strikerInPositionOffset;
    // 바뀔 캐릭터가 서쪽을 보고 있을 경우 동쪽으로 돌도록 보정하기
    private float m_strikerInRotationYOffset;
    /// <summary>
    /// Damage taken by the active creature since the last swap; ChangeCreature turns it into the
    /// heal pool and resets it.
    /// </summary>
    private int m_accumDamage;
    /// <summary>
    /// Remaining heal pool, paid out in steps of m_hpRecoverySecond.
    /// </summary>
    private int m_hpRecovery;
    private int m_hpRecoverySecond;
    private float m_hpRecoveryInterval;
    public Action<CreatureScript, CreatureScript> OnChangeCreature;
    public Action<CreatureScript> OnUpdateHpRecovery;

    //--------------------------------------------------------------------------------
    private static Vector3 WaitPosition
    {
        get
        {
            // Fifteen units above whoever is the current Player, so it moves with the active
            // creature.
            return Engine.Instance.Player.Position + new Vector3(0f, 15f, 0f);
        }
    }

    //--------------------------------------------------------------------------------
    public void Init()
    {
        // Outside tag battles nothing is subscribed or created, and every other public method also
        // returns early.
        if(Engine.Instance.IsBattleTagType == false)
        {
            return;
        }

        Engine.Instance.CombatAction.OnDamageCallback += OnDamageCallback;

        CreateCreature();
    }

    //--------------------------------------------------------------------------------
    public void CreateCreature()
    {
        // The player goes in first so that index 0, the starting m_tagIndex, is the active
        // creature.
        m_creatures.Add(Engine.Instance.Player);

        CreatureInfo creatureInfo = Engine.Instance.GetPlayerInfo(Engine.Instance.BattleTagSubClassId);
        // The substitute gets its own NetID so that OnDamageCallback can tell it apart from the
        // player.
        creatureInfo.NetID = new NetID(1);
        CreateTagCreature(creatureInfo);

        m_tagCamera = new TagCameraTarget(Engine.Instance.Player);
        Engine.Instance.Camera.SetTarget(m_tagCamera, false);

        for (int i = 0; i < m_creatures.Count; ++i)
        {
            if(m_creatures[i] == null)
            {
                continue;
            }

            m_creatures[i].DieSlowMotionCancel = true;
        }

        // Runs after the roster is complete so the tag buff reaches both creatures.
        CreateTagBuff();
    }

    //--------------------------------------------------------------------------------
    private void CreateTagCreature(CreatureInfo creatureInfo)
    {
        CreatureScript creature = Engine.Instance.InstantiateCreature
        (
            creatureInfo.ClassID, WaitPosition, 0f
        );

        // 다른 크리쳐들과 이름표 및 HP가 겹치지 않도록.
        creature.HasNameMark = false;
        creature.HasHpBar = false;

        GameObject light = BaseLogicScript.GetCharacterLightPrefab();
        creature.InitCreature
        (
            creatureInfo, true,
            true, true, true, CreatureShaderUtil.LightQuality.OnePixelLight,
            true, false, false, -1, light,
            true, KillChildrenOption.None, false
        );
        creature.InitAI(SystemAIType.Player, Vector3.zero, 0);
        Engine.Instance.ApplyStageBless(creature, Engine.Instance.GetStageBlessArray());

        // The new substitute starts hidden, inactive, untargetable and parked, the same state
        // ChangeCreature puts an outgoing creature in.
        creature.Hide(CreatureHide.All, CreatureHidePriority.BySelfDestroy);
        creature.Activate = false;
        creature.ExcludeToBeTarget = true;

        m_creatures.Add(creature);
        Engine.Instance.Players.Add(creature);
    }

    private void CreateTagBuff()
    {
        // The table matches the pair in either order, so the main and sub class may be swapped.
        TagBuffTable.TagBuffData tagBuffData = Engine.Instance.DataManager.m_tagBuffTable.GetBuffData(Engine.Instance.Player.ClassID, Engine.Instance.BattleTagSubClassId);

        if(tagBuffData == null)
        {
            return;
        }

        BuffData buffData = Engine.Instance.DataManager.m_buffTable.GetBuffData(new BuffTypeID(tagBuffData.buffTypeId));

        if(buffData == null)
        {
            return;
        }

        for (int i = 0; i < m_creatures.Count; ++i)
        {
            if (m_creatures[i] == null)
            {
                continue;
            }

            m_creatures[i].BuffManager.ApplyBuff(buffData.TypeID, 1, 10000, 0, null, 0, false);
            // Each creature starts the battle at full HP after the buff is applied.
            m_creatures[i].FillHpToMax();
        }
    }

    //--------------------------------------------------------------------------------
    private void ChangeCreature(Vector3 offsetPosition, float offsetRotationY)
    {
        // Advances round-robin; with two creatures the index goes 0 to 1 to 0. The index moves
        // even when the method then returns early.
        m_tagIndex = ++m_tagIndex % m_creatures.Count;

        CreatureScript curr = Engine.Instance.Player;
        CreatureScript next = m_creatures[m_tagIndex];

        if (next == null || curr == next)
        {
            return;
        }

        // The offset is rotated by the outgoing creature's facing, so it is relative to where it
        // looks.
        Vector3 position = curr.Position + curr.transform.rotation * offsetPosition;
        float rotationY = curr.RotationY + offsetRotationY;

        curr.ClearMotionEffectAndSound();
        curr.BuffManager.TagOut();
        curr.Hide(CreatureHide.All, CreatureHidePriority.BySelfDestroy);
        curr.Activate = false;
        curr.ExcludeToBeTarget = true;
        // Engine.Instance.Player is still curr here, so the park spot is above curr's own
        // position.
        curr.Position = WaitPosition;

        // GetValidPosition adjusts the target point before the incoming creature is placed there.
        next.Position = next.GetValidPosition(position);
        next.RotationY = rotationY;
        next.Hide(CreatureHide.None, CreatureHidePriority.BySelfDestroy);
        next.Activate = true;
        next.ExcludeToBeTarget = false;

        Engine.Instance.MoveController = new MoveController(next);

        m_tagCamera.SetActiveTarget(next);
        // Player is reassigned only after the camera switches, and events fire with curr and next
        // after all state is updated.
        Engine.Instance.Player = next;

        next.BuffManager.TagIn();
        next.ForceUpdateCameraTarget();
        // Clears pending input so the new creature does not act on the previous creature's move or
        // button.
        Engine.Instance.MoveRequested = false;
        Engine.Instance.ButtonPressed = false;

        Util.Fire(OnChangeCreature, curr, next);

        // The int casts truncate; for example, 1000 accumulated damage with rates 0.3 and 0.05
        // gives a pool of 300 paid as 50 per second.
        m_hpRecovery = (int)(m_accumDamage * Engine.Instance.DataManager.m_tagHpRecoveryRate);
        m_hpRecoverySecond = (int)(m_accumDamage * Engine.Instance.DataManager.m_tagHpRecoverySecondRate);
        m_accumDamage = 0;
    }

    //--------------------------------------------------------------------------------
    public void UseCreatureTag()
    {
        if(Engine.Instance.IsBattleTagType == false)
        {
            return;
        }

        if(Engine.Instance.Player.WaitingAttackingTarget != null)
        {
            return;
        }

        if (Engine.Instance.Player.IsAttachSticked)
        {
            return;
        }

        // A manual tag needs every creature alive; after a death only OnPlayerDead can swap.
        if (m_creatures.TrueForAll(it => it.IsDead == false) == false)
        {
            return;
        }

        // The swap happens first so the entry skill is used by the incoming creature.
        ChangeCreature(Vector3.zero, 0f);
        Engine.Instance.Player.UseStrikerSkill(Engine.Instance.Player.ButtonMapping.RidableDead);
    }

    //--------------------------------------------------------------------------------
    public void UseCreatureStriker()
    {   
        if (Engine.Instance.IsBattleTagType == false)
        {
            return;
        }

        if (Engine.Instance.Player.WaitingAttackingTarget != null)
        {
            return;
        }

        if (Engine.Instance.Player.IsAttachSticked)
        {
            return;
        }

        if (m_creatures.TrueForAll(it => it.IsDead == false) == false)
        {
            return;
        }

        m_usingStriker = true;
        m_strikerInPositionOffset = Engine.Instance.Player.ButtonMapping.StrikerInPositionOffset;
        // Flattening the offset keeps the incoming creature on the outgoing one's height.
        m_strikerInPositionOffset.y = 0f;
        m_strikerInRotationYOffset = Engine.Instance.Player.ButtonMapping.StrikerInRotationYOffset;
        // Only starts the exit skill; UpdateUsingStriker does the swap once this skill ends.
        Engine.Instance.Player.UseStrikerSkill(Engine.Instance.Player.ButtonMapping.StrikerOutSkill);
    }

    //--------------------------------------------------------------------------------
    public void Update()
    {
        if (Engine.Instance.IsBattleTagType == false)
        {
            return;
        }

        UpdateUsingStriker();
        UpdateSubCreatureHeal();
    }

    //--------------------------------------------------------------------------------
    // 스트라이커 사용을 끝낼때까지 있어야 함
    private void UpdateUsingStriker()
    {
        if (m_usingStriker == false)
        {
            return;
        }

        // Waits until the exit skill finishes before swapping.
        if (Engine.Instance.Player.IsSkilling == true)
        {
            return;
        }

        ChangeCreature(m_strikerInPositionOffset, m_strikerInRotationYOffset);
        Engine.Instance.Player.UseStrikerSkill(Engine.Instance.Player.ButtonMapping.StrikerInSkill);
        // The incoming creature's cooldowns are reset right after its entry skill starts.
        Engine.Instance.Player.CooltimeManager.Clear();
        m_usingStriker = false;
    }

    //--------------------------------------------------------------------------------
    private void OnDamageCallback(CreatureScript victim, NetID attackerNetID, int damage)
    {
        if (Engine.Instance.IsBattleTagType == false)
        {
            return;
        }

        // Only hits on the current active creature count toward the heal pool.
        if (victim.NetID != Engine.Instance.Player.NetID)
        {
            return;
        }

        m_accumDamage += damage;
    }

    //--------------------------------------------------------------------------------
    private void UpdateSubCreatureHeal()
    {
        if(m_hpRecovery <= 0)
        {
            return;
        }

        // Time accumulates only while a pool remains, and the reset below drops any excess beyond
        // one second.
        m_hpRecoveryInterval += Engine.Instance.DeltaTime;

        if(m_hpRecoveryInterval < 1.0f)
        {
            return;
        }

        m_hpRecoveryInterval = 0.0f;

        // The benched creature is the one that is alive and not activated.
        CreatureScript subCreature = m_creatures.Find(it => it.IsDead == false && it.Activate == false);

        if (subCreature == null)
        {
            return;
        }

        m_hpRecovery -= m_hpRecoverySecond;
        subCreature.CureHpAndSendPacket(m_hpRecoverySecond);

        Util.Fire(OnUpdateHpRecovery, subCreature);
    }

    //--------------------------------------------------------------------------------
    public void OnPlayerDead()
    {
        if(Engine.Instance.IsBattleTagType == false)
        {
            return;
        }

        // 태그된 놈
        CreatureScript subCreature = m_creatures.Find(it => it.IsDead == false);

        if (subCreature == null)
        {
            return;
        }

        // Re-enables the death slow motion for the last creature left.
        subCreature.DieSlowMotionCancel = false;
        ChangeCreature(Vector3.zero, 0f);
        // With no other creature alive the method returns before swapping, leaving the battle to
        // end.
        Engine.Instance.Player.UseStrikerSkill(Engine.Instance.Player.ButtonMapping.RidableDead);
    }

    //--------------------------------------------------------------------------------
    public void ShowResultUI()
    {
        // A return inside this block leaves the whole method, so the swap below runs only when all
        // checks pass.
        do
        {
            if (Engine.Instance.IsBattleTagType == false)
            {
                return;
            }

            // If the main creature is already active, there is nothing to swap back.
            if (Engine.Instance.Player.NetID == Engine.Instance.MainPlayer.NetID)
            {
                return;
            }

            if (Engine.Instance.MainPlayer.IsDead == true && Engine.Instance.StageClearScript.IsCleared == false)
            {
                // A dead main creature in an uncleared stage has its animator stopped before it is
                // swapped back in.
                Engine.Instance.MainPlayer.GetComponent<Animator>().enabled = false;
            }
        }
        while (false);

        // Brings the next creature, with two creatures the main one, back as Player for the result
        // screen.
        ChangeCreature(Vector3.zero, 0f);
    }
}
