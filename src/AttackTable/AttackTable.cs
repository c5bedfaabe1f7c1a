/*
 * Serializable data types that describe one attack. A Hit holds animation, movement control,
 * slow-motion, pause, camera, trail, hide and cancel settings, plus the Deals it applies. Each
 * Deal holds timing, defeat, groggy, buff and damage-scaling values. Many fields carry When or
 * ExceptWhen attributes that name another field and a value. The runtime logic sits in
 * CameraQuake, where OnDealInitialize has to run before a deal's OnHit calls so that the
 * once-per-deal flag starts cleared, and in small helpers for damage percent, button type and hide
 * times.
 */
using UnityEngine;
using Assets.Script.Engine;

namespace AttackTable
{
    [System.Serializable]
    public class Hit
    {
        [HideInInspector]
        public string Name;

        public string AnimationName;
        public string ReturnAnimation;
        public bool CrossfadeAnimation = true;

        public Mask Mask;

        public bool UseSealAttribute;
        public BuffAttribute SealAttribute;

        public bool CheckDistanceWithCollider;

        public float MinSpacing = 1.5f;

        public ControlType ControlType;

        public float ControlSpeed;

        [When("ControlType", ControlType.Climbing)]
        public Vector3 TeleportOffset;

        [When("ControlType", ControlType.PushMonsterArea)]
        public float WorldRotation;

        [When("ControlType", new int[] { 1, 3, 6, 7, 10, 16 })]
        public bool RotateWhenPush;

        [When("ControlType", ControlType.Charging)]
        public bool InverseRotateY;

        public float TargetSearchRange;

        public bool DashForAttack;
        [When("DashForAttack", true)]
        public float DashSpeed;
        [When("DashForAttack", true)]
        public float MaxDistancDashForAttack;

        public HitSlow Slow;
        [When("Slow", HitSlow.Start)]
        public float SlowStart;
        [When("Slow", new int[] { (int)HitSlow.Start, (int)HitSlow.Hit, (int)HitSlow.Kill })]
        public float SlowDuration;
        [When("Slow", new int[] { (int)HitSlow.Start, (int)HitSlow.Hit, (int)HitSlow.Kill })]
        public float SlowFadeoutTime;
        [When("Slow", new int[] { (int)HitSlow.Start, (int)HitSlow.Hit, (int)HitSlow.Kill })]
        [Range(0f, 1f)]
        public float SlowScale;

        [When("Slow", new int[] { (int)HitSlow.Hit, (int)HitSlow.Kill })]
        [Tooltip("정해진 순서의 hit혹은kill 일때만 Slow. 0이하면 hit혹은kill일때 매번 Slow")]
        public int SlowCounting = -1;

        public bool AnimationPause;

        [When("AnimationPause", true)]
        public float PauseTime;

        [When("AnimationPause", true)]
        public bool AnimationPauseOnce;

        public bool DisableHitQuake;

        public bool UseCameraAnimation;

        [When("UseCameraAnimation", true)]
        public AnimationClip CameraAnimation;

        [When("UseCameraAnimation", true)]
        public float CameraFadeTime = 0.3f;

        // 루프를 켜면, 마지막 프레임에서 1프레임 쉬고 , 처음 프레임으로 다시 돌아감
        // 1프레임이 안되는 시간 빈탐이 발생함.
        // 그 시간 동안 판정이 체크 되어짐.
        // 즉, 한대만 판정되어야 하는데 두대가 판정될 수 있으니, 필요 할 때만 루프를 켜자.
        public bool Loop;

        public WhenEnemyGuard WhenEnemyGuard;

        public bool TrailDisable;

        public float GuardDestoryAttackAvoidDelay;

        public bool DisableCounterAttack;

        public float CanCancelAfter;
        public AfterImageElement[] AfterImages;

        public bool RotateToDealPosition;

        public float StiffTiming;

        public bool CommandSkill;
        [When("CommandSkill", true)]
        public CommandSkillCondition CommandSkillCondition;
        
        /// <summary>
        /// Initialised to an empty array, so code that loops over it finds no entries rather than
        /// null when nothing is set; HideTimes below works the same way.
        /// </summary>
        public TrailTarget [] TrailTargets = new TrailTarget[0];

        [Header("Use Hit End Option Instead")]
        public bool StopWhenNoHit;

        public HitEndOption HitEndOption;

        public bool StopComboOnEndTime;

        public bool DisableAvoidance;

        public SpecialHit SpecialHit;
        
        [When("SpecialHit", SpecialHit.GiveBirthElesis)]
        public int[] GiveBirthIndex;

        public bool DamageDivide;
        [When("DamageDivide", true)]
        public float DamageAdjustPercent = 100;

        public bool ShowTargetWarningEffect;

        public HideTime[] HideTimes = new HideTime[0];

        public bool WaitEvent;
        public bool DetachEvent;
        public float MaxDetachTime;
        public float MinDetachTime;
        public DetachSkillCooltime[] DetachSkillCooltimes;

        public bool Invincible;
        public bool AbsoluteInvincible;

        public bool HasRandomSeed;
        public bool CanNotChangeRaidTarget;
        public bool TargetDefeatByAttackerDir = true;

        public Deal[] Deals;

        public float GetDamageAdjustPercent()
        {
            // Returns 100 whenever DamageDivide is off, whatever DamageAdjustPercent holds. With
            // DamageDivide on and the default of 100 the result does not change, so only an edited
            // value such as 50 alters it.
            return DamageDivide ? DamageAdjustPercent : 100f;
        }
    }

    [System.Serializable]
    public class TrailTarget
    {
        public WeaponBoneType m_bone;
        public float m_trailStartTime;

        public float m_trailEndTime = 10000f;

        public bool m_linkNext;

        public TrailTarget(WeaponBoneType bone, float startTime, float endTime, bool linkNext)
        {
            this.m_bone = bone;
            this.m_trailStartTime = startTime;
            this.m_trailEndTime = endTime;
            this.m_linkNext = linkNext;
        }
    }

    [System.Serializable]
    public class HideTime
    {
        /// <summary>
        /// Holds 1/30, the length of one frame at 30 frames per second, so multiplying a frame
        /// count by it gives seconds. For example, frame 45 becomes 1.5 s, and the 10000-frame
        /// default end becomes about 333.3 s.
        /// </summary>
        private const float FramePerSec = 1 / 30f;

        public float m_hideStartFrame;

        public float m_hideEndFrame = 10000f;

        public HideTime(float startFrame, float endFrame)
        {
            this.m_hideStartFrame = startFrame;
            this.m_hideEndFrame = endFrame;
        }

        public float HideStartTime{ get {return m_hideStartFrame * FramePerSec;} }
        public float HideEndTime{ get {return m_hideEndFrame * FramePerSec;} }
    }

    [System.Serializable]
    public class BuffInfo
    {
        /// <summary>
        /// None is an alias of Start, so both have the value 0 and compare equal. The field below
        /// starts at FirstHit instead.
        /// </summary>
        public enum DealFromBuffCondition
        {
            Start,                                  // StartBuff
            FirstHit,                                // OnFirstHitBuff
            EveryHit,                                  // OnEveryHitBuff
            None = Start,
        }

        public int m_buffProbabilityPerTT;
        //버프할 대상 찾는 Range
        public float m_buffRange;
        public int m_buffTypeID = -1;
        //버프할 대상의 몬스터 레벨과 해당 값을 곱해주기때문에 10000이 default;
        public int m_buffLevelPerTT = 10000;
        //버프대상
        public BuffTarget m_buffTarget = BuffTarget.From;
        //버프대상할 몬스터
        [BuffTargetMask]
        public BuffTargetMask m_buffTargetMask = BuffTargetMask.Player | BuffTargetMask.Monster | BuffTargetMask.SemiBossMonster | BuffTargetMask.BossMonster | BuffTargetMask.RaidBossMonster | BuffTargetMask.ChapterBossMonster;

        public DealFromBuffCondition m_fromBuffCondition = DealFromBuffCondition.FirstHit;

        /// <summary>
        /// Compares against BuffTypeID.Invalid's raw value rather than the -1 literal the field is
        /// initialised to.
        /// </summary>
        public bool InvalidBuff { get { return this.m_buffTypeID == BuffTypeID.Invalid.RawValue; } }
    }

    [System.Serializable]
    public class Deal
    {
        [HideInInspector]
        public string Name;

        public string Comment;
        public Mask Mask;
        public DefeatType m_defeat;
        public GroggyType m_groggyType;
        //그로기 치명타 높이에서 추가로 적용되는 퍼센트
        [Range(0, 100)]
        public int m_additionalGroggyPercent;

        public GameObject DealType;

        public float Time;
        public float MaintainTime;

        [When("m_defeat", (int)DefeatType.FlyingDefeat)]
        public float m_flyingTimeRate;
        [When("m_defeat", (int)DefeatType.FlyingDefeat)]
        public float m_flyingMaxHeight;
        [When("m_defeat", (int)DefeatType.FlyingDefeat)]
        public bool m_isFlyingSmash;

        /// <summary>
        /// The buff fields below repeat BuffInfo's layout for each deal. Each one is tagged
        /// ExceptWhen with m_buffTypeID at -1, the same -1 that m_buffTypeID starts at.
        /// </summary>
        [ExceptWhen("m_buffTypeID", -1)]
        public int m_buffProbabilityPerTT;

        public int m_buffTypeID = -1;

        [ExceptWhen("m_buffTypeID", -1)]
        public int m_buffLevelPerTT = 10000;

        [ExceptWhen("m_buffTypeID", -1)]
        public BuffTarget m_buffTarget;

        [ExceptWhenBuffTargetMask("m_buffTypeID", -1)]
        public BuffTargetMask m_buffTargetMask = BuffTargetMask.Player | BuffTargetMask.Monster | BuffTargetMask.SemiBossMonster | BuffTargetMask.BossMonster | BuffTargetMask.RaidBossMonster | BuffTargetMask.ChapterBossMonster;

        [ExceptWhen("m_buffTypeID", -1)]
        public BuffInfo.DealFromBuffCondition m_fromBuffCondition = BuffInfo.DealFromBuffCondition.FirstHit;
        /// <summary>
        /// Unity's serializer does not store auto-properties, so this value exists only at runtime.
        /// </summary>
        public int RandomSeed { get; set; }

        [ExceptWhen("m_buffTypeID", -1)]
        public float m_buffRange;

        public bool DamageDivide;
        /// <summary>
        /// Unlike Hit's field, this one has no initializer. Turning DamageDivide on without setting
        /// it makes GetDamageAdjustPercent return 0.
        /// </summary>
        [When("DamageDivide", true)]
        public float DamageAdjustPercent;

        public float RotationY;
        public bool DoNotKill;
        public Vector3 PositionOffset;

        [Header("Use this carefully")]
        public bool MultiplyByEnemyCount;

        /// <summary>
        /// The parameterless constructor is declared alongside this one because declaring any
        /// constructor removes the implicit default constructor.
        /// </summary>
        public Deal( float time )
        {
            Time = time;
        }

        public Deal()
        {
        }

        public float GetDamageAdjustPercent()
        {
            return DamageDivide ? DamageAdjustPercent : 100f;
        }
    }

    [System.Serializable]
    public class ButtonMapping
    {
        public int Skill1;
        public int Skill2;
        public int GroggyDown;
        public int Groggy;
        public int Groggy2;
        public int RidableDead;
        public int RageSkill;
        public int AvoidSkill;
        public int StrikerOutSkill;
        public int StrikerInSkill;
        public Vector3 StrikerInPositionOffset;
        public float StrikerInRotationYOffset;

        /// <summary>
        /// Builds a new two-element array on every read, in the order GetButtonType maps: index 0
        /// is Skill1 and index 1 is Skill2.
        /// </summary>
        public int[] SkillIDs { get { return new int[] { Skill1, Skill2 }; } }

        /// <summary>
        /// Any index other than 0 or 1, including negative values, maps to None.
        /// </summary>
        public static CombatButtonType GetButtonType( int index )
        {
            switch (index)
            {
                case 0: return CombatButtonType.Skill1;
                case 1: return CombatButtonType.Skill2;
                default: return CombatButtonType.None;
            }
        }
    }

    [System.Serializable]
    public class CameraQuake
    {
        public enum OnHitOption
        {
            Once,               // 최초 Hit 한번만
            EveryHit,           // Hit 마다
        }

        public bool Enable;
        public bool FreezeX;
        public bool FreezeY;
        public bool FreezeZ;
        public bool EnableOnHit;
        public OnHitOption m_onHitOption;
        
        public float RangeInPlayer;
        public float MaintainTime;
        public float InterpolateTime;
        public float Power;
        public float Delay;

        /// <summary>
        /// Records whether Quake got past its team check since the last OnDealInitialize. OnHit
        /// uses it with the Once option to allow one quake per deal.
        /// </summary>
        public bool HitDirty { get; private set; }

        /// <summary>
        /// Clears HitDirty first. It then quakes at once only when the quake is enabled and not set
        /// to wait for hits; with EnableOnHit set, the quake is left to OnHit.
        /// </summary>
        public void OnDealInitialize(Assets.Script.Engine.CreatureScript attacker)
        {
            HitDirty = false;

            if (!this.Enable)
            {
                return;
            }

            if (this.EnableOnHit)
            {
                return;
            }

            this.Quake(attacker);
        }

        /// <summary>
        /// Does not read Enable, so EnableOnHit alone allows hit quakes. With Once, only the first
        /// call that reaches Quake's flag after OnDealInitialize shakes the camera; with EveryHit,
        /// each call does.
        /// </summary>
        public void OnHit(Assets.Script.Engine.CreatureScript attacker)
        {
            if (!this.EnableOnHit)
            {
                return;
            }

            if (this.m_onHitOption == OnHitOption.Once && this.HitDirty)
            {
                return;
            }

            this.Quake(attacker);
        }

        private void Quake(Assets.Script.Engine.CreatureScript attacker)
        {
            // Attackers of type My that are on the team but are not the local creature never shake
            // the camera. Because this returns before HitDirty is set, such a call does not use up
            // a Once quake.
            if (attacker.CreatureType == CreatureType.My && attacker.IsMySelf == false && attacker.IsMyTeam == true)
            {
                return;
            }

            HitDirty = true;

            // Measures from the camera's spring target to the attacker's position, minus its
            // Volume. For example, a distance of 10 and a Volume of 2 give 8, which quakes only
            // when RangeInPlayer is above 8.
            var distance = CommonMath.GetDistance(Assets.Script.Engine.Engine.Instance.Camera.SpringTargetPosition, attacker.Position) - attacker.Volume;
            if (distance < this.RangeInPlayer)
            {
                Assets.Script.Engine.Engine.Instance.Camera.Quake(this);
            }
        }
    }

    [System.Serializable]
    public class BasicCameraQuake
    {
        public float MaintainTime;
        public float Power;
    }

    [System.Serializable]
    public class CommandSkillCondition
    {
        public int CommandSkillID = 0;
        public float ButtonEnableTime;
    }

    [System.Serializable]
    public class ClimbingSpawnInfo
    {
        public string ClimbingAnimation;
        public string ClimbingEndAnimation;
        public string JumpingAnimation;
        public string LandingAnimation;

        public float ClimbingBelow;
        public Vector3 LandingPoint;
        [Range(0, 15)]
        public float Front;
        [Range(-15, 15)]
        public float LeftRight;

        public bool IsRandom;
        public Vector2 FrontMinMax;
        public Vector2 LeftRightMinMax;
        public Vector2 ClimbingBelowMinMax;

        public bool RandomRotationY;
    }
}
