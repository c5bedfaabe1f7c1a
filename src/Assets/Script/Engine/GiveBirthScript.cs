/*
 * Spawns child creatures for an owning creature from per-child settings. The settings come from
 * either the component's own list or the support set currently active in the engine repository.
 * SetOwner must run before any spawn, since it supplies the parent and the list of tracked
 * children. The public entry points start one delayed coroutine per requested child; that
 * coroutine checks that the parent is alive and below the concurrency cap, allocates a network ID,
 * builds the child through the synchronous GiveBirth overload, and then applies optional stat
 * percentages. OnDead later applies each tracked child's parent-death option.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

namespace Assets.Script.Engine
{
	public class GiveBirthScript : MonoBehaviour
	{
		public GiveBirthInfo[] m_infos;

		private CreatureScript m_creature;

		public int m_maxConcurrentCount = 10;

		private List<CreatureScript> m_children;

		private void Awake()
		{
			for (int i = 0; i < this.m_infos.Length; i++)
			{
				GiveBirthInfo giveBirthInfo = this.m_infos[i];
				// For each pooled child, one instance is rented far away with its NavMesh agent
				// turned off and returned at once with destroyNow. This ensures the prefab's pool
				// already holds an idle instance before the first real spawn.
				if (giveBirthInfo.m_usePooling)
				{
					GameObject childObject = GameObjectPool.Instantiate(giveBirthInfo.m_child, new Vector3(10000f, 0f, 0f), Quaternion.identity, true);
					CreatureScript child = childObject.GetComponent<CreatureScript>();
					child.SetEnableNavMeshAgent(false);
					GameObjectPool.Destroy(childObject, true, true);
				}
			}
		}

		public void SetOwner(CreatureScript owner)
		{
			this.m_creature = owner;
			this.m_children = new List<CreatureScript>();
		}

		/// <summary>
		/// Runs only when the parent is under local control and a support set is active; every
		/// entry in that set starts with its own delay.
		/// </summary>
		public void SupportGiveBirth(bool overrideLocation = false, Vector3 overridePos = default(Vector3), Quaternion overrideRot = default(Quaternion), int incOffenceManPercent = 0, int incDefenceManPercent = 0, int incMaxHpManPercent = 0, int incAttackSpeedManPercent = 0)
		{
			GiveBirthInfo[] infos = this.GetInfos(true);
			if (infos == null || infos.Length == 0)
			{
				return;
			}
			if (this.m_creature.IsUnderMyControl)
			{
				for (int i = 0; i < infos.Length; i++)
				{
					GiveBirthInfo giveBirthInfo = infos[i];
					base.StartCoroutine(this.GiveBirth(i, true, giveBirthInfo.m_delay, overrideLocation, overridePos, overrideRot, incOffenceManPercent, incDefenceManPercent, incMaxHpManPercent, incAttackSpeedManPercent));
				}
			}
		}

		/// <summary>
		/// Allowed when the parent is under local control or the engine syncs to the village
		/// server; indices outside the own list are skipped.
		/// </summary>
		public void GiveBirth(int[] indices, bool overrideLocation = false, Vector3 overridePos = default(Vector3), Quaternion overrideRot = default(Quaternion), int incOffenceManPercent = 0, int incDefenceManPercent = 0, int incMaxHpManPercent = 0, int incAttackSpeedManPercent = 0)
		{
			if (!this.m_creature.IsUnderMyControl && Engine.Instance.HasToSync != SyncTo.VillageServer)
			{
				return;
			}
			foreach (int index in indices)
			{
				if (!this.CheckIndex(index, false))
				{
					continue;
				}
				GiveBirthInfo giveBirthInfo = this.GetInfos(false)[index];
				base.StartCoroutine(this.GiveBirth(index, false, giveBirthInfo.m_delay, overrideLocation, overridePos, overrideRot, incOffenceManPercent, incDefenceManPercent, incMaxHpManPercent, incAttackSpeedManPercent));
			}
		}

		/// <summary>
		/// Fast path when below the cap; otherwise destroyed and dead children are pruned before
		/// recounting. Example: cap 10 with 10 tracked, 3 of them dead, leaves 7 and allows the
		/// spawn.
		/// </summary>
		private bool CheckMaxConcurrentCount()
		{
			if (this.m_children.Count < this.m_maxConcurrentCount)
			{
				return true;
			}
			List<CreatureScript> aliveChildren = new List<CreatureScript>();
			foreach (CreatureScript creatureScript in this.m_children)
			{
				if (Util.IsNull(creatureScript))
				{
				}
				else
				{
					if (creatureScript.IsDead)
					{
						continue;
					}
					aliveChildren.Add(creatureScript);
				}
			}
			this.m_children.Clear();
			this.m_children = aliveChildren;
			return this.m_children.Count < this.m_maxConcurrentCount;
		}

		private IEnumerator GiveBirth(int index, bool isSupportSkill, float delay, bool overrideLocation, Vector3 overridePos, Quaternion overrideRot, int additiveOffenceManPercent, int additiveDefenceManPercent, int additiveMaxHpManPercent, int additiveAttackSpeedManPercent)
		{
			yield return new WaitForSeconds(delay);
			if (this.m_creature.IsDead)
			{
				yield break;
			}
			if (!this.CheckMaxConcurrentCount())
			{
				yield break;
			}
			// Children spawned while syncing to the village server keep NetID.Invalid, which makes
			// the netID-valid argument to InitCreature false.
			NetID childNetID = NetID.Invalid;
			if (Engine.Instance.HasToSync != SyncTo.VillageServer)
			{
				childNetID = new NetID(Engine.Instance.GetDynamicCreatureNetID());
			}
			CreatureScript creature = this.GiveBirth(childNetID, index, isSupportSkill, overrideLocation, overridePos, overrideRot);
			if (creature != null)
			{
				if (additiveOffenceManPercent != 0)
				{
					creature.Stat.TotalOffence.AddManPercent(additiveOffenceManPercent);
				}
				if (additiveDefenceManPercent != 0)
				{
					creature.Stat.TotalDefence.AddManPercent(additiveDefenceManPercent);
				}
				if (additiveMaxHpManPercent != 0)
				{
					creature.Stat.TotalMaxHp.AddManPercent(additiveMaxHpManPercent);
					// Refills HP after the max-HP bonus so the child starts at its raised maximum.
					creature.FillHpToMax();
				}
				if (additiveAttackSpeedManPercent != 0)
				{
					creature.Stat.AttackSpeed.AddManPercent(additiveAttackSpeedManPercent);
				}
			}
			yield break;
		}

		/// <summary>
		/// Synchronous spawn with no delay, cap check or stat bonus; returns null for an
		/// out-of-range index.
		/// </summary>
		public CreatureScript GiveBirth(NetID netID, int index, bool isSupportSkill, bool overrideLocation = false, Vector3 overridePos = default(Vector3), Quaternion overrideRot = default(Quaternion))
		{
			if (!this.CheckIndex(index, isSupportSkill))
			{
				return null;
			}
			GiveBirthInfo giveBirthInfo = this.GetInfos(isSupportSkill)[index];
			Vector3 spawnPosition;
			Quaternion spawnRotation;
			if (overrideLocation)
			{
				spawnPosition = overridePos;
				spawnRotation = overrideRot;
			}
			else
			{
				spawnPosition = this.m_creature.Position;
				spawnRotation = this.m_creature.transform.rotation;
				// If the named bone is not found, the parent's position and rotation stay in use.
				if (!string.IsNullOrEmpty(giveBirthInfo.m_boneLocation))
				{
					Transform bone = this.m_creature.GetBone(giveBirthInfo.m_boneLocation);
					if (bone != null)
					{
						spawnPosition = bone.position;
						spawnRotation = bone.rotation;
					}
				}
			}
			GameObject childObject;
			if (giveBirthInfo.m_usePooling)
			{
				childObject = GameObjectPool.Instantiate(giveBirthInfo.m_child, spawnPosition, spawnRotation, true);
			}
			else
			{
				childObject = (GameObject)UnityEngine.Object.Instantiate(giveBirthInfo.m_child, spawnPosition, spawnRotation);
			}
			CreatureScript child = childObject.GetComponent<CreatureScript>();
			// Turns the NavMesh agent back on, since the pooling warm-up in Awake leaves it off.
			child.SetEnableNavMeshAgent(true);
			if (child.m_isSpawnClimbing)
			{
				Util.PresetBeforeClimbingSpawn(child);
			}
			// The child takes the parent's level and elemental type.
			CreatureInfo info = new CreatureInfo(child.CreatureType, string.Empty, child.Name, child.ClassID, netID, child.Stat.m_maxHp, this.m_creature.Stat.Level, Exp.Zero, null, new SkillGrownID[0], new TimeOptionInfo[0], this.m_creature.ElementalType, new ElementalInfo[0]);
			if (giveBirthInfo.m_usePooling)
			{
				child.Validate(10000, true);
			}
			child.InitCreature(info, this.m_creature.IsUnderMyControl || Engine.Instance.HasToSync == SyncTo.VillageServer, false, this.m_creature.IsMyTeam, netID != NetID.Invalid, CreatureShaderUtil.LightQuality.OnePixelLight, false, false, true, this.m_creature.NetID.RawValue, null, true, giveBirthInfo.m_killChildrenOption, false);
			if (Engine.Instance.HasToSync == SyncTo.GameServer)
			{
				// The packet carries the parent ID, the child ID and the index, but not whether
				// the index refers to the support set.
				this.m_creature.SendPacket(new GiveBirthPacket(this.m_creature.NetID, netID, index));
			}
			child.InitAI();
			if (!giveBirthInfo.m_doNotSpawn)
			{
				// The offset is turned into world space by this transform's rotation and scale and
				// added to the spawn point. Yaw is the parent's RotationY plus the delta, not
				// spawnRotation. Example: offset (0,0,2) on an unscaled transform facing +X gives
				// spawn point + (2,0,0).
				child.Spawn(base.transform.localToWorldMatrix.MultiplyVector(giveBirthInfo.m_locationOffset) + spawnPosition, this.m_creature.RotationY + giveBirthInfo.m_rotationDelta, child.DealsWhenSpawn, null, false, false);
			}
			child.HitIgnoreTargets.Clear();
			// The child's hit-ignore list is replaced by a copy of the parent's.
			child.HitIgnoreTargets.AddRange(this.m_creature.HitIgnoreTargets);
			// Null until SetOwner runs; children spawned before that are not tracked for the cap
			// or for OnDead.
			if (this.m_children != null)
			{
				this.m_children.Add(child);
			}
			return child;
		}

		private bool CheckIndex(int index, bool isSupportSkill)
		{
			GiveBirthInfo[] infos = this.GetInfos(isSupportSkill);
			return index >= 0 && index < infos.Length;
		}

		/// <summary>
		/// Support infos come from the engine's activated support set and are null when none is
		/// active.
		/// </summary>
		private GiveBirthInfo[] GetInfos(bool isSupportSkill)
		{
			if (isSupportSkill)
			{
				SupportGiveBirthSet activatedSet = Engine.Instance.SupportGiveBirthRepository.ActivatedSet;
				if (activatedSet == null)
				{
					return null;
				}
				return activatedSet.m_infos;
			}
			else
			{
				return this.m_infos;
			}
		}

		/// <summary>
		/// Children set to Die are killed and DestroyImmediately ones are removed at once; other
		/// options leave the child alone, and destroyed children are skipped.
		/// </summary>
		public void OnDead()
		{
			foreach (CreatureScript creatureScript in this.m_children)
			{
				if (Util.IsNull(creatureScript))
				{
				}
				else
				{
					KillChildrenOption whenParentDie = creatureScript.WhenParentDie;
					if (whenParentDie != KillChildrenOption.Die)
					{
						if (whenParentDie == KillChildrenOption.DestroyImmediately)
						{
							creatureScript.DestroyNow(true);
						}
					}
					else
					{
						creatureScript.Die(DefeatType.None, null, true, true, true);
					}
				}
			}
		}
	}
}
