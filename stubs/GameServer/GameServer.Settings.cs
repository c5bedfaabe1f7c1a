// Stands in for the game's servers: the system settings' requests (push alarms, withdrawal).
using ServerLibrary;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// AlarmSetting keeps the account's push and SMS alarm choices; Secession (withdrawal)
		/// forgets the account, so its login token next makes a new one.
		/// </summary>
		private bool AnswerSettings(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.AlarmSettingRequest:
					account.PushAlarm = ((AlarmSettingRequestPacket)request).PushAlarmInfo;
					account.SmsAlarm = ((AlarmSettingRequestPacket)request).SmsAlarmInfo;
					reply = new AlarmSettingConfirmPacket { Success = true };
					return true;
				case PacketID.SecessionRequest:
					m_accounts.Remove(account);
					reply = new SecessionConfirmPacket { Result = SecessionConfirmPacket.RESULT.SUCCESS };
					return true;
			}
			return false;
		}
	}
}
