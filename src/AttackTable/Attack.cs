using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using System;
using UnityEngine;
using Assets.Script;


namespace AttackTable
{
	[Serializable]
	public class Attack
	{

		// === 공격정보 ===
		public string				Name;					//	공격 이름
		/// <summary>
		/// Attack definition data edited in the inspector. When attributes show fields only while
		/// the named flag is true.
		/// </summary>
		public OptionGroup			OptionGroup;			//	장착시키는 특성 그룹, 0은 장착시키지 않음
		public AttackPriority		Priority;				//	공격의 우선순위
		public float				MinRange;				//	공격 범위 (최소 거리)
		public float				Range;					//	공격 범위 (최대 거리)
		public int					AnglePossible;			//	공격 범위 (각도)
		public bool					NotAvoidedMiss;			// 회피 판정 할 것인지 여부.
		public float				InvincibleDamageRateWhenPvp = 1;		// 무적일때 피격시 데미지 비율
		public float				InvincibleDamageRateWhenGuildBattle = 1;		// 무적일때 피격시 데미지 비율
		public float				InvincibleDamageRateWhenGuildWarFare = 1;		// 무적일때 피격시 데미지 비율
		/// <summary>
		/// Hits on an invincible target take this rate. Tower defaults to 10%, the other modes to
		/// full damage.
		/// </summary>
		public float				InvincibleDamageRateWhenInfinityTower = 0.1f;		// 무적일때 피격시 데미지 비율
		public bool					Invincible;				//	공격 중에 무적인지 여부
		public bool					AbsoluteInvincible;		//	공격 중에 무적인지 여부(무적상태가 절대무적인지 체크) - 캡틴 라이징 스매시에서 공격 중 무적상태 판정이 두개로 나뉨(첫h 무적/두h 아님)
		public bool					IsCharging;				//	이 스킬이 차징기인지 여부
		[When("IsCharging", true)]
		public float				ChargingTime;			//	이 스킬이 차징기라면 차징 시간을 선택한다. 이 차징 시간은 NonStop으로 진행된다. (Pause에 구애받지 않음)
		[When("IsCharging", true)]
		public string				ChargingStartAnimationName;	//	차징 최초로 들어갈때 재생되는 애니메이션 이름
		[When("IsCharging", true)]
		public string				ChargingLoopAnimationName;//	차징 애니메이션이 재생된 후에 계속 루프로 재생되는 애니메이션 이름

		public bool				UseCameraAttach;	//	카메라 붙이기 기능을 사용하는가?
		[When("UseCameraAttach", true)]
		public CameraAttachCondition CameraAttachCondition;	//	카메라 붙이기 시작하는 조건
		[When("UseCameraAttach", true)]
		public CreatureStates.CameraAttachmentForAttack.AttachmentInfo CameraAttachInfo;	//	카메라 붙이기 정보 세부

		public bool					UseCameraAnimation;		// 애니메이션을 사용할것인지 여부
		[When("UseCameraAnimation", true)]
		public AnimationClip		CameraAnimation;		// 카메라에 적용할 애니메이션.
		[When("UseCameraAnimation", true)]
		public float CameraFadeTime = 0.3f;

		public bool					PinCameraTarget;
		[When("PinCameraTarget", true)]
		public float				PinCameraTargetStartTime;
		[When("PinCameraTarget", true)]
		public float				PinCameraTargetEndTime;
		public bool					KeepComboValidTime;		//	지정시간 경과 전에 재녹화를 할 수 없도록 설정
		public bool					SmartRotateDelta;		//	동적 회전 델타 처리를 수행할까 아닐까?
		public float				AnimationSpeedRate = 1;	//	공격 애니메이션의 기본 재생 속도 비율을 설정한다. (선딜/후딜에 차이를 주고자 할때 사용)

		public bool					DamageDivide;			//	여러개의 스킬로 분리 되었는지 여부
		[When("DamageDivide", true)]
		public float				DamageAdjustPercent = 100f;

		public Material CoverMaterial;
		public int		CoverMaterialPriority;				// 캡틴-라이징 스매쉬를 처리하려다 보니 CoverMaterial - priority 기능이 필요해졌다.

		public GameObject Effect;
		[AssetBundlePath(typeof(GameObject))]
		public string EffectPath;

		public bool NullifyTargetInvincible = false;			// 타겟의 무적을 무시한다.
		public bool DisableSmashWarningTextTable = false;		// 보스가 이 스킬을 사용했을때, WarningTextTable을 사용하지 않음

		public float NonInvincibleAttackRadius;			// 무적 상대를 공격할 경우 스킬 자체는 빗나가게 되더라도 이펙트만은 보일 수 있도록 조치 (python 코드 연계)
		public BuffAttribute BuffAttributeMask;

		public bool				SkipFpsCamera;	// 발사 당시 FPS 뷰 카메라 효과를 리셋한다

		public bool IsNullifyTargetInvincible { get { return NullifyTargetInvincible; } }

		public Hit[] Hits;

		/// <summary>
		/// Both properties scan Hits on every call and expect Hits to be non-null.
		/// </summary>
		public bool HasWaitHit
		{
			get
			{
				foreach(var hit in Hits)
				{
					if(hit.WaitEvent)
						return true;
				}

				return false;
			}
		}

		public bool HasDetachHit
		{
			get
			{
				foreach(var hit in Hits)
				{
					if(hit.DetachEvent)
						return true;
				}

				return false;
			}
		}
		
		/// <summary>
		/// The adjust percent applies only when DamageDivide is set. Otherwise damage is left at
		/// 100%.
		/// </summary>
		public float GetDamageAdjustPercent ()
		{
			if ( DamageDivide )
				return DamageAdjustPercent;
			else
				return 100f;
		}
	}

	public static class WhenEnemyGuardHelper
	{
		/// <summary>
		/// Breaking and ignoring a guard both count as getting through it.
		/// </summary>
		public static bool IsGuardBreakable(this WhenEnemyGuard whenEnemyGuard)
		{
			if(whenEnemyGuard == WhenEnemyGuard.BreakGuard)
				return true;

			if(whenEnemyGuard == WhenEnemyGuard.IgnoreGuard)
				return true;

			return false;
		}
	}

	[Serializable]
	public struct Mask
	{
		public byte Index;
		public byte Level;

		public Mask(byte index, byte level)
		{
			Index = index;
			Level = level;
		}

		/// <summary>
		/// Parses "index-level", e.g. "3-2" gives index 3 and level 2. A wrong shape or bad index
		/// gives an all-zero mask, and a bad level keeps the index with level 0.
		/// </summary>
		public static Mask Parse(string masksString)
		{
			string [] indexLevel = masksString.Split('-');
			if(indexLevel.Length != 2)
				return new Mask();

			byte index;
			if(!byte.TryParse(indexLevel[0], out index))
				return new Mask();

			byte level;
			if(!byte.TryParse(indexLevel[1], out level))
				return new Mask(index, 0);

			return new Mask(index, level);
		}
	}

	[Serializable]
	public class SupportSkillNarrative
	{
		public int m_dialogTableID = 0;
		public string m_npcURL = string.Empty;
		public float m_lifeTime = 3;
	}

	[Serializable]
	public class SupportSkill
	{
		public Deal[] AirSupportDeals;
		public Deal[] SoldierSupportDeals;
		
		public SupportSkillNarrative[] AirSupportNarratives;
		public SupportSkillNarrative[] SoldierSupportNarratives;

		// 공중 지원 툴팁 ID
		public int AirSupportDialogID = -1;
		// 지상 지원 툴팁 ID
		public int SoldierSupportDialogID = -1;

		// 지원 스킬에 대한 이펙트
		public GameObject AirSupportEffect;
		public GameObject SoldierSupportEffect;
		public float SoldierSupportEffectDelay;

		// 보이스 사운드
		public string AirSupportAudioID;
		public string SoldierSupportAudioID;

		public AnimationClip AirSupportCameraClip;
		public float AirSupportCameraFadeInTime;
		public float AirSupportCameraFadeOutTime;
		public string AirSupportCameraTargetBoneName;

		public AnimationClip SoldierSupportCameraClip;
		public float SoldierSupportCameraFadeInTime;
		public float SoldierSupportCameraFadeOutTime;
		public string SoldierSupportCameraTargetBoneName;

		/// <summary>
		/// Index 1 selects the soldier support. Every other index, including 0, falls back to the
		/// air support.
		/// </summary>
		public void GetSoidierSupport(int supportSkillIndex, out SupportSkillNarrative[] narratives, out int dialogID)
		{
			switch (supportSkillIndex) {
				case 1:
					narratives = SoldierSupportNarratives;
					dialogID = SoldierSupportDialogID;
					break;

				default:
					narratives = AirSupportNarratives;
					dialogID = AirSupportDialogID;
					break;
			}
		}
	}

}
