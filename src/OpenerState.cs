/*
 * Opens the dialogs queued in the engine's village dialog opener. Update always returns false, and
 * GetNextState restores the start menu, starts the village follow-ups and returns null.
 */
using Assets.Script.Engine;
public class OpenerState : InnerState
{
    VillageHUDScene owner;

    public OpenerState()
    {

    }

    public void Start(VillageHUDScene owner)
    {
        this.owner = owner;
        owner.dialogOpener.OpenAll(Assets.Script.Engine.Engine.Instance.villageDialogOpener, null);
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
        owner.SetStartMenuVisibleMode(true);
        owner.ShowResearchPopup();
        owner.StartRepeatUpdateStoreInfos();
        return null;
    }
}
