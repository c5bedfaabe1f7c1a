/*
 * Asks the scene to run the sequential shop product popup request, stays until its completion
 * callback runs, and then moves to PopupStoreState.
 */
using Assets.Script.Engine;
public class SequentialShopProductPopup : InnerState
{
    VillageHUDScene owner;
    private bool m_isDone;

    public SequentialShopProductPopup()
    {

    }

    public void Start(VillageHUDScene owner)
    {
        // As Update returns this directly, true means still running. OnComplete sets it false to
        // finish.
        m_isDone = true;
        this.owner = owner;
        this.owner.RequestSequentialShopProductPopupRequestPacket(OnComplete, -1, true);
    }

    private void OnComplete()
    {
        m_isDone = false;
    }

    public void End(VillageHUDScene owner)
    {
    }

    public bool Update(VillageHUDScene owner)
    {
        return m_isDone;
    }

    public InnerState GetNextState()
    {
        return new PopupStoreState();
    }
}
