using System;
using Force.Crc32;

/// <summary>
/// A CRC-32 that one object keeps adding to: each ComputeHash call feeds the next piece of the
/// same data, and Hash is the CRC of everything fed so far. The four Hash bytes are in machine
/// byte order, so BitConverter.ToUInt32(Hash, 0) gives the CRC value itself.
/// </summary>
public class ReuseCrc32
{
    uint m_crc = 0;

    public void ComputeHash(byte[] buffer, int offset, int count)
    {
        m_crc = Crc32Algorithm.Append(m_crc, buffer, offset, count);
    }

    public byte[] Hash
    {
        get { return BitConverter.GetBytes(m_crc); }
    }
}
