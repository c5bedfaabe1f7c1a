/*
 * Walks the multiple CRM table ids from 1 up to the table length. It shows a dialog for the first
 * id not yet shown this session, not marked do-not-show, and with a buyable shop product. Each
 * dialog's dispose callback records the do-not-show choice and resumes the walk, skipping ids
 * already shown, until none is left, and then the history is saved. Here m_isDone is true while
 * the state is running: OnComplete sets it false, and Update returns it directly.
 */
using Assets.Script.Common;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class MultipleCRMState : InnerState
{
    private bool m_isDone;
    private DontShowEventHistory m_eventHistory;

    public MultipleCRMState()
    {
        
    }

    public void Start(VillageHUDScene owner)
    {
        m_isDone = true;
        m_eventHistory = new DontShowEventHistory();
        m_eventHistory.LoadFromData(DontShowEventHistory.MultipleCrmHistoryDataPath);

        // On the iOS review server no dialog is shown, and the state completes at once after
        // saving the history.
        if(Assets.Script.Engine.Engine.ServerType == ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum.IosReview)
        {
            OnComplete();
            return;
        }
        ShowMultipleCRM();
    }

    private void ShowMultipleCRM()
    {
        var dataManager = Assets.Script.Engine.Engine.Instance.ShopDataManager;
        for (int i = 1; i <= MultipleCRMDataTable.GetTableLength(); i++)
        {
            var alreadyShow = dataManager.IsShownMultipleCRMDialogList(i);

            if (alreadyShow)
            {
                continue;
            }
            
            // Marked as shown before the other checks, so an id skipped for do-not-show or no
            // buyable product is not checked again when the walk resumes.
            dataManager.AddShowMultipleCRMDialogList(i);
            var doNotShow = m_eventHistory.IsDoNotShow(i.ToString());
            if(!doNotShow)
            {
                var multipleCRM = CheckMultipleCRMAvaliable(i);
                if (multipleCRM == null)
                {
                    continue;
                }

                var dialog = Assets.Script.Engine.Engine.Instance.UIContainer.CreateMultipleCrmDialog(multipleCRM);
                if (dialog != null)
                {
                    // The callback re-enters ShowMultipleCRM, and the return below leaves the
                    // loop, so only one dialog is open at a time.
                    dialog.OnDispose = () =>
                        {
                            if (dialog.DoNotShowState())
                            {
                                m_eventHistory.DoNotShow(i.ToString());
                            }

                            ShowMultipleCRM();
                        };
                    return;
                }

                // If the dialog could not be created, the loop goes on to the next id.
            }
        }

        OnComplete();
    }

    private MultipleCRMDataTable.MultipleCRMElements CheckMultipleCRMAvaliable(int value)
    {
        var multipleCRM = MultipleCRMDataTable.Get(value);
        // One buyable product among the entry's shop ids is enough. Shop ids with no shop item are
        // skipped, and if none is buyable the id is passed over.
        for (int i = 0; i < multipleCRM.ShopIds.Count; i++)
        {
            var stateInfo = new ServerLibrary.Packets.ShopProductStateInfo();
            var data = Assets.Script.Engine.Engine.Instance.ShopDataManager.GetShopItem(multipleCRM.ShopIds[i]);
            if (data == null)
            {
                continue;
            }

            data.Info.GetShopProductStateInfo(out stateInfo);

            var canBuy = ShopProductStateInfoExtension.CanBuyProduct(stateInfo);
            if (canBuy)
            {
                return multipleCRM;
            }
        }

        return null;
    }

    private void OnComplete()
    {
        m_eventHistory.SaveData(DontShowEventHistory.MultipleCrmHistoryDataPath);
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
        return new SequentialShopProductPopup();
    }
}
