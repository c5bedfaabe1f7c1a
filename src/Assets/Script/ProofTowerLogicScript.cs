/*
 * Runs the end of a proof tower floor against the game server and turns the reply into local state
 * and the result screen. The play timer starts in StartInherit. SendBattleEnd or a give-up sends
 * ProofTowerEndRequest, and its confirm always updates rest time and potion stacks; on a clear it
 * also sets gold, gem, honor and the reward item before the result dialog opens. OnBattleEnd
 * stores the reply in m_singleBattleResult and m_rewardGold before ShowResultUI reads them.
 */
using System.Collections;

using UnityEngine;

using ServerLibrary.Packets;

using Assets.Script.Engine;


namespace Assets.Script {
    /// <summary>
    /// A floor of the proof tower: the single-player battle, started by LevelStarter with
    /// ProofTowerStart, ended with ProofTowerEnd, and its result shown in ProofTowerResultDialog
    /// (next floor, retry, exit).
    /// </summary>
    public class ProofTowerLogicScript : SingleBattleLogicScript {
        protected override CombatType GetCombatType() {
            return CombatType.ProofTower;
        }

        protected override void StartInherit() {
            base.StartInherit();

            // ShowResultUI measures the play time from here.
            SetLevelStartTime();
        }

        // A give-up ends the floor as not cleared.
        protected override void OnSendGiveUpPacket() {
            // The recorder's result still goes with the request; once the server confirms, local
            // state is refreshed and the player returns to the village.
            ProofTowerEndRequestPacket requestPacket = new ProofTowerEndRequestPacket(false, Engine.Engine.Instance.CombatRecorder.BattleResult);
            PacketBoomerangForGameServer<ProofTowerEndRequestPacket, ProofTowerEndConfirmPacket> boumBoomerang
                = new PacketBoomerangForGameServer<ProofTowerEndRequestPacket, ProofTowerEndConfirmPacket>(requestPacket, "ConnectionFail", "NoResponse", "Fail");
            StartCoroutine(boumBoomerang.Go(this, OnGiveUpConfirm, true, OnBattleEndFail));
        }

        void OnGiveUpConfirm(ProofTowerEndConfirmPacket packet) {
            RefreshSystemEnv(packet);
            OnGotoVillage();
        }

        /// <summary>
        /// Rest time changes only when the server reports success; both potion stacks are refreshed
        /// from the reply either way.
        /// </summary>
        static void RefreshSystemEnv(ProofTowerEndConfirmPacket packet) {
            if (packet.IsSuccess) {
                Engine.Engine.Instance.RestManager.RestTime = packet.RestSeconds;
            }
            Engine.Engine.Instance.InventoryManager.RefreshStackItem(packet.PotionStackItem.StackItemTableID, packet.PotionStackItem.Count, packet.PotionStackItem.RemainSec, false);
            Engine.Engine.Instance.InventoryManager.RefreshStackItem(packet.PotionStackItem2.StackItemTableID, packet.PotionStackItem2.Count, packet.PotionStackItem2.RemainSec, false);
        }

        /// <summary>
        /// Waits delay seconds, then reports whether the stage counts as cleared at that moment.
        /// </summary>
        protected override IEnumerator SendBattleEnd(float delay) {
            yield return new WaitForSeconds(delay);
            ProofTowerEndRequestPacket requestPacket = new ProofTowerEndRequestPacket(
                Engine.Engine.Instance.StageClearScript.IsCleared,
                Engine.Engine.Instance.CombatRecorder.BattleResult);
            PacketBoomerangForGameServer<ProofTowerEndRequestPacket, ProofTowerEndConfirmPacket> boumBoomerang
                = new PacketBoomerangForGameServer<ProofTowerEndRequestPacket, ProofTowerEndConfirmPacket>(requestPacket, "ConnectionFail", "NoResponse", "Fail");
            StartCoroutine(boumBoomerang.Go(this, OnBattleEnd, true, OnBattleEndFail));
        }

        // The gold the floor gave, shown in the result.
        long m_rewardGold;

        void OnBattleEnd(ProofTowerEndConfirmPacket packet) {
            m_singleBattleResult = packet;

            if (packet.IsClear) {
                InventoryManager inventoryManager = Engine.Engine.Instance.InventoryManager;
                // Taken as a difference before CurrentGold is overwritten: a reply of 1500 gold
                // over a held 1200 shows a reward of 300. A floor that is not cleared leaves the
                // field as it was, 0 on a fresh script.
                m_rewardGold = packet.Gold.RawValue - inventoryManager.CurrentGold.RawValue;
                inventoryManager.CurrentGold = packet.Gold;
                inventoryManager.CurrentGem = packet.Gem;
                inventoryManager.CurrentHonor = packet.HonorPoint;
                // ItemID.Invalid means the floor gave no item.
                if (packet.InventoryItem.ID != ItemID.Invalid) {
                    inventoryManager.AddOrAppendItem(packet.InventoryItem, true, false, false);
                }
                inventoryManager.RefreshStackItem(packet.StackInventoryItem.StackItemTableID, packet.StackInventoryItem.Count, packet.StackInventoryItem.RemainSec, false);

                Engine.Engine.Instance.Player.Victory(false, 1);
                StartCoroutine(ShowResultUICoroutine(packet.GachaResult, VictoryDelay));
            }
            else {
                // Lose plays only for a player who is still standing; a dead player keeps the
                // death.
                if (Engine.Engine.Instance.Player.IsDead == false) {
                    Engine.Engine.Instance.Player.Lose();
                }
                // A lost floor opens the result at once with no gacha, while a clear waits
                // VictoryDelay.
                StartCoroutine(ShowResultUICoroutine(new GachaResult { GachaType = GachaType.None }, 0));
            }
            // Runs on both outcomes, after the clear branch has set the currencies.
            RefreshSystemEnv(packet);
        }

        IEnumerator ShowResultUICoroutine(GachaResult gachaResult, float delay) {
            Engine.Engine.Instance.UIContainer.KillNotice();

            yield return new WaitForSeconds(delay);

            ShowResultUI(gachaResult);
        }

        protected override void ShowResultUI(GachaResult gachaResult) {
            // Win takes precedence over Dead, so a player who dies on a cleared floor still sees
            // Win; anything else is Fail.
            BattleResultType result = BattleResultType.Fail;
            if (Engine.Engine.Instance.StageClearScript.IsCleared) {
                result = BattleResultType.Win;
            }
            else if (Engine.Engine.Instance.Player.IsDead) {
                result = BattleResultType.Dead;
            }

            FinishState(true);
            if (m_singleBattleResult.IsCleared) {
                Engine.Engine.Instance.Player.Victory(true, 2);
            }

            // Input, damage and battle are locked and the interactive UI is hidden before the
            // camera and dialog take over; nothing here releases these locks, and leaving goes
            // through OnExit.
            Engine.Engine.Instance.HideInteractiveUI = true;
            Engine.Engine.Instance.UserControlHalt.LockHalt();
            Engine.Engine.Instance.HideCharacterMark.LockHalt();
            Engine.Engine.Instance.NoDamage.LockHalt();
            Engine.Engine.Instance.BattleHalt.LockHalt();
            Engine.Engine.Instance.HideWeatherEffect = m_hideWeatherWhenResult;
            Engine.Engine.Instance.GotoResultTarget(m_stageClearTarget, m_disableNavMeshWhenClear, Engine.Engine.Instance.Player);
            Engine.Engine.Instance.PlayResultCameraAnimation(result, Engine.CameraAnimationCasting.All, m_enableResultCameraLight, m_resultCameraLightIntensity, m_applyCameraLightToBg);
            m_combatUI.Disable();

            // A gacha of None shows no reward slot.
            GachaResult[] gachaResults = gachaResult.GachaType == GachaType.None ? new GachaResult[0] : new[] { gachaResult };
            string playTime = UIUnitConverter.SecondsToTime(GetLevelElapsedTime(10000000));
            Engine.Engine.Instance.UIContainer.CreateProofTowerResultDialog(result == BattleResultType.Win, playTime, m_rewardGold, gachaResults, OnExit);
        }
    }
}
