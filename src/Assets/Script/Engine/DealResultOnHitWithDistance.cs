/*
 * Holds a serializable record of what a hit applies, namely a defeat type, a groggy type, an extra
 * groggy percent and a buff, together with a distance bound, and has no logic of its own.
 */
using System;

using Assets.Script.Common;
using Assets.Script.Engine;

namespace Assets.Script.Engine
{
    [System.Serializable]
    public class DealResultOnHitWithDistance
    {
        public float DistanceLessThan;
        public DefeatType DefeatType;
        public GroggyType GroggyType;
        public int AdditionalGroggyPercent;
        public AttackTable.BuffInfo BuffInfo;

        /// <summary>
        /// DistanceLessThan is not set here and stays 0 until it is assigned.
        /// </summary>
        public DealResultOnHitWithDistance(DefeatType defeatType, GroggyType groggyType, AttackTable.BuffInfo buffInfo, int additionalGroggyPercent)
        {
            DefeatType = defeatType;
            GroggyType = groggyType;
            BuffInfo = buffInfo;
            AdditionalGroggyPercent = additionalGroggyPercent;
        }
    }
}
