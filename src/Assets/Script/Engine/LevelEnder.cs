/*
 * Holds the outcome of finishing a level in Result, which reads Processing until Do is called.
 */
using Assets.Script.Common;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine
{
    internal class LevelEnder
    {
        public enum ResultType
        {
            Processing = 0,
            Success,
            Fail,
            /// <summary>
            /// None shares the value 0 with Processing, so the two compare equal.
            /// </summary>
            None = Processing,
        }

        public LevelEnder()
        {
            Result = ResultType.Processing;
        }

        public ResultType Result { get; private set; }

        /// <summary>
        /// A non-combat level and every combat type end in Success. None of the other arguments
        /// affect Result.
        /// </summary>
        public void Do(MonoBehaviour mono, INetwork network, bool isCombatLevel, CombatType combatType, ServerLibrary.Packets.CreatureInfo playerInfo, CreatureScript player)
        {
            if (isCombatLevel == false)
            {
                Result = ResultType.Success;
                return;
            }

            switch (combatType)
            {
                case CombatType.ChallengeMine:
                    Result = ResultType.Success;
                    break;
                case CombatType.GuildWarFare:
                    Result = ResultType.Success;
                    break;
                default:
                    Result = ResultType.Success;
                    break;
            }
        }
    }
}
