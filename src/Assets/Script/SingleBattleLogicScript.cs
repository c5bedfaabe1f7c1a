/*
 * Runs one single-player battle from setup to the result screen. Init places the player at the
 * respawn object, picks up the optional protect and rescue mode components and starts the combat
 * timer. StartInherit builds the monster spawn managers and the HUD. ProcessFinishLevel checks the
 * end conditions; once the state is Finished it waits, then sends a battle-end request.
 * OnBattleEnd stores the server reply in m_singleBattleResult, applies rewards and map unlocks,
 * and shows the result, either directly or when ResultUIEventReceiver raises OnShowResultUI.
 * Giving up sends the same request with cleared set to false and returns to the village without a
 * result screen.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Assets.Script.Engine;
using Assets.Script.Logic.EventReceiver;
using Assets.Script.Common;


namespace Assets.Script
{
    /// <summary>
    /// Subclasses extend the battle-end flow by overriding SendBattleEnd, OnBattleEnd and
    /// ShowResultUI.
    /// </summary>
    public abstract class SingleBattleLogicScript : BattleLogicScript
    {
        /// <summary>
        /// Server confirm stored by OnBattleEnd. ShowVictoryResult and ShowResultUI read it, so
        /// they depend on OnBattleEnd having run first.
        /// </summary>
        protected ServerLibrary.Packets.ISingleBattleResult m_singleBattleResult = null;
		
        /// <summary>
        /// Stays null when the game object has no ProtectModeScript, and then the protect-mode
        /// failure check always returns false.
        /// </summary>
        private IGameMode m_protectMode = null;
        
        /// <summary>
        /// Stays null when there is no RescueModeScript, and then the rescue-mode failure check
        /// always returns false.
        /// </summary>
        private IGameMode m_rescueMode = null;
        
        /// <summary>
        /// Created in StartInherit, so ProcessFinishLevel depends on StartInherit having run before
        /// it.
        /// </summary>
        protected MonsterSpawnManagers m_monsterSpawnManagers = null;
        
        /// <summary>
        /// Set only in OnBattleEnd's unlock loop and passed to m_combatUI.ShowResult to show the
        /// new-stage notice.
        /// </summary>
        private bool m_isShowNewStageNotice = false;
        
        /// <summary>
        /// When this component exists, the victory result waits for its OnShowResultUI event. When
        /// it is missing, OnBattleEnd calls ShowVictoryResult itself.
        /// </summary>
        private ResultUIEventReceiver m_resultUIEventReciever = null;
        

        protected override void InitInherit()
        {
            m_resultUIEventReciever = base.gameObject.GetComponent<ResultUIEventReceiver>();
            if (m_resultUIEventReciever != null)
            {
                m_resultUIEventReciever.OnShowResultUI += ShowVictoryResult;
            }
            
            base.InitInherit();

            // The respawn object's position serves both as the engine's base camp and as the
            // player's spawn point, and its Y rotation sets the player's facing.
            GameObject respawnObject = GetRespawnGameObject();
            Engine.Engine.Instance.BaseCampPosition = respawnObject.transform.position;
            InitPlayer(respawnObject.transform.position, respawnObject.transform.rotation.eulerAngles.y, new ServerLibrary.Packets.NetID(0));

            m_protectMode = gameObject.GetComponent<ProtectModeScript>();
            m_rescueMode = gameObject.GetComponent<RescueModeScript>();

            // The timer starts during init, so the elapsed seconds sent to the server count from
            // this point.
            m_combatTimer.Begin();

            SetIdealRequirementMode();
        }

        /// <summary>
        /// Editor-only test aid. It needs the engine's IdealRequirementMode flag and a known map.
        /// It clears the player's offence and defence totals, then sets base offence and defence to
        /// the map's recommended values.
        /// </summary>
        private static void SetIdealRequirementMode()
        {
            if (Util.IsEditor == false)
            {
                return;
            }

            if (Engine.Engine.Instance.IdealRequirementMode == false)
            {
                return;
            }

            MapTable.MapInfo mapInfo = MapTable.Get(Engine.Engine.Instance.MapID);
            if (mapInfo == null)
            {
                return;
            }

            CreatureScript player = Engine.Engine.Instance.Player;

            player.Stat.TotalOffence.Clear();
            player.Stat.m_offence = mapInfo.RecommendInfo.RecommendOffence;

            player.Stat.TotalDefence.Clear();
            player.Stat.m_defence = mapInfo.RecommendInfo.RecommendDeffence;
        }

        protected override void StartInherit()
        {
            // A fresh manager is created on each start and begun before the player enters.
            m_monsterSpawnManagers = new MonsterSpawnManagers();
            m_monsterSpawnManagers.Begin();

            AdjustMapRecommandGap(Engine.Engine.Instance.Player);

            if (m_protectMode != null)
            {
                // The protect mode is told to set its core whenever the component is present.
                m_protectMode.SetCore(true);
            }
            PlayerEnter();

            // [#41623] 결과창 이후 격파UI 재등장 방지
            m_combatUI.CombatHUDScene.InitializeMapmissions(m_killInfoDisplay, m_combatTimer, m_protectMode as ProtectModeScript, m_rescueMode as RescueModeScript);

            m_combatUI.CombatHUDScene.InitializeCombatChat();
            
            SetAutoPlayButton();
        }

        /// <summary>
        /// Sends a battle-end request with cleared set to false and the recorder's current exp,
        /// gold, catches, golden toad and elapsed seconds. On confirm the player goes back to the
        /// village, and a failure goes to OnBattleEndFail. The three strings are the error keys
        /// given to the packet boomerang.
        /// </summary>
        protected override void OnSendGiveUpPacket()
        {
            ServerLibrary.Packets.BattleEndRequestPacket packet = new ServerLibrary.Packets.BattleEndRequestPacket(
                        false, Engine.Engine.Instance.CombatRecorder.AccumulatedExp,
                        Engine.Engine.Instance.CombatRecorder.GetTotalWinGold(),
                        Engine.Engine.Instance.CombatRecorder.GetCatchMonsters(),
                        Engine.Engine.Instance.CombatRecorder.CatchGoldenToad,
                        m_combatTimer.GetElapsedSec(),
                        Engine.Engine.Instance.CombatRecorder.BattleResult
                    );

            PacketBoomerangForGameServer<ServerLibrary.Packets.BattleEndRequestPacket, ServerLibrary.Packets.BattleEndConfirmPacket> boomerang
                        = new PacketBoomerangForGameServer<ServerLibrary.Packets.BattleEndRequestPacket, ServerLibrary.Packets.BattleEndConfirmPacket>(packet, "ConnectionFail", "NoResponse", "Fail");

            StartCoroutine(boomerang.Go(this, OnGiveUpConfirm, true, OnBattleEndFail, false));
        }

        /// <summary>
        /// Releases the player's map handle and applies the server's level, exp, tickets and
        /// potions before leaving, so the village sees the updated values.
        /// </summary>
        private void OnGiveUpConfirm(ServerLibrary.Packets.BattleEndConfirmPacket packet)
        {
            ClearMapHudleHandle(Engine.Engine.Instance.Player.NetID);

            RefreshSystemEnv(packet);
            OnGotoVillage();
        }

        /// <summary>
        /// Adds no packet handling of its own: anything the base class does not handle is reported
        /// as unhandled.
        /// </summary>
        protected override bool ProcessPacketInherit(ServerLibrary.IPacket packet)
        {
            if (base.ProcessPacketInherit(packet))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// BattleLogicScript에서 클리어체크 + Finish호출 까지만..... 결과창 연출은 줌 위기 근접= 모두 재정의 +async
        /// </summary>
        protected override void ProcessFinishLevel()
        {
            // The end checks below run only while the battle is in the Started state.
            if (State != ProgressState.Started)
            {
                return;
            }
            
            // Time-over ends the battle. It counts as a clear only when the timer's configured
            // result for time-over is Victory.
            if (m_combatTimer != null
                && m_combatTimer.IsTimeOver == true)
            {
                FinishState(true);

                if (m_combatTimer.GameResultWhenTimeOver == CombatTimer.GameResult.Victory)
                {
                    Engine.Engine.Instance.StageClearScript.ForceStageClear(true);
                }
            }

            // 캐릭터 죽음
            if (GameOverCauseDeath == true)
            {
                FinishState(true);
            }
            else if (Engine.Engine.Instance.StageClearScript.IsCleared == true)
            {
                FinishState(true);
            }

            // 호위모드
            if (CheckProtectModeFinished() == true)
            {
                FinishState(true);
            }

            // 구조모드.
            if (CheckRescueModeFinished() == true)
            {
                FinishState(true);
            }

            // Spawn-driven levels also end when every spawn manager is over, and that ending is
            // forced as a stage clear.
            if (m_monsterSpawnManagers.HasSpawnManagerScript == true)
            {
                // 몬스터소환..정상적임. 성공
                if (m_monsterSpawnManagers.IsOver == true)
                {
                    Engine.Engine.Instance.StageClearScript.ForceStageClear(false);
                    FinishState(true);
                }

                // ok: 레벨 몬스터(시나리오) 전투 중단
                if (State == ProgressState.Finished)
                {
                    // Spawning is stopped however the battle ended, whether by death, time-over,
                    // mode failure or clear.
                    m_monsterSpawnManagers.Stop();
                }
            }
            
            // 정상 스테이지 클리어        
            if (State == ProgressState.Finished)
            {
                string strPlayTime = string.Empty;

                if (m_combatTimer != null)
                {
                    m_combatTimer.Stop();
                    strPlayTime = Util.GetTimeStringWithFormat(m_combatTimer.GetElapsedSec());
                }
                string playTime = string.Format("-------- Play Time : {0}\n-------- Kill monsters : {1}", strPlayTime, Engine.Engine.Instance.CombatRecorder.CatchMonsterCount);
                
                // On a non-cleared finish the request waits StageClearScript.Delay seconds. A
                // clear sends at once. For example, with Delay 3, a death sends after 3 s and a
                // clear after 0 s.
                float delay = Engine.Engine.Instance.StageClearScript.Delay;
                if (Engine.Engine.Instance.StageClearScript.IsCleared == true)
                {
                    delay = 0.0f;
                }

                // ok: 서버와 시간 맞춤
                SetLevelEndTime();
                // The end time is recorded before the delayed send starts, so the waiting period
                // does not count as play time on the server.
                StartCoroutine(SendBattleEnd(delay));                
            }
        }

        /// <summary>
        /// Waits the given delay, tells the tutorial guide about a clear, then sends the battle-end
        /// request. A confirm goes to OnBattleEnd and a failure to OnBattleEndFail.
        /// </summary>
        protected virtual IEnumerator SendBattleEnd(float delay)
        {
            yield return new WaitForSeconds(delay);
            
            if (Engine.Engine.Instance.StageClearScript.IsCleared == true)
            {
                Engine.Engine.Instance.TutorialGuideManager.StageClear();
            }

            ServerLibrary.Packets.BattleEndRequestPacket requestPacket =
                            new ServerLibrary.Packets.BattleEndRequestPacket(Engine.Engine.Instance.StageClearScript.IsCleared,
                                                    Engine.Engine.Instance.CombatRecorder.AccumulatedExp,
                                                    Engine.Engine.Instance.CombatRecorder.GetTotalWinGold(),
                                                    Engine.Engine.Instance.CombatRecorder.GetCatchMonsters(),
                                                    Engine.Engine.Instance.CombatRecorder.CatchGoldenToad,
                                                    m_combatTimer.GetElapsedSec(),
                                                    Engine.Engine.Instance.CombatRecorder.BattleResult);

            PacketBoomerangForGameServer<ServerLibrary.Packets.BattleEndRequestPacket, ServerLibrary.Packets.BattleEndConfirmPacket> boumBoomerang
                        = new PacketBoomerangForGameServer<ServerLibrary.Packets.BattleEndRequestPacket, ServerLibrary.Packets.BattleEndConfirmPacket>(requestPacket, "ConnectionFail", "NoResponse", "Fail");

            StartCoroutine(boumBoomerang.Go(this, OnBattleEnd, true, OnBattleEndFail, false));
        }

        /// <summary>
        /// Here, finished means the rescue has failed. A rescue success does not end the battle
        /// through this check.
        /// </summary>
        private bool CheckRescueModeFinished()
        {
            if (m_rescueMode == null)
            {
                return false;
            }

            return m_rescueMode.IsFailed();
        }

        private bool CheckProtectModeFinished()
        {
            if (m_protectMode == null)
            {
                return false;
            }

            return m_protectMode.IsFailed();
        }

        protected virtual void OnBattleEnd(ServerLibrary.Packets.BattleEndConfirmPacket packet)
        {
            // An analytics tutorial-complete event is logged only for this one map id.
            if (packet.MapID == new ServerLibrary.Packets.MapID(1030))
            {
                SingletonMonoBehaviour<AnalyticsSingleton>.Instance.SendLogEvent("Tutorial", "Complete");
            }

            m_singleBattleResult = packet;

            // Cleared path: gold and gem are overwritten with the server's totals rather than
            // added, and reward items go into the inventory before any result UI reads them.
            if (packet.IsStageCleared == true)
            {
                Engine.Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
                Engine.Engine.Instance.InventoryManager.CurrentGem = packet.Gem;

                Engine.Engine.Instance.InventoryManager.AddOrAppendItem(packet.Items, true, true, false);  // UI가 잡히기 전에 보관함 셋팅..

                if (packet.MapID != ServerLibrary.Packets.MapID.Invalid)
                {
                    ServerLibrary.Packets.MapClearInfo mapClearInfo = new ServerLibrary.Packets.MapClearInfo();
                    mapClearInfo.MapID = packet.MapID;
                    mapClearInfo.Level = packet.MapClearLevel;

                    MapTable.MapInfo mapInfo = MapTable.Get(packet.MapID);

                    // Checked before AppendMapClearInfo runs below, so true means this map was
                    // already cleared before this battle.
                    bool isClearedMap = CompareMapClearInfos(packet.MapID);
                    ServerLibrary.Packets.MapID[] unLockMaps = mapInfo.NextUnLockMapIds;

                    string cleardifficult = string.Empty;
                    // The category is tested against the Easy ranges, then Normal, then Hard, and
                    // the first match wins. For example, a category inside the first Easy start
                    // and end values logs StageEasyClear. A category in no range logs no event.
                    if ((mapInfo.Category >= LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex1Easy).Value && mapInfo.Category <= LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryEndIndex1Easy).Value)
                      || (mapInfo.Category >= LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex2Easy).Value && mapInfo.Category <= LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryEndIndex2Easy).Value))
                    {
                        cleardifficult = "StageEasyClear";
                    }
                    else if ((mapInfo.Category >= LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex1Normal).Value && mapInfo.Category <= LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryEndIndex1Normal).Value)
                           || (mapInfo.Category >= LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex2Normal).Value && mapInfo.Category <= LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryEndIndex2Normal).Value))
                    {
                        cleardifficult = "StageNormalClear";
                    }
                    else if ((mapInfo.Category >= LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex1Hard).Value && mapInfo.Category <= LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryEndIndex1Hard).Value)
                           || (mapInfo.Category >= LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex2Hard).Value && mapInfo.Category <= LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryEndIndex2Hard).Value))
                    {
                        cleardifficult = "StageHardClear";
                    }

                    if (Util.IsNullOrEmpty(cleardifficult) == false)
                    {
                        SingletonMonoBehaviour<AnalyticsSingleton>.Instance.SendLogEvent(cleardifficult, mapInfo.DisplayName);
                    }

#region'큰맵에배치한 human stage 위치'

                    // 세컨드스테이지 오픈 (#443 표준 스테이지구현)
                    for (int i = 0; i < unLockMaps.Length; i++)
                    {
                        // Each unlocked map is considered only if it exists and its category is
                        // not below the category currently shown on the world map.
                        MapTable.MapInfo openMapInfo = MapTable.Get(unLockMaps[i]);
                        if (openMapInfo != null && openMapInfo.Category >= WorldMapCategorySelector.NowShowType.MapInfoKey.Category)
                        {
                            WorldMapCategorySelector.WorldMapData displayData = WorldMapCategorySelector.GetMapDisplayData(openMapInfo.Category);
                            // Unlocked maps shown as EliteStage1 are skipped entirely, including
                            // the region update below.
                            if (displayData.MapDisplayType == WorldMapDisplayType.EliteStage1)
                            {
                                continue;
                            }

                            // Maps of the currently shown display type are always marked visible.
                            // Other types are marked only if the category is within that display's
                            // end index for the map's level.
                            if (displayData.MapDisplayType == WorldMapCategorySelector.NowShowType.MapDisplayType)
                            {
                                if (WorldMapCategorySelector.NowShowType.MapDisplayType == WorldMapDisplayType.NormalStage1 ||
                                    WorldMapCategorySelector.NowShowType.MapDisplayType == WorldMapDisplayType.NormalStage2)
                                {
                                    // The new-stage notice is raised only on a normal-stage view,
                                    // on a first clear, and for an unlocked map with a higher
                                    // category than the cleared one.
                                    if (isClearedMap == false)
                                    {
                                        if (openMapInfo.Category > mapInfo.Category)
                                        {
                                            m_isShowNewStageNotice = true;
                                        }
                                    }
                                }

                                WorldMapCategorySelector.SetMapDisplayData(openMapInfo.GetMapDisplayType, openMapInfo.Category, openMapInfo.Key.MapLevel, true);
                            }
                            else if (openMapInfo.Category <= displayData.EndIndex[openMapInfo.Key.MapLevel])
                            {
                                if (WorldMapCategorySelector.NowShowType.MapDisplayType == WorldMapDisplayType.NormalStage1 ||
                                    WorldMapCategorySelector.NowShowType.MapDisplayType == WorldMapDisplayType.NormalStage2)
                                {
                                    if (isClearedMap == false)
                                    {
                                        if (openMapInfo.Category > mapInfo.Category)
                                        {
                                            m_isShowNewStageNotice = true;
                                        }
                                    }
                                }

                                WorldMapCategorySelector.SetMapDisplayData(openMapInfo.GetMapDisplayType, openMapInfo.Category, openMapInfo.Key.MapLevel, true);
                            }
                            // Every qualifying unlocked map overwrites the region, so the last one
                            // in the array wins, even when neither branch above marked it visible.
                            Engine.Engine.Instance.RegionID = openMapInfo.RegionID;
                        }
                    }
#endregion
                    Engine.Engine.Instance.AppendMapClearInfo(mapClearInfo);
                }

                // Each stack item sent with the reward is refreshed to the server's count and
                // remaining seconds.
                for (int itemIndex = 0; itemIndex < packet.StackItems.Length; ++itemIndex)
                {
                    ServerLibrary.Packets.StackInventoryItem stackItem = packet.StackItems[itemIndex];
                    Engine.Engine.Instance.InventoryManager.RefreshStackItem(stackItem.StackItemTableID, stackItem.Count, stackItem.RemainSec, false);
                    
                }

            }
            else
            {
                // Lose is called only on a living player, so a player who already died is not made
                // to lose twice.
                if (Engine.Engine.Instance.Player.IsDead == false)
                {
                    Engine.Engine.Instance.Player.Lose();
                }

                // A failed battle shows the result at once with an empty gacha result, because
                // ShowVictoryResult does nothing when the stage is not cleared.
                GachaResult results = new GachaResult();
                results.GachaType = GachaType.None;
                StartCoroutine(ShowResultUICoroutine(results, 0.0f));
            }

            if (m_resultUIEventReciever == null)
            {
                ShowVictoryResult();
            }
            ClearMapHudleHandle(Engine.Engine.Instance.Player.NetID);

            RefreshSystemEnv(packet);
        }

        /// <summary>
        /// Acts only on a cleared result. It plays the victory motion and shows the result UI after
        /// VictoryDelay, using the server's gacha results.
        /// </summary>
        private void ShowVictoryResult()
        {
            if (m_singleBattleResult.IsCleared == true)
            {
                Engine.Engine.Instance.Player.Victory(false, 1);   // 승리모션 재생.
                StartCoroutine(ShowResultUICoroutine(m_singleBattleResult.IGachaResults, VictoryDelay));
            }
        }

        /// <summary>
        /// Linear search of the engine's clear list. It returns true as soon as any entry has the
        /// same map id.
        /// </summary>
        private bool CompareMapClearInfos(ServerLibrary.Packets.MapID id)
        {
            ServerLibrary.Packets.MapClearInfo[] mapClearInfo = Assets.Script.Engine.Engine.Instance.MapClearInfos;
            for (int i = 0; i < mapClearInfo.Length; i++)
            {
                if (mapClearInfo[i].MapID == id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Disposes the stage bless option handles but leaves the list itself in place.
        /// </summary>
        private static void RefreshSystemEnv(ServerLibrary.Packets.BattleEndConfirmPacket packet)
        {
            if (Engine.Engine.Instance.StageBlessOptionHandleArray != null)
            {
                for (int i = 0; i < Engine.Engine.Instance.StageBlessOptionHandleArray.Count; i++)
                {
                    Engine.Engine.Instance.StageBlessOptionHandleArray[i].Dispose();
                }
            }

            // The old level and exp are copied before SetCreatureLevelExp overwrites them with the
            // packet values, so later code can compare before and after.
            Engine.Engine.Instance.PlayerOldLevel = Engine.Engine.Instance.PlayerInfo.Level;
            Engine.Engine.Instance.PlayerOldExp = Engine.Engine.Instance.PlayerInfo.Exp;

            Engine.Engine.Instance.InventoryManager.CurrentSP = packet.SkillPoint;

            ServerLibrary.Packets.UserTicketInfo ticket = new ServerLibrary.Packets.UserTicketInfo();
            ticket.UserTicketType = ServerLibrary.Packets.UserTicketType.PVE;
            ticket.TicketCount = packet.NormalTicketCount;
            ticket.RemainSec = packet.NormalTicketRemainSec;

            Engine.Engine.Instance.SetCreatureLevelExp(packet.Level, packet.Exp);
            Engine.Engine.Instance.TicketManager.Set(ticket.UserTicketType, ticket);
            // The rest time is updated only when the server reports success. Skill points, the PVE
            // ticket, level and exp are applied regardless.
            if (packet.IsSuccess)
            {
                Assets.Script.Engine.Engine.Instance.RestManager.RestTime = packet.RestSeconds;  // 휴식시간 값 갱신. 
            }
            
            //이 POTION정보는 전투마다 갱신될 수 있으니 현재 아이템개수를 최신화 해줍니다.
            Engine.Engine.Instance.InventoryManager.RefreshStackItem(packet.PotionStackItem.StackItemTableID, packet.PotionStackItem.Count, packet.PotionStackItem.RemainSec, false);
            Engine.Engine.Instance.InventoryManager.RefreshStackItem(packet.PotionStackItem2.StackItemTableID, packet.PotionStackItem2.Count, packet.PotionStackItem2.RemainSec, false);
        }

        /// <summary>
        /// Existing notices are removed right away, before the wait, so none stays visible during
        /// the delay.
        /// </summary>
        protected IEnumerator ShowResultUICoroutine(GachaResult gachaResults, float delay)
        {
            Engine.Engine.Instance.UIContainer.KillNotice();
            yield return new WaitForSeconds(delay);
            ShowResultUI(gachaResults);
        }

        protected virtual void ShowResultUI(GachaResult gachaResults)
        {
            CreatureScript player = Engine.Engine.Instance.Player;

            // Exp is applied only when the server sent a valid, non-zero value. Otherwise the
            // player's current level and exp stay as they are.
            if (m_singleBattleResult.IExp != ServerLibrary.Packets.Exp.Invalid)
            {
                if (m_singleBattleResult.IExp.IsZero == false)
                {
                    player.Stat.DecideLevelAndExp(m_singleBattleResult.ILevel, m_singleBattleResult.IExp);
                    Engine.Engine.Instance.SetCreatureLevelExp(m_singleBattleResult.ILevel, m_singleBattleResult.IExp);
                }
            }

            // The outcome is decided in priority order: a clear means Win, otherwise a dead player
            // means Dead, and anything else means Fail, such as a time-over or a failed mode.
            BattleResultType result = BattleResultType.Fail;
            if (Engine.Engine.Instance.StageClearScript.IsCleared == true)
            {
                result = BattleResultType.Win;
            }
            else if (Engine.Engine.Instance.Player.IsDead == true)
            {
                result = BattleResultType.Dead;
            }


            Engine.Engine.Instance.HideWeatherEffect = m_hideWeatherWhenResult;
            FinishState(true);
            m_combatUI.ShowResult(m_singleBattleResult.IRewardItems, m_singleBattleResult.IRewardStackItems,
                                    result, UIUnitConverter.SecondsToTime(m_combatTimer.GetElapsedSec()),
                                    m_singleBattleResult.IWinExp, (int)m_singleBattleResult.IRewardGold.RawValue, true, m_stageClearTarget, m_disableNavMeshWhenClear, m_singleBattleResult.IMapClearLevel.RawValue,
                                    OnRevival, OnExit, OnGiveUpTransactionUnLock, gachaResults, m_enableResultCameraLight, m_resultCameraLightIntensity, m_applyCameraLightToBg, m_isShowNewStageNotice);

            if (m_singleBattleResult.IsCleared == true)
            {
                Engine.Engine.Instance.Player.Victory(true, 2);   // 승리모션 재생.
            }
        }
    }
}
