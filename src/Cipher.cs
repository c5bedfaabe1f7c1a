/// <summary>
/// XORs each byte with a table given to SetTable, walking through the table and wrapping at its
/// end. Encrypt and Decrypt keep separate positions, so each direction follows its own stream, and
/// because XOR undoes itself one table serves both. Without a table, both leave buffers unchanged,
/// and IsReady reports whether one is set.
/// </summary>
public class Cipher
{
    private byte[] m_table;
    private int m_encryptIndex;
    private int m_decryptIndex;
    private readonly object m_locker = new object();

    public Cipher()
    {
    }

    public void SetTable(byte[] table)
    {
        lock (m_locker)
        {
            m_table = table;
        }
    }

    public void Encrypt(byte[] buffer)
    {
        if (m_table == null)
            return ;
        for (int i = 0; i < buffer.Length; i++)
        {
            buffer[i] = Next(buffer[i], ref m_encryptIndex);
        }
    }

    private byte Next(byte val, ref int index)
    {
        byte ret = (byte)(val ^ m_table[index++]);
        if (index == m_table.Length)
            index = 0;
        return ret;
    }

    public void Decrypt(byte[] buffer)
    {
        if (m_table == null)
            return ;
        for (int i = 0; i < buffer.Length; i++)
        {
            buffer[i] = Next(buffer[i], ref m_decryptIndex);
        }
    }

    public bool IsReady()
    {
        lock (m_locker)
        {
            return m_table != null;
        }
    }

}
