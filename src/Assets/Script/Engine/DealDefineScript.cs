/*
 * Configures one damage-dealing object (a deal) in the Unity inspector and runs it. Initialize
 * stores the attack context, and CreateDeal builds the IDeal behaviour that m_dealType selects.
 * The component then forwards Update, LateUpdate and FixedUpdate to that IDeal. Trigger callbacks
 * turn overlapping colliders into CreatureScript targets, filtered by the affect type, and pass
 * them to ProcessHit. ProcessHit asks the IDeal whether it may hit and damage, resolves avoidance,
 * invincibility, guarding and counter attacks, and then applies damage, buffs, option buffs, kill
 * rewards, hit effects and camera quakes. Follow-up deals (destroy, sub, multi) are taken from the
 * pool and re-initialised with the same context, and Initialize must run before the first Update
 * because m_deal is only created there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AttackTable;
using ServerLibrary.Packets;
using Assets.Script.Engine.Deals;
using Assets.Script.Engine.Effect;
using Assets.Script.Engine.Option;
using Assets.Script.Common;
using Assets.Script.Logic;

namespace Assets.Script.Engine
{
	/// <summary>
	/// Public fields are inspector settings. Each ApplyingDealType attribute names the deal types
	/// the field is tagged for, but CreateDeal and the hit code are what actually read the values.
	/// </summary>
	public class DealDefineScript : MonoBehaviour
	{
		/// <summary>
		/// Picks the IDeal class that CreateDeal constructs. Unity saves enum fields in prefabs by
		/// their integer value, so inserting or reordering members changes which type existing
		/// prefabs select.
		/// </summary>
		public enum DealType
		{
			Bullet = 0,
			Explosion,
			Melee,
			MeleeArea,
			MeleeAreaAttached,
			Stick,
			ChasingBullet,
			Pull,
			StickMulti,
			ExplosionGrowing,
			DamageZone,
			Circle,
			Throw,
			MeleeOrb,
			BlackHole,
			ChainLightning,
			KineticPull,
			Multi,
			Donut,
			BeamDeal,
			ThrowMemorizeDeal,
			BoxDeal,
			RandomBulletDeal,
			MoveDeal,
			RandomGroundDeal,
			OneForAll,
		}
		/// <summary>
		/// Read in GetHitTarget: ToEnemy keeps only creatures the attacker treats as enemies, ToAll
		/// keeps everyone, and ToAllExceptMe drops only the creature whose NetID equals the
		/// attacker's.
		/// </summary>
		public enum AffectType
		{
			ToEnemy = 0,
			ToAll, 
			ToAllExceptMe, 
		}
		/// <summary>
		/// Chooses which transform ProcessHit gives as OtherTransform to each attached hit effect:
		/// this deal's transform or the attacker's.
		/// </summary>
		public enum DealHitEffectSrc
		{
			Deal = 0,
			Attacker, 
		}

		/// <summary>
		/// Besides selecting the IDeal in CreateDeal, this value is compared directly in
		/// CheckHitPossibleArea, IsAttackerBlocked, IsCounterAttackPossible, ShouldBatchProcess and
		/// the camera quake switch in ProcessHit.
		/// </summary>
		public DealType m_dealType = DealType.Bullet;
		[ApplyingDealType(false, DealType.Multi)]
		public AffectType m_affcetType = AffectType.ToEnemy;
		[ApplyingDealType(false, DealType.Multi)]
		public RangeType    m_rangeType;
		[ApplyingDealType(false, DealType.Multi)]
		public CameraQuake	m_cameraQuake;

		/// <summary>
		/// This field and the other Bullet-only settings below are passed unchanged into the
		/// BulletDeal constructor in CreateDeal, which defines how they behave.
		/// </summary>
		[ApplyingDealType( DealType.Bullet)]
		public float m_chaseTargetAfter 	= 0;
		[ApplyingDealType( DealType.Bullet)]
		public float m_chasingSpeed 		= 0;
		[ApplyingDealType( DealType.Bullet)]
		public float m_chasingTime 			= 0;
		[ApplyingDealType( DealType.Bullet)]
		public float m_stopTimeBeforeChasing = 0;
		[ApplyingDealType( DealType.Bullet, DealType.RandomBulletDeal)]
		public float m_maxDistance 			= 0;
		[ApplyingDealType( DealType.Bullet, DealType.RandomBulletDeal)]
		public float m_rotateY 				= 0;
		[ApplyingDealType( DealType.Bullet)]
		public bool m_firstHitKeepGoing = false;
		[ApplyingDealType( DealType.Bullet, DealType.MeleeAreaAttached)]
		public float m_rotateSpeed 			= 0;
		/// <summary>
		/// Only takes effect when m_dealType is Explosion. Targets that enter the trigger are
		/// queued and hit together in the next FixedUpdate, with m_offence split evenly between
		/// them.
		/// </summary>
		[ApplyingDealType( DealType.Explosion )]
		public bool m_splitExplosionDamage = false;
		/// <summary>
		/// Passed as the hit limit to several deal types. For StickMulti it is the count argument;
		/// Stick builds StickDealMulti from the attacker's ChangeStickToMulti stat instead.
		/// </summary>
		[ApplyingDealType( DealType.Explosion, DealType.ExplosionGrowing, DealType.Bullet, DealType.StickMulti
						 , DealType.MeleeArea, DealType.RandomBulletDeal )]
		public int m_maxHitCount 			= 0;

		[ApplyingDealType( DealType.Bullet, DealType.ChasingBullet, DealType.Pull, DealType.Circle, DealType.Throw, DealType.BlackHole 
						 , DealType.KineticPull, DealType.ThrowMemorizeDeal, DealType.RandomBulletDeal)]
		public float m_speed 				= 0;
		[ApplyingDealType(DealType.KineticPull, DealType.MoveDeal)]
		public float m_moveSpeed 				= 0;

		[ApplyingDealType(DealType.KineticPull)]
		public float m_maxHeight 				= 0;

		/// <summary>
		/// When true, CreateDeal ignores m_speed for a Bullet and draws a float between
		/// m_randomSpeedRange.x and .y; a range of (5, 10) gives any speed from 5 to 10.
		/// </summary>
		[ApplyingDealType( DealType.Bullet)]
		public bool m_randomSpeed = false;
		/// <summary>
		/// When true, m_rotateY is ignored and the integer form of Random.Range(0, 360) is used,
		/// which yields a whole number from 0 to 359.
		/// </summary>
		[ApplyingDealType( DealType.Bullet )]
		public bool m_randomRotateY = false;
		[ApplyingDealType( DealType.Bullet )]
		public Vector2 m_randomSpeedRange = Vector2.zero;
		[ApplyingDealType( DealType.Throw, DealType.Bullet, DealType.ThrowMemorizeDeal)]
		public float m_verticalSpeed = 0;
		[ApplyingDealType( DealType.Bullet )]
		public bool m_verticalLock 		= false;
		[ApplyingDealType( DealType.Bullet)]
		public float m_acceleration 		= 0;
		[ApplyingDealType( DealType.Bullet )]
		public bool m_boomerang 		= false;
		[ApplyingDealType( DealType.Bullet )]
		public float m_acceleration2 		= 0;

		/// <summary>
		/// Passed to many deal types as their moving or attached visual; each IDeal decides when it
		/// is spawned or cleared.
		/// </summary>
		[ApplyingDealType( DealType.Bullet, DealType.ChasingBullet, DealType.Circle, DealType.Throw, DealType.BlackHole
						 , DealType.KineticPull, DealType.BeamDeal, DealType.ThrowMemorizeDeal, DealType.MeleeAreaAttached
						 , DealType.StickMulti, DealType.RandomBulletDeal, DealType.MoveDeal)]
		public GameObject m_bulletEffect 	= null;
		[ApplyingDealType( DealType.Bullet, DealType.Throw, DealType.BlackHole, DealType.KineticPull )]
		public GameObject m_bulletDestroyEffect 	= null;
		[ApplyingDealType( DealType.Throw, DealType.ThrowMemorizeDeal )]
		public GameObject m_shadow = null;
		[ApplyingDealType( DealType.Explosion, DealType.ExplosionGrowing, DealType.Throw, DealType.ThrowMemorizeDeal, DealType.RandomGroundDeal )]
		public GameObject m_preExplosionEffect	= null;
		[ApplyingDealType( DealType.Explosion, DealType.ExplosionGrowing , DealType.MeleeArea, DealType.DamageZone, DealType.Donut, DealType.ThrowMemorizeDeal, DealType.BoxDeal )]
		public GameObject m_explosionEffect = null;
		[ApplyingDealType( DealType.Explosion, DealType.ExplosionGrowing, DealType.KineticPull, DealType.BlackHole, DealType.MoveDeal, DealType.RandomGroundDeal )]
		public float m_explosionDelay = 0;
		[ApplyingDealType( DealType.KineticPull, DealType.BlackHole, DealType.RandomGroundDeal )]
		public float m_interval = 0;
		[ApplyingDealType( DealType.KineticPull, DealType.BlackHole )]
		public int m_count = 0;
		[ApplyingDealType( DealType.Explosion, DealType.Throw, DealType.ThrowMemorizeDeal )]
		public float m_randomRadius = 0;
		[ApplyingDealType( DealType.Explosion, DealType.ExplosionGrowing )]
		[Header("Do Damage After (Explosion Delay + Explosion Damage Delay)")]
		public float m_explosionDamageDelay = 0;

		/// <summary>
		/// Most types receive this through the Offset property, which adds the table's
		/// PositionOffset. Throw, ThrowMemorizeDeal and BeamDeal receive m_offset alone.
		/// </summary>
		[ApplyingDealType( DealType.Bullet, DealType.Explosion, DealType.ExplosionGrowing, DealType.MeleeArea, DealType.MeleeAreaAttached
						 , DealType.ChasingBullet, DealType.Pull, DealType.BlackHole, DealType.Circle, DealType.DamageZone, DealType.Throw
						 , DealType.KineticPull, DealType.BeamDeal, DealType.ThrowMemorizeDeal, DealType.BoxDeal, DealType.RandomBulletDeal )]
		public Vector3 m_offset             = Vector3.zero; 

		[ApplyingDealType( DealType.Throw, DealType.ThrowMemorizeDeal )]
		public float m_throwDestRandomRadius = 0;
		[ApplyingDealType( DealType.Throw, DealType.ThrowMemorizeDeal )]
		public ThrowDealOption m_throwDealOption;
		/// <summary>
		/// CheckWeaponBone validates this against the attacker's bones before Melee, MeleeOrb and
		/// Stick deals are built; a missing bone yields a NullDeal.
		/// </summary>
		[ApplyingDealType( DealType.Melee, DealType.MeleeOrb, DealType.Stick )]
		public WeaponBoneType m_weaponBoneType = WeaponBoneType.None;
		[ApplyingDealType( DealType.Melee, DealType.StickMulti, DealType.MeleeOrb )]
		public bool m_keepMaintainTime = false;
		[ApplyingDealType( DealType.Melee, DealType.MeleeAreaAttached, DealType.Bullet, DealType.Circle 
						 , DealType.MeleeOrb, DealType.ExplosionGrowing, DealType.Donut, DealType.RandomBulletDeal)]
		public bool m_meleeMultiHit = false;
		/// <summary>
		/// Passed to each IDeal that repeats damage; the IDeal decides how it spaces hits on the
		/// same target.
		/// </summary>
		[ApplyingDealType( DealType.Melee, DealType.MeleeAreaAttached, DealType.DamageZone, DealType.Bullet, DealType.Circle 
						,  DealType.MeleeOrb, DealType.ChainLightning, DealType.BlackHole, DealType.KineticPull, DealType.ExplosionGrowing
						 , DealType.Donut, DealType.BeamDeal, DealType.RandomBulletDeal, DealType.MoveDeal, DealType.OneForAll)]
		public float m_dealInterval = 0.0f;
		/// <summary>
		/// Attached to a hit target after the attacker's weapon hit effect, and only when that
		/// target is not guarding. The same list also goes to crash objects.
		/// </summary>
		[ApplyingDealType(false, DealType.Multi )]
		public GameObject m_hitEffect		= null;
		[ApplyingDealType( DealType.RandomGroundDeal )]
		public GameObject m_eternalHitEffect = null;
		[ApplyingDealType( DealType.RandomGroundDeal )]
		public GameObject m_destroyHitEffect = null;
		[ApplyingDealType(false, DealType.Multi )]
		public DealHitEffectSrc m_hitEffectSrc = DealHitEffectSrc.Deal;
		/// <summary>
		/// Played as a stand-alone sound at GetHitPosition on every non-guarded creature hit, using
		/// the attacker's creature volume.
		/// </summary>
		[ApplyingDealType(false, DealType.Multi )]
		public string m_hitAudioID;
		/// <summary>
		/// Given to several deal types, and also used by Pull as the angle the push direction is
		/// rotated from the straight line to the centre.
		/// </summary>
		[ApplyingDealType( DealType.Pull, DealType.Circle, DealType.BlackHole, DealType.KineticPull)]
		public float m_angle 				= 0;
		[ApplyingDealType(DealType.ExplosionGrowing, DealType.Circle)]
		public float m_maxRadius			= 0;
		[ApplyingDealType(DealType.ExplosionGrowing)]
		public float m_radiusGrowingSpeed = 0;
		/// <summary>
		/// Given to Explosion and ExplosionGrowing deals. A result their OnHit returns replaces
		/// m_dealResultOnHit, so later damage uses its defeat, groggy and buff values.
		/// </summary>
		[ApplyingDealType( DealType.Explosion, DealType.ExplosionGrowing )]
		public DealResultOnHitWithDistance[] m_dealResultWithDistance = null;
		[ApplyingDealType( DealType.Explosion, DealType.Throw, DealType.ThrowMemorizeDeal)]
		public bool m_attachToTarget 		= false;
		[ApplyingDealType( DealType.Stick)]
		public float m_stickEnableDistance 	= 0;
		[ApplyingDealType( DealType.DamageZone )]
		public int m_colliderCount 			= 0; 
		[ApplyingDealType( DealType.DamageZone )]
		public float m_colliderSpawnInterval = 0;
		/// <summary>
		/// Multiplied by target.Height and added to the y of the hit position; 0.5 on a 2-unit tall
		/// target raises the effect by 1.
		/// </summary>
		[ApplyingDealType( false, DealType.Multi )]
		public float m_hitEffectHeightRatio;
		[ApplyingDealType( DealType.KineticPull )]
		public float m_chasingBossAfter = 0;
		[ApplyingDealType( DealType.KineticPull )]
		public float m_chasingAngle = 0;
		[ApplyingDealType(DealType.ChainLightning)]
		public ChainLightningDeal.ChainLightningStep m_chainLightningStep = ChainLightningDeal.ChainLightningStep.FirstStep;
		[ApplyingDealType(DealType.ChainLightning)]
		public float m_chainTransmissionDelay = 0.1f;
		[ApplyingDealType(DealType.ChainLightning)]
		public float m_chaingLightningMaintainTime = 1.0f;
		/// <summary>
		/// Fraction of target.Radius that the hit position moves from the target's centre toward
		/// the attacker; a radius of 0.5 with 0.8 places it 0.4 units out.
		/// </summary>
		[ApplyingDealType( false, DealType.Multi )]
		public float m_hitEffectWidthRatio	= 0.8f;
		/// <summary>
		/// Spawned by FireSubDeal, which always initialises it with counter attack disabled.
		/// </summary>
		[ApplyingDealType( DealType.BlackHole, DealType.KineticPull )]
		public GameObject m_subDeal = null;
		/// <summary>
		/// Spawned by FireDestroyDeal and FireDestroyDealWithDoNotKill at this deal's current
		/// position and rotation; nothing is spawned when null.
		/// </summary>
		[ApplyingDealType(DealType.BlackHole, DealType.KineticPull
						, DealType.Bullet, DealType.Explosion, DealType.MeleeArea, DealType.ThrowMemorizeDeal
						, DealType.StickMulti, DealType.RandomGroundDeal )]
		public GameObject m_destroyDeal = null;
		/// <summary>
		/// Iterated by FireMultiDeal, so it must hold an array, not null, whenever a Multi deal
		/// fires.
		/// </summary>
		[ApplyingDealType( DealType.Multi )]
		public GameObject[] m_multiDeals = null;
		[ApplyingDealType( DealType.Donut )]
		public float m_InnerCircleRadius = 0f;
		/// <summary>
		/// Percent of this deal's total adjust percent that the sub deal receives; a total of 120
		/// with 50 gives the sub deal 120 * 50 / 100 = 60.
		/// </summary>
		[ApplyingDealType( DealType.BlackHole, DealType.KineticPull )]
        public int m_subDealDamageAdjustPercent = 100;
		/// <summary>
		/// Same scaling as the sub deal percent, applied to the destroy deal and also to every deal
		/// FireMultiDeal spawns.
		/// </summary>
		[ApplyingDealType(DealType.BlackHole, DealType.KineticPull
				        , DealType.Bullet, DealType.Explosion, DealType.MeleeArea
				        , DealType.StickMulti, DealType.RandomGroundDeal )]
        public int m_destroyDealDamageAdjustPercent = 100;

		[ApplyingDealType( DealType.Stick, DealType.StickMulti )]
		public bool m_weakStick = false;
		[ApplyingDealType( DealType.Stick, DealType.StickMulti )]
		public StickDefeatType m_stickDefeatResult = StickDefeatType.KnockDown;

		[ApplyingDealType( DealType.Stick, DealType.StickMulti )]
		public bool m_doNotStickBoss = false;
		[ApplyingDealType( DealType.StickMulti )]
		public bool m_doExplodeToBoss = false;

		[ApplyingDealType(DealType.BeamDeal, DealType.MoveDeal)]
		public float m_accumulatePowerValue = 0f;
		/// <summary>
		/// This class only reads this value. It is added to m_totalDamageAdjustPercent in both
		/// OnDamaged calls, so it raises damage for every target hit after it is set.
		/// </summary>
		public float AccumulatePowerValue { get; set; }

		[ApplyingDealType(DealType.MoveDeal)]
		public float m_accDamageApplyTime = 0f;

		[ApplyingDealType(DealType.MoveDeal)]
		public int m_preSubEffectID = -1;
		[ApplyingDealType(DealType.MoveDeal)]
		public int m_subEffectID = -1;

		[ApplyingDealType(DealType.BeamDeal)]
		public float m_maxPowerValue = 0f;
		[ApplyingDealType( DealType.BeamDeal )]
		public float m_minAccDamageApplyTime;

		[ApplyingDealType(DealType.BeamDeal)]
		public BeamMezeType m_mezeType;
		[ApplyingDealType(DealType.BeamDeal)]
		public int m_mezeHitCount;

		[ApplyingDealType( DealType.StickMulti )]
		public bool m_explosionStick = false;
		[ApplyingDealType( DealType.StickMulti )]
		public float m_bulletTypeTime = 0f;

		[ApplyingDealType( DealType.BoxDeal )]
		public Vector3 m_safeZoneOffest		= Vector3.zero;
		[ApplyingDealType( DealType.BoxDeal )]
		public Vector3 m_safeZoneSize;
		[ApplyingDealType( DealType.RandomBulletDeal )]
		public RandomBulletType m_randomBulletType;

		[ApplyingDealType( DealType.RandomGroundDeal )]
		public int m_lastDealExplosionTime = 0;

		/// <summary>
		/// Copied from the table's Deal in Initialize and passed to OnDamaged. Child deals take
		/// their own copy from the Deal they are initialised with, not from this property.
		/// </summary>
		public bool	DoNotKill { get; set; }

		[ApplyingDealType( DealType.StickMulti )]
		public bool m_releaseDoNotKill = false;

		/// <summary>
		/// Base attack value from Initialize. Batch processing in FixedUpdate divides it for a
		/// moment and then restores it.
		/// </summary>
		private int m_offence = 0;
		/// <summary>
		/// Damage adjust percent handed down from the caller. Spawned child deals scale it by their
		/// own percent field.
		/// </summary>
		private float m_totalDamageAdjustPercent = 0;
		private Hit m_hitinfo;
		private Deal m_dealInfo;
		private IDeal m_deal;
		private ITarget m_target = null;
		private bool	m_isGroggyAttack = false;
		private AttackPriority m_attackPriority;
		/// <summary>
		/// Defeat, groggy and buff result applied by ProcessTargetDamaged. Initialize builds it
		/// from the table, and a distance-based result from the IDeal's OnHit can replace it.
		/// </summary>
		private DealResultOnHitWithDistance m_dealResultOnHit = null;
		/// <summary>
		/// Set from AnimationPauseOnce after the first pause, so when that flag is set the
		/// attacker's animation pauses only on the first damaging hit of this deal.
		/// </summary>
		private bool m_oncePaused = false;
		/// <summary>
		/// Counts damaging hits this deal has landed across all targets. The value 1 triggers the
		/// once-per-deal effects, and the count is compared with the data manager's buff apply
		/// limit.
		/// </summary>
		private int m_damageCount = 0;
		/// <summary>
		/// Counts kills by this deal so that the attacker's Kill option buff from ApplyFrom fires
		/// only for the first one.
		/// </summary>
		private int m_killCount = 0;
		private bool m_nullifyTargetInvincible = false;
		private bool m_disableCounterAttack = false;
		private bool m_notAvoidedMiss = false;
		/// <summary>
		/// Queue of targets for split explosion damage. OnTriggerEnter fills it and FixedUpdate
		/// drains and clears it.
		/// </summary>
		private readonly List<CreatureScript> m_explosionTargets = new List<CreatureScript>();

		public CreatureScript  	Attacker { get; private set; }

		public int Offence
		{
			get { return m_offence; }
		}

		/// <summary>
		/// Write-only switch that enables or disables every Collider on this object, which starts
		/// or stops trigger callbacks together.
		/// </summary>
		public bool CollisionEnabled
		{
			set
			{
				Collider[] cols = GetComponents<Collider>();
				foreach( Collider col in cols )
				{
					col.enabled = value;
				}
			}
		}
		public GroggyType DealGroggyType
		{
			get { return m_dealInfo.m_groggyType; }
		}
		public DefeatType DealDefeatType
		{
			get { return m_dealInfo.m_defeat; }
		}

		/// <summary>
		/// Puts the object on the "Deal" layer as soon as it is created, so trigger contacts follow
		/// that layer's collision settings.
		/// </summary>
		private void Awake()
		{
			gameObject.layer = LayerMask.NameToLayer("Deal");
		}

		/// <summary>
		/// Sets up a deal for one use. It stores the attack context, builds the hit result and the
		/// IDeal, and resets the pause, damage and kill counters so hit counting starts from zero.
		/// </summary>
		public void Initialize(CreatureScript attacker, int offence, float damageAdjustPercent, AttackPriority attackPriority, bool nullifyTargetInvincible
							 , AttackTable.Hit hitInfo, AttackTable.Deal dealInfo, ITarget target, bool isGroggyAttack, bool disableCounterAttack, bool notAvoidedMiss)
		{
			Attacker = attacker;
			m_offence = offence;
            m_totalDamageAdjustPercent = damageAdjustPercent;
			m_attackPriority = attackPriority;
			m_nullifyTargetInvincible = nullifyTargetInvincible;
			m_hitinfo = hitInfo;
			m_dealInfo = dealInfo;
			DoNotKill = dealInfo.DoNotKill;
			m_disableCounterAttack = disableCounterAttack;
			m_notAvoidedMiss = notAvoidedMiss;
			// Gathers the buff columns of the table row into one BuffInfo, shared by the
			// start-of-deal buff and the default hit result.
			AttackTable.BuffInfo buffInfo = new AttackTable.BuffInfo
			{
				m_buffTypeID = dealInfo.m_buffTypeID,
				m_buffLevelPerTT = dealInfo.m_buffLevelPerTT,
				m_buffProbabilityPerTT = dealInfo.m_buffProbabilityPerTT,
				m_buffTarget = dealInfo.m_buffTarget,
				m_buffTargetMask = dealInfo.m_buffTargetMask,
				m_fromBuffCondition = dealInfo.m_fromBuffCondition,
				m_buffRange = dealInfo.m_buffRange
			};
			m_dealResultOnHit = new DealResultOnHitWithDistance(dealInfo.m_defeat, dealInfo.m_groggyType, buffInfo, dealInfo.m_additionalGroggyPercent );
			m_target = target;
			m_isGroggyAttack = isGroggyAttack;
			// CreateDeal reads Attacker, m_dealInfo and m_target, so it must come after those are
			// assigned above.
			m_deal = CreateDeal();
			m_oncePaused = false;
			m_damageCount = 0;
			m_killCount = 0;

			m_cameraQuake.OnDealInitialize(Attacker);

			// Buffs with no from-condition are applied to the attacker side once, when the deal
			// starts, and only on the client that controls the attacker. FirstHit and EveryHit
			// buffs wait for CheckDealFromBuffOnHit, and the damage passed here is 0.
			if( Attacker.IsUnderMyControl && buffInfo.m_fromBuffCondition == AttackTable.BuffInfo.DealFromBuffCondition.None )
			{
				BuffApplyer.CombinateStart();
				ApplyDealBuffFrom(buffInfo, 0 );
				BuffApplyer.CombinateEnd();
			}
		}

		/// <summary>
		/// Converts the stick setting into a DefeatType. Any value other than the three handled
		/// cases returns DefeatType.None.
		/// </summary>
		public DefeatType GetStickDefeatType( StickDefeatType stickDefeatType )
		{
			DefeatType stickDefeatTypeTemp = DefeatType.None;

			switch ( stickDefeatType )
			{
			case StickDefeatType.Defeat:
				stickDefeatTypeTemp = DefeatType.Defeat;
				break;
			case StickDefeatType.KnockBack:
				stickDefeatTypeTemp = DefeatType.Knockback;
				break;
			case StickDefeatType.KnockDown:
				stickDefeatTypeTemp = DefeatType.Knockdown;
				break;
			}

			return stickDefeatTypeTemp;
		}

		/// <summary>
		/// Uses the hit table's DisableCounterAttack flag for the spawned destroy deal.
		/// </summary>
		public void FireDestroyDeal()
		{
			FireDestroyDeal( m_hitinfo.DisableCounterAttack );
		}

		/// <summary>
		/// Spawns the destroy deal and passes on this deal's full context, with the damage percent
		/// scaled; a total of 100 with a destroy percent of 50 gives the child 100 * 50 / 100 = 50.
		/// </summary>
		public void FireDestroyDeal( bool disableCounterAttack )
		{
			if ( m_destroyDeal == null )
			{
				return;
			}

			GameObject go = GameObjectPool.Instantiate(m_destroyDeal, transform.position, transform.rotation, true);
			DealDefineScript dealDefine = go.GetComponent<DealDefineScript>();
			dealDefine.Initialize(Attacker, m_offence, m_totalDamageAdjustPercent * m_destroyDealDamageAdjustPercent / 100f, m_attackPriority, m_nullifyTargetInvincible, m_hitinfo, m_dealInfo, m_target, m_isGroggyAttack, disableCounterAttack, m_notAvoidedMiss);
		}

		/// <summary>
		/// The child's DoNotKill comes from dealInfo.DoNotKill in its Initialize, which is why the
		/// flag is written to m_dealInfo before the call. This deal's own DoNotKill property,
		/// copied in its Initialize, does not change.
		/// </summary>
		public void FireDestroyDealWithDoNotKill( bool doNotKill )
		{
			if ( m_destroyDeal == null )
			{
				return;
			}

			GameObject go = GameObjectPool.Instantiate(m_destroyDeal, transform.position, transform.rotation, true);
			m_dealInfo.DoNotKill = doNotKill;
			DealDefineScript dealDefine = go.GetComponent<DealDefineScript>();
			dealDefine.Initialize(Attacker, m_offence, m_totalDamageAdjustPercent * m_destroyDealDamageAdjustPercent / 100f, m_attackPriority, m_nullifyTargetInvincible, m_hitinfo, m_dealInfo, m_target, m_isGroggyAttack, m_hitinfo.DisableCounterAttack, m_notAvoidedMiss);
		}

		/// <summary>
		/// Spawns the sub deal from the current position, always passing true for
		/// disableCounterAttack, so targets it hits cannot counter from it.
		/// </summary>
		public void FireSubDeal()
		{
			if ( m_subDeal == null )
			{
				return;
			}

			GameObject go = GameObjectPool.Instantiate(m_subDeal, transform.position, transform.rotation, true);
			DealDefineScript dealDefine = go.GetComponent<DealDefineScript>();
            dealDefine.Initialize(Attacker, m_offence, m_totalDamageAdjustPercent * m_subDealDamageAdjustPercent / 100f, m_attackPriority, m_nullifyTargetInvincible, m_hitinfo, m_dealInfo, m_target, m_isGroggyAttack, true, m_notAvoidedMiss);
		}

		/// <summary>
		/// Spawns every prefab in m_multiDeals at this transform. Each one gets the same context
		/// and the destroy deal percent, not the sub deal percent.
		/// </summary>
		public void FireMultiDeal()
		{
			foreach ( GameObject prefab in m_multiDeals )
			{
				GameObject go = GameObjectPool.Instantiate(prefab, transform.position, transform.rotation, true);
				DealDefineScript dealDefine = go.GetComponent<DealDefineScript>();
				dealDefine.Initialize(Attacker, m_offence, m_totalDamageAdjustPercent * m_destroyDealDamageAdjustPercent / 100f, m_attackPriority
					                , m_nullifyTargetInvincible, m_hitinfo, m_dealInfo, m_target, m_isGroggyAttack
									    , m_hitinfo.DisableCounterAttack, m_notAvoidedMiss);
			}
		}

		/// <summary>
		/// Forwards the frame update to the IDeal built in Initialize, which must already have run.
		/// </summary>
		private void Update()
		{
			m_deal.Update();
		}

		private void LateUpdate()
		{
			m_deal.LateUpdate();
		}

        /// <summary>
        /// If the attacker is gone, the deal removes itself before the IDeal's physics step can
        /// run.
        /// </summary>
        private void FixedUpdate()
        {
			if ( !AttackerExists )
			{
				DestroyGameObject();
				return;
			}

			m_deal.FixedUpdate();

			// Splits damage between queued explosion targets: an offence of 900 with 3 targets
			// hits each for 300. Integer division drops the remainder (1000 over 3 gives 333), and
			// the base value is restored so the next batch starts from the full amount.
			if ( ShouldBatchProcess )
			{
				int exploTargetCount = m_explosionTargets.Count;
				if ( exploTargetCount > 0 )
				{
					int baseOffence = m_offence;
					m_offence = baseOffence / exploTargetCount;
					foreach ( CreatureScript target in m_explosionTargets )
					{
						ProcessHit( target );
					}
					m_offence = baseOffence;
					m_explosionTargets.Clear();
				}
			}
        }

		/// <summary>
		/// Only Donut deals are limited. The target is projected to the collider's height and
		/// rejected when that flat distance is under m_InnerCircleRadius; with an inner radius of
		/// 3, a target 2 units away is skipped. A Donut object needs a SphereCollider for this
		/// check.
		/// </summary>
		private bool CheckHitPossibleArea( CreatureScript target )
		{
			if ( m_dealType != DealType.Donut )
			{
				return true;
			}

			SphereCollider col = gameObject.GetComponent< SphereCollider >();
			Vector3 standardPos = new Vector3( target.Position.x, col.transform.position.y, target.Position.z );
			if ( Vector3.Distance( col.transform.position, standardPos ) < m_InnerCircleRadius )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Central hit path for trigger and batch hits. The early returns drop a missing attacker,
		/// a dead target, a hit the IDeal refuses, a target that cannot be damaged, and a target
		/// inside a donut's hole, and none of these have any side effects.
		/// </summary>
		public void ProcessHit(CreatureScript target)
		{
			if ( !AttackerExists )
			{
				return;
			}

			if ( Util.IsNull( target ) || target.IsDead )
			{
				return;
			}

			if ( !m_deal.CanHit(target) )
			{
				return;
			}

			if ( target.CanBeDamaged() == false )
			{
				return;
			}

			if ( CheckHitPossibleArea( target ) == false )
			{
				return;
			}

			DealResultOnHitWithDistance result = null;
			// OnHit runs before damage so that a distance-based result it returns already applies
			// to this hit.
			m_deal.OnHit(target, out result);
			m_cameraQuake.OnHit(Attacker);

			// A new result with no usable buff keeps the buff of the previous result, so a
			// distance table without buffs does not erase the table buff.
			if ( result != null )
			{
				if ( DealWithDistanceHasInvalidBuff( result ) )
				{
					result.BuffInfo = m_dealResultOnHit.BuffInfo;
				}
				m_dealResultOnHit = result;
			}

			// Some IDeals hit without dealing damage. Effects, sound and quakes below still play
			// for them.
			if ( m_deal.CanDamage() )
			{
				ProcessDealDamage( target );
			}

			if ( target.IsGuarding == false )
			{
				foreach ( GameObject effectPrefab in GetHitEffectsPrefabs() )
				{
					EffectAttachInfo effectInfo = new EffectAttachInfo(effectPrefab);
					// The effect is placed relative to the target's centre toward the attacker and
					// then detached, so it stays where spawned instead of following the target.
					effectInfo.SetLocalCoordTransform(GetHitLocalPosition( target ), false);
					switch( m_hitEffectSrc )
					{
					case DealHitEffectSrc.Deal:
						effectInfo.OtherTransform = transform;
						break;
					case DealHitEffectSrc.Attacker:
						effectInfo.OtherTransform = Attacker.Transform;
						break;
					}
					effectInfo.Dettach = true;
					target.AttachEffect( effectInfo );
				}

				EffectCreator.CreateStandAloneAudio( m_hitAudioID, GetHitPosition( target ), Attacker.AudioVolumeForCreature );
			}

			// 플레이어가 보스 타겟을 죽이려는 경우 카메라 연출을 수행한다.
			bool kill = false;
			// Hp is read after damage was applied above. A boss or semi-boss killed by the local
			// player while not in deep sleep gets the kill camera, and the ordinary hit quake is
			// then skipped.
			if ( Attacker.IsMySelf && target.Hp.IsZero() )
			{
				bool bossCreature = target.CreatureType == CreatureType.SemiBossMonster ||
									CreatureTypeHelper.IsBoss( target.CreatureType );
				if ( !CreatureStateTypeHelper.IsDeepSleepState(target.CurrentStateType) &&
					 bossCreature )
				{
					Engine.Instance.Camera.QuakeAndFlashForKill();
					kill = true;
				}
			}

			// 공격할 때 당사자가 LocalPlayer 이거나 LocalPlayer가 태운 Mount 인경우 쿼크 호출하도록한다.
			if ( kill == false && m_hitinfo.DisableHitQuake == false )
			{
				if ( Attacker.IsMySelf || Attacker.IsRiderOn )
				{
					// The local attacker gets no quake from projectile and pull-style types, but
					// gets one from every other type, scaled by the target's creature type.
					switch ( m_dealType )
					{
						case DealType.Bullet:
						case DealType.ChasingBullet:
						case DealType.Circle:
						case DealType.BlackHole:
						case DealType.Pull:
						case DealType.ChainLightning:
							break;
						default:
							Engine.Instance.Camera.Quake( target.CreatureType );
							break;
					}
				}
				else if ( target.IsMySelf || target.IsRiderOn )
				{
					Engine.Instance.Camera.Quake( Attacker.CreatureType );
				}
			}
		}

		/// <summary>
		/// Returns false when there is no earlier result whose buff could be kept. Otherwise it is
		/// true when the new result's buff is missing or marked InvalidBuff.
		/// </summary>
		private bool DealWithDistanceHasInvalidBuff(DealResultOnHitWithDistance dealResultOnHitWithDist)
		{
			if (m_dealResultOnHit == null)
			{
				return false;
			}

			return dealResultOnHitWithDist.BuffInfo == null || dealResultOnHitWithDist.BuffInfo.InvalidBuff;
		}

		/// <summary>
		/// Attacker animation effects (root motion stop, hit pause) run on every client that
		/// processes the hit. Damage itself is only resolved on the client that controls the
		/// target, which then reports the outcome to the attacker side.
		/// </summary>
		private void ProcessDealDamage( CreatureScript target )
		{
			bool attackerBlocked = IsAttackerBlocked( target );

			// Root motion is stopped only while the attacker is still in its Attack state, so hits
			// landing after the attack animation ends do not freeze movement.
			if ( m_hitinfo.StiffTiming > 0f && Attacker.CurrentStateType == CreatureStateType.Attack )
			{
				Attacker.StopRootMotion(m_hitinfo.StiffTiming);
			}

			if ( attackerBlocked == false && m_hitinfo.AnimationPause && m_oncePaused == false )
			{
				Attacker.PauseAnimation( m_hitinfo.PauseTime );
				m_oncePaused = m_hitinfo.AnimationPauseOnce;
			}
			
			if ( target.IsUnderMyControl )
			{
				bool attackMiss = false;
				bool targetCounterAttacked = ProcessTargetDealDamage( target, out attackMiss );

				if ( !attackMiss )
				{
					// deadNow is true only when this hit took Hp to zero: a target that was
					// already dead or in deep sleep does not count.
					bool deadNow = !target.IsDead && !target.IsDeepSleep && target.Hp.IsZero();
					ProcessAttackerDealDamage(target, Attacker, attackerBlocked, targetCounterAttacked, 
						m_deal.IsLongRange, m_attackPriority, m_isGroggyAttack, deadNow);
				}
			}
		}

		/// <summary>
		/// Blocking is possible only if no exemption applies. Massive attackers, damage zones and
		/// invincibility-nullifying hits are never blocked, and otherwise the hit table must say
		/// BlockedByGuard and the target must be guarding.
		/// </summary>
		private bool IsAttackerBlocked(CreatureScript target)
		{
			if( CreatureTypeHelper.IsMassive( Attacker.CreatureType ) )
			{
				return false;
			}

			if ( m_dealType == DealType.DamageZone )
			{
				return false;
			}

			if ( m_nullifyTargetInvincible )
			{
				return false;
			}

			if ( m_hitinfo.WhenEnemyGuard != WhenEnemyGuard.BlockedByGuard )
			{
				return false;
			}

			if ( !target.IsGuarding )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Static so other code can report a result for a target. On a block, an attacker this
		/// client controls is knocked back if the target countered, or plays its blocked reaction
		/// if not; otherwise the attacker registers a successful hit. The packet is sent either
		/// way.
		/// </summary>
		public static void ProcessAttackerDealDamage(CreatureScript target, CreatureScript attacker, bool attackerBlocked, bool targetCounterAttacked, 
								 bool isLongRange, AttackPriority attackPriority, bool isGroggyAttack, bool deadNow)
		{
			if (attackerBlocked)
			{
				if (attacker.IsUnderMyControl)
				{
					float blockedRotationY = CommonMath.GetRotationY(attacker, target);
					if (targetCounterAttacked)
                        attacker.OnDealResult(blockedRotationY, DefeatType.Knockback, GroggyType.None, isLongRange, attacker, 0f, 0f, false, 0f, false, false);
					else
						attacker.Blocked(blockedRotationY);
				}
			}
			else
			{
                attacker.OnHitSuccess(attackPriority, isGroggyAttack, deadNow);
            }

            // 타겟쪽에서 공격력쪽 스탯에 대해 계산해야 하기 때문에 패킷을 전송한다.
            AttackerDealDamagePacket packet = new AttackerDealDamagePacket(target.NetID, attacker.NetID, attackerBlocked, targetCounterAttacked, isLongRange, attackPriority, isGroggyAttack, deadNow);
			target.SendPacket(packet);
		}

		/// <summary>
		/// Resolves the target's side and returns whether it counter attacked. An avoided hit sets
		/// attackMiss so the attacker side is skipped. An absolute-invincibility lock returns
		/// quietly with attackMiss false, so the attacker still treats the hit as landed.
		/// </summary>
		private bool ProcessTargetDealDamage(CreatureScript target, out bool attackMiss)
		{
			attackMiss = false;
			bool targetCounterAttacked = false;

			if ( !m_notAvoidedMiss && target.CanAvoid( Attacker ) )
			{
				target.ShowMiss( Attacker );
				m_deal.OnAvoid( target );
				attackMiss = true;
				return false;
			}

            if (target.AbsoluteInvincible.IsLocked)
            {
                return false;
            }

			// Nullify beats invincibility, which beats guarding. An invincible target only takes
			// the reduced path in ProcessTargetGuardOrInvalidDamage.
			if ( m_nullifyTargetInvincible )
			{
				ProcessTargetDamaged( target );
			}
			else if ( target.IsInvincible )
			{
				ProcessTargetGuardOrInvalidDamage( target );
			}
			else if ( target.IsGuarding )
			{
				// Guard handling follows the hit table. Every branch that does not end in a
				// counter attack still lets the reduced damage path run, except IgnoreGuard
				// without a possible counter, which deals full damage.
				switch ( m_hitinfo.WhenEnemyGuard )
				{
					case WhenEnemyGuard.BlockedByGuard:
					case WhenEnemyGuard.BlockingButNoBlocked:
						targetCounterAttacked = ProcessTargetBlocking( target );
						if ( !targetCounterAttacked )
						{
							ProcessTargetGuardOrInvalidDamage( target );
						}
						break;

					// A guard break tries a blocking counter when one is possible; otherwise the
					// target is knocked back facing the attacker, and then takes reduced damage.
					case WhenEnemyGuard.BreakGuard:
						if ( IsCounterAttackPossible(target) )
						{
							targetCounterAttacked = ProcessTargetBlocking( target );
						}
						else
						{
							ProcessTargetGuardBreak( target );
						}
						if ( !targetCounterAttacked )
						{
							ProcessTargetGuardOrInvalidDamage( target );
						}
						break;

					case WhenEnemyGuard.IgnoreGuard:
						if ( IsCounterAttackPossible( target ) )
						{
							targetCounterAttacked = ProcessTargetBlocking( target );
							if ( !targetCounterAttacked )
							{
								ProcessTargetGuardOrInvalidDamage( target );
							}
						}
						else
						{
							ProcessTargetDamaged( target );
						}
						break;
						
					default:
						Debug.LogError( "Unexpected Guard Process Option : " + m_hitinfo.WhenEnemyGuard );
						break;
				}
			}
			else
			{
				ProcessTargetDamaged( target );
			}
			return targetCounterAttacked;
		}

		/// <summary>
		/// Damage that gets past guard or invincibility. It is applied only in the combat types
		/// listed, not to a target skilling in FreeForAll unless through the Command button, only
		/// to Player targets and only with non-zero offence. Defeat and groggy are forced to None,
		/// and the target's invincible damage rate scales it.
		/// </summary>
		private void ProcessTargetGuardOrInvalidDamage( CreatureScript target )
		{
			// PVP 타입이거나 아래 타입이면 타겟이 무적이어도 데미지를 처리한다.
			if( !CombatTypeHelper.IsPvpType( Engine.Instance.CombatType ) &&
				Engine.Instance.CombatType != CombatType.GuildBattle &&
				Engine.Instance.CombatType != CombatType.GuildWarFare &&
				Engine.Instance.CombatType != CombatType.FreeForAll &&
				Engine.Instance.CombatType != CombatType.Normal &&
				Engine.Instance.CombatType != CombatType.EliteRaid &&
				Engine.Instance.CombatType != CombatType.InfinityTower )
			{
				return;
			}

			// 개인전인 경우 strike skill을 사용하는 도중인 타겟에게는 strike skill 이외의 데미지는 입히지 않도록 한다.
			if ( Engine.Instance.CombatType == CombatType.FreeForAll && 
				target.IsSkilling && target.CurrentCombatButton != CombatButtonType.Command )
			{
				return;
			}

			// 자신이 Player 타입이 아니면 PVP 타입에서도 데미지를 처리하지 않는다.
			if( CanAttackType == false && IsHardMode == false && CanDamageInEliteRaid == false )
			{
				return;
			}

			CreatureScript targetScript = target;
			if( targetScript == null || targetScript.CreatureType != CreatureType.Player )
			{
				return;
			}

			if( m_offence == 0 )
			{
				return;
			}

			bool dead;
			int targetDamaged;
			bool disableCounterAttack = m_disableCounterAttack;
			float rate = targetScript.DamageRateFromOtherPlayerWhenInvincible;
			targetDamaged = target.OnDamaged(Attacker, m_offence, m_totalDamageAdjustPercent + AccumulatePowerValue, m_attackPriority,
											DefeatType.None, GroggyType.None, m_dealInfo.m_additionalGroggyPercent, m_deal.IsLongRange, m_hitinfo.TargetDefeatByAttackerDir, DoNotKill, out dead, m_isGroggyAttack,
											m_dealInfo.m_flyingTimeRate, m_dealInfo.m_flyingMaxHeight, m_dealInfo.m_isFlyingSmash
											, true, false, disableCounterAttack, rate, false);
			Util.ShowDamageLog( Attacker, target, m_attackPriority, false, targetDamaged, dead, DefeatType.None );
		}

		/// <summary>
		/// True only when the current map's table entry exists, has the Normal combat type and the
		/// Hard map level.
		/// </summary>
		public static bool IsHardMode 
		{
			get
			{
				MapTable.MapInfo info = MapTable.Get(Engine.Instance.MapID);
				if( info != null && 
					info.CombatType == CombatType.Normal &&
					info.MapLevel == MapLevel.Hard )
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// True in EliteRaid when the current map appears at index 3 or later of the raid's MapIDs;
		/// with [A, B, C, D], only D qualifies. Missing raid data or any other combat type gives
		/// false.
		/// </summary>
		public static bool CanDamageInEliteRaid
		{
			get
			{
				if( Engine.Instance.CombatType == CombatType.EliteRaid )
				{
					if( Engine.Instance.ChallengeModeDataManager.EliteRaidInfoData == null )
					{
						return false;
					}

					MapID[] mapids = Engine.Instance.ChallengeModeDataManager.EliteRaidInfoData.MapIDs;
					for( int i = 0; i < mapids.Length; ++i )
					{
						if( mapids[i] == Engine.Instance.MapID )
						{
							if( i > 2 )
							{
								return true;
							}
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Attacker kinds allowed to deal guard or invincible damage: players, friends, or any
		/// attacker in InfinityTower.
		/// </summary>
		private bool CanAttackType
		{
			get 
			{
				return Attacker.CreatureType == CreatureType.Player ||
					   Attacker.CreatureType == CreatureType.Friend ||
					   Engine.Instance.CombatType == CombatType.InfinityTower;
			}
		}

		/// <summary>
		/// Damage zones never allow counters. Otherwise this deal must not disable them, and the
		/// target must report that it can counter.
		/// </summary>
		private bool IsCounterAttackPossible( CreatureScript target )
		{
			if ( m_dealType == DealType.DamageZone )
			{
				return false;
			}

			return !m_disableCounterAttack && target.IsCounterAttackPossible();
		}

		/// <summary>
		/// Knocks the guarding target back with a rotation computed from target to attacker; no
		/// damage is dealt here.
		/// </summary>
		private void ProcessTargetGuardBreak( CreatureScript target )
		{
			if ( !Util.IsNull( target ) )
			{
				float rotationY = CommonMath.GetRotationY(target, Attacker);
				target.OnDealResult(rotationY, DefeatType.Knockback, GroggyType.None, m_deal.IsLongRange, Attacker, 0f, 0f, false, 0f, false, false);
			}
		}

		/// <summary>
		/// Returns the target's Blocking result, which the caller treats as "counter attacked"; a
		/// null target gives false.
		/// </summary>
		private bool ProcessTargetBlocking( CreatureScript target )
		{
			if ( !Util.IsNull( target ) )
			{
				float rotationY = CommonMath.GetRotationY(target, Attacker);
				return target.Blocking(Attacker, rotationY, m_disableCounterAttack);
			}
			return false;
		}

		/// <summary>
		/// Full damage path. It applies damage with the current hit result, then runs attack and
		/// defeat events, life steal, deal buffs, once-per-deal effects, boss-specific option
		/// buffs, capped target buffs and kill rewards, in that order.
		/// </summary>
		private void ProcessTargetDamaged( CreatureScript target )
		{
			CreatureScript targetCreature = target;

			bool dead;
			int targetDamaged = targetCreature.OnDamaged( Attacker, m_offence, m_totalDamageAdjustPercent + AccumulatePowerValue, m_attackPriority,
								m_dealResultOnHit.DefeatType, m_dealResultOnHit.GroggyType, m_dealResultOnHit.AdditionalGroggyPercent, m_deal.IsLongRange, m_hitinfo.TargetDefeatByAttackerDir, DoNotKill, out dead, m_isGroggyAttack,
				                                m_dealInfo.m_flyingTimeRate, m_dealInfo.m_flyingMaxHeight, m_dealInfo.m_isFlyingSmash,
												true, false, m_disableCounterAttack, 1f, m_hitinfo.RotateToDealPosition );
			Util.ShowDamageLog( Attacker, target, m_attackPriority, false, targetDamaged, dead, m_dealResultOnHit.DefeatType );

			target.CallSpecificDefeatEvent( Attacker );
			Attacker.CallSpecificAttackEvent( target );
			Attacker.CureHpWithAttackDamage(targetDamaged, target);

			// Every buff application below sits between this call and CombinateEnd at the end,
			// matching the pair used in Initialize.
			BuffApplyer.CombinateStart();

			BuffAttribute attackerBuffAttribute = Attacker.GetSealAttribute();
			m_damageCount++;

			// The count was raised just above, so a FirstHit buff sees 1 on the first damaging hit
			// and EveryHit passes on every hit.
			if( CheckDealFromBuffOnHit( m_dealResultOnHit.BuffInfo ) )
			{
				ApplyDealBuffFrom(m_dealResultOnHit.BuffInfo, targetDamaged);
			}

			// Runs once per deal, on its first damaging hit across all targets, so an explosion
			// hitting five creatures applies these attacker effects a single time.
			if( m_damageCount == 1 )
			{
				ApplyBuffFromWithSeal(attackerBuffAttribute, targetDamaged);
				Attacker.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.Attack, targetDamaged);
				Attacker.BuffManager.CountingAttack();
				DecCommandSkillCooltimeOnHit();
				Attacker.CallSpecificAttackEventHitOnce();
			}

			if( target.CreatureType == CreatureType.BossMonster )
			{
				Attacker.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.AttackToBoss, targetDamaged);
				Attacker.OptionBuffContainer.ApplyTo(OptionBuff.ApplyCondition.AttackToBoss, target, targetDamaged);
			}
			else if( target.CreatureType == CreatureType.RaidBossMonster )
			{
				Attacker.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.AttackToRaidBoss, targetDamaged);
				Attacker.OptionBuffContainer.ApplyTo(OptionBuff.ApplyCondition.AttackToRaidBoss, target, targetDamaged);
			}

			if( Attacker.CreatureType == CreatureType.BossMonster )
			{
				target.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.DefeatFromBoss, targetDamaged);
			}
			else if( Attacker.CreatureType == CreatureType.RaidBossMonster )
			{
				target.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.DefeatFromRaidBoss, targetDamaged);
			}

			// Target buffs are capped per deal: with m_buffApplyCountOfDeal at 3, the first three
			// damaging hits apply them and later hits do not.
			if( m_damageCount <= Engine.Instance.DataManager.m_buffApplyCountOfDeal )
			{
				AttackTable.BuffInfo buffInfo = m_dealResultOnHit.BuffInfo;
				BuffApplyer.ApplyTo(new BuffTypeID(buffInfo.m_buffTypeID), buffInfo.m_buffLevelPerTT, buffInfo.m_buffProbabilityPerTT
					, buffInfo.m_buffTarget, buffInfo.m_buffTargetMask, Attacker, target, targetDamaged, false);

				ApplyBuffToWithSeal(attackerBuffAttribute, target, targetDamaged);
				Attacker.OptionBuffContainer.ApplyTo(OptionBuff.ApplyCondition.Attack, target, targetDamaged);
			}

			target.OptionBuffContainer.ApplyTo(OptionBuff.ApplyCondition.Defeat, Attacker, targetDamaged);

			// Kill rewards. Kill and Die option buffs apply per killed target, while the
			// attacker's own Kill buff from ApplyFrom fires only on this deal's first kill.
			if ( target.Hp.IsZero() )
			{
				m_killCount++;
				if( m_killCount == 1 )
				{
					Attacker.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.Kill, targetDamaged);
				}

				Attacker.OptionBuffContainer.ApplyTo(OptionBuff.ApplyCondition.Kill, target, targetDamaged);
				target.OptionBuffContainer.ApplyTo(OptionBuff.ApplyCondition.Die, Attacker, targetDamaged);

			    if (target.CreatureType == CreatureType.SemiBossMonster && Engine.Instance.IsConquestMap)
			    {
					Attacker.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.KillSemiBoss, targetDamaged);
					Attacker.OptionBuffContainer.ApplyTo(OptionBuff.ApplyCondition.KillSemiBoss, target, targetDamaged);
			    }

				// Skill cooldown reduction per kill adds the semi-boss bonus; 0.5 plus 1.0 removes
				// 1.5 from both Skill1 and Skill2. Command skill reduction uses its own stat.
				CooltimeManager cooltimeManager = Attacker.CooltimeManager;
				if (cooltimeManager != null)
				{
					float reduceSkillCoolTime = Attacker.Stat.ReduceSkillCoolTimePerKill.Float;
					if (target.CreatureType == CreatureType.SemiBossMonster)
						reduceSkillCoolTime += Attacker.Stat.ReduceSkillCoolTimePerKillSemiBoss.Float;

					if (reduceSkillCoolTime != 0.0f)
					{
						cooltimeManager.DecreaseCoolingTime(CombatButtonType.Skill1, reduceSkillCoolTime);
						cooltimeManager.DecreaseCoolingTime(CombatButtonType.Skill2, reduceSkillCoolTime);
					}

					float reduceCommandSkillCoolTime = Attacker.Stat.ReduceCommandSkillCoolTimePerKill.Float;
					if (reduceCommandSkillCoolTime != 0.0f)
						cooltimeManager.DecreaseCoolingTime(CombatButtonType.Command, reduceCommandSkillCoolTime);
				}
				Attacker.Stat.KillAndCureHp();
			}

			BuffApplyer.CombinateEnd();
		}

		/// <summary>
		/// Maps the attacker's seal attribute to its attack option condition on the attacker; any
		/// other attribute applies nothing.
		/// </summary>
		private void ApplyBuffFromWithSeal( BuffAttribute attackerSealAttribute, int damage )
		{
			switch ( attackerSealAttribute )
			{
			case BuffAttribute.Flame:
				Attacker.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.AttackWithFlameSeal, damage);
				break;
			case BuffAttribute.Freezing:
				Attacker.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.AttackWithFrostSeal, damage);
				break;
			case BuffAttribute.Electric:
				Attacker.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.AttackWithElectricSeal, damage);
				break;
			case BuffAttribute.Poisoning:
				Attacker.OptionBuffContainer.ApplyFrom(OptionBuff.ApplyCondition.AttackWithPoisoningSeal, damage);
				break;
			}
		}

		/// <summary>
		/// Target-side counterpart of ApplyBuffFromWithSeal, applied with the per-deal buff cap in
		/// ProcessTargetDamaged.
		/// </summary>
		private void ApplyBuffToWithSeal( BuffAttribute attackerSealAttribute, CreatureScript target, int damage )
		{				
			switch ( attackerSealAttribute )
			{
			case BuffAttribute.Flame:
				Attacker.OptionBuffContainer.ApplyTo(OptionBuff.ApplyCondition.AttackWithFlameSeal, target, damage);
				break;
			case BuffAttribute.Freezing:
				Attacker.OptionBuffContainer.ApplyTo(OptionBuff.ApplyCondition.AttackWithFrostSeal, target, damage);
				break;
			case BuffAttribute.Electric:
				Attacker.OptionBuffContainer.ApplyTo(OptionBuff.ApplyCondition.AttackWithElectricSeal, target, damage);
				break;
			case BuffAttribute.Poisoning:
				Attacker.OptionBuffContainer.ApplyTo(OptionBuff.ApplyCondition.AttackWithPoisoningSeal, target, damage);
				break;
			}		
		}

		/// <summary>
		/// Applies the table buff from the attacker's side. It is called with damage 0 when the
		/// deal starts and with the hit's damage from ProcessTargetDamaged.
		/// </summary>
		private void ApplyDealBuffFrom(AttackTable.BuffInfo buffInfo, int damage)
		{
			BuffApplyer.ApplyFrom(new BuffTypeID(buffInfo.m_buffTypeID), buffInfo.m_buffLevelPerTT, buffInfo.m_buffProbabilityPerTT
								 , buffInfo.m_buffTarget, buffInfo.m_buffTargetMask, buffInfo.m_buffRange, Attacker, damage, false);
		}

		/// <summary>
		/// Only FirstHit and EveryHit allow an on-hit apply; None and any other condition return
		/// false, leaving those buffs to Initialize.
		/// </summary>
		private bool CheckDealFromBuffOnHit( AttackTable.BuffInfo buffInfo )
		{
			switch ( buffInfo.m_fromBuffCondition )
			{
			case AttackTable.BuffInfo.DealFromBuffCondition.FirstHit:
				return m_damageCount == 1;

			case AttackTable.BuffInfo.DealFromBuffCondition.EveryHit:
				return m_damageCount > 0;
			}

			return false;
		}

		/// <summary>
		/// Cuts the Command skill cooldown by the attacker's percent stat. It is called once per
		/// deal, on the first damaging hit, and skipped when there is no cooldown manager or the
		/// rate is 0.
		/// </summary>
		private void DecCommandSkillCooltimeOnHit()
		{
			if ( Attacker.CooltimeManager == null )
			{
				return;
			}

			float reduceRate =  Attacker.Stat.ReduceCommandSkillCooltimeOnHitPercent.Float;
			if ( reduceRate == 0 )
			{
				return;
			}
			Attacker.CooltimeManager.DecreaseCoolingTimePercent( CombatButtonType.Command, reduceRate );
		}

		/// <summary>
		/// Checked before every frame step and hit, since the attacker can disappear while the deal
		/// is still alive.
		/// </summary>
		public bool AttackerExists
		{
			get
			{
				return !Util.IsNull( Attacker );
			}
		}

		/// <summary>
		/// World point on the target's surface facing the attacker. With the attacker straight
		/// along +x, a radius of 0.5, a width ratio of 0.8, a height of 2 and a height ratio of
		/// 0.5, it is centre + (0.4, 1, 0). If the attacker stands at the centre, Normalize gives
		/// zero and only the height offset remains.
		/// </summary>
		private Vector3 GetHitPosition(CreatureScript target)
		{
			Vector3 center = target.Center;
			Vector3 unitVector = Attacker.Position - center;
			unitVector.Normalize();
			Vector3 temp = center + unitVector * target.Radius * m_hitEffectWidthRatio;
			temp.y += target.Height * m_hitEffectHeightRatio;

			return temp;
		}

		/// <summary>
		/// Same offset as GetHitPosition but without adding the centre, so hit effects can be
		/// placed relative to the target.
		/// </summary>
		private Vector3 GetHitLocalPosition(CreatureScript target)
		{
			Vector3 center = target.Center;
			Vector3 unitVector = Attacker.Position - center;
			unitVector.Normalize();
			Vector3 temp = unitVector * target.Radius * m_hitEffectWidthRatio;
			temp.y += target.Height * m_hitEffectHeightRatio;

			return temp;
		}

		/// <summary>
		/// Spawns the data manager's invalid-hit effect at the hit position, rotated to the
		/// target's yaw. Nothing is spawned if none is configured or the target is guarding.
		/// </summary>
		private void CreateInvalidHitEffect(CreatureScript target)
		{
			if ( Engine.Instance.DataManager.m_invalidHitEffect == null )
			{
				return;
			}

			if ( target.IsGuarding )
			{
				return;
			}

			Vector3 hitPos = GetHitPosition(target);
			Quaternion deltaRot = Quaternion.Euler(0f, target.RotationY, 0f);
			GameObjectPool.Instantiate(Engine.Instance.DataManager.m_invalidHitEffect, hitPos, deltaRot, true);
		}

		/// <summary>
		/// Inspector offset plus the table's per-deal PositionOffset, passed to most deal
		/// constructors.
		/// </summary>
		private Vector3 Offset 
		{
			get
			{
				return m_offset + m_dealInfo.PositionOffset;
			}
		}

		/// <summary>
		/// None requires the attacker's first weapon bone and WeaponBone2 requires the second; any
		/// other value passes without a check. Failures are logged with the attacker's name.
		/// </summary>
		private bool CheckWeaponBone()
		{
			if( m_weaponBoneType == WeaponBoneType.None && Attacker.m_weaponBoneInfo1.m_bone == null )
			{
				Debug.LogError( "Weapon Bone1 is not set, Cannot use MeleeDeal : " + Attacker.name );
				return false;
			}

			if( m_weaponBoneType == WeaponBoneType.WeaponBone2 && Attacker.m_weaponBoneInfo2.m_bone == null )
			{
				Debug.LogError( "Weapon Bone2 is not set, Cannot use MeleeDeal : " + Attacker.name );
				return false;
			}

			return true;
		}

		/// <summary>
		/// Builds the IDeal for m_dealType from the inspector fields and table values. Melee types
		/// without a valid bone get a NullDeal, and an unknown type throws.
		/// </summary>
		private IDeal CreateDeal()
		{
			switch (m_dealType)
			{
			case DealType.Bullet:
				float speed = m_speed;
				if ( m_randomSpeed )
				{
					speed = UnityEngine.Random.Range(m_randomSpeedRange.x, m_randomSpeedRange.y);
				}

				float rotateY = m_rotateY;
				if ( m_randomRotateY )
				{
					rotateY = UnityEngine.Random.Range( 0, 360 );
				}
					
				// speed and rotateY may have been randomised above; the other arguments come
				// straight from the fields.
				return new BulletDeal(this, m_maxDistance, speed, m_acceleration, m_rotateSpeed, Offset, rotateY, m_bulletEffect, m_bulletDestroyEffect, m_meleeMultiHit, m_dealInterval, m_chaseTargetAfter, m_maxHitCount, m_chasingSpeed, m_stopTimeBeforeChasing, m_boomerang, m_acceleration2, m_chasingTime, m_verticalSpeed, m_verticalLock, m_target, m_firstHitKeepGoing);
			case DealType.Explosion:
				return new ExplosionDeal(this, m_maxHitCount, m_preExplosionEffect, m_explosionEffect, Offset, m_randomRadius, m_explosionDelay, m_explosionDamageDelay, m_dealResultWithDistance, m_attachToTarget, m_target);
			case DealType.BoxDeal:
				return new BoxDeal( this, m_explosionEffect, Offset, m_safeZoneOffest, m_safeZoneSize );
			case DealType.RandomBulletDeal:
				// Both random deal types are seeded from the table's RandomSeed, so runs given the
				// same seed start from the same sequence.
				return new RandomBulletDeal( this, m_bulletEffect, Offset, m_rotateY, m_speed, m_maxDistance, m_meleeMultiHit, m_dealInterval, m_maxHitCount, m_randomBulletType, m_dealInfo.RandomSeed);
			case DealType.RandomGroundDeal:
				return new RandomGroundDeal( this, m_interval, m_preExplosionEffect, m_explosionEffect, m_explosionDelay, m_lastDealExplosionTime, m_dealInfo.RandomSeed, m_eternalHitEffect, m_destroyHitEffect);
			case DealType.ExplosionGrowing:
				return new ExplosionGrowingDeal( this, m_maxHitCount, m_preExplosionEffect, m_explosionEffect, Offset, m_explosionDelay, m_explosionDamageDelay, m_maxRadius, m_radiusGrowingSpeed, m_dealResultWithDistance, m_meleeMultiHit, m_dealInterval);
			case DealType.Melee:
				if( CheckWeaponBone() == false )
				{
					return new NullDeal();
				}
					
				return new MeleeDeal(this, m_dealInfo.MaintainTime, m_keepMaintainTime, m_meleeMultiHit, m_dealInterval);
			case DealType.MeleeOrb:
				if( CheckWeaponBone() == false )
				{
					return new NullDeal();
				}
						
				return new MeleeOrbDeal(this, m_dealInfo.MaintainTime, m_keepMaintainTime, m_meleeMultiHit, m_dealInterval);
			case DealType.MeleeArea:
				return new MeleeAreaDeal(this, m_explosionEffect, Offset, m_maxHitCount);
			case DealType.MeleeAreaAttached:
				return new MeleeAreaAttachedDeal(this, Offset, m_dealInfo.MaintainTime, m_meleeMultiHit, m_dealInterval, m_rotateSpeed, m_bulletEffect);
			case DealType.Stick:
				if( CheckWeaponBone() == false )
				{
					return new NullDeal();
				}
				
				// A positive ChangeStickToMulti stat turns a single stick into a multi stick, with
				// that stat as the hit count and the current target passed in.
				if( Attacker.Stat.ChangeStickToMulti.Int > 0 )
				{
					return new StickDealMulti(this, m_dealInfo.MaintainTime, Attacker.Stat.ChangeStickToMulti.Int, false, m_weakStick, m_stickDefeatResult, m_doNotStickBoss, false, null, m_doExplodeToBoss, 0f, m_releaseDoNotKill, (CreatureScript)m_target, true);
				}

				return new StickDeal(this, m_target, m_dealInfo.MaintainTime, m_stickEnableDistance, m_weakStick, m_stickDefeatResult);
			case DealType.StickMulti:
				return new StickDealMulti(this, m_dealInfo.MaintainTime, m_maxHitCount, m_keepMaintainTime, m_weakStick, m_stickDefeatResult
                    , m_doNotStickBoss, m_explosionStick, m_bulletEffect, m_doExplodeToBoss, m_bulletTypeTime, m_releaseDoNotKill );
			case DealType.ChasingBullet:
				return new ChasingBulletDeal(this, m_target, m_speed, Offset, m_bulletEffect);
			case DealType.Pull:
				return new PullDeal(this, m_dealInfo.MaintainTime, m_speed, Offset);
			case DealType.BlackHole:
				return new BlackHoleDeal(this, m_dealInfo.MaintainTime, m_speed, Offset, m_bulletEffect, m_bulletDestroyEffect, m_dealInterval, m_explosionDelay, m_interval, m_count, m_notAvoidedMiss);
			case DealType.KineticPull:
				return new KineticPullDeal(this, m_dealInfo.MaintainTime, m_speed, m_moveSpeed, Offset, m_bulletEffect, m_dealInterval, m_maxHeight, m_explosionDelay, m_interval, m_count, m_chasingBossAfter, m_chasingAngle, m_notAvoidedMiss);
			case DealType.MoveDeal:
				return new MoveDeal(this, m_dealInfo.MaintainTime, m_moveSpeed, m_bulletEffect, m_dealInterval, m_preSubEffectID, m_subEffectID, m_explosionDelay, m_accumulatePowerValue, m_accDamageApplyTime);
			case DealType.Multi:
				return new MultiDeal(this);
			case DealType.Donut:
				return new DonutDeal(this, m_dealInfo.MaintainTime, m_explosionEffect, m_InnerCircleRadius, m_meleeMultiHit, m_dealInterval);
			case DealType.DamageZone:
				return new DamageZoneDeal(this, m_explosionEffect, m_dealInfo.MaintainTime, m_dealInterval, m_colliderCount, m_colliderSpawnInterval, Offset);
			case DealType.Circle:
				return new CircleDeal(this, m_dealInfo.MaintainTime, m_speed, m_bulletEffect, m_maxRadius, m_angle, m_meleeMultiHit, m_dealInterval, Offset);
			case DealType.Throw:
				return new ThrowDeal(this, m_preExplosionEffect, m_bulletEffect, m_bulletDestroyEffect, m_shadow, m_offset, m_speed,
				                                m_verticalSpeed, m_target, m_throwDestRandomRadius, m_throwDealOption, m_attachToTarget, m_randomRadius);
			case DealType.ThrowMemorizeDeal:
				return new ThrowMemorizedDeal(this, m_preExplosionEffect, m_bulletEffect, m_explosionEffect, m_shadow, m_offset, m_speed, 
												m_target, m_throwDestRandomRadius, m_throwDealOption, m_attachToTarget, m_randomRadius );
			case DealType.ChainLightning:
				return new ChainLightningDeal(this, m_chaingLightningMaintainTime, m_dealInterval, m_chainLightningStep, m_chainTransmissionDelay, m_notAvoidedMiss);
			case DealType.BeamDeal:
				return new BeamDeal(this, m_bulletEffect, m_offset, m_dealInterval, m_dealInfo.MaintainTime, m_accumulatePowerValue, m_maxPowerValue, m_minAccDamageApplyTime, m_mezeType, m_mezeHitCount);
			case DealType.OneForAll:
				return new OneForAllDeal(this, m_dealInterval );
			default:
				throw new Exception("Invalid Deal Type : " + m_dealType);
			}
		}

		/// <summary>
		/// Builds a new list on each call: the attacker's weapon hit effect first, then
		/// m_hitEffect, skipping whichever is null; it may be empty.
		/// </summary>
		private List<GameObject> GetHitEffectsPrefabs()
		{
			List<GameObject> result = new List<GameObject>();
			GameObject weaponHitEffect = Attacker.GetWeaponHitEffect();
			
			if (weaponHitEffect != null)
				result.Add(weaponHitEffect);

			if (m_hitEffect != null)
				result.Add(m_hitEffect);

			return result;
		}

		/// <summary>
		/// CharacterController is itself a Collider, so creature movement capsules also fire
		/// triggers; those contacts are discarded.
		/// </summary>
		private bool IgnoreCharacterController(Collider other)
		{
			if ( other is CharacterController )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// True only for an Explosion with split damage; queued targets are then handled in
		/// FixedUpdate instead of at once.
		/// </summary>
		private bool ShouldBatchProcess
		{
			get
			{
				return m_dealType == DealType.Explosion && m_splitExplosionDamage;
			}
		}

		/// <summary>
		/// On first contact, crash objects matching the attacker's type and team are hit regardless
		/// of creature checks. Creature targets are queued for split explosions and processed at
		/// once otherwise.
		/// </summary>
		private void OnTriggerEnter(Collider other)
		{
			if ( IgnoreCharacterController( other ) )
			{
				return;
			}

			if ( !AttackerExists )
			{
				return;
			}

			if ( !Attacker.Activate )
			{
				return;
			}

			CrashScript crashScript = GetCrashScript( other );
			if ( crashScript != null &&
				 crashScript.IsCrashAgent( Attacker.CreatureType, Attacker.IsMyTeam ) )
			{
				crashScript.Hit( Attacker, m_hitinfo.AnimationPause, m_hitinfo.PauseTime, GetHitEffectsPrefabs(), m_hitAudioID );
			}

			CreatureScript target = GetHitTarget( other );
			if ( !Util.IsNull( target ) )
			{
				if ( ShouldBatchProcess )
				{
					m_explosionTargets.Add( target );
				}
				else
				{
					ProcessHit( target );
				}
			}
		}

		/// <summary>
		/// Repeated contact is handled only when the IDeal allows it, and is never queued even for
		/// split explosions.
		/// </summary>
		private void OnTriggerStay(Collider other)
		{
			if (IgnoreCharacterController(other))
			{
				return;
			}

			if ( !AttackerExists )
			{
				return;
			}

			if ( !Attacker.Activate )
			{
				return;
			}

			if ( m_deal.CanHitOnTriggerStay )
			{
				CrashScript crashScript = GetCrashScript( other );
				if ( crashScript != null && 
					 crashScript.IsCrashAgent( Attacker.CreatureType, Attacker.IsMyTeam ) )
				{
					crashScript.Hit( Attacker, m_hitinfo.AnimationPause, m_hitinfo.PauseTime, GetHitEffectsPrefabs(), m_hitAudioID );
				}

				CreatureScript target = GetHitTarget( other );
				if ( !Util.IsNull( target ) )
				{
					ProcessHit( target );
				}
			}
		}

		/// <summary>
		/// Resolves a collider to a hittable creature. It needs the "Creature" tag and a
		/// CreatureScript, rejects NoBeHit creatures, applies m_affcetType, and finally drops
		/// anyone the attacker ignores; any failure returns null.
		/// </summary>
		private CreatureScript GetHitTarget(Collider other)
		{
			CreatureScript targetScript = null;

			if( other.CompareTag( "Creature" ) )
			{
				targetScript = other.gameObject.GetComponent<CreatureScript>();
			}

			if ( Util.IsNull( targetScript ) )
			{
				return null;
			}

			if( targetScript.NoBeHit == true )
			{
				return null;
			}

			switch ( m_affcetType )
			{
			case AffectType.ToEnemy:
				if ( !Attacker.IsEnemy( targetScript ) )
				{
					return null;
				}
				break;
			case AffectType.ToAll:
				break;
			case AffectType.ToAllExceptMe:
				if ( Attacker.NetID == targetScript.NetID )
				{
					return null;
				}
				break;
			}

			if ( Attacker.IsHitIgnoreTarget( targetScript ) )
			{
				return null;
			}

			return targetScript;
		}

		private CrashScript GetCrashScript(Collider other)
		{
			CrashScript crashScript = null;
			crashScript = other.gameObject.GetComponent<CrashScript>();

			return crashScript;
		}

		/// <summary>
		/// Lets the IDeal clean up first, then destroys child objects before the object is returned
		/// to the pool.
		/// </summary>
		public void DestroyGameObject()
		{
			m_deal.OnDestroy();

			RemoveDrawCollider();

			GameObjectPool.Destroy(gameObject, true, true);
		}

		/// <summary>
		/// Destroys every child of this object, whatever it holds.
		/// </summary>
		private void RemoveDrawCollider()
		{
			if ( transform.childCount == 0 )
			{
				return;
			}

			for ( int i = 0; i < transform.childCount; ++i )
			{
				Destroy( transform.GetChild(i).gameObject );
			}
		}

		/// <summary>
		/// Pushes a pullable target along the flat (x, z) direction toward position, rotated by
		/// m_angle; a target 5 units along +x with an angle of 0 is pushed by (1, 0) times
		/// distance. Within 1.2 units the direction is turned 90 degrees instead, or the target is
		/// left alone when isRotate is false.
		/// </summary>
		public void Pull(CreatureScript target, float distance, Vector3 position, bool isRotate = true)
		{
			if ( Util.IsNull( target ) )
			{
				return;
			}

			if (target.CanBePulled())
			{
				Vector3 diff = position - target.Position;
				Vector2 toCenter = new Vector2(diff.x, diff.z);

				if ( toCenter.magnitude < 1.2f )
				{
					if ( isRotate )
					{
						CommonMath.Rotate(ref toCenter, 90f);
					}
					else
					{
						return;
					}
				}
				else
				{
					CommonMath.Rotate(ref toCenter, m_angle);
				}
				toCenter.Normalize();
				target.ToCenter = toCenter;
                target.Push(toCenter * distance);
			}
		}
	}
}
