using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using ServerLibrary.Packets;

using Assets.Script.Engine;


namespace Assets.Script {
    // 평일 던전 로직 스크립트
    public class WeekdayDungeonLogicScript : SingleBattleLogicScript {
        // 골드 드랍 여부
        public bool m_isGoldDrop = false;
        #region 전투 타입 정보
        // 전투 타입을 얻어낸다.
        protected override CombatType GetCombatType() {
            return CombatType.WeekdayDungeon;
        }
        #region 로직이 시작될때 호출/종료될때 호출
        // 초기화
        protected override void InitInherit() {
            base.InitInherit();
            // The recorder reads this flag for the whole battle, so it is copied here at init;
            // changing m_isGoldDrop after InitInherit has no effect on the recorder.
            Engine.Engine.Instance.CombatRecorder.IsGoldDrop = m_isGoldDrop;
        }
        // 시작
        protected override void StartInherit() {
            base.StartInherit();

            // Level start time is set after the base start so GetLevelElapsedTime in ShowResultUI
            // measures from this point.
            SetLevelStartTime();
        }
        #endregion
        #endregion
        #region 포기에서 주는 패킷 만들기
        // 포기 할 때 패킷
        protected override void OnSendGiveUpPacket() {

            // 패킷을 요청한다.
            WeekdayDungeonEndRequestPacket requestPacket = new WeekdayDungeonEndRequestPacket(
                false,
                Engine.Engine.Instance.CombatRecorder.GetTotalWinGold(), // 현재 모은 돈
                Engine.Engine.Instance.CombatRecorder.BattleResult, // 배틀 결과 코스트
                 m_combatTimer.GetElapsedSec()
                );
            // Give-up always reports a non-cleared result (false) while still sending the gold
            // gathered so far and the elapsed combat seconds.
            PacketBoomerangForGameServer<WeekdayDungeonEndRequestPacket, WeekdayDungeonEndConfirmPacket> boumBoomerang
                = new PacketBoomerangForGameServer<WeekdayDungeonEndRequestPacket, WeekdayDungeonEndConfirmPacket>(
                 requestPacket,
                 Message.LocalizeKey.ConnectionFail,
                    Message.LocalizeKey.NoResponse,
                    Message.LocalizeKey.Fail);
            // The confirm handler only runs on a server reply; any failure goes to OnBattleEndFail
            // instead of returning to the village.
            StartCoroutine(boumBoomerang.Go(this, OnGiveUpConfirm, true, OnBattleEndFail));
        }

        // 포기 할 때 확인
        void OnGiveUpConfirm(WeekdayDungeonEndConfirmPacket packet) {
            
            // 시스템 환경을 갱신한다.
            RefreshSystemEnv(packet);

            // Leaves for the village only after RefreshSystemEnv, so rest time and potion counts
            // are already updated from the reply.
            OnGotoVillage();
        }

        // 시스템 환경 갱신하기
        static void RefreshSystemEnv(WeekdayDungeonEndConfirmPacket packet) {
            // 시스템 리프레시
            if (packet.IsSuccess) {
                // Rest time is taken only from a successful reply, but the potion refresh below
                // runs regardless of IsSuccess.
                Engine.Engine.Instance.RestManager.RestTime = packet.RestSeconds;
            }
            // 물약 사용 가능 횟수 갱신
            Engine.Engine.Instance.InventoryManager.RefreshStackItem(packet.PotionStackItem.StackItemTableID, packet.PotionStackItem.Count, packet.PotionStackItem.RemainSec, false);
        }
        #endregion
        #region 전투가 끝났을때 서버에 보내는 패킷
        // 배틀이 승리하였을 때 보내는 패킷
        protected override IEnumerator SendBattleEnd(float delay) {
            // Waits before reporting, so the delay passed in postpones the request, not just the
            // result screen.
            yield return new WaitForSeconds(delay);
            WeekdayDungeonEndRequestPacket requestPacket = new WeekdayDungeonEndRequestPacket(
                Engine.Engine.Instance.StageClearScript.IsCleared,
                Engine.Engine.Instance.CombatRecorder.GetTotalWinGold(), // 현재 모은 돈
                Engine.Engine.Instance.CombatRecorder.BattleResult, // 배틀 결과 코스트
                m_combatTimer.GetElapsedSec()
                );
            PacketBoomerangForGameServer<WeekdayDungeonEndRequestPacket, WeekdayDungeonEndConfirmPacket> boumBoomerang
                = new PacketBoomerangForGameServer<WeekdayDungeonEndRequestPacket, WeekdayDungeonEndConfirmPacket>(
                 requestPacket,
                 "ConnectionFail",
                    "NoResponse",
                    "Fail");
            // Unlike the give-up path, this one passes plain strings as the failure message keys.
            StartCoroutine(boumBoomerang.Go(this, OnBattleEnd, true, OnBattleEndFail));
        }

        // 배틀 끝났을 때 패킷
        void OnBattleEnd(WeekdayDungeonEndConfirmPacket packet) {
            
            // Stored before branching because ShowResultUI reads level, exp and clear state from
            // this field after the coroutine delay.
            m_singleBattleResult = packet;
            
            // Currency, items and potions are applied only on a cleared stage; a loss changes none
            // of them here.
            if (packet.IsStageCleared) {
                // 돈 갱신
                Engine.Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
                // 보석 갱신
                Engine.Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
                // 명예 포인트 갱신
                Engine.Engine.Instance.InventoryManager.CurrentHonor = packet.HonorPoint;
                // 아이템 추가하기
                Engine.Engine.Instance.InventoryManager.AddOrAppendItem(packet.InventoryItems, true, true);

                // 갱신할 소비 아이템 리스트
                foreach (StackInventoryItem item in packet.StackInventoryItems) {
                    InventoryManager inventroyManager = Engine.Engine.Instance.InventoryManager;
                    inventroyManager.RefreshStackItem(item.StackItemTableID, item.Count, item.RemainSec, false);
                }

                // 물약 사용 가능 횟수 갱신
                {
                    Engine.Engine.Instance.InventoryManager.RefreshStackItem(packet.PotionStackItem.StackItemTableID,
                        packet.PotionStackItem.Count,
                        packet.PotionStackItem.RemainSec, 
                        false);
                }

                // # 승리이다. 
                // 승리 동작을 강제한다.
                Engine.Engine.Instance.Player.Victory(false, 1);

                // 바로 강화 연출로 넘어가지 말고, 딜레이 후에 보여주거나,
                // 특정 시점(스테이지 클리어 연출 종료 지점)에 강화 연출로 넘겨버리자..
                StartCoroutine(ShowResultUICoroutine(packet.GachaResult, VictoryDelay));
            }
            else {
                // 패배 
                // 패배 동작을 강제한다.
                if (Engine.Engine.Instance.Player.IsDead == false) {
                    // Lose is skipped when the player already died, so the loss animation is
                    // forced only on a timeout or non-clear while alive.
                    Engine.Engine.Instance.Player.Lose();
                }

                // 승리를 못했으니까
                // NONE를 리턴한걸로쳐주되,, NONE으로 가는 것은 여기 밖에 없다.
                GachaResult result = new GachaResult{
                    GachaType = GachaType.None
                };
                // A loss shows the result at once with a GachaType.None result, the only place
                // that value is produced.
                StartCoroutine(ShowResultUICoroutine(result, 0));
            }
            // Runs for both win and loss, after the result coroutine has been started, so potion
            // and rest state refresh even on defeat.
            RefreshSystemEnv(packet);
        }

        // 기다린 후  UI 결과 보여주기
        protected IEnumerator ShowResultUICoroutine(GachaResult gachaResults, float delay) {
            // 띄워져있는 공지 사항을 내린다.
            Engine.Engine.Instance.UIContainer.KillNotice();

            yield return new WaitForSeconds(delay);

            ShowResultUI(gachaResults);
        }
        
        // 결과 창 보여주기
        void ShowResultUI(GachaResult gachaResults) {
            // 캐릭터를 조회한다.
            CreatureScript creature = Engine.Engine.Instance.Player;

            // 경험치가 증가되었는지 확인한다.
            if (m_singleBattleResult.IExp != Exp.Invalid) {
                // 경험치가 변동되었으므로, 레벨 및 경험치 초기화
                creature.Stat.DecideLevelAndExp(m_singleBattleResult.ILevel, m_singleBattleResult.IExp);
                Engine.Engine.Instance.SetCreatureLevelExp(
                    m_singleBattleResult.ILevel, m_singleBattleResult.IExp);
            }

            // 전투 결과
            BattleResultType result = BattleResultType.Fail;
            // Cleared takes priority over death: a player who dies on the clearing blow still gets
            // Win.
            if (Engine.Engine.Instance.StageClearScript.IsCleared) {
                result = BattleResultType.Win;
            }
            else if (Engine.Engine.Instance.Player.IsDead) {
                result = BattleResultType.Dead;
            }

            #region 캐릭터 프리징
            // 캐릭터를 프리징 시킨다.
            FinishState(true);

            // 이겼으면 멋진 모습을 뽐내도록 하자.
            if (m_singleBattleResult.IsCleared) {
                Engine.Engine.Instance.Player.Victory(true, 2);
            }
            #endregion
            #region 결과창 표시하기
            // 유아이를 감추고
            Engine.Engine.Instance.HideInteractiveUI = true;
            // 유저 컨트롤을 비활성화하고.
            Engine.Engine.Instance.UserControlHalt.LockHalt();
            // 캐릭터 마크 숨기기
            Engine.Engine.Instance.HideCharacterMark.LockHalt();
            // No Damage 효과를 켜고
            Engine.Engine.Instance.NoDamage.LockHalt();
            // BattleHalt 효과를 켠다.
            Engine.Engine.Instance.BattleHalt.LockHalt();

            // 날씨 효과 숨김 여부를 설정한다.
            Engine.Engine.Instance.HideWeatherEffect = m_hideWeatherWhenResult;

            // Result pose, camera and scene change run only after every halt lock above, so input
            // and damage stay blocked during the transition.
            Engine.Engine.Instance.GotoResultTarget(m_stageClearTarget, m_disableNavMeshWhenClear, Engine.Engine.Instance.Player);

            Engine.Engine.Instance.PlayResultCameraAnimation(result,
                Engine.CameraAnimationCasting.All,
                m_enableResultCameraLight,
                m_resultCameraLightIntensity,
                m_applyCameraLightToBg);

            // The argument 10000000 is passed as given to GetLevelElapsedTime; the returned
            // seconds are formatted as play time.
            string playTime = UIUnitConverter.SecondsToTime(GetLevelElapsedTime(10000000));
            m_combatUI.Disable();

            UIContainer container = Engine.Engine.Instance.UIContainer;
            container.SceneChange(UIContainer.SceneType.ScenePVPResult);
            PVPResultScene scene = container.GetComponentInChildren<PVPResultScene>();

            // SECTION : 평일 던전이라면, 재화 필드를 보여주지 않기로 했다.
            int gold = 0;

            // Scene data is set whether gold drop is on or off, and gold is always shown as 0.
            scene.SetData(result == BattleResultType.Win, playTime, gold, gachaResults);

            scene.OnExit += OnExit;
            #endregion
        }
        #endregion
    }
}
