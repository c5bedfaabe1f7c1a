/*
 * Schedules and cancels local notifications for ticket refills, rest exp and treasure box unlocks.
 * Each type is gated by a bit in a saved option mask and by the player's push alarm setting. The
 * single static instance loads the mask when constructed. SetLocalPushOption changes a bit, saves
 * it and calls UpdateLocalPush, which cancels the scheduled types and reschedules them from the
 * current ticket, rest and chest state. Every scheduling path ends in AddLocalPush, which applies
 * the filters and hands the title, message and delay to GoogleHandler.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.Script.SocialPlatform
{
    public class LocalPushManager
    {
        /// <summary>
        /// Created when the type initializes, so the saved options are loaded the first time the
        /// class is used.
        /// </summary>
        public static readonly LocalPushManager Instance = new LocalPushManager();

        //LocalPush On,Off 비트마스킹 옵션값
        public int LocalPushOptions { get; private set; }

        //LocalPushManager 인스턴스 생성
        public LocalPushManager()
        {            
            InitLocalPushOption();
        }

        /// <summary>
        /// The delay covers the time to the next ticket plus one issue interval for each further
        /// ticket needed to reach the maximum, so the push fires when tickets are full. For
        /// example, with max 5, current 2, 300 s remaining and 600 s per ticket, the delay is 300 +
        /// 600 × 2 = 1500 s. Nothing is scheduled at or above the maximum, or for an unmapped type.
        /// </summary>
        public void AddLocalPushTicket(ServerLibrary.Packets.TicketType _ticketType)
        {
            LocalPushType pushType = GetTicketTypeToLocalPushType(_ticketType);
            if (pushType == LocalPushType.None)
                return;
            
            int maxTicketCount = Engine.TicketManager.TicketTypeMaxCount(_ticketType);
            int currentTicketCount = Engine.Engine.Instance.TicketManager.GetTicketCount(_ticketType);
            if (currentTicketCount >= maxTicketCount)
                return;

            int remainSec = Engine.Engine.Instance.TicketManager.GetRemainSec(_ticketType) + Engine.TicketManager.TicketTypeIssueSec(_ticketType) * Math.Max(maxTicketCount - (currentTicketCount + 1), 0);
            
            AddLocalPush(pushType, remainSec);
        }

        /// <summary>
        /// User tickets always use the stage-ticket push type, whatever type is passed. The delay
        /// uses the same refill formula with the user-ticket counters.
        /// </summary>
        public void AddLocalPushTicket(ServerLibrary.Packets.UserTicketType _ticketType)
        {
            LocalPushType pushType = GetTicketTypeToLocalPushType(ServerLibrary.Packets.TicketType.PVE);
            if (pushType == LocalPushType.None)
                return;

            int maxTicketCount = Engine.TicketManager.UserTicketTypeMaxCount(_ticketType);
            int currentTicketCount = Engine.Engine.Instance.TicketManager.GetUserTicketCount(_ticketType);
            if (currentTicketCount >= maxTicketCount)
                return;

            int remainSec = Engine.Engine.Instance.TicketManager.GetUserTicketRemainSec(_ticketType) + Engine.TicketManager.UserTicketTypeIssueSec(_ticketType) * Math.Max(maxTicketCount - (currentTicketCount + 1), 0);
            
            AddLocalPush(pushType, remainSec);
        }

        public void AddLocalPushRestExp(int _remainSec)
        {
            AddLocalPush(LocalPushType.RestExp, _remainSec);
        }
        
        /// <summary>
        /// A push is scheduled only if its type is enabled, has message text, and passes the alarm
        /// setting.
        /// </summary>
        public void AddLocalPush(LocalPushType _pushType, int _remainSec )
        {
            if (!IsEnableLocalPushOption(_pushType))
                return;

            string title;
            string msg;
            if( SetLocalPushMsg(_pushType, out title, out msg) )
            {
                ServerLibrary.Packets.AlarmInfo AlarmValue = (ServerLibrary.Packets.AlarmInfo)Options.PushAlarm;
                // Zero, None and Night_Reception all suppress every push.
                if((byte)AlarmValue == 0 || AlarmValue == ServerLibrary.Packets.AlarmInfo.None || AlarmValue == ServerLibrary.Packets.AlarmInfo.Night_Reception)
                {
                    return;
                }
                else if(AlarmValue == ServerLibrary.Packets.AlarmInfo.DayTime_Reception )
                {
                    DateTime resultTime = DateTime.Now;
                    resultTime = resultTime.AddSeconds(_remainSec);  //day hour min sec 

                    // With daytime-only reception, pushes that would fire before 08:00 or at 22:00
                    // and later are dropped. For example, 20:30 plus 7200 s gives 22:30, hour 22,
                    // so that push is skipped.
                    if (resultTime.Hour < 8 || resultTime.Hour > 21)
                    {
                        return;
                    }
                   
                }

                // Coop and guild battle pushes are never handed on, even when enabled and given
                // text.
                if (_pushType == LocalPushType.CoopTicket || _pushType == LocalPushType.GuildBattleTicket)
                    return;

                GoogleHandler.AddLocalPush(_pushType, _remainSec, title, msg);
            }
        }
        
        public void CancelLocalPush(LocalPushType _pushType)
        {
            GoogleHandler.CancelLocalPush(_pushType);    
        }

        // 비트마스킹 옵션값 기준으로 동작하고, 마지막 포괄식 Push 옵션 적용전까지 UpdateLocalPush()를 호출할 때 마다
        // 알람예약 -> 알람취소 -> 알람예약을 반복합니다.
        public void UpdateLocalPush()
        {
            // 모든 노티는 캔슬 (세팅/암호화보관함 노티는 스케쥴이 있다는 가정으로 예외처리함)
            foreach (LocalPushType localPushType in Enum.GetValues(typeof(LocalPushType)))
            {
                // Every type except None, Setting and TreasureBoxes is cancelled first, so the
                // calls below never leave duplicate schedules.
                if (localPushType != LocalPushType.None &&
                    localPushType != LocalPushType.Setting &&
                    localPushType != LocalPushType.TreasureBoxes)
                {
                    CancelLocalPush(localPushType);
                }
            }
            
            // 스테이지 티켓 알람 요청
            AddLocalPushTicket(ServerLibrary.Packets.UserTicketType.PVE);
            // 레이드 티켓 알람 요청
            AddLocalPushTicket(ServerLibrary.Packets.TicketType.COOP);
            // PVP 티켓 알람 요청
            AddLocalPushTicket(ServerLibrary.Packets.TicketType.PVP);
            // 프리포올 티켓 알람 요청
            AddLocalPushTicket(ServerLibrary.Packets.TicketType.FREE_FOR_ALL);
            // 어비스 티켓 알람 요청
            AddLocalPushTicket(ServerLibrary.Packets.TicketType.DEFENCE);
            
            // 출격 알람 요청
            if (!Assets.Script.Engine.Engine.Instance.RestManager.RestTimeFull)
            {
                // 만땅이 아니면 알람요청
                AddLocalPushRestExp(Assets.Script.Engine.Engine.Instance.RestManager.RestMaximumSec - Assets.Script.Engine.Engine.Instance.RestManager.RestTime);
            }

            // 보물상자 잠금 해제 알람요청, 미니게임은 잠금해제 알림이 필요 없는 건으로 판단되므로 보물상자만 대상으로 알림 요청을 한다.
            int remainTime = -1;
            // The three chest push types are made by shifting TreasureBox01's value left by 0, 1
            // and 2. A remaining time of -1 means that chest has nothing to schedule.
            for (int i = 0; i < 3 ; ++i)
            {
                LocalPushType pushType = (LocalPushType)((int)LocalPushType.TreasureBox01 << i);
                remainTime = Assets.Script.Engine.Engine.Instance.TreasureChestManager.GetRemainTime(pushType);
                if (remainTime > -1)
                    AddLocalPush(pushType, remainTime);
            }
        }

        /// <summary>
        /// Returns false, with empty strings, for types that have no text, and then AddLocalPush
        /// schedules nothing. The challenge-ticket messages insert the title into one shared
        /// template.
        /// </summary>
        private bool SetLocalPushMsg(LocalPushType _pushType, out string _title, out string _msg)
        {
            switch (_pushType)
            {
                case LocalPushType.RestExp:
                    _title = UIStringDatas.GetString(UIStringDatas.StringData.DispatchFinishedPush);      //에테르 추출 완료!
                    _msg = UIStringDatas.GetString(UIStringDatas.StringData.DispatchFinishPushTxt);       //출격 보유시간이 초과되었습니다.\n에테르 출격이 종료되었습니다.
                    break;
                case LocalPushType.StageTicket:
                    _title =UIStringDatas.GetString(UIStringDatas.StringData.ForNormalStage);       //"스테이지 입장 알림!"
                    _msg = UIStringDatas.GetString(UIStringDatas.StringData.PushforConquestTicketNotice); //"새로운 보급 상자가 도착했습니다!\n스테이지 입장이 +1 추가됩니다."
                    break;
                case LocalPushType.CoopTicket:
                    _title = UIStringDatas.GetString(UIStringDatas.StringData.Raid);
                    _msg = string.Format(UIStringDatas.GetString(UIStringDatas.StringData.PushforChallengeTicketNotice), _title);      //과(와) 관련된 메세지라서 Label은 우리가 임의로 조합해줘야 합니다.
                    break;
                case LocalPushType.PvPLeagueTicket:
                    _title = UIStringDatas.GetString(UIStringDatas.StringData.LeagueBattle);
                    _msg = string.Format(UIStringDatas.GetString(UIStringDatas.StringData.PushforChallengeTicketNotice), _title);
                    break;
                case LocalPushType.FreeForAllTicket:
                    _title = UIStringDatas.GetString(UIStringDatas.StringData.FreeForAll);
                    _msg = string.Format(UIStringDatas.GetString(UIStringDatas.StringData.PushforChallengeTicketNotice), _title);
                    break;
                case LocalPushType.DefenceTicket:
                    _title = UIStringDatas.GetString(UIStringDatas.StringData.AbyssDungeon);
                    _msg = string.Format(UIStringDatas.GetString(UIStringDatas.StringData.PushforChallengeTicketNotice), _title);
                    break;
                case LocalPushType.GuildBattleTicket:
                    _title = UIStringDatas.GetString(UIStringDatas.StringData.GuildBattleLabel);
                    _msg = string.Format(UIStringDatas.GetString(UIStringDatas.StringData.PushforChallengeTicketNotice), _title);
                    break;
                case LocalPushType.TreasureBox01:
                case LocalPushType.TreasureBox02:
                case LocalPushType.TreasureBox03:
                    _title = UIStringDatas.GetString(UIStringDatas.StringData.TreasureBoxPushTitle);
                    _msg = UIStringDatas.GetString(UIStringDatas.StringData.TreasureBoxPush);
                    break;
                default :
                    _title = string.Empty;
                    _msg = string.Empty;
                    return false;
            }

            return true;
        }

        private LocalPushType GetTicketTypeToLocalPushType(ServerLibrary.Packets.TicketType _ticketType)
        {
            switch (_ticketType)
            {
                case ServerLibrary.Packets.TicketType.PVE: return LocalPushType.StageTicket;
                case ServerLibrary.Packets.TicketType.COOP: return LocalPushType.CoopTicket;
                case ServerLibrary.Packets.TicketType.DEFENCE: return LocalPushType.DefenceTicket;
                case ServerLibrary.Packets.TicketType.PVP: return LocalPushType.PvPLeagueTicket;
                case ServerLibrary.Packets.TicketType.FREE_FOR_ALL: return LocalPushType.FreeForAllTicket;
                case ServerLibrary.Packets.TicketType.GUILD_BATTLE: return LocalPushType.GuildBattleTicket;
                default: return LocalPushType.None;
            }
        }
#region 푸쉬옵션셋팅옵션

        public void InitLocalPushOption()
        {
            LocalDataContainer.LoadFormData();
            LocalPushOptions = LocalDataContainer.LocalPushOptions;
        }

        /// <summary>
        /// The type's value is added or subtracted only when the requested state differs from the
        /// current one, so repeated calls do not count twice. For example, mask 5 with type 2
        /// enabled gives 7, and disabling it again gives 5. The mask is then saved and every push
        /// is rescheduled.
        /// </summary>
        public void SetLocalPushOption(LocalPushType _pushType, bool _isEnable)
        {
            // 요청한 옵션값 상태와 동기화
            if (_isEnable != IsEnableLocalPushOption(_pushType))
                LocalPushOptions += (IsEnableLocalPushOption(_pushType)) ? (-1) * (int)_pushType : (int)_pushType;

            LocalDataContainer.LocalPushOptions = LocalPushOptions;
            LocalDataContainer.SaveData();

            UpdateLocalPush();
        }

        /// <summary>
        /// None, Setting and TreasureBoxes always report disabled. Any other type is enabled when
        /// it shares a set bit with the mask.
        /// </summary>
        public bool IsEnableLocalPushOption(LocalPushType _pushType)
        {
            switch (_pushType)
            {
                case LocalPushType.None:
                case LocalPushType.Setting:
                case LocalPushType.TreasureBoxes:
                    return false;
            }
            
            return ( (LocalPushOptions & (int)_pushType) > 0 );
        }

        /// <summary>
        /// True only for the three individual treasure box types.
        /// </summary>
        private bool IsMultiTypeLocalPush(LocalPushType _pushType)
        {
            switch(_pushType)
            {
                case LocalPushType.TreasureBox01:
                case LocalPushType.TreasureBox02:
                case LocalPushType.TreasureBox03:
                    return true;
            }
            return false;
        }
#endregion
    }
}
