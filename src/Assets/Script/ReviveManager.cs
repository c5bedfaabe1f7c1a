/*
 * Offers the local player a paid revive in combat. Update, called by the owner, checks whether the
 * player is dead and still has enough gems and revive uses for the current combat type; if so, it
 * sets m_processing and opens the respawn gauge with yes and no callbacks. Yes sends a revive
 * request to the game server as a coroutine on the owning logic script, and the confirm handler
 * respawns the player, stores the remaining gems and clears m_processing. No shows a timed notice
 * and leaves m_processing set.
 */
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Engine;

namespace Assets.Script
{
    public class ReviveManager
    {
        private readonly AbstractCoopLogicScript m_logic;
        /// <summary>
        /// While true, Update does nothing, so the gauge is not reopened on every call while the
        /// prompt or the request is open.
        /// </summary>
        private bool m_processing;

        public ReviveManager(AbstractCoopLogicScript logic)
        {
            m_logic = logic;
        }

        public void Update()
        {
            if (m_processing)
            {
                return;
            }

            ReserveRevive();
        }

        private void ReserveRevive()
        {
            if (!Engine.Engine.Instance.Player.IsDead)
            {
                return;
            }

            CombatType combatType = Engine.Engine.Instance.CombatType;
            Gem currentGem = Engine.Engine.Instance.InventoryManager.CurrentGem;

            int reviveCouont = FormulaTable.GetReviveCount(combatType);
            int gemForRevival = FormulaTable.GetGemForRevival(combatType);
            // When the player cannot pay or has used up the revives for this combat type, the HUD
            // interaction state is refreshed instead; m_processing stays false, so this repeats on
            // every Update while the player is dead.
            if (currentGem.RawValue < gemForRevival || Engine.Engine.Instance.Player.ReviveCount >= reviveCouont)
            {
                Engine.Engine.Instance.UIContainer.CombatHUDScene.SetInteractionObjectsState();
                return;
            }

            m_processing = true;
            CombatHUDScene combatHUD = Engine.Engine.Instance.UIContainer.CombatHUDScene;
            combatHUD.setRespawnGauge(combatType, OnReviveYes, OnReviveNo);
        }

        private void OnReviveNo()
        {
            CreateNotice();
        }

        /// <summary>
        /// Shows only while the player is still dead, and the notice closes itself after 10
        /// seconds.
        /// </summary>
        public void CreateNotice()
        {
            if (!Engine.Engine.Instance.Player.IsDead)
            {
                return;
            }

            Engine.Engine.Instance.UIContainer
                .CreateNotice(true, UIStringDatas.GetStringData(UIStringDatas.StringData.ShowPartyMemberSide)
                , closeType: NoticeWindow.CloseType.Timer, time: 10f);
        }

        private void OnReviveYes()
        {
            BattleReviveRequestPacket request = new BattleReviveRequestPacket();
            var boomerang = new PacketBoomerangForGameServer<BattleReviveRequestPacket, BattleReviveConfirmPacket>(request);

            m_logic.StartCoroutine(boomerang.Go(m_logic, OnBattleReviveConfirm, true));
        }

        private void OnBattleReviveConfirm(BattleReviveConfirmPacket packet)
        {
            if (packet.Result == BattleReviveConfirmPacket.ResultType.Success)
            {
                Vector3 position;
                float rotation;
                m_logic.GetRespawnInfo(Engine.Engine.Instance.Player, out position, out rotation);
                Engine.Engine.Instance.Player.Revive(position, rotation, 10000);
                Engine.Engine.Instance.Player.ForceNextState(false);

                // The server's remaining gem count replaces the local value instead of the cost
                // being subtracted locally.
                Engine.Engine.Instance.InventoryManager.CurrentGem = packet.RemainGem;
                Engine.Engine.Instance.UIContainer.KillNotice();
            }

            // Cleared on failure too, so after a rejected revive the next Update can offer the
            // gauge again if the player is still dead.
            m_processing = false;
        }
    }
}
