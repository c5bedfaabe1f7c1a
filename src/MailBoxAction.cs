/*
 * Opens the mail box by first fetching new mail from the game server. Only a successful reply
 * refreshes the mail manager, opens the mail box dialog and updates purchase attendance info.
 */
using System;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using Assets.Script;

public class MailBoxAction : IContentsLogic
{
    public MailBoxAction()
        : base()
    {
    }

    public override void Initialize()
    {
    }

    public override void Release()
    {
    }

    public void Show(int nDepth, Action onClose = null)
    {
        NewMailRequestPacket packet = new NewMailRequestPacket();
        var boomerang = new PacketBoomerangForGameServer<NewMailRequestPacket, NewMailConfirmPacket>(packet);
        UnityEngine.MonoBehaviour rootObject = StaticMonoBehaviour.Instance;

        // On failure no dialog opens and onClose is never invoked; on success mail is stored
        // before the dialog is created, so the dialog opens on the refreshed data.
        rootObject.StartCoroutine(boomerang.Go(rootObject, (ack) =>
        {
            if (ack.IsSuccess)
            {
                Engine.Engine.Instance.MailBoxManager.Refresh(ack.MailBoxInfos);

                // The shop dialog factory is handed to the mail box dialog as a method group,
                // which lets the mail box open the shop.
                Engine.Engine.Instance.UIContainer.CreateMailBoxDialog(onClose, Engine.Engine.Instance.UIContainer.CreateShopDialog);

                AttendEventHelper.UpdatePurchaseInfo(ack.PurchaseAttendInfos);
            }
        }));
    }
}
