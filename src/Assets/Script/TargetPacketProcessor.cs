/*
 * Routes incoming network packets about creatures to handlers that look up the affected creature
 * by net ID and apply the packet's state or action to it. ProcessPacket switches on the packet ID,
 * casts the packet to its concrete type and calls a private handler, and an unmatched ID returns
 * false so the caller can tell it was not handled. Handlers resolve creatures through the engine's
 * creature repository and most return silently when the target is not found locally. Position
 * updates mostly go through SetPosition, which snaps large jumps or teleports and otherwise stores
 * the gap as a position offset. Request-type packets act only on the client that controls the
 * target.
 */
using System;

using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;
using System.Collections.Generic;
namespace Assets.Script
{
    public class TargetPacketProcessor
    {
        /// <summary>
        /// The cast in each case relies on the packet ID matching the concrete packet class; a
        /// mismatched pair throws InvalidCastException at the cast rather than reaching a handler.
        /// </summary>
        public bool ProcessPacket(IPacket packet)
        {
            switch(packet.ID)
            {
                case PacketID.Spawn:
					ProcessSpawnPacket((SpawnPacket)packet);
					return true;
				case PacketID.Revive:
					ProcessRevivePacket((RevivePacket)packet);
					return true;
                case PacketID.MoveDirection:
                    ProcessMoveDirectionPacket((MoveDirectionPacket)packet);
                    return true;
                case PacketID.Stand:
                    ProcessStandPacket((StandPacket)packet);
                    return true;
                case PacketID.Retreat:
                    ProcessRetreatPacket((RetreatPacket)packet);
                    return true;
                case PacketID.Advance:
                    ProcessAdvancePacket((AdvancePacket)packet);
                    return true;
				case PacketID.Threaten:
					ProcessThreatenPacket((ThreatenPacket)packet);
					return true;
                case PacketID.AttackStart:
                    ProcessAttackStartPacket((AttackStartPacket)packet);
                    return true;
                case PacketID.OnDamaged:
                    ProcessOnDamagedPacket((OnDamagedPacket)packet);
                    return true;
				case PacketID.RequestDamage:
					ProcessRequestDamagePacket((RequestDamagePacket)packet);
					return true;
                case PacketID.DealResult:
                    ProcessDealResultPacket((DealResultPacket)packet);
                    return true;
				case PacketID.FlyingDefeatResult:
					ProcessFlyingDefeatResultPacket((FlyingDefeatResultPacket)packet);
					return true;
				case PacketID.DeepSleep:
					ProcessDeepSleepPacket((DeepSleepPacket)packet);
					break;
				case PacketID.Dead:
                    ProcessDeadPacket((DeadPacket)packet);
                    return true;
                case PacketID.Falling:
                    ProcessFallingPacket((FallingPacket)packet);
                    return true;
                case PacketID.AttackSync:
                    ProcessAttackSyncPacket((AttackSyncPacket)packet);
                    return true;
                case PacketID.GuardStart:
                    ProcessGuardStartPacket((GuardStartPacket)packet);
                    return true;
				case PacketID.GuardCounter:
					ProcessGuardCounterPacket((GuardCounterPacket)packet);
					return true;
                case PacketID.Blocking:
                    ProcessBlockingPacket((BlockingPacket)packet);
                    return true;
                case PacketID.Blocked:
                    ProcessBlockedPacket((BlockedPacket)packet);
                    return true;
				case PacketID.ShieldBroken:
					ProcessShieldBrokenPacket((ShieldBrokenPacket)packet);
					return true;
                case PacketID.Turn:
                    ProcessTurnPacket((TurnPacket)packet);
                    return true;
                case PacketID.UseHpPotion:
                    ProcessUseHpPotion((UseHpPotionPacket)packet);
                    return true;
                case PacketID.UseMpPotion:
                    ProcessUseMpPotion((UseMpPotionPacket)packet);
                    return true;
				case PacketID.ChangeHpWithBuffPacket:
					ProcessChangeHpWithBuff((ChangeHpWithBuffPacket)packet);
					return true;
				case PacketID.GiveBirth:
					ProcessGiveBirth((GiveBirthPacket)packet);
					return true;
				case PacketID.AddBuff:
					ProcessAddBuffPacket((AddBuffPacket)packet);
					return true;
				case PacketID.RemoveBuff:
					ProcessRemoveBuffPacket((RemoveBuffPacket)packet);
					return true;
				case PacketID.RequestBuff:
					ProcessRequestBuffPacket((RequestBuffPacket)packet);
					return true;
				case PacketID.TriggerInvoke:
					ProcessTriggerInvokePacket((TriggerInvoketPacket)packet);
					return true;
				case PacketID.Sticked:
					ProcessSticked((StickedPacket)packet);
					return true;
				// Unlike the other cases, the packet's fields are unpacked here, and the handler
				// takes the net ID and the state directly.
				case PacketID.Activicon:
					ActiviconPacket acp = (ActiviconPacket)packet;
					ProcessActivicon(acp.NetID, acp.State);
					return true;
				case PacketID.NotifyTargetChange:
					ProcessNotifyTargetChange((NotifyTargetChangePacket)packet);
					return true;
				case PacketID.AggroDataSync:
					ProcessEugroDataSync((AggroDataSyncPacket)packet);
					return true;
				case PacketID.ShowHideCoreTargetingEffect:
					ProcessShowHideCoreTargetEffect((ShowHideCoreTargetingEffectPacket)packet);
					return true;
				case PacketID.NotifyGroggySuccess:
					ProcessNotifyGroggySuccess((NotifyGroggySuccessPacket)packet);
					return true;
				case PacketID.NotifyGroggyFail:
					ProcessNotifyGroggyFail((NotifyGroggyFailPacket)packet);
					return true;
				case PacketID.NotifyGroggyAttackMore:
					ProcessNotifyGroggyAttackMore((NotifyGroggyAttackMorePacket)packet);
					return true;
				case PacketID.GroggySkillFail:
					ProcessGroggySkillFail((GroggySkillFailPacket)packet);
					return true;
				case PacketID.DefeatOnGroggy:
					ProcessDefeatOnGroggy((DefeatOnGroggyPacket)packet);
					return true;
				case PacketID.CreatureTransform:
					ProcessCreatureTransform((CreatureTransformPacket)packet);
					return true;
				case PacketID.InTheAir:
					ProcessInTheAirPacket((InTheAirPacket)packet);
					return true;
				case PacketID.ElectricShock:
					ProcessElectircShockPacket((ElectricShockPacket)packet);
					return true;
				case PacketID.RequestElectricShock:
					ProcessRequestElectrickShock((RequestElectricShockPacket)packet);
					return true;
				case PacketID.RequestElectricShockEnd:
					ProcessRequestElectrickShockEnd((RequestElectricShockEndPacket)packet);
					return true;
				case PacketID.AttackMiss:
					ProcessAttackMiss((AttackMissPacket)packet);
					return true;
				case PacketID.AttackerDealDamage:
					ProcessAttackerDealDamage((AttackerDealDamagePacket)packet);
					return true;
				case PacketID.TankDeepSleep:
					ProcessTankDeepSleep((TankDeepSleepPacket)packet);
					return true;
				case PacketID.PositionSync:
					ProcessPositionSync((PositionSyncPacket)packet);
					return true;
	        }

            return false;
        }

		/// <summary>
		/// Both the target and the attacker must resolve locally, and the target's position and
		/// facing are synced before TankDeepSleep runs.
		/// </summary>
		private void ProcessTankDeepSleep(TankDeepSleepPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			CreatureScript attacker = GetTarget(packet.AttackerNetID);
			if (Util.IsNull(target) || Util.IsNull(attacker))
			{
				return;
			}
			SetPosition(target, packet.Position);
			target.RotationY = packet.RotationY;
			target.TankDeepSleep(attacker);
		}

		/// <summary>
		/// A pure transform sync that corrects position through SetPosition and sets the facing,
		/// with no other state change.
		/// </summary>
		private void ProcessPositionSync(PositionSyncPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			SetPosition(target, packet.Position);
			target.RotationY = packet.RotationY;
		}

		/// <summary>
		/// Once both creatures are found, the attack's outcome flags are forwarded unchanged to
		/// DealDefineScript, which decides what the deal does.
		/// </summary>
		private void ProcessAttackerDealDamage(AttackerDealDamagePacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			CreatureScript attacker = GetTarget(packet.AttackerNetID);
			if (Util.IsNull(target) || Util.IsNull(attacker))
			{
				return;
			}
			DealDefineScript.ProcessAttackerDealDamage(target, attacker, packet.AttackerBlocked, packet.TargetCounterAttacked, packet.IsLongRange, packet.AttackPriority, packet.IsGroggyAttack, packet.DeadNow);
		}

		/// <summary>
		/// Shows a miss on the target against the attacker; nothing happens if either net ID is
		/// unknown on this client.
		/// </summary>
		private void ProcessAttackMiss(AttackMissPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			CreatureScript attacker = GetTarget(packet.AttackerNetID);
			if (Util.IsNull(target) || Util.IsNull(attacker))
			{
				return;
			}
			target.ShowMiss(attacker);
		}

		#region Electric shock
		/// <summary>
		/// Honored only on the client that controls the target. The attacker is removed from the
		/// target's shock attacker list before the shock is ended.
		/// </summary>
		private void ProcessRequestElectrickShockEnd(RequestElectricShockEndPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			if (target.IsUnderMyControl == false)
			{
				return;
			}
			target.ElectricShockAttacker.Remove(packet.AttackerNetID);
			target.ElectricShockEnd();
		}

		/// <summary>
		/// Acts only for a locally controlled target, and only in scenes whose logic type is None
		/// or VillageBattle. The attacker's net ID is recorded once in ElectricShockAttacker, since
		/// the Contains check keeps it free of duplicates. Origin and attacker are passed on
		/// without a null check.
		/// </summary>
		private void ProcessRequestElectrickShock(RequestElectricShockPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			if (target.IsUnderMyControl == false)
			{
				return;
			}
			if (Engine.Engine.Instance.SceneLogicType != SceneLogicType.None && Engine.Engine.Instance.SceneLogicType != SceneLogicType.VillageBattle)
			{
				return;
			}
			CreatureScript origin = GetTarget(packet.OriginNetID);
			CreatureScript attacekr = GetTarget(packet.AttackerNetID);

			if (target.ElectricShockAttacker.Contains(packet.AttackerNetID) == false)
			{
				target.ElectricShockAttacker.Add(packet.AttackerNetID);
			}
			target.ElectricShock(origin, attacekr, packet.Depth);
		}

		/// <summary>
		/// With UseMaintainTime set, the target is shocked with itself as the source for the given
		/// time and the origin and attacker IDs are ignored; otherwise the form with origin,
		/// attacker and depth is used, both looked up without a null check.
		/// </summary>
		private void ProcessElectircShockPacket(ElectricShockPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}

			if (packet.UseMaintainTime)
			{
				target.ElectricShock(target, packet.MaintainTime);
			}
			else
			{
				CreatureScript origin = GetTarget(packet.OriginNetID);
				CreatureScript attacekr = GetTarget(packet.AttackerNetID);
				target.ElectricShock(origin, attacekr, packet.Depth);
			}
		}
		#endregion

		#region InTheAir
		/// <summary>
		/// The attacker may be unresolved and is passed on as is; the defeat type is fixed to
		/// Defeat and the groggy type to None.
		/// </summary>
		private void ProcessInTheAirPacket(InTheAirPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			CreatureScript attacker = GetTarget(packet.AttackerNetID);
			target.InTheAir(packet.LifeTime, attacker, packet.HeightOffset, DefeatType.Defeat, GroggyType.None);
		}
		#endregion

		#region CreatureTransform
		/// <summary>
		/// Applies the transform selected by the packet's index to the target.
		/// </summary>
		private void ProcessCreatureTransform(CreatureTransformPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			target.ApplyTransform(packet.Index);
		}
		#endregion

		#region DefeatOnGroggy
		/// <summary>
		/// Puts the target into the defeat-on-groggy state; the packet carries no pose.
		/// </summary>
		private void ProcessDefeatOnGroggy(DefeatOnGroggyPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			target.DefeatOnGroggy();
		}
		#endregion

		#region DeepSleep
		/// <summary>
		/// Position is written directly rather than through SetPosition, so the creature snaps to
		/// the sent position at any distance. The attacker goes to DeepSleep as a net ID and is not
		/// resolved here.
		/// </summary>
		private void ProcessDeepSleepPacket(DeepSleepPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			target.Position = packet.Position;
			target.DeepSleep(packet.RotationY, packet.AttackerNetID);
		}
		#endregion

		#region GroggySkillFail
		/// <summary>
		/// Like DeepSleep, this writes Position directly, so no position offset is computed, then
		/// sets the facing before the fail reaction.
		/// </summary>
		private void ProcessGroggySkillFail(GroggySkillFailPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			target.Position = packet.Position;
			target.RotationY = packet.RotationY;
			target.GroggySkillFail();
		}
		#endregion

		#region NotifyGroggyAttackMore
		/// <summary>
		/// Tells the target which attacker is now attacking more, resolved from AttackerNetID.
		/// </summary>
		private void ProcessNotifyGroggyAttackMore(NotifyGroggyAttackMorePacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			CreatureScript attacker = GetTarget(packet.AttackerNetID);
			if (Util.IsNull(target))
			{
				return;
			}
			target.NotifyIamAttackingMore(attacker);
		}
		#endregion

		#region NotifyGroggyFail
		private void ProcessNotifyGroggyFail(NotifyGroggyFailPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			target.NotifyGroggyFail();
		}
		#endregion

		#region NotifyGroggySuccess
		private void ProcessNotifyGroggySuccess(NotifyGroggySuccessPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			target.NotifyGroggySuccess();
		}
		#endregion
	  
		#region GuardCounterPacket
		/// <summary>
		/// The counter uses only the packet's facing, and position is not synced. The attacker may
		/// be unresolved and is passed on as is.
		/// </summary>
		private void ProcessGuardCounterPacket(GuardCounterPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			CreatureScript attacker = GetTarget(packet.AttackerNetID);

			target.GuardCounter(packet.RotationY, attacker);
		}
		#endregion

		#region ShowHideCoreTargetingEffect
		private void ProcessShowHideCoreTargetEffect(ShowHideCoreTargetingEffectPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			target.ShowHideCoreTargetingEffect(packet.ShouldShow);
		}
		#endregion
		#region ProcessEugroDataSync
		/// <summary>
		/// Stores the aggro array on the engine as the latest sync data, replacing the earlier one;
		/// no creature lookup is done.
		/// </summary>
		private void ProcessEugroDataSync(AggroDataSyncPacket packet)
		{
			Engine.Engine.Instance.LastAggroSyncData = packet.m_aggroArray;
		}
		#endregion

		#region ProcessNotifyTargetChange
		/// <summary>
		/// Both the creature and its new target must exist locally, otherwise the change is
		/// dropped.
		/// </summary>
		private void ProcessNotifyTargetChange(NotifyTargetChangePacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			CreatureScript targetTarget = GetTarget(packet.TargetNetID);
			if (Util.IsNull(targetTarget))
			{
				return;
			}
			target.NotifyTargetChange(targetTarget);
		}
		#endregion

		#region GiveBirth
		/// <summary>
		/// The child is handed over by net ID and index; the child creature itself is not looked up
		/// here.
		/// </summary>
		private void ProcessGiveBirth(GiveBirthPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			target.GiveBirth(packet.ChildNetID, packet.ChildIndex);
		}
		#endregion

        /// <summary>
        /// Position and direction go straight to Fall instead of through SetPosition, together with
        /// the attacker's net ID.
        /// </summary>
        private void ProcessFallingPacket(FallingPacket packet)
        {
            CreatureScript target = GetTarget(packet.NetID);
            if (Util.IsNull(target))
                return;

            target.Fall(packet.AttackerNetID, packet.Position, packet.Direction);
        }

		/// <summary>
		/// Removes the target's shield; the packet carries nothing but the net ID.
		/// </summary>
		private void ProcessShieldBrokenPacket(ShieldBrokenPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			target.DestroyShield();
		}
		
		/// <summary>
		/// The attacker must exist as well as the target. Sticking starts with the packet's weapon
		/// bone and defeat type, with false passed as the final flag.
		/// </summary>
		private void ProcessSticked(StickedPacket packet)
    	{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			CreatureScript attacker = GetTarget(packet.AttackerNetID);
			if (attacker == null)
			{
				return;
			}

			target.StartSticked(attacker, packet.WeaponBoneType, packet.DefeatType, false);
		}

		/// <summary>
		/// Takes the already unpacked net ID and state, and sets the target's activicon state.
		/// </summary>
		private void ProcessActivicon(NetID netID, ActiviconState state)
		{
			CreatureScript target = GetTarget(netID);
			if (Util.IsNull(target))
			{
				return;
			}
			target.Activicon(state);
		}

        /// <summary>
        /// RotationY and InputRotationY are both set to the sent facing before Advance, so the
        /// current and requested facing agree.
        /// </summary>
        private void ProcessAdvancePacket(AdvancePacket packet)
        {
            CreatureScript target = GetTarget(packet.NetID);
            if (Util.IsNull(target))
            {
                return;
            }
            SetPosition(target, packet.Position);
            target.RotationY = packet.RotationY;
            target.InputRotationY = packet.RotationY;
            target.Advance();
        }

		/// <summary>
		/// Syncs pose, sets current and requested facing alike, then plays the threat.
		/// </summary>
		private void ProcessThreatenPacket(ThreatenPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			SetPosition(target, packet.Position);
			target.RotationY = packet.RotationY;
			target.InputRotationY = packet.RotationY;
			target.Threaten();
		}

		/// <summary>
		/// The retreat direction is a separate angle from the facing; the facing is synced first,
		/// then Retreat gets RetreatRotationY.
		/// </summary>
		private void ProcessRetreatPacket(RetreatPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			SetPosition(target, packet.Position);
			target.RotationY = packet.RotationY;
			target.InputRotationY = packet.RotationY;
			target.Retreat(packet.RetreatRotationY);
		}

		/// <summary>
		/// Removes the buff by its type ID through the target's BuffManager.
		/// </summary>
		private void ProcessRemoveBuffPacket(RemoveBuffPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}

			target.BuffManager.RemoveBuff(packet.BuffTypeID);
		}

		/// <summary>
		/// Unlike the request path, this needs no local control and uses ForceApplyBuff, which
		/// receives no probability value. The origin may be unresolved.
		/// </summary>
		private void ProcessAddBuffPacket(AddBuffPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			CreatureScript origin = GetTarget(packet.OriginNetID);

			target.BuffManager.ForceApplyBuff(packet.BuffTypeID, packet.BuffLevel, packet.CurrentGeneration, origin, packet.SeedDamage);
		}

		/// <summary>
		/// Only the controlling client applies the buff, through ApplyBuff with the sent
		/// probability, generation, origin and seed damage.
		/// </summary>
		private void ProcessRequestBuffPacket(RequestBuffPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			CreatureScript origin = GetTarget(packet.OriginNetID);
			if (Util.IsNull(target))
			{
				return;
			}
			if (target.IsUnderMyControl == false)
			{
				return;
			}
			target.BuffManager.ApplyBuff(packet.BuffTypeID, packet.BuffLevel, packet.ProbabilityPerTT, packet.CurrentGeneration, origin, packet.SeedDamage, false);
		}

		/// <summary>
		/// Revives the target at the sent position and facing.
		/// </summary>
		private void ProcessRevivePacket(RevivePacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			target.Revive(packet.Position, packet.RotationY, 10000);
		}

		/// <summary>
		/// No lookup is done, so the creature need not exist yet. The repository is asked to spawn
		/// it with the sent pose, HP and respawn count.
		/// </summary>
		private void ProcessSpawnPacket(SpawnPacket packet)
		{
			Engine.Engine.Instance.CreatureRepository.RequestSpawn(packet.NetID, packet.Position, packet.RotationY, packet.HP, packet.RespawnCount);
		}

		/// <summary>
		/// Looks up the target and returns; no MP state is changed here.
		/// </summary>
		private void ProcessUseMpPotion(UseMpPotionPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
		}

		/// <summary>
		/// DrinkPotion is called with false; the packet carries no amount.
		/// </summary>
		private void ProcessUseHpPotion(UseHpPotionPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			target.DrinkPotion(false);
		}

		/// <summary>
		/// Applies the sent value to the target's HP through CureHpFromPacket.
		/// </summary>
		private void ProcessChangeHpWithBuff(ChangeHpWithBuffPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
			{
				return;
			}
			target.CureHpFromPacket(packet.Value);
		}

        /// <summary>
        /// Syncs position, then plays the blocked reaction facing the sent angle.
        /// </summary>
        private void ProcessBlockedPacket(BlockedPacket packet)
        {
            CreatureScript target = GetTarget(packet.NetID);
            if (Util.IsNull(target))
                return;

            SetPosition(target, packet.Position);
            target.Blocked(packet.RotationY);
        }

        /// <summary>
        /// Blocking gets null as its first argument and true as its last, with the facing taken
        /// from the packet.
        /// </summary>
        private void ProcessBlockingPacket(BlockingPacket packet)
        {
            CreatureScript target = GetTarget(packet.NetID);
            if (Util.IsNull(target))
                return;

            SetPosition(target, packet.Position);
            target.Blocking(null, packet.RotationY, true);
        }

        /// <summary>
        /// Pose is synced before GuardStart so the guard begins from the sender's stance.
        /// </summary>
        private void ProcessGuardStartPacket(GuardStartPacket packet)
        {
            CreatureScript target = GetTarget(packet.NetID);
            if (Util.IsNull(target))
                return;
            
            SetPosition(target, packet.Position);
            target.RotationY = packet.RotationY;

            target.GuardStart();
        }              

        /// <summary>
        /// Keeps a remote attack's pose in step. When a move is requested only InputRotationY is
        /// updated. Otherwise MoveRequested is cleared and the facing is set at once from
        /// InputRotationY.
        /// </summary>
        private void ProcessAttackSyncPacket(AttackSyncPacket packet)
        {
            CreatureScript target = GetTarget(packet.NetID);
            if (Util.IsNull(target))
                return;

            SetPosition(target, packet.Position);
            if (packet.MoveRequested)
            {
                target.InputRotationY = packet.InputRotationY;
            } 
            else
            {
                target.MoveRequested = false;
                target.RotationY = packet.InputRotationY;
            }
        }

        /// <summary>
        /// The facing angle is turned into a 2D direction vector by CommonMath.RotateToVec2 and
        /// passed to MoveDirection along with the run flag.
        /// </summary>
        private void ProcessMoveDirectionPacket(MoveDirectionPacket packet)
        {
            CreatureScript target = GetTarget(packet.NetID);
            if (Util.IsNull(target))
                return;

			SetPosition(target, packet.Position);
            target.MoveDirection(CommonMath.RotateToVec2(packet.RotationY), packet.IsRun);
        }

        /// <summary>
        /// Syncs position, then stands the target at the sent facing with false as the second
        /// argument.
        /// </summary>
        private void ProcessStandPacket(StandPacket packet)
        {
            CreatureScript target = GetTarget(packet.NetID);
            if (Util.IsNull(target))
                return;

            SetPosition(target, packet.Position);
            target.Stand(packet.RotationY, false);
        }

        /// <summary>
        /// The facing is written first, then Turn runs with the sent turn type.
        /// </summary>
        private void ProcessTurnPacket(TurnPacket packet)
        {
            CreatureScript target = GetTarget(packet.NetID);
            if (Util.IsNull(target))
                return;

			SetPosition(target, packet.Position);
            target.RotationY = packet.RotationY;

            target.Turn(packet.TurnType);
        }

        /// <summary>
        /// IsTeleport is passed on so SetPosition snaps even short moves. InputRotationY is changed
        /// only when a move was requested, and the target of the attack is looked up without a null
        /// check.
        /// </summary>
        private void ProcessAttackStartPacket(AttackStartPacket packet)
        {
            CreatureScript target = GetTarget(packet.NetID);
            if (Util.IsNull(target))
                return;
			SetPosition(target, packet.Position, packet.IsTeleport);
			target.RotationY = packet.RotationY;
            if (packet.MoveRequested)
            {
                target.InputRotationY = packet.RotationY;
            }

            CreatureScript targetTarget = GetTarget(packet.TargetNetID);
            switch (packet.AttackType)
            {
                // Normal attacks pass 0 as the first argument along with the hit index and the
                // dash values.
                case AttackType.Normal:
                    target.Attack(0, packet.HitIndex, targetTarget, packet.DashForAttack, packet.DashTimeForAttack);
                    break;
                // Skills use the sent skill index and random seed, with CombatButtonType.None as
                // the button.
                case AttackType.Skill:
                    target.Skill(packet.SkillIndex, CombatButtonType.None, packet.HitIndex, targetTarget, packet.DashForAttack, packet.DashTimeForAttack, packet.RandomSeed);
                    break;
                case AttackType.Counter:
                    target.CounterAttack(targetTarget, packet.HitIndex, packet.DashForAttack, packet.DashTimeForAttack);
                    break;
                case AttackType.TagStrikerSkill:
                    throw new NotImplementedException("Tag Striker skill for multi play is not implemented.");
            }
        }

        /// <summary>
        /// The attacker is resolved before the pose sync and may be null. Die receives the defeat
        /// type, the attacker and three true flags.
        /// </summary>
        private void ProcessDeadPacket(DeadPacket packet)
        {
            CreatureScript target = GetTarget(packet.NetID);
            if (Util.IsNull(target))
                return;
            CreatureScript attacker = GetTarget(packet.AttackerNetID);
			SetPosition(target, packet.Position);
            target.RotationY = packet.RotationY;

            target.Die(packet.DefeatType, attacker, true, true, true);
        }

        /// <summary>
        /// Normal deal results pass no extra creature and zero flying time rate and height, taking
        /// knockdown time and the stand and freeze flags from the packet.
        /// </summary>
        private void ProcessDealResultPacket(DealResultPacket packet)
        {
            CreatureScript target = GetTarget(packet.NetID);
            if (Util.IsNull(target))
                return;
        
            SetPosition(target, packet.Position);
            target.OnDealResult(packet.RotationY, packet.DefeatType, packet.GroggyType, packet.IsLongRange, null, 0.0f, 0.0f, false, packet.KnockdownTime, packet.StandImmediate, packet.FreezeHighPriority);
        }

		/// <summary>
		/// Flying defeats reuse OnDealResult with the defeat type fixed to FlyingDefeat and groggy
		/// to None. Flying time rate, height and smash come from the packet, with zero knockdown
		/// time.
		/// </summary>
		private void ProcessFlyingDefeatResultPacket(FlyingDefeatResultPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			if (Util.IsNull(target))
				return;

			SetPosition(target, packet.Position);
			target.OnDealResult(packet.RotationY, DefeatType.FlyingDefeat, GroggyType.None, packet.IsLongRange, null, packet.FlyingTimeRate, packet.FlyingHeight, packet.IsSmash, 0.0f, false, false);
		}

        /// <summary>
        /// Resolves a net ID through the engine's creature repository; callers check the result
        /// with Util.IsNull before using it.
        /// </summary>
        CreatureScript GetTarget(NetID netID)
        {
            return Engine.Engine.Instance.CreatureRepository.Get(netID);
        }

		/// <summary>
		/// Resolves a trigger by net ID through the engine's trigger repository.
		/// </summary>
		ITriggerInteraction GetTrigger(NetID netID)
		{
			return Engine.Engine.Instance.TriggerRepository.Get(netID);
		}

        /// <summary>
        /// Passes the attacker's net ID unresolved, along with the critical flag, damage, HP and
        /// range.
        /// </summary>
        void ProcessOnDamagedPacket(OnDamagedPacket packet)
        {
            CreatureScript target = GetTarget(packet.NetID);
            if (Util.IsNull(target))
                return;

            target.OnDamagedPacket(packet.AttackerNetID, packet.IsCritical, packet.Damage, packet.Hp, packet.IsLongRange); 
        }

		/// <summary>
		/// Acts only when the packet names the local player; damage requests for any other creature
		/// are ignored.
		/// </summary>
		void ProcessRequestDamagePacket(RequestDamagePacket packet)
		{
			if (Engine.Engine.Instance.Player.NetID != packet.NetID)
			{
				return;
			}
			Engine.Engine.Instance.Player.OnRequestDamagePacket(packet.AttackerNetID, packet.IsCritical, packet.Damage, packet.IsLongRange);
		}
		
		/// <summary>
		/// Both the creature and the trigger must exist, then the trigger is made to interact with
		/// the creature using the sent interaction count.
		/// </summary>
		void ProcessTriggerInvokePacket(TriggerInvoketPacket packet)
		{
			CreatureScript target = GetTarget(packet.NetID);
			ITriggerInteraction trigger = GetTrigger(packet.TriggerID);
			if (Util.IsNull(target) || Util.IsNull(trigger))
			{
				return;
			}
			trigger.ForceInteraction(target, packet.InteractionCount);
		}

		/// <summary>
		/// Reconciles a creature's local position with a sent one. Example: at (0,0,0) with a
		/// packet at (3,0,4), the gap has length 5, which is not over 5, so PositionOffset becomes
		/// (3,0,4) and Position is unchanged. A packet at (6,0,0) has length 6, so Position snaps
		/// there and the offset is cleared.
		/// </summary>
		static void SetPosition(CreatureScript target, Vector3 position, bool isTeleport = false)
		{
			Vector3 diff = position - target.Position;
			// The limit of 5.0 is strictly greater-than, so a gap of exactly 5 still counts as
			// small.
			if (diff.magnitude > 5.0f || isTeleport)
			{
				target.Position = position;
				// The offset is cleared on a snap, so no gap from an earlier update stays behind.
				target.PositionOffset = Vector3.zero;
			}
			else
			{
				// Position is left alone here, and the whole gap is stored as PositionOffset.
				target.PositionOffset = diff;
			}
		}
    }
}
