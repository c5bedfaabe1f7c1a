// Stands in for the game's servers: the sealed book (a book opened by its mission's reward, seal stones put into and taken out of its sockets, a socket's type drawn again).
using System;
using System.Collections.Generic;
using Assets.Script.Common;
using ServerLibrary;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// The selected character's sealed books, kept in its CreatureInfo (SealedBookInfos, as the
		/// login sends it): SealedBookSocketDialog's three requests.
		/// </summary>
		private bool AnswerSealedBook(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			CreatureInventory inventory = account.SelectedInventory;
			if (inventory == null)
			{
				return false;
			}
			switch (request.ID)
			{
				case PacketID.SealedBookStoneAppendRequest:
					reply = AppendSealStone(account, inventory, (SealedBookStoneAppendRequestPacket)request);
					return true;
				case PacketID.SealedBookStoneRemoveRequest:
					reply = RemoveSealStones(account, inventory, (SealedBookStoneRemoveRequestPacket)request);
					return true;
				case PacketID.SealedBookSocketChangeRequest:
					reply = ChangeSealSocket(account, (SealedBookSocketChangeRequestPacket)request);
					return true;
			}
			return false;
		}

		/// <summary>
		/// A sealed book's mission rewarded (the growth part's MissionReward): the book opens with
		/// SealedBookTable's socket count and types, its sockets empty, as SealedBookNewerOpen
		/// opens it on the client. The books it opened (none for another mission).
		/// </summary>
		private static int[] OpenSealedBook(Account account, MissionInfoKey key)
		{
			Dictionary<string, string> row = DataTables.Find("SealedBookTable", "ID", key.ID.RawValue.ToString());
			if (key.MissionType != MissionType.MISSION_TYPE_SEALEDBOOK || row == null)
			{
				return new int[0];
			}
			SealedBookInfo book = new SealedBookInfo { SealedBookID = key.ID.RawValue, SealedBookSocketCount = (byte)DataTables.Int(row, "SocketCount"), SealedBookSocketType = new int[5], SealedBookStones = new StackItemTableID[5] };
			for (int i = 0; i < 5; ++i)
			{
				book.SealedBookSocketType[i] = DataTables.Int(row, "SocketType" + (i + 1));
				book.SealedBookStones[i] = StackItemTableID.Invalid;
			}
			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			List<SealedBookInfo> books = new List<SealedBookInfo>(creature.SealedBookInfos ?? new SealedBookInfo[0]);
			books.Add(book);
			creature.SealedBookInfos = books.ToArray();
			return new[] { book.SealedBookID };
		}

		private static SealedBookInfo FindSealedBook(Account account, int bookID)
		{
			return Array.Find(account.FindCreature(account.SelectedClassID).SealedBookInfos ?? new SealedBookInfo[0], b => b.SealedBookID == bookID);
		}

		/// <summary>
		/// One held seal stone into an empty socket of an opened book (a stone of another type too:
		/// the dialog sends it after its own notice, and the book then stays sealed).
		/// </summary>
		private static SealedBookStoneAppendConfirmPacket AppendSealStone(Account account, CreatureInventory inventory, SealedBookStoneAppendRequestPacket request)
		{
			SealedBookStoneAppendConfirmPacket reply = new SealedBookStoneAppendConfirmPacket { Result = (SealedBookStoneAppendConfirmPacket.ResultType)Refused, _ClientUpdater = new ClientUpdaterNotifyPacket() };
			SealedBookInfo book = FindSealedBook(account, request.TargetBookID);
			Dictionary<string, string> stone = DataTables.Find("StackItemTable", "Id", request.StackItemTableID.RawValue.ToString());
			if (book == null || request.AppendPos >= book.SealedBookSocketCount || book.SealedBookStones[request.AppendPos] != StackItemTableID.Invalid
				|| stone == null || stone["StackItemCategory"] != "SealStone" || TakeStackItem(inventory, request.StackItemTableID, 1) == null)
			{
				return reply;
			}
			book.SealedBookStones[request.AppendPos] = request.StackItemTableID;
			reply.Result = SealedBookStoneAppendConfirmPacket.ResultType.SUCCESS;
			return reply;
		}

		/// <summary>
		/// The stones of the sockets named go back to the bag for their StackItemTable RemoveGold;
		/// refused for an empty socket or short of the gold.
		/// </summary>
		private static SealedBookStoneRemoveConfirmPacket RemoveSealStones(Account account, CreatureInventory inventory, SealedBookStoneRemoveRequestPacket request)
		{
			SealedBookStoneRemoveConfirmPacket reply = new SealedBookStoneRemoveConfirmPacket { Result = (SealedBookStoneRemoveConfirmPacket.ResultType)Refused, _ClientUpdater = new ClientUpdaterNotifyPacket() };
			SealedBookInfo book = FindSealedBook(account, request.TargetBookID);
			byte[] positions = request.RemovePoss ?? new byte[0];
			int cost = 0;
			for (int i = 0; i < positions.Length; ++i)
			{
				if (book == null || positions[i] >= book.SealedBookSocketCount || book.SealedBookStones[positions[i]] == StackItemTableID.Invalid || Array.IndexOf(positions, positions[i]) != i)
				{
					return reply;
				}
				cost += RowInt("StackItemTable", "Id", book.SealedBookStones[positions[i]].RawValue, "RemoveGold");
			}
			if (positions.Length == 0 || account.Gold.m_value < cost)
			{
				return reply;
			}
			foreach (byte position in positions)
			{
				GiveStackItem(inventory, book.SealedBookStones[position], 1);
				book.SealedBookStones[position] = StackItemTableID.Invalid;
			}
			reply.Result = SealedBookStoneRemoveConfirmPacket.ResultType.SUCCESS;
			reply._ClientUpdater = GoldUpdate(account, -cost);
			return reply;
		}

		/// <summary>
		/// An empty socket's type drawn again (another of the seven seal stone types) for FormulaTable's
		/// SealStoneSocket_Change_Gem; refused for a socket holding a stone or short of the gems.
		/// </summary>
		private SealedBookSocketChangeConfirmPacket ChangeSealSocket(Account account, SealedBookSocketChangeRequestPacket request)
		{
			SealedBookSocketChangeConfirmPacket reply = new SealedBookSocketChangeConfirmPacket { Result = (SealedBookSocketChangeConfirmPacket.ResultType)Refused, _ClientUpdater = new ClientUpdaterNotifyPacket() };
			SealedBookInfo book = FindSealedBook(account, request.TargetBookID);
			int gems = DataTables.Formula("SealStoneSocket_Change_Gem");
			if (book == null || request.TargetPos >= book.SealedBookSocketCount || book.SealedBookStones[request.TargetPos] != StackItemTableID.Invalid || account.Gem.m_value < gems)
			{
				return reply;
			}
			int type;
			lock (m_random)
			{
				type = m_random.Next(1, 7);
			}
			// 1..7 less the present type: the draw skips over it.
			type += type >= book.SealedBookSocketType[request.TargetPos] ? 1 : 0;
			book.SealedBookSocketType[request.TargetPos] = type;
			account.Gem = new Gem(account.Gem.m_value - gems);
			reply.Result = SealedBookSocketChangeConfirmPacket.ResultType.SUCCESS;
			reply.ResultSocketType = type;
			reply._ClientUpdater = GemUpdate(account, gems);
			return reply;
		}
	}
}
