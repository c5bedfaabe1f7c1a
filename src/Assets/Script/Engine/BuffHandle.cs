/*
 * Holds two enums: the kinds of buff action, and which actors a camera animation is cast to, where
 * Default aliases All at 0.
 */
using Assets.Script.Common;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine
{
    public enum BuffActionType
    {
        AreaAction,
        MaintainAction,
        ToggleAction,
        TimingAction,
    }

    public enum CameraAnimationCasting
    {
        All,
        OnlyLeadingActor,
        AllMonsters,
        AllPlayers,
        MyselfAndBoss,
        ExceptMySelf,
        Default = All,
    }
}
