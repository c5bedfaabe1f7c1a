/*
 * Serializes game values into a Writer one field at a time, with no tags or names on the wire, so
 * only the order and width of each write carry meaning. Single-value wrappers write just their
 * inner member, and enums are cast to int, sbyte or byte to choose the width they take. Arrays
 * write a size through WriteArraySize and then each element in index order. Records call the
 * overloads for their fields in a fixed order. The C# compiler picks each nested overload from the
 * field's declared type, so changing a field's type changes what goes on the wire.
 */
using System;
using Assets.Script;
using Assets.Script.Engine;

namespace ServerLibrary.Packets;

/// <summary>
/// Writers that mirror the readers of PacketReader.cs: each writes the same fields, in the same order
/// and widths, as its ReadStream reads them. Packets get the header, the type number and
/// WriteHeader around their fields; nested values and arrays are written bare.
/// </summary>
internal static partial class PacketWriter {
    /// <summary>
    /// The cast sends this enum through the int overload, so it takes the same width as any other
    /// int. The matching reader must read an int and cast it back.
    /// </summary>
    private static void WriteStream(Writer writer, AbusingAlarmRequestPacket.ABUSING_TYPE val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// The string's length and encoding are left entirely to Writer.Write(string), and no marker is
    /// added here.
    /// </summary>
    private static void WriteStream(Writer writer, string val) {
        writer.Write(val);
    }
    private static void WriteStream(Writer writer, ushort val) {
        writer.Write(val);
    }
    private static void WriteStream(Writer writer, int val) {
        writer.Write(val);
    }
    private static void WriteStream(Writer writer, byte val) {
        writer.Write(val);
    }
    /// <summary>
    /// The size comes first so a reader knows how many bytes follow. A null array gets only the
    /// WriteArraySize call and no elements. For example, {1, 2, 3} writes the size marker and then
    /// 1, 2 and 3, each as a single byte write.
    /// </summary>
    private static void WriteStream(Writer writer, byte[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, long val) {
        writer.Write(val);
    }
    /// <summary>
    /// Only m_value goes out, so a Gold value has the same wire form as its inner member, with
    /// nothing that marks it as Gold.
    /// </summary>
    private static void WriteStream(Writer writer, Gold val) {
        WriteStream(writer, val.m_value);
    }
    /// <summary>
    /// The update amount is written before the total. A reader that swaps them would silently read
    /// each value as the other, because both fields share one overload.
    /// </summary>
    private static void WriteStream(Writer writer, ClientUpdaterGold val) {
        WriteStream(writer, val._UpdateGold);
        WriteStream(writer, val._TotalGold);
    }
    /// <summary>
    /// Every array overload follows this shape: WriteArraySize, a return on null, then the element
    /// writer in index order. No element carries its own length, so the reader must read exactly
    /// the fields the element writer emits, or every later value shifts.
    /// </summary>
    private static void WriteStream(Writer writer, ClientUpdaterGold[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Gem val) {
        WriteStream(writer, val.m_value);
    }
    private static void WriteStream(Writer writer, ClientUpdaterGem val) {
        WriteStream(writer, val._UpdateGem);
        WriteStream(writer, val._TotalGem);
    }
    private static void WriteStream(Writer writer, ClientUpdaterGem[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ItemID val) {
        WriteStream(writer, val.m_value);
    }
    private static void WriteStream(Writer writer, ItemTableID val) {
        WriteStream(writer, val.m_value);
    }
    private static void WriteStream(Writer writer, bool val) {
        writer.Write(val);
    }
    private static void WriteStream(Writer writer, ItemDynamicOptionID val) {
        WriteStream(writer, val.m_value);
    }
    /// <summary>
    /// The value id comes before its position. A DynamicOption[] of two entries becomes a size
    /// marker followed by id, position, id, position.
    /// </summary>
    private static void WriteStream(Writer writer, DynamicOption val) {
        WriteStream(writer, val.DynamicOptionValueID);
        WriteStream(writer, val.OptionValuePosition);
    }
    private static void WriteStream(Writer writer, DynamicOption[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, StackItemTableID val) {
        WriteStream(writer, val.m_value);
    }
    private static void WriteStream(Writer writer, StackItemTableID[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// The cast to sbyte fixes this enum at the sbyte width. Only values from -128 to 127 keep
    /// their number through the cast. EquipIndex and EquipmentSlotGroup below use the same width.
    /// </summary>
    private static void WriteStream(Writer writer, CostumeEquipSlotGroup val) {
        writer.Write((sbyte)val);
    }
    private static void WriteStream(Writer writer, EquipIndex val) {
        writer.Write((sbyte)val);
    }
    private static void WriteStream(Writer writer, sbyte val) {
        writer.Write(val);
    }
    private static void WriteStream(Writer writer, EquipmentSlotGroup val) {
        writer.Write((sbyte)val);
    }
    /// <summary>
    /// The twenty fields go out back to back in this order. Nested arrays such as DynamicOptions
    /// and LegendDynamicOptions are written inline with their own size markers. With two dynamic
    /// options, the size marker and both id/position pairs sit between Value/Level/Exp and
    /// LegendDynamicOptions. Moving or inserting a field here breaks every reader of items.
    /// </summary>
    private static void WriteStream(Writer writer, InventoryItem val) {
        WriteStream(writer, val.ID);
        WriteStream(writer, val.ItemTableID);
        WriteStream(writer, val.Equip);
        WriteStream(writer, val.ItemLock);
        WriteStream(writer, val.Value);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.Exp);
        WriteStream(writer, val.DynamicOptions);
        WriteStream(writer, val.LegendDynamicOptions);
        WriteStream(writer, val.SocketInfos);
        WriteStream(writer, val.DynamicOptionGroupID);
        WriteStream(writer, val.AddLevelupRate);
        WriteStream(writer, val.TradePossibleCount);
        WriteStream(writer, val.EquipCostumeGroup);
        WriteStream(writer, val.EquipIndex);
        WriteStream(writer, val.ChangedDynamicOptionPosition);
        WriteStream(writer, val.EquipmentSlotGroup);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.LimitType);
        WriteStream(writer, val.DeleteTime);
    }
    private static void WriteStream(Writer writer, InventoryItem[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// The members go out in add, delete, update order, each through the overload for its declared
    /// type. The same order holds for the stack-item and treasure-box updaters below.
    /// </summary>
    private static void WriteStream(Writer writer, ClientUpdaterItem val) {
        WriteStream(writer, val._AddItem);
        WriteStream(writer, val._DeleteItem);
        WriteStream(writer, val._UpdateItem);
    }
    private static void WriteStream(Writer writer, ClientUpdaterItem[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, MapID val) {
        WriteStream(writer, val.m_value);
    }
    private static void WriteStream(Writer writer, MapClearLevel val) {
        WriteStream(writer, val.m_value);
    }
    private static void WriteStream(Writer writer, ClientUpdaterMap val) {
        WriteStream(writer, val._MapID);
        WriteStream(writer, val._MapClearLevel);
    }
    private static void WriteStream(Writer writer, ClientUpdaterMap[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// Count sits between the table id and the timing fields RemainSec, LimitType and DeleteTime.
    /// That trailing trio appears in the same order as at the end of InventoryItem.
    /// </summary>
    private static void WriteStream(Writer writer, StackInventoryItem val) {
        WriteStream(writer, val.StackItemTableID);
        WriteStream(writer, val.Count);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.LimitType);
        WriteStream(writer, val.DeleteTime);
    }
    private static void WriteStream(Writer writer, StackInventoryItem[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ClientUpdaterStackItem val) {
        WriteStream(writer, val._AddItem);
        WriteStream(writer, val._DeleteItem);
        WriteStream(writer, val._UpdateItem);
    }
    private static void WriteStream(Writer writer, ClientUpdaterStackItem[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// Sort number, table id, slot index and remaining time are written in this order. A
    /// treasure-box array repeats this group once per element after its size marker.
    /// </summary>
    private static void WriteStream(Writer writer, TreasureBoxItem val) {
        WriteStream(writer, val._SortNum);
        WriteStream(writer, val._ItemTableID);
        WriteStream(writer, val._OpenSlotIndex);
        WriteStream(writer, val._RemainTime);
    }
    private static void WriteStream(Writer writer, TreasureBoxItem[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ClientUpdaterTreasureBox val) {
        WriteStream(writer, val._AddItem);
        WriteStream(writer, val._DeleteItem);
        WriteStream(writer, val._UpdateItem);
    }
    private static void WriteStream(Writer writer, ClientUpdaterTreasureBox[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// The id is written from m_id rather than m_value. NetID, GuildID and ClassID below follow the
    /// same pattern.
    /// </summary>
    private static void WriteStream(Writer writer, UserID val) {
        WriteStream(writer, val.m_id);
    }
    /// <summary>
    /// The cast to byte limits this enum to a single byte. Only values from 0 to 255 keep their
    /// number on the wire. MailType, PeriodType, TicketType, AlarmInfo and SkillMasteryType use the
    /// same width.
    /// </summary>
    private static void WriteStream(Writer writer, RecieveType val) {
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, MailType val) {
        writer.Write((byte)val);
    }
    private static void WriteStream(Writer writer, PeriodType val) {
        writer.Write((byte)val);
    }
    /// <summary>
    /// The thirteen mail fields go out in this fixed order, each through the overload for its
    /// declared type. A reader that skips one, for example StringIndex, would read Msg from the
    /// bytes meant for StringIndex.
    /// </summary>
    private static void WriteStream(Writer writer, MailBoxInfo val) {
        WriteStream(writer, val.MailNO);
        WriteStream(writer, val.SenderUserID);
        WriteStream(writer, val.SenderName);
        WriteStream(writer, val.RecieveType);
        WriteStream(writer, val.MailType);
        WriteStream(writer, val.MailTypeValue);
        WriteStream(writer, val.StackCount);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.StringIndex);
        WriteStream(writer, val.Msg);
        WriteStream(writer, val.PeriodType);
        WriteStream(writer, val.DeleteTime);
        WriteStream(writer, val.RegTime);
    }
    private static void WriteStream(Writer writer, MailBoxInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Exp val) {
        WriteStream(writer, val.m_value);
    }
    private static void WriteStream(Writer writer, Exp[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Level val) {
        WriteStream(writer, val.m_value);
    }
    private static void WriteStream(Writer writer, Level[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// The currency kind goes through the int overload, not a byte.
    /// </summary>
    private static void WriteStream(Writer writer, MONEY_TYPE val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// The kind is written first, then the update amount, then the total. The three always appear
    /// together for each element of a ClientUpdaterMoney array.
    /// </summary>
    private static void WriteStream(Writer writer, ClientUpdaterMoney val) {
        WriteStream(writer, val._MType);
        WriteStream(writer, val._UpdateMoney);
        WriteStream(writer, val._TotalMoney);
    }
    private static void WriteStream(Writer writer, ClientUpdaterMoney[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, CombatType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, TicketType val) {
        writer.Write((byte)val);
    }
    /// <summary>
    /// The ticket type, count, remaining seconds and update time are written in this order.
    /// </summary>
    private static void WriteStream(Writer writer, TicketInfo val) {
        WriteStream(writer, val.TicketType);
        WriteStream(writer, val.TicketCount);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.UpdateTime);
    }
    /// <summary>
    /// The TicketInfo is nested inline with no size marker because it is a single value, not an
    /// array. Its four fields sit between _CombatType and SpendTicketCount.
    /// </summary>
    private static void WriteStream(Writer writer, CombatInfo val) {
        WriteStream(writer, val._CombatType);
        WriteStream(writer, val._TicketInfo);
        WriteStream(writer, val.SpendTicketCount);
    }
    private static void WriteStream(Writer writer, CombatInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// Each element goes through the int overload. For example, {5, 7} writes the size marker, then
    /// 5, then 7.
    /// </summary>
    private static void WriteStream(Writer writer, int[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ItemLevel val) {
        WriteStream(writer, val.m_value);
    }
    private static void WriteStream(Writer writer, ItemExp val) {
        WriteStream(writer, val.m_value);
    }
    /// <summary>
    /// The stone id comes first, then level and exp through the ItemLevel and ItemExp wrappers.
    /// Those wrappers write only their m_value.
    /// </summary>
    private static void WriteStream(Writer writer, KingdomStoneInfo val) {
        WriteStream(writer, val.KingdomStoneID);
        WriteStream(writer, val.ItemLevel);
        WriteStream(writer, val.ItemExp);
    }
    private static void WriteStream(Writer writer, KingdomStoneInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// The map, class and remaining time are written as three consecutive values per entry.
    /// </summary>
    private static void WriteStream(Writer writer, DispatchMapInfo val) {
        WriteStream(writer, val._TableMapID);
        WriteStream(writer, val._ClassType);
        WriteStream(writer, val._RemainTime);
    }
    private static void WriteStream(Writer writer, DispatchMapInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// Upserted entries are written before deleted ones, each through the overload for its declared
    /// type.
    /// </summary>
    private static void WriteStream(Writer writer, ClientDispatchInfo val) {
        WriteStream(writer, val._UpsertItem);
        WriteStream(writer, val._DeleteItem);
    }
    private static void WriteStream(Writer writer, ClientDispatchInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, NetID val) {
        WriteStream(writer, val.m_id);
    }
    private static void WriteStream(Writer writer, ActiviconState val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, BuffTypeID val) {
        WriteStream(writer, val.m_value);
    }
    /// <summary>
    /// Writer.Write(float) decides the float's byte layout.
    /// </summary>
    private static void WriteStream(Writer writer, float val) {
        writer.Write(val);
    }
    /// <summary>
    /// Writes x, y, z as three consecutive floats with no count or marker. A vector (1, 2, 3)
    /// therefore becomes the floats 1, 2 and 3 in that order.
    /// </summary>
    private static void WriteStream(Writer writer, UnityEngine.Vector3 val) {
        WriteStream(writer, val.x);
        WriteStream(writer, val.y);
        WriteStream(writer, val.z);
    }
    /// <summary>
    /// Each entry writes the target NetID, the aggro value, the accumulated damage and the
    /// current-target flag. The flag goes through the bool overload.
    /// </summary>
    private static void WriteStream(Writer writer, Assets.Script.Engine.AggroData val) {
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.AggroValue);
        WriteStream(writer, val.DamageAcc);
        WriteStream(writer, val.IsCurrentTarget);
    }
    private static void WriteStream(Writer writer, Assets.Script.Engine.AggroData[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, AlarmInfo val) {
        writer.Write((byte)val);
    }
    /// <summary>
    /// This enum and the ones below cast to int go out at int width. That holds no matter how many
    /// values the enum declares.
    /// </summary>
    private static void WriteStream(Writer writer, CreatureType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Each flag is written separately through the bool overload. A three-element array is a size
    /// marker followed by three bool writes.
    /// </summary>
    private static void WriteStream(Writer writer, bool[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, SkillGrownID val) {
        WriteStream(writer, val.m_value);
    }
    private static void WriteStream(Writer writer, SkillGrownID[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// This is a shorter form of KingdomStoneInfo: the stone id and a level only, with no exp
    /// field.
    /// </summary>
    private static void WriteStream(Writer writer, KingdomStoneLevelInfo val) {
        WriteStream(writer, val.KingdomStoneID);
        WriteStream(writer, val.Level);
    }
    private static void WriteStream(Writer writer, KingdomStoneLevelInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, GuildID val) {
        WriteStream(writer, val.m_id);
    }
    /// <summary>
    /// The four emblem fields have no count. A reader takes exactly these four, base inner color
    /// first.
    /// </summary>
    private static void WriteStream(Writer writer, Guild.GuildEmblemMiniInfo val) {
        WriteStream(writer, val.BaseInnerColor);
        WriteStream(writer, val.BaseOutterColor);
        WriteStream(writer, val.MainIndex);
        WriteStream(writer, val.MainColor);
    }
    private static void WriteStream(Writer writer, SkillMasteryType val) {
        writer.Write((byte)val);
    }
    /// <summary>
    /// The mastery type goes out as a byte, followed by the tab index and then the id collection,
    /// through the overload for that collection's declared type.
    /// </summary>
    private static void WriteStream(Writer writer, ServerSkillMasteryInfo val) {
        WriteStream(writer, val.SkillMasteryType);
        WriteStream(writer, val.TabIndex);
        WriteStream(writer, val.SkillMasteryIDs);
    }
    private static void WriteStream(Writer writer, ServerSkillMasteryInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// The map and level form one entry. MapClearInfo[] repeats this pair after its size marker.
    /// </summary>
    private static void WriteStream(Writer writer, MapClearInfo val) {
        WriteStream(writer, val.MapID);
        WriteStream(writer, val.Level);
    }
    private static void WriteStream(Writer writer, MapClearInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// The book id, socket count, socket type and stones are written in this order. The stones use
    /// the overload for their declared type.
    /// </summary>
    private static void WriteStream(Writer writer, SealedBookInfo val) {
        WriteStream(writer, val.SealedBookID);
        WriteStream(writer, val.SealedBookSocketCount);
        WriteStream(writer, val.SealedBookSocketType);
        WriteStream(writer, val.SealedBookStones);
    }
    private static void WriteStream(Writer writer, SealedBookInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, Assets.Script.Engine.Option.OptionType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, TimeOptionStamp val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Both RemainSec and EndTime are written, one after the other, after the option type, stamp
    /// and value.
    /// </summary>
    private static void WriteStream(Writer writer, TimeOptionInfo val) {
        WriteStream(writer, val.OptionType);
        WriteStream(writer, val.TimeOptionStamp);
        WriteStream(writer, val.OptionValue);
        WriteStream(writer, val.RemainSec);
        WriteStream(writer, val.EndTime);
    }
    private static void WriteStream(Writer writer, TimeOptionInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    private static void WriteStream(Writer writer, ElementalType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// The level precedes exp. Each pair is one element of the ElementalLevelInfos array inside
    /// ElementalInfo.
    /// </summary>
    private static void WriteStream(Writer writer, ElementalLevelInfo val) {
        WriteStream(writer, val.Level);
        WriteStream(writer, val.Exp);
    }
    private static void WriteStream(Writer writer, ElementalLevelInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// Arrays nest here. For an ElementalInfo[] of two entries with three level infos each, the
    /// writer emits the outer size 2. Then each entry writes its type, a size of 3 and three
    /// level/exp pairs.
    /// </summary>
    private static void WriteStream(Writer writer, ElementalInfo val) {
        WriteStream(writer, val.ElementalType);
        WriteStream(writer, val.ElementalLevelInfos);
    }
    private static void WriteStream(Writer writer, ElementalInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
    /// <summary>
    /// These twenty-six fields are written in this exact order. Many of them are arrays, such as
    /// EquipItems, KingdomStoneLevelInfos, SkillMasteryInfos, MapClearInfos, SealedBookInfos,
    /// TimeOptionInfos and ElementalInfos, and each carries its own size marker inline. EquipItems
    /// goes out before MasteredSkillGrownIDs, so the reader meets the equipment data before that
    /// field.
    /// </summary>
    private static void WriteStream(Writer writer, CreatureInfo val) {
        WriteStream(writer, val.CreatureType);
        WriteStream(writer, val.UserName);
        WriteStream(writer, val.CreatureName);
        WriteStream(writer, val.UserID);
        WriteStream(writer, val.ClassID);
        WriteStream(writer, val.NetID);
        WriteStream(writer, val.UsingBless);
        WriteStream(writer, val.MaxHp);
        WriteStream(writer, val.Level);
        WriteStream(writer, val.Exp);
        WriteStream(writer, val.EquipItems);
        WriteStream(writer, val.MasteredSkillGrownIDs);
        WriteStream(writer, val.EquippedTitle);
        WriteStream(writer, val.RoyalRank);
        WriteStream(writer, val.HallOfFameRank);
        WriteStream(writer, val.KingdomStoneLevelInfos);
        WriteStream(writer, val.GuildID);
        WriteStream(writer, val.GuildName);
        WriteStream(writer, val.GuildEmblemMiniInfo);
        WriteStream(writer, val.SkillMasteryInfos);
        WriteStream(writer, val.CurrentSkillMastery);
        WriteStream(writer, val.MapClearInfos);
        WriteStream(writer, val.SealedBookInfos);
        WriteStream(writer, val.TimeOptionInfos);
        WriteStream(writer, val.ElementalType);
        WriteStream(writer, val.ElementalInfos);
    }
    private static void WriteStream(Writer writer, ClassID val) {
        WriteStream(writer, val.m_id);
    }
    /// <summary>
    /// AttackType and AttackPriority both use the int width.
    /// </summary>
    private static void WriteStream(Writer writer, AttackType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, AttackTable.AttackPriority val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// The auction result codes are written as ints.
    /// </summary>
    private static void WriteStream(Writer writer, EnterAuctionConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    private static void WriteStream(Writer writer, LeaveAuctionConfirmPacket.ResultType val) {
        writer.Write((int)val);
    }
    /// <summary>
    /// Unlike the auction result codes, this result code is cast to byte, so it takes one byte
    /// instead of an int's width.
    /// </summary>
    private static void WriteStream(Writer writer, AuthorizeConfirmPacket.ResultCodeEnum val) {
        writer.Write((byte)val);
    }
    /// <summary>
    /// Each CreatureInfo is written in full, nested arrays included, with no per-element length. An
    /// array of two creatures is the size marker followed by both complete records.
    /// </summary>
    private static void WriteStream(Writer writer, CreatureInfo[] val) {
        writer.WriteArraySize(val);
        if (val == null) {
            return;
        }
        for (int i = 0; i < val.Length; i++) {
            WriteStream(writer, val[i]);
        }
    }
}
