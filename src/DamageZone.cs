/*
 * Trigger volume that damages creatures and hits crash objects touching it for a short lifetime
 * after it is enabled. Each contact goes through ProcessHit, which checks the target filter and a
 * per-target cooldown kept in two hit-history dictionaries measured in zone time. Creature damage
 * is applied only by the client that controls the creature, and crash hits only by the host. When
 * m_lifeTime runs out, the zone disables itself, which also clears its timer and histories.
 */
using System.Collections.Generic;

using UnityEngine;

using ServerLibrary.Packets;
using Assets.Script.Engine;

public class DamageZone : MonoBehaviour
{
	public bool m_enabled = true;

	public float m_lifeTime = 0.1f;
	/// <summary>
	/// Minimum zone time between hits on the same target. With the defaults, 10 against a 0.1
	/// lifetime, each target is hit at most once per enable.
	/// </summary>
	public float m_intervalTime = 10;
	public int m_damage = 10;
	public bool m_useDamageHpPercent;
	public int m_damageOfMaxHpPercent;
	
	public DefeatType m_defeatType;	//이 데미지 구역으로 쓰러지면 어떻게 넘어질 것인가 (짤막하게 넘어짐, 계속 앞으로 굴러감)
	public GroggyType m_groggyType; //이 데미지 구역으로 인해 그로기 되는 경우 어떤 그로기를 수행할 것인가

	public AttackTable.CameraQuake m_cameraQuake;
	
	public enum DamageTarget
	{
		All,
		Monster,
		Player,
		Creatures,	// Monsters + Player
		Crash,		// Except creature
	};
	public DamageTarget m_damageTarget;
	public bool m_killRecording;

	public bool m_canNotDamageInvincible;
	
	private float m_elapsedTime;

	private readonly Dictionary<int, float> m_hitHistory = new Dictionary<int, float>(); //크리쳐 InstanceID : LastDamageTime
	private readonly Dictionary<NetID, float> m_destoyableHitHistory = new Dictionary<NetID, float>(); //파괴 오브젝트 NetID : LastDamageTime

	void Awake()
	{
		gameObject.layer = LayerMask.NameToLayer("Deal");	
	}

	void Start()
	{
		// The quake plays only when the camera's spring target is within the quake's range at
		// start.
		float distance = CommonMath.GetDistance(Engine.Instance.Camera.SpringTargetPosition, transform.position);
		
		if (distance < m_cameraQuake.RangeInPlayer)
		{
			Engine.Instance.Camera.Quake(m_cameraQuake);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// CharacterController colliders are skipped, so only the creature's other colliders
		// register hits.
		if(other is CharacterController)
		{
			return;
		}
		
		ProcessHit(other);
	}

	void OnTriggerStay(Collider other)
	{
		if(other is CharacterController)
		{
			return;
		}
		
		ProcessHit(other);
	}	

	private void ProcessHit(Collider other)
	{
		if (m_enabled == false)
		{
			return;
		}
		
		ProcessHitCreature(other);
		ProcessHitCrash(other);
	}

	void ProcessHitCreature(Collider other)
	{
		CreatureScript creature = GetHitTarget(other);
		if (Util.IsNull(creature))
		{
			return;
		}	

		// Damage is applied only on the client that controls the creature, so each hit is counted
		// once.
		if (creature.IsUnderMyControl == false)
		{
			return;
		}
		
		if (m_canNotDamageInvincible && creature.IsInvincible)
		{
			return;
		}
		
		if (CanHitCreature(creature))
		{	
			int damage = m_damage;
			if (m_useDamageHpPercent)
			{
				// Example: max HP 1000 and 25 percent give 250, cast down to an int.
				damage = (int)(creature.Stat.TotalMaxHp.Int * m_damageOfMaxHpPercent/100f);
			}
			
			creature.OnDamaged(damage, AttackTable.AttackPriority.Normal, m_defeatType
			                   , m_groggyType
			                   , null
			                   , m_killRecording);

			// Stores the zone time of the hit, keyed by the creature's instance ID, for the
			// cooldown in CanHitCreature.
			m_hitHistory[creature.InstanceID] = m_elapsedTime;
		}
	}

	void ProcessHitCrash(Collider other)
	{
		if (Engine.Instance.IsHost == false)
		{
			return;
		}
		
		CrashScript crash = GetHitCrash(other);
		if (crash == null)
		{
			return;
		}
		
		if (CanHitCrash(crash))
		{
			// The local player is passed as the one who hit the crash object.
			crash.Hit(Engine.Instance.Player, false, 0, null, null);
			
			m_destoyableHitHistory[crash.NetID] = m_elapsedTime;
		}	
	}

	void Update()
	{
		if (m_enabled == false)
		{
			return;
		}

		m_elapsedTime += Time.deltaTime;
		if (m_elapsedTime >= m_lifeTime)
		{
			SetEnabled(false);
		}
	}

	/// <summary>
	/// Enabling or disabling both reset the timer and clear the histories, so re-enabling restarts
	/// the lifetime and allows immediate hits.
	/// </summary>
	public void SetEnabled(bool _enabled)
	{
		m_enabled = _enabled;
		Initialize();
	}

	private void Initialize()
	{
		m_elapsedTime = 0;
		m_hitHistory.Clear();
		m_destoyableHitHistory.Clear();
	}

	CreatureScript GetHitTarget(Collider other)
	{
		CreatureScript creature = null;
		if (other.CompareTag("Creature"))
		{
			creature = other.gameObject.GetComponent<CreatureScript>();
		}
		
		if (Util.IsNull(creature))
		{
			return null;
		}
		
		return creature;
	}

	CrashScript GetHitCrash(Collider other)
	{
		if (CheckCrashTarget() == false)
		{
			return null;
		}
		
		CrashScript crash = null;
		crash = other.gameObject.GetComponent<CrashScript>();
		
		return crash;
	}

	bool CheckCrashTarget()
	{
		if (m_damageTarget == DamageTarget.All
		    || m_damageTarget == DamageTarget.Crash)
		{
			return true;
		}
		
		return false;
	}

	public bool CanHitCreature(CreatureScript target)
	{
		if (CheckCreatureTarget(target) == false)
		{
			return false;
		}

		int key = target.InstanceID;

		float time;
		// The gap must be strictly greater than m_intervalTime; a target never hit before is
		// always allowed.
		if (m_hitHistory.TryGetValue(key, out time))
		{
			float elapsed = m_elapsedTime - time;
			if (elapsed > m_intervalTime)
			{
				return true;
			}
			
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Creatures means any type except Statue; Player accepts Player and Friend; Monster accepts
	/// Monster, SemiBossMonster and bosses; Crash accepts no creature.
	/// </summary>
	bool CheckCreatureTarget(CreatureScript target)
	{
		if (m_damageTarget == DamageTarget.All)
		{
			return true;
		}
		else if (m_damageTarget == DamageTarget.Creatures)
		{
			if (target.CreatureType == CreatureType.Statue)
			{
				return false;
			}
			
			return true;
		}
		else if (m_damageTarget == DamageTarget.Player) 
		{
			if (target.CreatureType == CreatureType.Player)
			{
				return true;
			}
			if (target.CreatureType == CreatureType.Friend)
			{
				return true;
			}
		}
		else if (m_damageTarget == DamageTarget.Monster)
		{
			if (target.CreatureType == CreatureType.Monster)
			{
				return true;
			}
			if (target.CreatureType == CreatureType.SemiBossMonster)
			{
				return true;
			}
			if (CreatureTypeHelper.IsBoss(target.CreatureType))
			{
				return true;
			}
		}

		return false;
	}
	
	public bool CanHitCrash(CrashScript crash)
	{
		// Only crash objects whose m_crashAgent is All can be hit by a zone.
		if (crash.m_crashAgent != CrashScript.CrashAgent.All)
		{
			return false;
			}
			
		NetID key = crash.NetID;
		float time;
		if (m_destoyableHitHistory.TryGetValue(key, out time))
		{
			float elapsed = m_elapsedTime - time;
			if (elapsed > m_intervalTime)
			{
				return true;
			}
			
			return false;
		}
		
		return true;
	}
}
