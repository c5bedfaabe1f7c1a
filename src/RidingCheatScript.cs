/*
 * Pairs a reward type with its amount; the MonoBehaviour below declares no members.
 */
using Assets.Script.Common;
using UnityEngine;

public class RewardInfo
{
    public RewardType RewardType;
    public long RewardValue;

    public RewardInfo(RewardType type, long value)
    {
        RewardType = type;
        RewardValue = value;
    }
}

public class RidingCheatScript : MonoBehaviour
{
}
