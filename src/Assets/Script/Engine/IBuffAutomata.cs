/*
 * Buff updater; the damage argument of UpdateHpThresholdBuff defaults to 0 when omitted.
 */
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine
{
    public interface IBuffAutomata
    {
        void Update();
        void UpdateHpThresholdBuff(int damage = 0);
    }
}
