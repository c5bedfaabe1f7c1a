using System;
using System.Collections.Generic;

/// <summary>
/// The bonuses one equipped item puts on its creature: the stat changes and options applied for
/// it, all taken off again by Dispose.
/// </summary>
public class ItemStats : IDisposable
{
    private readonly List<IAttachValueHandle> m_valueHandles = new List<IAttachValueHandle>();
    private readonly List<IOptionHandle> m_optionHandles = new List<IOptionHandle>();

    /// <summary>
    /// A null handle (an option that changed no stat) is ignored.
    /// </summary>
    public void AddOptionValue(IAttachValueHandle handle)
    {
        if (handle != null)
        {
            m_valueHandles.Add(handle);
        }
    }

    public void AddOption(IOptionHandle handle)
    {
        if (handle != null)
        {
            m_optionHandles.Add(handle);
        }
    }

    public void Dispose()
    {
        for (int i = 0; i < m_valueHandles.Count; ++i)
        {
            m_valueHandles[i].Dispose();
        }
        m_valueHandles.Clear();

        for (int i = 0; i < m_optionHandles.Count; ++i)
        {
            m_optionHandles[i].Dispose();
        }
        m_optionHandles.Clear();
    }
}
