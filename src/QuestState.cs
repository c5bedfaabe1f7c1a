/*
 * Shows the quest complete dialog for the first non-null entry in the engine's completed quest
 * list. It then chooses the next state by server type.
 */
using Assets.Script.Common;
using Assets.Script.Engine;

public class QuestState : InnerState
{
    VillageHUDScene owner;

    public QuestState()
    {

    }

    public void Start(VillageHUDScene owner)
    {
        this.owner = owner;
        IEngine engine = Assets.Script.Engine.Engine.Instance;
        if (engine.QuestCompleteList != null &&
            engine.QuestCompleteList.Count != 0)
        {
            for (int i = 0; i < Assets.Script.Engine.Engine.Instance.QuestCompleteList.Count; i++)
            {
                var dataOut = Assets.Script.Engine.Engine.Instance.QuestCompleteList[i];
                if (dataOut != null)
                {
                    owner.m_latestCleardQuestWorldCategoryId = dataOut.WorldMapCategoryID;
                    Assets.Script.Engine.Engine.Instance.UIContainer.CreateQuestCompleteDialog(dataOut, owner.ReceiveQuestRewardConfirm);
                    // The whole list is cleared after the first non-null entry, so later entries
                    // never get a dialog of their own.
                    Assets.Script.Engine.Engine.Instance.QuestCompleteList.Clear();
                    break;
                }
            }
        }
    }

    public void End(VillageHUDScene owner)
    {
    }

    public bool Update(VillageHUDScene owner)
    {
        // Always false, so this state does not wait for the quest dialog to close.
        return false;
    }

    public InnerState GetNextState()
    {
        // On the iOS review server, EventMission follows instead of UpdateGuildeState.
        if(Assets.Script.Engine.Engine.ServerType == ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum.IosReview)
        {
            return new EventMission();
        }
        return new UpdateGuildeState();
    }
}
