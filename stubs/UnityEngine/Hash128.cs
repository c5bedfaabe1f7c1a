// Stands in for the Unity engine: UnityEngine.Hash128, a 128-bit hash written as 32 hex digits.
using System;

namespace UnityEngine
{
    public struct Hash128 : IEquatable<Hash128>
    {
        readonly uint m_u32_0, m_u32_1, m_u32_2, m_u32_3;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3)
        {
            m_u32_0 = u32_0;
            m_u32_1 = u32_1;
            m_u32_2 = u32_2;
            m_u32_3 = u32_3;
        }

        public bool isValid { get { return (m_u32_0 | m_u32_1 | m_u32_2 | m_u32_3) != 0; } }

        public static Hash128 Parse(string hashString)
        {
            string hex = (hashString ?? "").Trim().PadRight(32, '0');
            uint[] parts = new uint[4];
            for (int i = 0; i < 4; i++)
                uint.TryParse(hex.Substring(i * 8, 8), System.Globalization.NumberStyles.HexNumber, null, out parts[i]);
            return new Hash128(parts[0], parts[1], parts[2], parts[3]);
        }

        public override string ToString() { return m_u32_0.ToString("x8") + m_u32_1.ToString("x8") + m_u32_2.ToString("x8") + m_u32_3.ToString("x8"); }
        public bool Equals(Hash128 other) { return m_u32_0 == other.m_u32_0 && m_u32_1 == other.m_u32_1 && m_u32_2 == other.m_u32_2 && m_u32_3 == other.m_u32_3; }
        public override bool Equals(object obj) { return obj is Hash128 h && Equals(h); }
        public override int GetHashCode() { return (int)(m_u32_0 ^ m_u32_1 ^ m_u32_2 ^ m_u32_3); }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
    }
}
