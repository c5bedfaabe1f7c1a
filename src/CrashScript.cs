/*
 * Drives a breakable scene object that creatures can hit, counting down a durability value and
 * switching between up to four visual stages: before, middle on intermediate hits, and one of two
 * after variants once broken. Hits come from Hit, called by attack code, or from trigger contact
 * with a knocked-down, knocked-back, dead or falling creature. Both paths check the enabled,
 * destroying and cooldown state, play local feedback, then either send a request to the game
 * server or call ForceInteraction directly. The object registers itself in the engine's trigger
 * and crash repositories on awake and removes itself by NetID on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Common;
using Assets.Script.Engine;
using Assets.Script.Engine.Effect;
using ServerLibrary.Packets;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

/// <summary>
/// Implements the targeting and transform interfaces so that targeting code can treat the object
/// like a creature; most of those members return fixed values or Position.
/// </summary>
public class CrashScript : AbstractTriggerEventReceiver, ITransform, ITarget, IEventReceiverContainer, ITriggerInteraction
{
    public GameObject m_before; 
    public GameObject m_middle; 
    public GameObject m_after; 
    public GameObject m_after2;

    /// <summary>
    /// Remaining hits before the object breaks; each ForceInteraction lowers it by one. With the
    /// default of 1, the first applied hit breaks the object, so no middle stage or hit events are
    /// ever shown.
    /// </summary>
    public int m_durability = 1;
    private bool m_enabled = true;      // 스크립트로 활성화, 비활성화 됨.
    /// <summary>
    /// Written into stage renderers when trigger event 1 enables the object; when it is passed to
    /// SetVector, the Vector2 becomes a Vector4 with zero z and w.
    /// </summary>
    [When("m_enabledByEvent", true)]
    public Vector2 m_signalParam = new Vector2(1f, 1f);

    [Serializable]
    public class HitEvent
    {
        /// <summary>
        /// Durability value, after the decrement, at which this entry's sockets fire; for example,
        /// with durability 3, an entry of 2 fires on the first applied hit.
        /// </summary>
        public int m_eventDurability;
        public EventReceiveSocket[] m_eventSockets = new EventReceiveSocket[0];
    }
    public HitEvent[] m_hitEvents = new HitEvent[0];
    public EventReceiveSocket[] m_destroyEventSockets = new EventReceiveSocket[0];

    public GameObject m_hitEffectPrefab;
    public GameObject m_crashEffectPrefab;
    public string m_hitAudioID;
    public string m_destroyAudioID;

    public enum CrashAgent
    {
        Monster,
        Player,
        All,
        MyTeam,
        Enemy,
        /// <summary>
        /// IsCrashAgent rejects every attacker for this value, so such objects can break only
        /// through creature contact in ProcessCrashByCollider, which skips the agent check.
        /// </summary>
        OnlyCreatureImpact = 1000,
    }
    public CrashAgent m_crashAgent = CrashAgent.All;

    public bool m_hitIndicate;
    private HitOrInvincibleIndicator m_beforeHitIndicator;
    private HitOrInvincibleIndicator m_middleHitIndicator;
    private HitOrInvincibleIndicator m_afterHitIndicator;
    private HitOrInvincibleIndicator m_after2HitIndicator;

    /// <summary>
    /// Seconds of cooldown armed by each accepted hit; until it runs out, Hit and HitImmediately
    /// drop further hits.
    /// </summary>
    public float m_hitDelay = 1f;
    /// <summary>
    /// Seconds ActiveCrash waits before showing the broken stage and marking the object as
    /// destroying.
    /// </summary>
    public float m_delay;

    public bool m_turnOffNavMesh;
    [When("m_turnOffNavMesh", true)]
    public float m_turnOffNavAgentTime;
    /// <summary>
    /// Countdown for disabling the nav components after the crash; float.MinValue marks that the
    /// disabling has already run.
    /// </summary>
    private float m_turnOffNavAgentRemainTime;

    /// <summary>
    /// When set, AwakeImpl starts the object disabled with its signal off, and only trigger event 1
    /// enables it.
    /// </summary>
    public bool m_enabledByEvent;
    /// <summary>
    /// Marks the object as one players are steered towards; read by CallPlayerAutoGoto and
    /// CallPlayerStopGoto.
    /// </summary>
    public bool m_mandatory;

    private EffectAttacher m_effectAttacher;
    private bool m_isDestroying;
    /// <summary>
    /// Seconds left before another hit is accepted; zero means hits are open.
    /// </summary>
    private float m_hitWaitTime;

    /// <summary>
    /// Disables event-gated objects before anything can hit them, then registers in both
    /// repositories, which OnDestroy clears again by NetID.
    /// </summary>
    protected override void AwakeImpl()
    {
        if (m_enabledByEvent)
        {
            m_enabled = false;
            TurnSignal(false);
        }

        m_effectAttacher = new EffectAttacher(transform, false);

        if (Engine.Instance.TriggerRepository != null)
        {
            Engine.Instance.TriggerRepository.Add(this);
        }
        if (Engine.Instance.CrashObjectRepository != null)
        {
            Engine.Instance.CrashObjectRepository.Add(this);
        }
    }

    /// <summary>
    /// The index follows the order of GetEventNames: 0 is Set Mandatory and 1 is Set Enabled; any
    /// other index is ignored.
    /// </summary>
    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
    {
        switch(eventIndex)
        {
            case 0:
                m_mandatory = true;
                break;
            case 1:
                m_enabled = true;
                TurnSignal(true);
                break;
        }
    }

    private void TurnSignal(bool turnOn)
    {
        if (m_before != null)
        {
            TurnSignal(m_before, turnOn);
        }

        if (m_middle != null)
        {
            TurnSignal(m_middle, turnOn);
        }

        if (m_after != null)
        {
            TurnSignal(m_after, turnOn);
        }

        if (m_after2 != null)
        {
            TurnSignal(m_after2, turnOn);
        }
    }

    /// <summary>
    /// Only renderers whose material has the signal property are touched; turning the signal off
    /// writes a zero vector rather than restoring an earlier value.
    /// </summary>
    private void TurnSignal(GameObject go, bool turnOn)
    {
        var cachedRendererWithSignalSet = go.GetComponentsInChildren<Renderer>();
        foreach (var r in cachedRendererWithSignalSet)
        {
            if (r.material.HasProperty(ShaderProperties._SignalParamProperty) == false)
            {
                continue;
            }

            if (turnOn)
            {
                r.material.SetVector(ShaderProperties._SignalParamProperty, m_signalParam);
            }
            else
            {
                r.material.SetVector(ShaderProperties._SignalParamProperty, Vector4.zero);
            }
        }
    }

	// Use this for initialization
	private void Start () 
    {
        // Runs after AwakeImpl, so event-gated objects are already disabled; resets the stages to
        // before, asks for player auto go-to if the object is mandatory, then builds the
        // indicators.
        DisplayBefore();

        CallPlayerAutoGoto();

        CreateHitIndicator();
	}

    /// <summary>
    /// One indicator is made per present stage; missing stages keep a null indicator, which the
    /// update and start helpers skip.
    /// </summary>
    private void CreateHitIndicator()
    {
        if (m_hitIndicate == false)
        {
            return;
        }

        m_beforeHitIndicator = CrateHitIndicator(m_before);
        m_middleHitIndicator = CrateHitIndicator(m_middle);
        m_afterHitIndicator = CrateHitIndicator(m_after);
        m_after2HitIndicator = CrateHitIndicator(m_after2);
    }

    private HitOrInvincibleIndicator CrateHitIndicator(GameObject go)
    {
        if (go == null)
        {
            return null;
        }

        return new HitOrInvincibleIndicator(go, false);
    }

    private void UpdateHitIndicator()
    {
        if (m_hitIndicate == false)
        {
            return;
        }

        UpdateHitIndicator(m_before, m_beforeHitIndicator);
        UpdateHitIndicator(m_middle, m_middleHitIndicator);
        UpdateHitIndicator(m_after, m_afterHitIndicator);
        UpdateHitIndicator(m_after2, m_after2HitIndicator);
    }

    /// <summary>
    /// Inactive stages are skipped, so only the stage currently shown animates its indicator.
    /// </summary>
    private void UpdateHitIndicator(GameObject go, HitOrInvincibleIndicator hitIndicator)
    {
        if (go == null)
        {
            return;
        }

        if (go.activeSelf == false)
        {
            return;
        }

        if (hitIndicator == null)
        {
            return;
        }

        hitIndicator.Update(false);
    }

    private void StartHitIndicator()
    {
        if (m_hitIndicate == false)
        {
            return;
        }

        StartHitIndicator(m_before,m_beforeHitIndicator);
        StartHitIndicator(m_middle,m_middleHitIndicator);
        StartHitIndicator(m_after,m_afterHitIndicator);
        StartHitIndicator(m_after2,m_after2HitIndicator);
    }

    private void StartHitIndicator(GameObject go, HitOrInvincibleIndicator hitIndicator)
    {
        if (go == null)
        {
            return;
        }

        if (go.activeSelf == false)
        {
            return;
        }

        if (hitIndicator == null)
        {
            return;
        }

        hitIndicator.PlayDamageMaterialEffect(false,false,1f);
    }

    /// <summary>
    /// Lets attack code decide whether the object can be targeted: false while disabled or once the
    /// crash has started, otherwise decided by IsCrashAgent.
    /// </summary>
    public bool Attackable(CreatureType attackerCreatureType, bool attackerCreatureIsMyTeam)
    {
        if (m_enabled == false)
        {
            return false;
        }
        if (m_isDestroying)
        {
            return false;
        }
        return IsCrashAgent(attackerCreatureType, attackerCreatureIsMyTeam);
    }

    private void DisplayBefore()
    {
        if (m_before != null)
        {
            m_before.SetActive(true);
        }

        if(m_middle!= null)
        {
            m_middle.SetActive(false);
        }

        if (m_after != null)
        {
            m_after.SetActive(false);
        }

        if (m_after2 != null)
        {
            m_after2.SetActive(false);
        }
    }

    private void DisplayMiddle()
    {
        if (m_before != null)
        {
            m_before.SetActive(false);
        }

        if (m_middle != null)
        {
            m_middle.SetActive(true);
        }

        if (m_after != null)
        {
            m_after.SetActive(false);
        }

        if (m_after2 != null)
        {
            m_after2.SetActive(false);
        }
    }
    
    void DisplayAfter()
    {
        if (m_before != null)
        {
            m_before.SetActive(false);
        }

        if (m_middle != null)
        {
            m_middle.SetActive(false);
        }

        // With both variants present, the integer Random.Range(0, 2) yields 0 or 1, so each
        // variant shows about half the time; a single present variant always shows.
        if (m_after != null && m_after2 != null)
        {
            var r = Random.Range(0, 2);
            if (r == 0)
            {
                m_after.SetActive(true);
            }
            else
            {
                m_after2.SetActive(true);
            }
        }
        else if(m_after != null)
        {
            m_after.SetActive(true);
        }
        else if(m_after2 != null)
        {
            m_after2.SetActive(true);
        }

        // Breaking ends the player steering that Start began for mandatory objects.
        CallPlayerStopGoto();
    }

    private void OnEnable()
    {
        // The layer is set every time the object is enabled, so it is on Destroyable whenever it
        // is active.
        gameObject.layer = LayerMask.NameToLayer("Destroyable");
    }

    private void OnDestroy()
    {
        if (Engine.Instance.TriggerRepository != null)
        {
            Engine.Instance.TriggerRepository.Remove(NetID);
        }
        if(Engine.Instance.CrashObjectRepository != null)
        {
            Engine.Instance.CrashObjectRepository.Remove(NetID);
        }
    }

    public void DestroyNow()
    {
        Destroy(gameObject);
    }
    
    /// <summary>
    /// The cooldown is armed before DoHit, so calls within m_hitDelay seconds are dropped even when
    /// the hit only leads to a server request.
    /// </summary>
    public void Hit(CreatureScript attacker, bool pauseWhenHit, float pauseTime, List<GameObject> extraHitEffectPrefabs = null, string extraHitAudioID = null)
    {
        if (m_enabled == false)
        {
            return;
        }
        if (m_isDestroying)
        {
            return;
        }

        if (m_hitWaitTime > 0f)
        {
            return;
        }

        m_hitWaitTime = m_hitDelay;

        DoHit(attacker, pauseWhenHit, pauseTime, extraHitEffectPrefabs, extraHitAudioID);
    }

    private void DoHit(CreatureScript attacker, bool pauseWhenHit, float pauseTime, IEnumerable<GameObject> extraHitEffectPrefabs, string extraHitAudioID)
    {
        // Hits from a child creature are credited to the parent found by ParentNetID, so the
        // parent's transform, audio volume and control flag are used below.
        if (attacker.IsChild)
        {
            attacker = Engine.Instance.CreatureRepository.Get(attacker.ParentNetID);
        }

        if (extraHitEffectPrefabs != null)
        {
            foreach (var eff in extraHitEffectPrefabs)
            {
                var info = new EffectAttachInfo(eff);
                info.OtherTransform = attacker.Transform;

                m_effectAttacher.AttachEffect(info);
            }
        }

        if (extraHitAudioID != null)
        {
            EffectCreator.CreateStandAloneAudio(extraHitAudioID, transform.position, attacker.AudioVolumeForCreature);
        }

        if (pauseWhenHit)
        {
            attacker.PauseAnimation(pauseTime);
        }

        // Effects, audio and the attacker pause above play for every observer, but only the client
        // controlling the attacker goes on to change durability.
        if (attacker.IsUnderMyControl == false)
        {
            return;
        }

        // With game-server sync, a TriggerRequestPacket naming the attacker and this object is
        // sent instead of changing any state here; otherwise ForceInteraction runs locally at
        // once.
        if (Engine.Instance.HasToSync == SyncTo.GameServer)
        {
            DestroyRequest(attacker);
        }
        else
        {
            ForceInteraction(attacker, 1);
        }
    }

    private void HitImmediately(CreatureScript attacker)
    {
        if (m_isDestroying)
        {
            return;
        }
        if (m_enabled == false)
        {
            return;
        }
        if (m_hitWaitTime > 0f)
        {
            return;
        }
        m_hitWaitTime = m_hitDelay;
        // The contact path has no extra effects and always pauses the attacker's animation for a
        // fixed 0.15 seconds.
        const float pauseTime = 0.15f;
        const bool pauseWhenHit = true;
        DoHit(attacker, pauseWhenHit, pauseTime, null, null);
    }

    private void DestroyRequest(CreatureScript attacker)
    {
        Engine.Instance.Network.Send(new TriggerRequestPacket(attacker.NetID, this.NetID, true, 1), true);
    }

    /// <summary>
    /// Applies one hit whatever interactionCount is. Example: durability 3 becomes 2, hit events
    /// whose m_eventDurability is 2 fire, the hit effect and audio play and the middle stage shows;
    /// the later call that reaches 0 starts ActiveCrash. Calls that take durability below zero do
    /// nothing beyond the decrement.
    /// </summary>
    public void ForceInteraction(CreatureScript activator, int interactionCount)
    {
        m_durability -= 1;
        if (m_durability > 0)
        {
            for (int i = 0; i < m_hitEvents.Length; ++i )
            {
                var hitEvent = m_hitEvents[i];
                if (m_durability != hitEvent.m_eventDurability)
                {
                    continue;
                }

                for (int j = 0; j < hitEvent.m_eventSockets.Length; ++j )
                {
                    hitEvent.m_eventSockets[j].Activate(activator, gameObject);
                }
            }

            PlayHitEffect();
            PlayHitAudio(activator);

            // Without a middle stage, the before stage stays visible through intermediate hits.
            if (m_middle != null)
            {
                DisplayMiddle();
            }

            StartHitIndicator();
        }
        else if (m_durability == 0)
        {
            StartCoroutine(ActiveCrash(activator));
        }
    }

    /// <summary>
    /// m_isDestroying is set only after m_delay has passed, so Hit and the contact check still pass
    /// while the coroutine waits.
    /// </summary>
    private IEnumerator ActiveCrash(CreatureScript activator)
    {
        yield return new WaitForSeconds(m_delay);
        DisplayAfter();

        m_isDestroying = true;

        if (Engine.Instance.CrashObjectRepository != null)
        {
            Engine.Instance.CrashObjectRepository.Remove(NetID);
        }
        // Starts the nav countdown, which Update runs now that m_isDestroying is set.
        m_turnOffNavAgentRemainTime = m_turnOffNavAgentTime;

        PlayDestroyEffect();
        PlayDestroyAudio(activator);
        // Plays the indicator on whichever after stage DisplayAfter activated, because the other
        // stages are now inactive.
        StartHitIndicator();

        foreach (var socket in m_destroyEventSockets)
        {
            socket.Activate(activator, gameObject);
        }

    }

    private void PlayDestroyAudio(CreatureScript activator)
    {
        EffectCreator.CreateStandAloneAudio(m_destroyAudioID, Position, activator.AudioVolumeForCreature);
    }

    private void PlayHitAudio(CreatureScript activator)
    {
        EffectCreator.CreateStandAloneAudio(m_hitAudioID, Position, activator.AudioVolumeForCreature);
    }

    private void PlayHitEffect()
    {
        if (m_hitEffectPrefab != null)
        {
            // The pooled effect instance is linked to this object so that it follows it.
            var go = GameObjectPool.Instantiate(m_hitEffectPrefab, true);
            TransformLinker.LinkToParent(go, gameObject);
        }
    }

    private void PlayDestroyEffect()
    {
        if (m_crashEffectPrefab != null)
        {
            var go = GameObjectPool.Instantiate(m_crashEffectPrefab, true);
            TransformLinker.LinkToParent(go, gameObject);
        }
    }

    /// <summary>
    /// The cooldown and indicators tick every frame; the nav countdown runs only once the crash has
    /// started.
    /// </summary>
    private void Update()
    {
        UpdateHitWaitTime();
        UpdateHitIndicator();
        if (m_isDestroying == false)
        {
            return;
        }
        UpdateTurnOffNavMesh();
    }

    private void UpdateHitWaitTime()
    {
        if (0 < m_hitWaitTime)
        {
            // Counts down with the engine's delta time and clamps at zero; for example, m_hitDelay
            // 1 at 0.02 seconds per frame reopens hits after 50 frames.
            m_hitWaitTime = Mathf.Max(0f, m_hitWaitTime - Engine.Instance.DeltaTime);
        }
    }

    private void UpdateTurnOffNavMesh()
    {
        if (m_turnOffNavMesh == false)
        {
            return;
        }

        // A negative value means the work is done, because float.MinValue is written once the
        // components are disabled.
        if (m_turnOffNavAgentRemainTime < 0)
        {
            return;
        }
        // Uses Time.deltaTime, unlike the hit cooldown. With m_turnOffNavAgentTime 0, the first
        // frame drops the value to zero or below and disables the components at once.
        m_turnOffNavAgentRemainTime -= Time.deltaTime;
        if (m_turnOffNavAgentRemainTime <= 0)
        {
            m_turnOffNavAgentRemainTime = float.MinValue;

            var nav = gameObject.GetComponentInChildren<NavMeshAgent>();
            if (nav != null)
            {
                nav.enabled = false;
            }
            var navObst = gameObject.GetComponentInChildren<NavMeshObstacle>();
            if (navObst != null)
            {
                navObst.enabled = false;
            }
        }
    }

    public bool IsCrashAgent(CreatureType attackerCreatureType, bool attackerCreatureIsMyTeam)
    {
        // The checks run in order. Player accepts EchoClone and Friend attackers and gives false
        // for the rest; Monster defers to CreatureTypeHelper.IsMonsterType; MyTeam and Enemy look
        // only at the team flag and ignore the creature type.
        if (m_crashAgent == CrashAgent.All)
        {
            return true;
        }
        
        if (m_crashAgent == CrashAgent.OnlyCreatureImpact)
        {
            return false;
        }

        if (m_crashAgent == CrashAgent.Player)
        {
            if (attackerCreatureType == CreatureType.EchoClone)
            {
                return true;
            }

            if (attackerCreatureType == CreatureType.Friend)
            {
                return true;
            }
        }

        if ((m_crashAgent == CrashAgent.Monster) && CreatureTypeHelper.IsMonsterType(attackerCreatureType))
            {
                return true;
            }

        if (m_crashAgent == CrashAgent.MyTeam)
        {
            return attackerCreatureIsMyTeam;
        }

        if (m_crashAgent == CrashAgent.Enemy)
        {
            return attackerCreatureIsMyTeam == false;
        }

        return false;
    }

    public void SetNetID(int netID)
    {
        // This NetID is used for repository removal, the server request and player auto go-to.
        m_netID = netID;
    }

    protected override string[] GetEventNames()
    {
        return new[]
        {
            "Set Mandatory",
            "Set Enabled",
        };
    }

    public Vector3 Position 
    {
        // The setter discards its value, so setting Position through the interface has no effect.
        get{return gameObject.transform.position;}   
        set{}
    }

    public Vector3 RootPosition
    {
        get{ return Position; }
    }

    public Vector3 StartPosition 
    { 
        get { return Position; } 
    }
    
    public float RotationY { get; set; }

    public float Height { get; private set; }

    public float OriginalHeight
    {
        get { return Height; }
    }
    
    public bool Activate { get; set; }

    public Transform Transform
    {
        get { return gameObject.transform; }
    }
    
    public int Layer
    {
        get { return gameObject.layer; }
    }

    public bool IsMySelf { get; set; }

    public void SetCameraTargetBone(string boneName, float heightOffset, float interpolationTime, int entryPriority=0, int changePriority=0)
    {}

    public Vector3 CameraTargetPosition
    {
        get{return Position;}
    }

    public float Radius
    {
        // Fixed radius and volume of 1 are reported to targeting code whatever the object's size.
        get{return 1f;}
    }

    public float Volume
    {
        get{return 1f;}
    }


    public void OnAttackDetected(CreatureScript attacker, bool guardBreakable)
    { }

    public CreatureType CreatureType
    {
        get { return CreatureType.CrashObject; }
    }
    public bool IsDead
    {
        // Reports dead once the crash has started; the setter ignores its value.
        get { return m_isDestroying; }
        set { }
    }


    public bool IsFalling
    {
        get{return false;}
    }

    public void ChangeLimitLightQuality(CreatureShaderUtil.LightQuality limitLightQuality)
    {}

    public Vector3 GetStatuePosition(NetID netID)
    {
        return Position;
    }

    public int TargetPriority
    {
        get; 
        set;
    }

    public Vector3 Center 
    {
        get; 
        private set;
    }

    public bool SkipFpsCamera
    {
        get; 
        set;
    }

    public void NotifyIamAttackingWaiting(CreatureScript attacker)
    {}

    public void NotifyIamAttackingMore(CreatureScript attacker)
    {}

    private void CallPlayerAutoGoto()
    {
        // Players are steered only to mandatory objects that are not monster-only; an invalid
        // NetID is logged and no steering is requested.
        if (m_mandatory == false)
        {
            return;
        }

        if (this.m_crashAgent == CrashAgent.Monster)
        {
            return;
        }

        if (Engine.Instance.Player == null)
        {
            return;
        }

        if (NetID == NetID.Invalid)
        {
            UnityEngine.Debug.LogError("Auto Go To NetID is invalid : " + name);
            return;
        }

        Util.AutoGoToPlayers(NetID, this.transform.position, true);
    }

    private void CallPlayerStopGoto()
    {
        if (m_mandatory == false)
        {
            return;
        }

        if (this.m_crashAgent == CrashAgent.Monster)
        {
            return;
        }

        if (Engine.Instance.Player == null)
        {
            return;
        }

        Util.StopGoToPlayers(NetID);
    }

    private void OnTriggerStay(Collider other)
    {
        // Both enter and stay feed the same check, so a creature already touching the object can
        // break it once its state changes or the cooldown ends.
        ProcessCrashByCollider(other);
    }

    private void OnTriggerEnter(Collider other)
    {
        ProcessCrashByCollider(other);
    }

    /// <summary>
    /// Breaks only on the final hit (durability 1 or less) when a creature in Knockdown, Knockback,
    /// Dead or Falling state touches the trigger. This path bypasses IsCrashAgent but respects the
    /// hit cooldown.
    /// </summary>
    private void ProcessCrashByCollider(Collider other)
    {
        if (m_isDestroying)
        {
            return;
        }
        if (m_enabled == false)
        {
            return;
        }

        if (m_durability > 1)
        {
            return;
        }

        // CharacterController colliders are ignored, so only the creature's other colliders,
        // tagged Creature, count.
        if (other is CharacterController)
        {
            return;
        }

        CreatureScript creature = null;
        if (other.CompareTag("Creature"))
        {
            creature = other.gameObject.GetComponent<CreatureScript>();
        }

        if (creature == null)
        {
            return;
        }

        if ( (creature.CurrentStateType == CreatureStateType.Knockdown)
            ||
            (creature.CurrentStateType == CreatureStateType.Knockback)
            ||
            (creature.CurrentStateType == CreatureStateType.Dead)
            ||
            (creature.CurrentStateType == CreatureStateType.Falling)
            )
        {
            HitImmediately(creature);
        }
    }

    public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
    {
        get
        {
            // Yields the Destroy sockets first, then one entry per hit event keyed by its
            // durability; two events with the same durability give the same key.
            yield return new KeyValuePair<string, EventReceiveSocket[]>("Destroy", m_destroyEventSockets);
            if (m_hitEvents != null)
            {
                for (int i = 0; i < m_hitEvents.Length; ++i)
                {
                    var hitEvent = m_hitEvents[i];
                    var key = string.Format("HitDurability {0}", hitEvent.m_eventDurability);
                    yield return new KeyValuePair<string, EventReceiveSocket[]>(key, hitEvent.m_eventSockets);
                }
            }
        }
    }

    public void EventReceiverSocketsCleaning()
    {
        // Null arrays are left as they are.
        if (m_destroyEventSockets != null)
        {
            m_destroyEventSockets = EventReceiverSocketsCleaner.Cleaning(m_destroyEventSockets);
        }

        if (m_hitEvents != null)
        {
            for (int i = 0; i < m_hitEvents.Length; ++i)
            {
                var hitEvent = m_hitEvents[i];
                // The cleaned result is assigned back, as for the destroy sockets above.
                hitEvent.m_eventSockets = EventReceiverSocketsCleaner.Cleaning(hitEvent.m_eventSockets);
            }
        }
    }

    /// <summary>
    /// Both explicit interface properties return the class's own NetID, so either interface sees
    /// the same identity.
    /// </summary>
    NetID ITarget.NetID
    {
        get 
        {
            return this.NetID;
        }
    }

    NetID ITriggerInteraction.NetID
    {
        get
        {
            return this.NetID;
        }
    }
}
