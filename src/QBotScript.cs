/*
 * Forces the current stage to finish by killing enemies and activating everything still dormant.
 * ForceStageClear kills active enemies, then activates the stage manager, every
 * SpawnManager-tagged spawner and the event stage creatures. It then kills again so newly
 * activated enemies die too. ActionAllEnemies applies one action to each live, active enemy of the
 * player taken from the creature repository.
 */
using System;
using Assets.Script;
using Assets.Script.Engine;
using Assets.Script.Logic.Stage;
using UnityEngine;


public class QBotScript
{
	enum ActionOrder
	{
		Die,
		Groggy,
		GroggyDown,
		FullHp,
	}


	public static void ForceStageClear()
	{
		// Die All Monster
		ActionAllEnemies(ActionOrder.Die, true);

		// Stage Manager
		var smgr = GameObject.FindObjectOfType<StageManagerScript>();
		if (smgr != null)
		{
			smgr.ActivateAllForCheat();
		}

		// Find Spawn
		var mobSpawner = GameObject.FindGameObjectsWithTag("SpawnManager");
		if (mobSpawner != null)
		{
			// Activate Spawner
			foreach (var go in mobSpawner)
			{
				var script = go.GetComponent<MonsterSpawnManagerScript>();
				script.ActivateAllForCheat();
			}
		}

		// Event Stage
		var eventStageScripts = GameObject.FindObjectsOfType<EventStageScript>();
		foreach (var eventStageScript in eventStageScripts)
		{
			eventStageScript.ActivateCreatures();
		}

		// Die All Active
		ActionAllEnemies(ActionOrder.Die, true);
	}


	static void ActionAllEnemies(ActionOrder actionOrder, bool forceStageClear = false)
	{
		// Without a repository there are no creatures to act on.
		if (Assets.Script.Engine.Engine.Instance.CreatureRepository == null)
		{
			return;
		}

		foreach (var creatureScript in Assets.Script.Engine.Engine.Instance.CreatureRepository.ClonedTargets)
		{
			if (Util.IsNull(creatureScript))
			{
				continue;
			}

			if (!creatureScript.Activate)
			{
				continue;
			}

			if (creatureScript.IsDead)
			{
				continue;
			}

			// ExcludeToBeTarget creatures are skipped unless forceStageClear is true, so a forced
			// clear reaches them as well.
			if (creatureScript.ExcludeToBeTarget && forceStageClear == false)
			{
				continue;
			}
			
			if (Assets.Script.Engine.Engine.Instance.Player.IsEnemy(creatureScript) == false)
			{
				continue;
			}

			switch (actionOrder)
			{
				case ActionOrder.Die:
					// Tanks are put to sleep with TankDeepSleep instead of calling Die.
					if (creatureScript.CreatureType == CreatureType.Tank)
						creatureScript.TankDeepSleep();
					else
						creatureScript.Die(DefeatType.None, null, true, true, true);
					break;
				case ActionOrder.Groggy:
					{
						// Creatures that can never go groggy are skipped; continue moves on to the
						// next creature.
						if (creatureScript.GroggyInfo == GroggyInfo.NeverOccur)
						{
							continue;
						}

						bool isByDOTDamage;
						// Applies the Groggy type through OnDamaged with the player as attacker;
						// the out value is not used.
						creatureScript.OnDamaged(Engine.Instance.Player, 1, 100, 
							AttackTable.AttackPriority.Rare, DefeatType.None, GroggyType.Groggy, 100, 
							false, false, false, 
							out isByDOTDamage);
					}
					break;
				case ActionOrder.GroggyDown:
					{
						if (creatureScript.GroggyInfo == GroggyInfo.NeverOccur)
						{
							continue;
						}

						bool isByDOTDamage;
						creatureScript.OnDamaged(Engine.Instance.Player, 1, 100, 
							AttackTable.AttackPriority.Rare, DefeatType.None, GroggyType.GroggyDown, 100, 
							false, false, false, 
							out isByDOTDamage);
					}
					break;
				case ActionOrder.FullHp:
					creatureScript.FillHpToMax();
					break;
				default:
					// Reached only by a value outside the four declared actions.
					throw new ArgumentOutOfRangeException("actionOrder");
			}
		}
	}
}
