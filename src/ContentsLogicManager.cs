/*
 * Lazily creates one instance per logic type: Get builds and initializes it on first use and
 * returns the cached one after that. Clear and ClearAll call Release before dropping entries, so a
 * later Get yields a fresh, newly initialized instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class IContentsLogic
{
    public abstract void Initialize();
    public abstract void Release();
}

public class ContentsLogicManager
{
    Dictionary<Type, IContentsLogic> m_logicRepository = new Dictionary<Type, IContentsLogic>();

    public ContentsLogicManager()
    {
    }

    public TLogic Get<TLogic>() where TLogic : IContentsLogic, new()
    {
        var key = typeof(TLogic);
        IContentsLogic logic = null;

        if (m_logicRepository.TryGetValue(key, out logic) == false)
        {
            logic = new TLogic();
            logic.Initialize();
            m_logicRepository.Add(key, logic);
        }

        return logic as TLogic;
    }

    /// <summary>
    /// Unknown keys are ignored.
    /// </summary>
    public void Clear(Type key)
    {
        if (m_logicRepository.ContainsKey(key) == false) { return; }

        var logic = m_logicRepository[key];
        logic.Release();
        m_logicRepository.Remove(key);
    }

    public void ClearAll()
    {
        foreach (var itr in m_logicRepository)
        {
            itr.Value.Release();
        }
        m_logicRepository.Clear();
    }
}
