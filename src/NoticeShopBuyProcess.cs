/*
 * Runs the purchase chain for one shop item: an optional guest notice, a cash purchase through
 * CashBuyer, a mission status refresh, a sequential shop product refresh, and then the caller's
 * end callback. Each step starts the next one from its completion callback, so ProcessEnd fires
 * only after both server replies. The shop table ID is kept between steps and reset to 0 at the
 * end.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;

public class NoticeShopBuyProcess
{
    public Action ProcessEnd;
    private int m_shopTableID ;

    public void TryPurchaseItem(int shopTableID , Action endProcess)
    {
        m_shopTableID = shopTableID;

        ProcessEnd = endProcess;

        // Guests first see a notice; its confirm callback continues with the same purchase step
        // that other users reach directly.
        if (Engine.GuestLoginMode)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(
            0,
            UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
            UIStringDatas.GetStringData(UIStringDatas.StringData.GuestCashBuyNoticeStr),
            CashBuyProcess
            );
        }
        else
            CashBuyProcess();
    }

    void CashBuyProcess()
    {
        CashBuyer.Instance.CashBuyProcess(m_shopTableID, null);
        // The completion handler replaces any handler set earlier on the shared CashBuyer
        // instance.
        CashBuyer.Instance.OnAllRewardProcessComplete = RequestMissionUpdate;
    }

    void RequestMissionUpdate()
    {
        MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket();

        PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket> pbfgsers = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);

        // The request coroutine runs on the shared StaticMonoBehaviour instance, not on any
        // dialog.
        StaticMonoBehaviour.Instance.StartCoroutine( pbfgsers.Go(StaticMonoBehaviour.Instance, OnMissionUpdated));
    }

    void OnMissionUpdated(MissionStatusUpdateConfirmPacket received)
    {
        // Mission sync data is updated before the shop product request is sent.
        MissionTable.AppendOrRefreshSyncData(received.UpdatedMissions);
        RequestSequentialShopProductPopupRequestPacket();
    }

    private void RequestSequentialShopProductPopupRequestPacket()
    {
        SequentialShopProductPopupRequestPacket packet = new SequentialShopProductPopupRequestPacket();

        PacketBoomerangForGameServer<SequentialShopProductPopupRequestPacket, SequentialShopProductPopupConfirmPacket> pbfgsers = new PacketBoomerangForGameServer<SequentialShopProductPopupRequestPacket, SequentialShopProductPopupConfirmPacket>(packet);

        StaticMonoBehaviour.Instance.StartCoroutine( pbfgsers.Go(StaticMonoBehaviour.Instance, ResponseSequentialShopProductPopupRequestPacket));
    }

    private void ResponseSequentialShopProductPopupRequestPacket(SequentialShopProductPopupConfirmPacket packet)
    {
        Assets.Script.Engine.Engine.Instance.ShopDataManager.SetSequentialShopProduct(packet.SequentialShopProducts);
        // Reset only after the last server reply, just before the caller is told the chain is
        // over.
        m_shopTableID = 0;

        if (ProcessEnd != null)
            ProcessEnd();
    }
}
