/*
 * Runs an infinity-tower battle as a chain of monster groups (floors) on one map. InitInherit
 * places the player at the respawn object, hidden and with input halted, and reports loading after
 * a delay. A successful server reply leads to StartGame, which reveals the player and begins the
 * first group. Each frame, UpdateInherit looks for a group whose monsters are all dead. It records
 * the cleared floor, adds honor, and then either announces the full clear or starts the next group
 * through the jump and warp coroutines. Finishing or giving up sends an InfinityTowerEnd_2
 * request; OnBattleEnd applies the server's totals, and GachaComplete later shows the result scene
 * and applies rewards.
 */
using System.Collections;
using Assets.Script.Engine;
using ServerLibrary.Packets.InfinityTower;
using UnityEngine;
using Assets.Script.Common;

namespace Assets.Script
{
    public class InfinityTowerLogicScript : BattleLogicScript
    {
        /// <summary>
        /// Group index of the first wave. StartWave starts this index at once, without the jump and
        /// warp; a positive IsInfinityJump replaces it in InitInherit.
        /// </summary>
        public int m_startGroupIndex;
        public float m_jumpDelay;
        /// <summary>
        /// Used both as the delay before the cleared group is deactivated and as the wait before
        /// the next wave is warped in. The Jump and MoveToCenterPosition coroutines start together,
        /// so if m_jumpDelay is larger than this the jump plays after the warp.
        /// </summary>
        public float m_nextStageDelay;

        /// <summary>
        /// Set by OnBattleEnd and read by ShowGachaAfter and GachaComplete, so those two must only
        /// run after the server has answered.
        /// </summary>
        private InfinityTowerEnd_2_ConfirmPacket m_gachaPacketSave;

        private GameObject m_respawnGameObject = null;

        protected MonsterSpawnManagerScript m_monsterSpawnManagerScript;
        protected MonsterSpawnManagers m_monsterSpawnManagers;
        /// <summary>
        /// True from the moment a group is found all dead until the next group's Begin. It stops
        /// UpdateInherit from counting the same dead group again on later frames.
        /// </summary>
        private bool m_lockMonsterSpawnManager;

        /// <summary>
        /// Number of floors cleared, sent to the server and shown on the result scene; clearing
        /// group index 2 sets it to 3.
        /// </summary>
        private int m_latestClearedGroupIndex;
        /// <summary>
        /// Reward item shown on the result scene; it keeps the first valid item it receives.
        /// </summary>
        protected ServerLibrary.Packets.InventoryItem m_receivedRewardInventoryItem;
        private int m_rewardHonorPoint;

        /// <summary>
        /// Set only by OnSendGiveUpPacket; StartWave, Jump and MoveToCenterPosition check it so
        /// that no further wave begins after giving up.
        /// </summary>
        private bool m_giveUp;

        /// <summary>
        /// Handle from the halt locked in InitInherit; StartGame releases it once the server
        /// confirms loading.
        /// </summary>
        private Handle m_userControlHaltHandle;

        protected override CombatType GetCombatType() { return CombatType.InfinityTower; }

        protected override void InitInherit()
        {
            base.InitInherit();

            InitSpawnManager();
            WaitingState();

            m_respawnGameObject = GetRespawnGameObject();
            // The respawn object's position also becomes the base camp, and later waves warp the
            // player back to this object.
            Engine.Engine.Instance.BaseCampPosition = m_respawnGameObject.transform.position;
            InitPlayer(m_respawnGameObject.transform.position
                , m_respawnGameObject.transform.rotation.eulerAngles.y
                , new ServerLibrary.Packets.NetID(0));

            // A positive value is treated as a group index, and the floors before it are counted
            // as cleared. For example, a value of 5 starts at group 5 with
            // m_latestClearedGroupIndex already 5.
            if (Engine.Engine.Instance.IsInfinityJump > 0)
            {
                m_startGroupIndex = Engine.Engine.Instance.IsInfinityJump;
                m_latestClearedGroupIndex = m_startGroupIndex;
            }

            Engine.Engine.Instance.Player.Hide(CreatureHide.All, CreatureHidePriority.Neutral);

            m_userControlHaltHandle = Engine.Engine.Instance.UserControlHalt.LockHalt();
            
            // The server's reply to the loading notice arrives in OnLoadingCompletSuccess.
            StartCoroutine(NotifyLoadingCompleteWithDealy(m_spawnDelay));
        }

        private IEnumerator NotifyLoadingCompleteWithDealy(float delay)
        {
            // With a zero or negative delay, the notice is sent in the frame the coroutine starts.
            if (delay > 0.0f)
                yield return new WaitForSeconds(delay);

            NotifyLoadingComplete();
        }

        /// <summary>
        /// Later code uses m_monsterSpawnManagerScript without null checks, so the scene is
        /// expected to contain an object tagged SpawnManager that carries this component.
        /// </summary>
        void InitSpawnManager()
        {
            m_monsterSpawnManagers = new MonsterSpawnManagers();

            GameObject spawnMgrObject = GameObject.FindGameObjectWithTag("SpawnManager");

            if (spawnMgrObject != null)
                m_monsterSpawnManagerScript = spawnMgrObject.GetComponent<MonsterSpawnManagerScript>();
        }

        protected override void OnLoadingCompletSuccess(ServerLibrary.Packets.LoadingCompleteConfirmPacket packet)
        {
            if (packet.IsSuccess)
            {
                StartGame();
            }
            else
            {
                // A failed loading confirmation leaves the battle instead of starting it.
                OnExit();
            }
        }

        private void StartGame()
        {
            // StartedState comes first so that UpdateInherit stops returning early. The halt is
            // then released and the player unhidden before spawning.
            StartedState();

            Engine.Engine.Instance.UserControlHalt.UnlockHalt(m_userControlHaltHandle);
            Engine.Engine.Instance.Player.Hide(CreatureHide.None, CreatureHidePriority.Neutral);
            CreatureScript player = Engine.Engine.Instance.Player;
            player.Spawn(player.Position, player.RotationY, player.DealsWhenSpawn, OnSpawnEnd, false, false);

            m_combatUI.CombatHUDScene.InitializeMapmissions(m_killInfoDisplay, m_combatTimer, null, null);
            m_combatUI.CombatHUDScene.InitializeCombatChat();

            // m_startGroupIndex matches StartWave's first-wave check, so this group begins
            // immediately, without a jump.
            StartWave(m_startGroupIndex);
            string displayName = MapTable.Get(Engine.Engine.Instance.MapID).DisplayName;
            m_combatUI.CombatHUDScene.SetStageInfoLabel(displayName);
            SetAutoPlayButton();
        }

        protected override void OnDestoryInherit()
        {

        }

        protected override void UpdateInherit()
        {
            // Before the game starts, the state is None and no group checks run.
            if (State == ProgressState.None)
            {
                return;
            }

            if (m_lockMonsterSpawnManager == false
                && m_monsterSpawnManagerScript.IsCurrentMonsterGroupAllDead())
            {
                StartCoroutine(m_monsterSpawnManagerScript.CurrentMonsterGroup.DeactivateWithDelay(m_nextStageDelay));

                // The current index is clamped to LastGroupIndex. For example, with LastGroupIndex
                // 9 and a current index of 10, tempIndex is 9 and the cleared count becomes 10.
                int tempIndex = m_monsterSpawnManagerScript.CurrentGroupIndex > m_monsterSpawnManagerScript.LastGroupIndex ? m_monsterSpawnManagerScript.LastGroupIndex : m_monsterSpawnManagerScript.CurrentGroupIndex;
                m_latestClearedGroupIndex = tempIndex + 1;
                // Honor is added once per cleared group, because the lock set just below blocks a
                // repeat for the same group.
                UpdateHonorPoint();

                m_lockMonsterSpawnManager = true;
                // On the last group only the notice is shown and the lock stays set; ending the
                // battle is left to ProcessFinishLevel.
                if (m_monsterSpawnManagerScript.IsLastGroup)
                {
                    string attack = string.Empty;
                    MapTable.MapInfo mapInfo = MapTable.Get(Engine.Engine.Instance.MapID);
                    // If the map has no table entry, the notice is only the success string.
                    if (mapInfo != null)
                        attack = mapInfo.DisplayName;
                    attack += UIStringDatas.GetStringData(UIStringDatas.StringData.SuccessfulAttack);
                    m_combatUI.CombatHUDScene.setNoticeLabel(attack, string.Empty, 0.5f);
                }
                else
                {
                    // The notice shows the cleared-floor count, and the next wave is the group
                    // after the current one.
                    string attack = m_latestClearedGroupIndex.ToString() + UIStringDatas.GetStringData(UIStringDatas.StringData.FloorSuccessfulAttack);
                    m_combatUI.CombatHUDScene.setNoticeLabel(attack, string.Empty, 0.5f);
                    StartWave(m_monsterSpawnManagerScript.CurrentGroupIndex + 1);
                }
            }

            base.UpdateInherit();
        }

        /// <summary>
        /// Adds to the local CombatRecorder tally according to tower level: levels 1 to 4 use
        /// formula entries 0 to 3, and any other level adds nothing. The server's own honor total
        /// is applied later in OnBattleEnd.
        /// </summary>
        private void UpdateHonorPoint()
        {
            int infinityTowerLevel = MapTable.GetInfinityTowerLevelByMapID(Engine.Engine.Instance.MapID);

            switch (infinityTowerLevel)
            {
                case 1:
                    {
                        Engine.Engine.Instance.CombatRecorder.HonorPoint += LocalFormulaTable.Get(LocalFormulaDataTitle.InfinityTowerRewardHonorPoint0).Value;
                    }
                    break;
                case 2:
                    {
                        Engine.Engine.Instance.CombatRecorder.HonorPoint += LocalFormulaTable.Get(LocalFormulaDataTitle.InfinityTowerRewardHonorPoint1).Value;
                    }
                    break;
                case 3:
                    {
                        Engine.Engine.Instance.CombatRecorder.HonorPoint += LocalFormulaTable.Get(LocalFormulaDataTitle.InfinityTowerRewardHonorPoint2).Value;
                    }
                    break;
                case 4:
                    {
                        Engine.Engine.Instance.CombatRecorder.HonorPoint += LocalFormulaTable.Get(LocalFormulaDataTitle.InfinityTowerRewardHonorPoint3).Value;
                    }
                    break;
            }
        }

        /// <summary>
        /// For any wave other than the start group, the lock stays set until MoveToCenterPosition
        /// calls Begin after its delay.
        /// </summary>
        private void StartWave(int waveIndex)
        {
            if (m_giveUp)
            {
                return;
            }

            if (waveIndex == m_startGroupIndex)
            {
                DisplayWave(waveIndex);
                m_monsterSpawnManagerScript.Begin(waveIndex, false);
                m_lockMonsterSpawnManager = false;
            }
            else
            {
                // Both coroutines start in the same frame and run side by side, each with its own
                // delay.
                StartCoroutine(Jump());
                StartCoroutine(MoveToCenterPosition(waveIndex));
            }
        }

        /// <summary>
        /// Called each time a floor is displayed, so decals left from the previous floor disappear
        /// before the next group spawns.
        /// </summary>
        private void ClearAllBloodDecal()
        {
            DecalMeshScript[] decalMeshes = GameObject.FindObjectsOfType<DecalMeshScript>();

            for (int i = 0; i < decalMeshes.Length; i++)
            {
                // 캐릭터 발장 데칼은 없애지 않는다
                if (decalMeshes[i].gameObject.GetComponent<CreatureDecalScript>() != null)
                    continue;
                GameObject.Destroy(decalMeshes[i].gameObject);
            }
        }

        private IEnumerator Jump()
        {
            yield return new WaitForSeconds(m_jumpDelay);

            // Checked after the wait because a give-up can arrive during the delay.
            if (m_giveUp)
            {
                yield break;
            }

            Engine.Engine.Instance.Player.Acting("jump", true, 10f, null);

        }

        private void DisplayWave(int waveIndex)
        {
            ClearAllBloodDecal();
            // Group indices are zero-based, but the floor shown is one-based; group 0 appears as
            // floor 1.
            int infinityTowerLevel = waveIndex + 1;
            string wave = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTowerFloorFormat), infinityTowerLevel);
            m_combatUI.CombatHUDScene.setNoticeLabel(wave, string.Empty, 0.5f);
        }

        /// <summary>
        /// After m_nextStageDelay it announces the floor, begins the group, and then returns the
        /// player to the respawn object with its rotation and a spawn action.
        /// </summary>
        private IEnumerator MoveToCenterPosition(int waveIndex)
        {
            yield return new WaitForSeconds(m_nextStageDelay);

            if (m_giveUp)
            {
                yield break;
            }

            DisplayWave(waveIndex);
            m_monsterSpawnManagerScript.Begin(waveIndex, false);
            // Clearing the lock here lets UpdateInherit start watching the new group.
            m_lockMonsterSpawnManager = false;

            // The rotation is set before the warp so the player faces the respawn object's
            // direction on arrival.
            Engine.Engine.Instance.Player.RotationY = m_respawnGameObject.transform.rotation.eulerAngles.y;
            Engine.Engine.Instance.Player.Warp(m_respawnGameObject.transform.position);
            Engine.Engine.Instance.Player.Acting("spawn", false, 0.0f, null, 0.0f, false, 0.0f,false,Turn.NotChange,Turn.NotChange,true,false,false,false,false,true,true,true,true,false, OnSpawnEnd);
        }
    

        private void OnSpawnEnd()
        {

        }

        /// <summary>
        /// The spawner is stopped and the flag set before the request goes out, so pending wave
        /// coroutines exit. The request reports zero floors, zero time and give-up true; its reply
        /// goes to the same OnBattleEnd as a normal finish.
        /// </summary>
        protected override void OnSendGiveUpPacket()
        {
            m_monsterSpawnManagerScript.Stop();
            m_giveUp = true;

            InfinityTowerEnd_2_RequestPacket packet = new InfinityTowerEnd_2_RequestPacket(0, 0, true, Engine.Engine.Instance.CombatRecorder.BattleResult);
            PacketBoomerangForGameServer<InfinityTowerEnd_2_RequestPacket, InfinityTowerEnd_2_ConfirmPacket> prefrigerator = new PacketBoomerangForGameServer<InfinityTowerEnd_2_RequestPacket, InfinityTowerEnd_2_ConfirmPacket>(packet);
            StartCoroutine(prefrigerator.Go(this, OnBattleEnd, isDisplayModal: true, onFail: OnBattleEndFail));
        }

        /// <summary>
        /// Adds no packet handling of its own and returns only the base class's result.
        /// </summary>
        protected override bool ProcessPacketInherit(ServerLibrary.IPacket packet)
        {
            if (base.ProcessPacketInherit(packet) == true)
            {
                return true;
            }

            return false;
        }
        protected override void ProcessFinishLevel()
        {
            // This check makes later calls return early once the state has left Started, so the
            // end request below is built only while the battle is running.
            if (State != ProgressState.Started)
            {
                return;
            }

            if (GameOverCauseDeath == true)
            {
                FinishState();
            }
            else if (Engine.Engine.Instance.StageClearScript.IsCleared == true)
            {
                FinishState();
            }

            // Checked even after a death has already finished the level; a spawner with no groups
            // left forces the stage clear.
            if (m_monsterSpawnManagerScript.IsOver == true)
            {
                Engine.Engine.Instance.StageClearScript.ForceStageClear(true);
                FinishState();
            }

            if (State == ProgressState.Finished)
            {
                // The timer is stopped before its time is read into the request.
                m_combatTimer.Stop();
                m_monsterSpawnManagerScript.Stop();

                InfinityTowerEnd_2_RequestPacket SendPacket = new InfinityTowerEnd_2_RequestPacket(
                    m_latestClearedGroupIndex,
                    m_combatTimer.GetTimeMilliSec(),
                    false,
                    Engine.Engine.Instance.CombatRecorder.BattleResult
                    );

                
                PacketBoomerangForGameServer<InfinityTowerEnd_2_RequestPacket, InfinityTowerEnd_2_ConfirmPacket> prefrigerator = new PacketBoomerangForGameServer<InfinityTowerEnd_2_RequestPacket, InfinityTowerEnd_2_ConfirmPacket>(SendPacket);

                StartCoroutine(prefrigerator.Go(this, OnBattleEnd, isDisplayModal: true, onFail: OnBattleEndFail));
            }
        }

        /// <summary>
        /// Saves the reply for the result scene and applies server totals. The rest time is set
        /// only on success, and the ranker list only when it is non-empty. It then branches on
        /// clear versus loss.
        /// </summary>
        private void OnBattleEnd(InfinityTowerEnd_2_ConfirmPacket packet)
        {
            m_gachaPacketSave = packet;

            if(packet.IsSuccess)
                Engine.Engine.Instance.RestManager.RestTime = packet.RestSeconds;

            if (packet.RankerInfos.Length > 0)
            {
                Engine.Engine.Instance.ChallengeModeDataManager.InfinityTowerData.RankerInfos = packet.RankerInfos;
            }

            // Must run before the next line overwrites CurrentHonor. For example, a server total
            // of 1200 against 1000 held locally gives a reward of 200.
            m_rewardHonorPoint = packet.HonorPoint - Engine.Engine.Instance.InventoryManager.CurrentHonor;
            Engine.Engine.Instance.InventoryManager.CurrentHonor = packet.HonorPoint;

            Engine.Engine.Instance.InventoryManager.RefreshStackItem(
                packet.PotionStackItem.StackItemTableID,
                packet.PotionStackItem.Count,
                packet.PotionStackItem.RemainSec, 
                false);
            Engine.Engine.Instance.InventoryManager.RefreshStackItem(
                packet.PotionStackItem2.StackItemTableID,
                packet.PotionStackItem2.Count,
                packet.PotionStackItem2.RemainSec,
                false);

            // On a win, the victory pose plays and the result appears after VictoryDelay. On a
            // loss, a living player plays the lose action, packet popping is locked, and the
            // result appears after 5 seconds.
            if (Engine.Engine.Instance.StageClearScript.IsCleared)
            {
                Engine.Engine.Instance.InventoryManager.CurrentHonor = packet.HonorPoint;
                Engine.Engine.Instance.Player.Victory(false, 1);
                StartCoroutine(ShowGachaAfter(VictoryDelay));
            }
            else
            {
                if (Engine.Engine.Instance.Player.IsDead == false)
                {
                    Engine.Engine.Instance.Player.Lose();
                }
                Engine.Engine.Instance.PacketPopLocker.Locked = true;

                StartCoroutine(ShowLoseGachaCompleteAfter(5f));
            }

            sbyte Level = packet.InfinityTowerAdvancedStartAvailableInfo.InfinityTowerLevel;
            // InfinityTowerLevel is one-based, so level 1 is stored at index 0.
            Engine.Engine.Instance.InfinityTowerInfos[Level - 1] = packet.InfinityTowerAdvancedStartAvailableInfo;
        }

        private IEnumerator ShowGachaAfter(float delay)
        {
            yield return new WaitForSeconds(delay);

            // The saved gacha is used only when its type is not None and its value is not -1;
            // otherwise an empty GachaResult is shown.
            if ((m_gachaPacketSave.GachaResult.GachaType != GachaType.None) && (m_gachaPacketSave.GachaResult.Value != -1))
            {
                GachaComplete(m_gachaPacketSave.GachaResult);
            }
            else
            {
                GachaComplete(new GachaResult());
            }
        }

        private IEnumerator ShowLoseGachaCompleteAfter(float delay)
        {
            yield return new WaitForSeconds(delay);

            // A loss always shows a result with no gacha.
            GachaResult result = new GachaResult();
            result.GachaType = GachaType.None;
            GachaComplete(result);
        }

        private void GachaComplete(GachaResult gachaInfos)
        {
            // Win takes priority over death, and any other ending counts as Fail.
            BattleResultType result = BattleResultType.Fail;

            if (Engine.Engine.Instance.StageClearScript.IsCleared)
            {
                result = BattleResultType.Win;
            }
            else if (Engine.Engine.Instance.Player.IsDead)
            {
                result = BattleResultType.Dead;
            }

            FinishState();
            string clearTime = UIUnitConverter.ConvertMilliseconds(m_gachaPacketSave.PlayMiliSecond);

            m_combatUI.Disable();
            Engine.Engine.Instance.HideInteractiveUI = true;
            // These halts freeze input, character marks, damage and combat while the result camera
            // and scene play.
            Engine.Engine.Instance.UserControlHalt.LockHalt();
            Engine.Engine.Instance.HideCharacterMark.LockHalt();
            Engine.Engine.Instance.NoDamage.LockHalt();
            Engine.Engine.Instance.BattleHalt.LockHalt();

            Engine.Engine.Instance.HideWeatherEffect = m_hideWeatherWhenResult;
            Engine.Engine.Instance.GotoResultTarget(m_stageClearTarget, m_disableNavMeshWhenClear, Engine.Engine.Instance.Player);
            Engine.Engine.Instance.PlayResultCameraAnimation(result, CameraAnimationCasting.All, m_enableResultCameraLight, m_resultCameraLightIntensity, m_applyCameraLightToBg);
            UIContainer uiContainer = Engine.Engine.Instance.UIContainer;
            uiContainer.SceneChange(UIContainer.SceneType.ScenePVPResult);
            PVPResultScene resultScene = uiContainer.GetComponentInChildren<PVPResultScene>();
            // Closing the result scene leaves the battle through OnExit.
            resultScene.OnExit = OnExit;

            var infinityTowerLevel = MapTable.GetInfinityTowerLevelByMapID(Engine.Engine.Instance.MapID);
            var InventoryManager = Engine.Engine.Instance.InventoryManager;

            // Gold is replaced by the server's total rather than incremented.
            InventoryManager.CurrentGold = m_gachaPacketSave.Gold;

            if (m_gachaPacketSave.InventoryItem.ID != ItemID.Invalid)
            {
                InventoryManager.AddOrAppendItem(m_gachaPacketSave.InventoryItem, true,false,false);
            }

            InventoryManager.RefreshStackItem(
                m_gachaPacketSave.StackInventoryItem.StackItemTableID, 
                m_gachaPacketSave.StackInventoryItem.Count,
                m_gachaPacketSave.StackInventoryItem.RemainSec, 
                false);

            // Only the first valid item is kept, so a later reply does not replace what is shown.
            if (m_gachaPacketSave.InventoryItem.ID != ItemID.Invalid && m_receivedRewardInventoryItem == null)
            {
                m_receivedRewardInventoryItem = m_gachaPacketSave.InventoryItem;
            }
                resultScene.SetData(
                result == BattleResultType.Win,
                infinityTowerLevel,
                m_latestClearedGroupIndex,
                m_rewardHonorPoint,
                gachaInfos,
                clearTime,
                m_receivedRewardInventoryItem != null ? m_receivedRewardInventoryItem : null
                );

            // A second victory action plays once the result scene is set up.
            if (Engine.Engine.Instance.StageClearScript.IsCleared)
            {
                Engine.Engine.Instance.Player.Victory(true, 2);
            }
        }
    }
}
