/*
 * Picks a blood effect prefab by height: up to 2 gives small, up to 3 gives middle, above 3 gives
 * big. So 2.5 gives middle.
 */
using System;
using UnityEngine;

[Serializable]
public class BloodEffectSet
{
    public int m_classID;
    public GameObject m_bloodEffectSmall;
    public GameObject m_bloodEffectMiddle;
    public GameObject m_bloodEffectBig;

    public GameObject Get(float height)
    {
        if(height <= 2.0f)
        {
            return m_bloodEffectSmall;
        }
        if(height <= 3.0f)
        {
            return m_bloodEffectMiddle;
        }
        return m_bloodEffectBig;
    }
}
