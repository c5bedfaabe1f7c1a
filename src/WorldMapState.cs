/*
 * Uses a stage reserved to open on entering the village by clearing it and asking the scene for
 * mission data. It then passes straight to QuestState.
 */
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class WorldMapState : InnerState
{
    public WorldMapState()
    {

    }

    public void Start(VillageHUDScene owner)
    {
        if (Assets.Script.Engine.Engine.Instance.reservedStageToOpenOnVillage != MapID.Invalid)
        {
            // Cleared before the request, so the reserved stage is handled only once.
            Assets.Script.Engine.Engine.Instance.reservedStageToOpenOnVillage = MapID.Invalid;
            owner.GetMissionData(3, 0, -1);
        }
    }

    public void End(VillageHUDScene owner)
    {
    }

    public bool Update(VillageHUDScene owner)
    {
        return false;
    }

    public InnerState GetNextState()
    {
        return new QuestState();
    }
}
