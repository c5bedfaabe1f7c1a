/*
 * Takes a coupon code and sends it to the game server. Confirm becomes usable only once exactly 16
 * characters have been entered. The server reply either refreshes the mailbox or shows the failure
 * message, and the dialog closes after either result.
 */
using ServerLibrary.Packets;
using Assets.Script.Engine;
using UnityEngine;


public class CouponInputDialog : DialogComponent
{
    const int m_couponCodeCount = 16;
    public UIButton m_confirmButton;
    public UIButton m_cancelButton;

    public UILabel m_titleLabel;
    public UILabel m_infoLabel;
    public UILabel m_confirmButtonLabel;
    public UIInput m_inputLabel;

    protected override void Start()
    {
        base.Start();
        m_confirmButton.isEnabled = false;
    }

    void Update()
    {
        // Only the length is checked each frame. The characters themselves are not validated here.
        m_confirmButton.isEnabled = m_inputLabel.value.Length == m_couponCodeCount;
    }

    public void SetData(string title, string info, string confirmStr)
    {
        m_titleLabel.text = title;
        m_infoLabel.text = info;
        m_confirmButtonLabel.text = confirmStr;
        m_inputLabel.defaultText = UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingCouponInput);
    }

    public void OnClickEvent(GameObject target)
    {
        if(target == m_confirmButton.gameObject)
        {
            SendPacketRequest();
        }
        else
        {
            // Any button other than confirm closes the dialog without sending.
            fadeOutEffect();
        }
    }

    private void SendPacketRequest()
    {
        CouponRegisterRequestPacket request = new CouponRegisterRequestPacket();
        request.CouponCode = m_inputLabel.value;

        PacketBoomerangForGameServer<CouponRegisterRequestPacket, CouponRegisterConfirmPacket> boomerang = new PacketBoomerangForGameServer<CouponRegisterRequestPacket, CouponRegisterConfirmPacket>(request);
        // The request and reply travel through a coroutine on this dialog, and OnReceivePacket
        // handles the confirm packet.
        StartCoroutine(boomerang.Go(this, OnReceivePacket));

    }

    void OnReceivePacket(CouponRegisterConfirmPacket packet)
    {
        if (packet.IsSuccess)
        {
            // On success the mailbox is refreshed with the infos from the reply, because rewards
            // are delivered there.
            Engine.Instance.MailBoxManager.Refresh(packet.MailBoxInfos);
            Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.RewardSendToMailBox),
            null);
        }
        else
        {
            string msg = ErrorTable.Get(packet.MessageIndex);
            // A non-empty server FailMsg replaces the error-table text looked up by MessageIndex.
            if (!string.IsNullOrEmpty(packet.FailMsg))
                msg = packet.FailMsg;
            Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), msg, null);
        }
        fadeOutEffect();
    }
}
