/*
 * Decodes game data types from a Reader stream through private static ReadStream overloads, one
 * for each wire type, and C# overload resolution picks the overload from the static type of each
 * target. Primitives go straight to reader.Read. Enums read their underlying integer width and
 * cast it. ID wrappers read their single field. Composite types read their fields one after
 * another in a fixed order, and each field recurses into the overload for its own type. Every
 * array is a ushort count from reader.ReadArraySize followed by that many elements. The stream
 * carries no field tags, so the read order in each method is the wire format itself.
 */
using System;
using Assets.Script;
using Assets.Script.Engine;
namespace ServerLibrary.Packets {
	internal static partial class PacketReader {
		/// <summary>
		/// Enums of this kind travel as a 32-bit int and are then cast. A C# enum cast does not
		/// check the value against the declared members, so an unknown number becomes an unnamed
		/// ABUSING_TYPE value instead of an error.
		/// </summary>
		static private void ReadStream(Reader reader, out AbusingAlarmRequestPacket.ABUSING_TYPE result) {
			int __AbusingAlarmRequestPacketABUSING_TYPE;
			reader.Read(out __AbusingAlarmRequestPacketABUSING_TYPE);
			result = (AbusingAlarmRequestPacket.ABUSING_TYPE)__AbusingAlarmRequestPacketABUSING_TYPE;
		}
		/// <summary>
		/// Reader handles the whole string decoding, including any length prefix or text encoding
		/// it uses.
		/// </summary>
		static private void ReadStream(Reader reader, out string result) {
			reader.Read(out result);
		}
		/// <summary>
		/// These primitive overloads let the composite readers call ReadStream the same way on
		/// every field, while overload resolution sends primitives to the matching reader.Read.
		/// </summary>
		static private void ReadStream(Reader reader, out ushort result) {
			reader.Read(out result);
		}
		static private void ReadStream(Reader reader, out int result) {
			reader.Read(out result);
		}
		static private void ReadStream(Reader reader, out byte result) {
			reader.Read(out result);
		}
		/// <summary>
		/// Array counts are ushort, so an array holds at most 65535 elements. A count of 0 gives an
		/// empty array, not null. Bytes are read one at a time through the byte overload, so a
		/// count of 3 is followed by three single-byte reads.
		/// </summary>
		static private void ReadStream(Reader reader, out byte[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new byte[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		static private void ReadStream(Reader reader, out long result) {
			reader.Read(out result);
		}
		/// <summary>
		/// No new is used here because result is filled through its field directly. For an out
		/// struct this compiles only when the reads assign every field, so any field added to Gold
		/// must also be read here.
		/// </summary>
		static private void ReadStream(Reader reader, out Gold result) {
			ReadStream(reader, out result.m_value);
		}
		/// <summary>
		/// _UpdateGold is read first and _TotalGold second. Both go through the same Gold overload,
		/// so swapping these two lines would exchange the values silently and the compiler would
		/// not report it.
		/// </summary>
		static private void ReadStream(Reader reader, out ClientUpdaterGold result) {
			result = new ClientUpdaterGold();
			ReadStream(reader, out result._UpdateGold);
			ReadStream(reader, out result._TotalGold);
		}
		/// <summary>
		/// Every array reader in this class uses this count-then-elements layout. Each element is
		/// produced by the element overload, which allocates it with new.
		/// </summary>
		static private void ReadStream(Reader reader, out ClientUpdaterGold[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new ClientUpdaterGold[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		static private void ReadStream(Reader reader, out Gem result) {
			ReadStream(reader, out result.m_value);
		}
		/// <summary>
		/// Uses the same two-field layout as ClientUpdaterGold, with the Gem wrapper in place of
		/// Gold.
		/// </summary>
		static private void ReadStream(Reader reader, out ClientUpdaterGem result) {
			result = new ClientUpdaterGem();
			ReadStream(reader, out result._UpdateGem);
			ReadStream(reader, out result._TotalGem);
		}
		static private void ReadStream(Reader reader, out ClientUpdaterGem[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new ClientUpdaterGem[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// ItemID and ItemTableID below are single-field wrappers read the same way as Gold,
		/// through m_value alone.
		/// </summary>
		static private void ReadStream(Reader reader, out ItemID result) {
			ReadStream(reader, out result.m_value);
		}
		static private void ReadStream(Reader reader, out ItemTableID result) {
			ReadStream(reader, out result.m_value);
		}
		static private void ReadStream(Reader reader, out bool result) {
			reader.Read(out result);
		}
		static private void ReadStream(Reader reader, out ItemDynamicOptionID result) {
			ReadStream(reader, out result.m_value);
		}
		/// <summary>
		/// There is no new, so the struct counts as assigned only because these two reads cover all
		/// of its fields. DynamicOptionValueID comes before OptionValuePosition on the wire.
		/// </summary>
		static private void ReadStream(Reader reader, out DynamicOption result) {
			ReadStream(reader, out result.DynamicOptionValueID);
			ReadStream(reader, out result.OptionValuePosition);
		}
		static private void ReadStream(Reader reader, out DynamicOption[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new DynamicOption[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		static private void ReadStream(Reader reader, out StackItemTableID result) {
			ReadStream(reader, out result.m_value);
		}
		static private void ReadStream(Reader reader, out StackItemTableID[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new StackItemTableID[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// Read as a signed byte, which is one byte on the wire. Negative values pass through the
		/// cast unchanged, so -1 arrives as (CostumeEquipSlotGroup)(-1).
		/// </summary>
		static private void ReadStream(Reader reader, out CostumeEquipSlotGroup result) {
			sbyte __CostumeEquipSlotGroup;
			reader.Read(out __CostumeEquipSlotGroup);
			result = (CostumeEquipSlotGroup)__CostumeEquipSlotGroup;
		}
		static private void ReadStream(Reader reader, out EquipIndex result) {
			sbyte __EquipIndex;
			reader.Read(out __EquipIndex);
			result = (EquipIndex)__EquipIndex;
		}
		static private void ReadStream(Reader reader, out sbyte result) {
			reader.Read(out result);
		}
		/// <summary>
		/// Uses the same one-signed-byte encoding as CostumeEquipSlotGroup and EquipIndex. Each
		/// enum's read width must match what the sender writes, or every later field is shifted.
		/// </summary>
		static private void ReadStream(Reader reader, out EquipmentSlotGroup result) {
			sbyte __EquipmentSlotGroup;
			reader.Read(out __EquipmentSlotGroup);
			result = (EquipmentSlotGroup)__EquipmentSlotGroup;
		}
		/// <summary>
		/// Reads twenty fields in wire order, and each one goes through the overload for its
		/// declared type. Nested members such as DynamicOptions, LegendDynamicOptions and
		/// SocketInfos come between Exp and DynamicOptionGroupID. If one of them consumes the wrong
		/// number of bytes, every field after it is misaligned, down to DeleteTime.
		/// </summary>
		static private void ReadStream(Reader reader, out InventoryItem result) {
			// Allocated first so the field reads below have an instance to write into.
			result = new InventoryItem();
			ReadStream(reader, out result.ID);
			ReadStream(reader, out result.ItemTableID);
			ReadStream(reader, out result.Equip);
			ReadStream(reader, out result.ItemLock);
			ReadStream(reader, out result.Value);
			ReadStream(reader, out result.Level);
			ReadStream(reader, out result.Exp);
			ReadStream(reader, out result.DynamicOptions);
			ReadStream(reader, out result.LegendDynamicOptions);
			ReadStream(reader, out result.SocketInfos);
			ReadStream(reader, out result.DynamicOptionGroupID);
			ReadStream(reader, out result.AddLevelupRate);
			ReadStream(reader, out result.TradePossibleCount);
			ReadStream(reader, out result.EquipCostumeGroup);
			ReadStream(reader, out result.EquipIndex);
			ReadStream(reader, out result.ChangedDynamicOptionPosition);
			ReadStream(reader, out result.EquipmentSlotGroup);
			ReadStream(reader, out result.RemainSec);
			ReadStream(reader, out result.LimitType);
			ReadStream(reader, out result.DeleteTime);
		}
		static private void ReadStream(Reader reader, out InventoryItem[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new InventoryItem[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// The members come in the order add, delete, update. ClientUpdaterStackItem and
		/// ClientUpdaterTreasureBox use the same order.
		/// </summary>
		static private void ReadStream(Reader reader, out ClientUpdaterItem result) {
			result = new ClientUpdaterItem();
			ReadStream(reader, out result._AddItem);
			ReadStream(reader, out result._DeleteItem);
			ReadStream(reader, out result._UpdateItem);
		}
		static private void ReadStream(Reader reader, out ClientUpdaterItem[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new ClientUpdaterItem[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		static private void ReadStream(Reader reader, out MapID result) {
			ReadStream(reader, out result.m_value);
		}
		/// <summary>
		/// Reads through m_value like MapID. ClientUpdaterMap below reads the ID before the clear
		/// level.
		/// </summary>
		static private void ReadStream(Reader reader, out MapClearLevel result) {
			ReadStream(reader, out result.m_value);
		}
		static private void ReadStream(Reader reader, out ClientUpdaterMap result) {
			result = new ClientUpdaterMap();
			ReadStream(reader, out result._MapID);
			ReadStream(reader, out result._MapClearLevel);
		}
		static private void ReadStream(Reader reader, out ClientUpdaterMap[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new ClientUpdaterMap[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// Ends with the same RemainSec, LimitType, DeleteTime trio as InventoryItem. The stack
		/// item carries only a table ID and a Count, with no instance ID.
		/// </summary>
		static private void ReadStream(Reader reader, out StackInventoryItem result) {
			result = new StackInventoryItem();
			ReadStream(reader, out result.StackItemTableID);
			ReadStream(reader, out result.Count);
			ReadStream(reader, out result.RemainSec);
			ReadStream(reader, out result.LimitType);
			ReadStream(reader, out result.DeleteTime);
		}
		static private void ReadStream(Reader reader, out StackInventoryItem[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new StackInventoryItem[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		static private void ReadStream(Reader reader, out ClientUpdaterStackItem result) {
			result = new ClientUpdaterStackItem();
			ReadStream(reader, out result._AddItem);
			ReadStream(reader, out result._DeleteItem);
			ReadStream(reader, out result._UpdateItem);
		}
		static private void ReadStream(Reader reader, out ClientUpdaterStackItem[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new ClientUpdaterStackItem[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// Reads the four fields in the order _SortNum, _ItemTableID, _OpenSlotIndex, _RemainTime,
		/// each through the overload for its type.
		/// </summary>
		static private void ReadStream(Reader reader, out TreasureBoxItem result) {
			result = new TreasureBoxItem();
			ReadStream(reader, out result._SortNum);
			ReadStream(reader, out result._ItemTableID);
			ReadStream(reader, out result._OpenSlotIndex);
			ReadStream(reader, out result._RemainTime);
		}
		static private void ReadStream(Reader reader, out TreasureBoxItem[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new TreasureBoxItem[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		static private void ReadStream(Reader reader, out ClientUpdaterTreasureBox result) {
			result = new ClientUpdaterTreasureBox();
			ReadStream(reader, out result._AddItem);
			ReadStream(reader, out result._DeleteItem);
			ReadStream(reader, out result._UpdateItem);
		}
		static private void ReadStream(Reader reader, out ClientUpdaterTreasureBox[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new ClientUpdaterTreasureBox[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// UserID exposes m_id rather than m_value. NetID, GuildID and ClassID below follow the
		/// same pattern.
		/// </summary>
		static private void ReadStream(Reader reader, out UserID result) {
			ReadStream(reader, out result.m_id);
		}
		/// <summary>
		/// RecieveType, MailType and PeriodType are each one unsigned byte on the wire, giving a
		/// range of 0 to 255 before the cast. The int-width enums such as ABUSING_TYPE take four
		/// bytes instead.
		/// </summary>
		static private void ReadStream(Reader reader, out RecieveType result) {
			byte __RecieveType;
			reader.Read(out __RecieveType);
			result = (RecieveType)__RecieveType;
		}
		static private void ReadStream(Reader reader, out MailType result) {
			byte __MailType;
			reader.Read(out __MailType);
			result = (MailType)__MailType;
		}
		static private void ReadStream(Reader reader, out PeriodType result) {
			byte __PeriodType;
			reader.Read(out __PeriodType);
			result = (PeriodType)__PeriodType;
		}
		/// <summary>
		/// Reads thirteen fields. The sender identity (MailNO, SenderUserID, SenderName) precedes
		/// the mail kind and payload, and RegTime comes last.
		/// </summary>
		static private void ReadStream(Reader reader, out MailBoxInfo result) {
			result = new MailBoxInfo();
			ReadStream(reader, out result.MailNO);
			ReadStream(reader, out result.SenderUserID);
			ReadStream(reader, out result.SenderName);
			ReadStream(reader, out result.RecieveType);
			ReadStream(reader, out result.MailType);
			ReadStream(reader, out result.MailTypeValue);
			ReadStream(reader, out result.StackCount);
			ReadStream(reader, out result.RemainSec);
			ReadStream(reader, out result.StringIndex);
			ReadStream(reader, out result.Msg);
			ReadStream(reader, out result.PeriodType);
			ReadStream(reader, out result.DeleteTime);
			ReadStream(reader, out result.RegTime);
		}
		static private void ReadStream(Reader reader, out MailBoxInfo[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new MailBoxInfo[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		static private void ReadStream(Reader reader, out Exp result) {
			ReadStream(reader, out result.m_value);
		}
		/// <summary>
		/// Exp and Level each have a single-value overload and an array overload. Both rely on the
		/// count-prefixed layout described above.
		/// </summary>
		static private void ReadStream(Reader reader, out Exp[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new Exp[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		static private void ReadStream(Reader reader, out Level result) {
			ReadStream(reader, out result.m_value);
		}
		static private void ReadStream(Reader reader, out Level[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new Level[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// MONEY_TYPE travels as a 4-byte int.
		/// </summary>
		static private void ReadStream(Reader reader, out MONEY_TYPE result) {
			int __MONEY_TYPE;
			reader.Read(out __MONEY_TYPE);
			result = (MONEY_TYPE)__MONEY_TYPE;
		}
		/// <summary>
		/// _MType is read before the two amounts, so this updater has one more leading field than
		/// the Gold and Gem updaters. The money kind is therefore decoded before _UpdateMoney and
		/// _TotalMoney.
		/// </summary>
		static private void ReadStream(Reader reader, out ClientUpdaterMoney result) {
			result = new ClientUpdaterMoney();
			ReadStream(reader, out result._MType);
			ReadStream(reader, out result._UpdateMoney);
			ReadStream(reader, out result._TotalMoney);
		}
		static private void ReadStream(Reader reader, out ClientUpdaterMoney[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new ClientUpdaterMoney[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		static private void ReadStream(Reader reader, out CombatType result) {
			int __CombatType;
			reader.Read(out __CombatType);
			result = (CombatType)__CombatType;
		}
		/// <summary>
		/// TicketType is byte-width, while CombatType just above is int-width. The two are not
		/// interchangeable on the wire.
		/// </summary>
		static private void ReadStream(Reader reader, out TicketType result) {
			byte __TicketType;
			reader.Read(out __TicketType);
			result = (TicketType)__TicketType;
		}
		/// <summary>
		/// There is no new, so this struct is assigned only through these four field reads, which
		/// must cover all of its fields.
		/// </summary>
		static private void ReadStream(Reader reader, out TicketInfo result) {
			ReadStream(reader, out result.TicketType);
			ReadStream(reader, out result.TicketCount);
			ReadStream(reader, out result.RemainSec);
			ReadStream(reader, out result.UpdateTime);
		}
		/// <summary>
		/// _TicketInfo is read inline between _CombatType and SpendTicketCount. It contributes its
		/// four fields with no count or marker of its own.
		/// </summary>
		static private void ReadStream(Reader reader, out CombatInfo result) {
			result = new CombatInfo();
			ReadStream(reader, out result._CombatType);
			ReadStream(reader, out result._TicketInfo);
			ReadStream(reader, out result.SpendTicketCount);
		}
		static private void ReadStream(Reader reader, out CombatInfo[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new CombatInfo[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// Each element goes through the int overload, so a count of 2 is followed by two int
		/// reads.
		/// </summary>
		static private void ReadStream(Reader reader, out int[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new int[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		static private void ReadStream(Reader reader, out ItemLevel result) {
			ReadStream(reader, out result.m_value);
		}
		static private void ReadStream(Reader reader, out ItemExp result) {
			ReadStream(reader, out result.m_value);
		}
		/// <summary>
		/// Reads KingdomStoneID, ItemLevel and ItemExp in that order. KingdomStoneLevelInfo further
		/// down carries only the ID and a Level.
		/// </summary>
		static private void ReadStream(Reader reader, out KingdomStoneInfo result) {
			result = new KingdomStoneInfo();
			ReadStream(reader, out result.KingdomStoneID);
			ReadStream(reader, out result.ItemLevel);
			ReadStream(reader, out result.ItemExp);
		}
		static private void ReadStream(Reader reader, out KingdomStoneInfo[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new KingdomStoneInfo[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// Reads _TableMapID, then _ClassType, then _RemainTime.
		/// </summary>
		static private void ReadStream(Reader reader, out DispatchMapInfo result) {
			result = new DispatchMapInfo();
			ReadStream(reader, out result._TableMapID);
			ReadStream(reader, out result._ClassType);
			ReadStream(reader, out result._RemainTime);
		}
		static private void ReadStream(Reader reader, out DispatchMapInfo[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new DispatchMapInfo[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// Has two members, _UpsertItem then _DeleteItem, unlike the three-member add/delete/update
		/// updaters.
		/// </summary>
		static private void ReadStream(Reader reader, out ClientDispatchInfo result) {
			result = new ClientDispatchInfo();
			ReadStream(reader, out result._UpsertItem);
			ReadStream(reader, out result._DeleteItem);
		}
		static private void ReadStream(Reader reader, out ClientDispatchInfo[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new ClientDispatchInfo[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		static private void ReadStream(Reader reader, out NetID result) {
			ReadStream(reader, out result.m_id);
		}
		/// <summary>
		/// ActiviconState travels as a 4-byte int.
		/// </summary>
		static private void ReadStream(Reader reader, out ActiviconState result) {
			int __ActiviconState;
			reader.Read(out __ActiviconState);
			result = (ActiviconState)__ActiviconState;
		}
		static private void ReadStream(Reader reader, out BuffTypeID result) {
			ReadStream(reader, out result.m_value);
		}
		static private void ReadStream(Reader reader, out float result) {
			reader.Read(out result);
		}
		/// <summary>
		/// Unity's Vector3 is filled as x, y, z, three floats in a row. No new is needed because
		/// these are its fields.
		/// </summary>
		static private void ReadStream(Reader reader, out UnityEngine.Vector3 result) {
			ReadStream(reader, out result.x);
			ReadStream(reader, out result.y);
			ReadStream(reader, out result.z);
		}
		/// <summary>
		/// Reads NetID, AggroValue, DamageAcc and IsCurrentTarget in that order.
		/// </summary>
		static private void ReadStream(Reader reader, out Assets.Script.Engine.AggroData result) {
			result = new Assets.Script.Engine.AggroData();
			ReadStream(reader, out result.NetID);
			ReadStream(reader, out result.AggroValue);
			ReadStream(reader, out result.DamageAcc);
			ReadStream(reader, out result.IsCurrentTarget);
		}
		static private void ReadStream(Reader reader, out Assets.Script.Engine.AggroData[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new Assets.Script.Engine.AggroData[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// AlarmInfo is byte-width, while CreatureType below is int-width.
		/// </summary>
		static private void ReadStream(Reader reader, out AlarmInfo result) {
			byte __AlarmInfo;
			reader.Read(out __AlarmInfo);
			result = (AlarmInfo)__AlarmInfo;
		}
		static private void ReadStream(Reader reader, out CreatureType result) {
			int __CreatureType;
			reader.Read(out __CreatureType);
			result = (CreatureType)__CreatureType;
		}
		/// <summary>
		/// Each element goes through the bool overload, so the wire size of one element is whatever
		/// reader.Read uses for bool.
		/// </summary>
		static private void ReadStream(Reader reader, out bool[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new bool[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		static private void ReadStream(Reader reader, out SkillGrownID result) {
			ReadStream(reader, out result.m_value);
		}
		static private void ReadStream(Reader reader, out SkillGrownID[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new SkillGrownID[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// Reads KingdomStoneID, then Level.
		/// </summary>
		static private void ReadStream(Reader reader, out KingdomStoneLevelInfo result) {
			result = new KingdomStoneLevelInfo();
			ReadStream(reader, out result.KingdomStoneID);
			ReadStream(reader, out result.Level);
		}
		static private void ReadStream(Reader reader, out KingdomStoneLevelInfo[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new KingdomStoneLevelInfo[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		static private void ReadStream(Reader reader, out GuildID result) {
			ReadStream(reader, out result.m_id);
		}
		/// <summary>
		/// A struct nested in Guild, filled directly with no new. The four reads must assign all of
		/// its fields, in the order base inner colour, base outer colour, main index, main colour.
		/// </summary>
		static private void ReadStream(Reader reader, out Guild.GuildEmblemMiniInfo result) {
			ReadStream(reader, out result.BaseInnerColor);
			ReadStream(reader, out result.BaseOutterColor);
			ReadStream(reader, out result.MainIndex);
			ReadStream(reader, out result.MainColor);
		}
		static private void ReadStream(Reader reader, out SkillMasteryType result) {
			byte __SkillMasteryType;
			reader.Read(out __SkillMasteryType);
			result = (SkillMasteryType)__SkillMasteryType;
		}
		/// <summary>
		/// Another struct filled without new. SkillMasteryType is read as one byte, then TabIndex,
		/// then SkillMasteryIDs through its own overload.
		/// </summary>
		static private void ReadStream(Reader reader, out ServerSkillMasteryInfo result) {
			ReadStream(reader, out result.SkillMasteryType);
			ReadStream(reader, out result.TabIndex);
			ReadStream(reader, out result.SkillMasteryIDs);
		}
		static private void ReadStream(Reader reader, out ServerSkillMasteryInfo[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new ServerSkillMasteryInfo[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// Reads MapID, then Level.
		/// </summary>
		static private void ReadStream(Reader reader, out MapClearInfo result) {
			result = new MapClearInfo();
			ReadStream(reader, out result.MapID);
			ReadStream(reader, out result.Level);
		}
		static private void ReadStream(Reader reader, out MapClearInfo[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new MapClearInfo[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// Reads the ID first, then the socket count and socket type, then SealedBookStones.
		/// </summary>
		static private void ReadStream(Reader reader, out SealedBookInfo result) {
			result = new SealedBookInfo();
			ReadStream(reader, out result.SealedBookID);
			ReadStream(reader, out result.SealedBookSocketCount);
			ReadStream(reader, out result.SealedBookSocketType);
			ReadStream(reader, out result.SealedBookStones);
		}
		static private void ReadStream(Reader reader, out SealedBookInfo[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new SealedBookInfo[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// OptionType and TimeOptionStamp both travel as 4-byte ints before their casts.
		/// </summary>
		static private void ReadStream(Reader reader, out Assets.Script.Engine.Option.OptionType result) {
			int __Option_OptionType;
			reader.Read(out __Option_OptionType);
			result = (Assets.Script.Engine.Option.OptionType)__Option_OptionType;
		}
		static private void ReadStream(Reader reader, out TimeOptionStamp result) {
			int __TimeOptionStamp;
			reader.Read(out __TimeOptionStamp);
			result = (TimeOptionStamp)__TimeOptionStamp;
		}
		/// <summary>
		/// Reads five fields with no new. OptionType and TimeOptionStamp come before OptionValue
		/// and the two timing fields, RemainSec and EndTime.
		/// </summary>
		static private void ReadStream(Reader reader, out TimeOptionInfo result) {
			ReadStream(reader, out result.OptionType);
			ReadStream(reader, out result.TimeOptionStamp);
			ReadStream(reader, out result.OptionValue);
			ReadStream(reader, out result.RemainSec);
			ReadStream(reader, out result.EndTime);
		}
		static private void ReadStream(Reader reader, out TimeOptionInfo[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new TimeOptionInfo[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		static private void ReadStream(Reader reader, out ElementalType result) {
			int __ElementalType;
			reader.Read(out __ElementalType);
			result = (ElementalType)__ElementalType;
		}
		/// <summary>
		/// A struct of Level then Exp. Each is decoded through the overload for its declared type.
		/// </summary>
		static private void ReadStream(Reader reader, out ElementalLevelInfo result) {
			ReadStream(reader, out result.Level);
			ReadStream(reader, out result.Exp);
		}
		static private void ReadStream(Reader reader, out ElementalLevelInfo[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new ElementalLevelInfo[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// Each ElementalInfo carries its own count for ElementalLevelInfos. An ElementalInfo array
		/// with count 2 is therefore two repetitions of a type plus a counted list.
		/// </summary>
		static private void ReadStream(Reader reader, out ElementalInfo result) {
			ReadStream(reader, out result.ElementalType);
			ReadStream(reader, out result.ElementalLevelInfos);
		}
		static private void ReadStream(Reader reader, out ElementalInfo[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new ElementalInfo[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
		/// <summary>
		/// The largest reader, with twenty-six fields in fixed order. GuildEmblemMiniInfo is read
		/// inline without a prefix, and the several collection members (EquipItems through
		/// ElementalInfos) are each decoded by their own overload. ElementalType is read on its own
		/// just before ElementalInfos, which carry types of their own inside.
		/// </summary>
		static private void ReadStream(Reader reader, out CreatureInfo result) {
			result = new CreatureInfo();
			ReadStream(reader, out result.CreatureType);
			ReadStream(reader, out result.UserName);
			ReadStream(reader, out result.CreatureName);
			ReadStream(reader, out result.UserID);
			ReadStream(reader, out result.ClassID);
			ReadStream(reader, out result.NetID);
			ReadStream(reader, out result.UsingBless);
			ReadStream(reader, out result.MaxHp);
			ReadStream(reader, out result.Level);
			ReadStream(reader, out result.Exp);
			ReadStream(reader, out result.EquipItems);
			ReadStream(reader, out result.MasteredSkillGrownIDs);
			ReadStream(reader, out result.EquippedTitle);
			ReadStream(reader, out result.RoyalRank);
			ReadStream(reader, out result.HallOfFameRank);
			ReadStream(reader, out result.KingdomStoneLevelInfos);
			ReadStream(reader, out result.GuildID);
			ReadStream(reader, out result.GuildName);
			ReadStream(reader, out result.GuildEmblemMiniInfo);
			ReadStream(reader, out result.SkillMasteryInfos);
			ReadStream(reader, out result.CurrentSkillMastery);
			ReadStream(reader, out result.MapClearInfos);
			ReadStream(reader, out result.SealedBookInfos);
			ReadStream(reader, out result.TimeOptionInfos);
			ReadStream(reader, out result.ElementalType);
			ReadStream(reader, out result.ElementalInfos);
		}
		/// <summary>
		/// ClassID is read through m_id, like UserID and NetID.
		/// </summary>
		static private void ReadStream(Reader reader, out ClassID result) {
			ReadStream(reader, out result.m_id);
		}
		static private void ReadStream(Reader reader, out AttackType result) {
			int __AttackType;
			reader.Read(out __AttackType);
			result = (AttackType)__AttackType;
		}
		/// <summary>
		/// AttackType and AttackPriority both travel as 4-byte ints.
		/// </summary>
		static private void ReadStream(Reader reader, out AttackTable.AttackPriority result) {
			int __AttackPriority;
			reader.Read(out __AttackPriority);
			result = (AttackTable.AttackPriority)__AttackPriority;
		}
		/// <summary>
		/// The enter and leave auction readers use the same local name, but their parameter types
		/// differ. The declared type of the out target selects the overload and therefore the enum
		/// the int is cast to.
		/// </summary>
		static private void ReadStream(Reader reader, out EnterAuctionConfirmPacket.ResultType result) {
			int __ResultType;
			reader.Read(out __ResultType);
			result = (EnterAuctionConfirmPacket.ResultType)__ResultType;
		}
		static private void ReadStream(Reader reader, out LeaveAuctionConfirmPacket.ResultType result) {
			int __ResultType;
			reader.Read(out __ResultType);
			result = (LeaveAuctionConfirmPacket.ResultType)__ResultType;
		}
		/// <summary>
		/// ResultCodeEnum is byte-width, unlike the int-width auction ResultType enums above.
		/// </summary>
		static private void ReadStream(Reader reader, out AuthorizeConfirmPacket.ResultCodeEnum result) {
			byte __ResultCodeEnum;
			reader.Read(out __ResultCodeEnum);
			result = (AuthorizeConfirmPacket.ResultCodeEnum)__ResultCodeEnum;
		}
		/// <summary>
		/// Declared after the single-CreatureInfo reader, though C# overload resolution does not
		/// depend on declaration order. Each element is a full twenty-six-field creature record.
		/// </summary>
		static private void ReadStream(Reader reader, out CreatureInfo[] result) {
			ushort _size = reader.ReadArraySize();
			result = (new CreatureInfo[_size]);
			for (int i = 0;(i < _size);i++) {
				ReadStream(reader, out result[i]);
			}
		}
	}
}
