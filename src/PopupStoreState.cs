using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;

/// <summary>
/// 마을에 들어온 뒤 순서대로 보이는 창들의 마지막: 아직 보이지 않은 상점 팝업(CRM)을 하나씩
/// 열고, 하나가 닫히면 다음을 연다. 더 열 것이 없으면 끝난다.
/// </summary>
public class PopupStoreState : InnerState
{
    private bool m_isDone;

    public void Start(VillageHUDScene owner)
    {
        m_isDone = false;
        OpenNextPopupStore();
    }

    private void OpenNextPopupStore()
    {
        IEngine engine = Engine.Instance;

        ShopProductStateInfo info;
        if (engine.ShopDataManager.GetSomeCRMPopupInfo(out info))
        {
            NoticeShopDialog dialog = engine.UIContainer.CreateNoticeShopDialog(info.ShopID, true);
            if (dialog != null)
            {
                dialog.OnDispose = OpenNextPopupStore;
                return;
            }
        }

        m_isDone = true;
    }

    public void End(VillageHUDScene owner)
    {
    }

    public bool Update(VillageHUDScene owner)
    {
        return !m_isDone;
    }

    public InnerState GetNextState()
    {
        return null;
    }
}
