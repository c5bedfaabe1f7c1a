/*
 * Defines the typed lock ID, the request and confirm messages for removing a skill lock, and a
 * static table of lock rows loaded from CSV. SkillGrownLockTable.Load reads each row into a
 * LockInfo keyed by its SkillGrownLockID. Get and GetAll read that dictionary, and Clear empties
 * it. The growth table's Info.LockID uses this same ID type.
 */
using Assets.Script.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Same shape as SkillGrownID but a distinct type, so a lock ID and a growth ID holding equal
    /// numbers never compare equal through Equals(object).
    /// </summary>
    public struct SkillGrownLockID
    {
        public SkillGrownLockID(int id)
        {
            m_value = id;
        }

        public override int GetHashCode()
        {
            return m_value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SkillGrownLockID))
            {
                return false;
            }

            SkillGrownLockID other = (SkillGrownLockID)obj;
            return m_value == other.m_value;
        }

        public override string ToString()
        {
            return string.Format("{0}", m_value);
        }

        public int CompareTo(SkillGrownLockID other)
        {
            return m_value.CompareTo(other.m_value);
        }

        public int RawValue
        {
            get { return m_value; }
        }

        /// <summary>
        /// int.Parse throws on non-numeric or out-of-range text.
        /// </summary>
        public static SkillGrownLockID Parse(string s)
        {
            return new SkillGrownLockID(int.Parse(s));
        }

        public static bool operator ==(SkillGrownLockID lhs, SkillGrownLockID rhs)
        {
            return lhs.m_value == rhs.m_value;
        }

        public static bool operator !=(SkillGrownLockID lhs, SkillGrownLockID rhs)
        {
            return lhs.m_value != rhs.m_value;
        }

        /// <summary>
        /// Sentinel holding -1.
        /// </summary>
        public static SkillGrownLockID Invalid = new SkillGrownLockID(-1);

        public int m_value;
    }

    class SkillLockRemoveRequestPacket : AbstractRequestPacket, IPacket
    {
        public PacketID ID { get { return PacketID.SkillLockRemoveRequest; } }
        public SkillGrownLockID UnlockID;
    }

    class SkillLockRemoveConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public PacketID ID { get { return PacketID.SkillLockRemoveConfirm; } }
        /// <summary>
        /// SUCCESS is 0, so MessageIndex is 0 on success.
        /// </summary>
        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
        public int MessageIndex { get { return (int)Result; } }

        public enum ResultType
        {
            SUCCESS
        }

        public ResultType Result;
        public SkillGrownLockID UnlockID;
        public Gem Gem;
    }

    public static class SkillGrownLockTable
    {
        private const string _ID = "ID";
        private const string _RequireLevel = "RequireLevel";
        private const string _TabIndex = "TabIndex";
        private const string _Index = "Index";
        /// <summary>
        /// A fresh array on each read, listing the four columns Load reads.
        /// </summary>
        public static string[] ColumnNames
        {
            get { return new string[] { _ID, _RequireLevel, _TabIndex, _Index}; }
        }

        /// <summary>
        /// Unlike SkillGrownTable.Load, every column here is read with the non-Safe getters. A
        /// repeated ID, or loading again without Clear, makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public static void Load(Stream stream)
        {
            CSVData csv = CSVLoader.Load(stream);
            for (int rowIndex = 0; rowIndex < csv.RowCount; rowIndex++)
            {
                CSVRow row = csv.GetRow(rowIndex);
                LockInfo info = new LockInfo(new SkillGrownLockID(row.GetInt(_ID)),
                    row.GetInt(_RequireLevel),
                    row.GetInt(_TabIndex),
                    row.GetShort(_Index));
                m_lockInfos.Add(info.ID, info);
            }
        }

        /// <summary>
        /// Returns null, without logging, for an ID that was not loaded.
        /// </summary>
        public static LockInfo Get(SkillGrownLockID ID)
        {
            LockInfo info;
            if (m_lockInfos.TryGetValue(ID, out info))
            {
                return info;
            }

            return null;
        }

        /// <summary>
        /// Returns a snapshot array that a later Load or Clear does not change, though the LockInfo
        /// objects in it are shared with the table.
        /// </summary>
        public static LockInfo[] GetAll()
        {
            return m_lockInfos.Values.ToArray();
        }

        public static void Clear()
        {
            m_lockInfos.Clear();
        }

        public class LockInfo
        {
            public SkillGrownLockID ID;
            public int RequireLevel;
            public int TabIndex;
            public short Index;
            public LockInfo(SkillGrownLockID id, int requireLevel, int tabIndex, short index)
            {
                ID = id;
                RequireLevel = requireLevel;
                TabIndex = tabIndex;
                Index = index;
            }
        }

        private readonly static Dictionary<SkillGrownLockID, LockInfo> m_lockInfos = new Dictionary<SkillGrownLockID, LockInfo>();
    }
}
