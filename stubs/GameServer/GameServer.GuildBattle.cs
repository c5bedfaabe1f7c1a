// Stands in for the game's servers: the guild battle's waiting room, filled by inviting the guild's members online.
using System.Collections.Generic;
using System.Linq;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// The guild battle's invites: the members of the guild online to invite, an invite told to the invited member,
		/// who then starts the battle in the inviter's room (GuildBattleStart with its RoomID) or refuses it.
		/// </summary>
		private bool AnswerGuildBattle(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			GuildState guild = account.Guild;
			switch (request.ID)
			{
				case PacketID.GuildGetOnlinePartyInviteMemberInfoRequest:
				{
					// The guild's other members with a game connection, by their character's name.
					List<Account> online = guild == null ? new List<Account>() : guild.Members.FindAll(m => m != account && Online(m));
					reply = new GuildGetOnlinePartyInviteMemberInfoConfirmPacket
					{
						Result = guild != null ? GuildGetOnlinePartyInviteMemberInfoConfirmPacket.ResultType.SUCCESS : (GuildGetOnlinePartyInviteMemberInfoConfirmPacket.ResultType)Refused,
						UserInfos = online.Select(m => new UserInfo { UserID = m.UserID, ClassID = Creature(m).ClassID, Level = Creature(m).Level, UserName = Creature(m).CreatureName, GuildName = guild.Info.GuildName }).ToArray(),
					};
					return true;
				}
				case PacketID.BattleFriendInviteRequest:
				{
					// A member of the inviter's guild, online, into the inviter's guild battle room while it waits.
					BattleFriendInviteRequestPacket invite = (BattleFriendInviteRequestPacket)request;
					Account invited = guild?.Find(invite.InviteUserID);
					BattleRoom room = account.Room;
					bool sent = invited != null && Online(invited) && room != null && room.CombatType == CombatType.GuildBattle && room.Started == false;
					if (sent)
					{
						Notify(invited, new BattleFriendInviteNotifyPacket
						{
							RoomID = room.ID, MapID = room.MapID, UserID = account.UserID, UserName = account.UserName,
							CreatureName = Creature(account).CreatureName, VillageServerID = account.VillageID,
						});
					}
					reply = new BattleFriendInviteConfirmPacket { Result = sent ? BattleFriendInviteConfirmPacket.ResultType.SUCCESS : (BattleFriendInviteConfirmPacket.ResultType)Refused };
					return true;
				}
				case PacketID.BattleFriendInviteCancel:
				{
					// The invited member refused (or let the invite run out): the inviter hears who.
					Account inviter = guild?.Find(((BattleFriendInviteCancelPacket)request).UserID);
					if (inviter != null)
					{
						Notify(inviter, new BattleFriendInviteCancelPacket { UserID = account.UserID, UserName = account.UserName, CreatureName = Creature(account).CreatureName, VillageServerID = account.VillageID });
					}
					return true;
				}
			}
			return false;
		}

		private bool Online(Account account)
		{
			return Snapshot().Exists(c => c.Kind == "game" && c.Account == account);
		}
	}
}
