/*
 * Shows one stored treasure chest as an inventory slot and turns a click on it into an open popup.
 * Init stores the chest and its owning TreasureChestDialog, then fills the icon, grade sprites,
 * name and open time from the box's reward table row. The popup receives three callbacks from this
 * slot, and each forwards the chest to the owning dialog as an open-start or open-end request.
 * Init must therefore have run with a non-null dialog before any callback fires.
 */
using UnityEngine;
using ServerLibrary.Packets;

public class TreasureChestInvenSlot : MonoBehaviour
{
    private const string GradeFrameName = "small_item_0";
    private const string GradeBarName = "slot_item_0";

    public UILabel m_nameLabel;
    public UILabel m_timeLabel;

    public UIButton m_slotButton;

    public UITextureLoaderFromAssetBundle m_chestIconTexture;

    public UISprite m_gradeLineSprite;
    public UISprite m_gradeBarSprite;

    private TreasureBoxItem m_item;

    private TreasureChestDialog m_dialog;
    private NormalDialog m_noticeDiaglog;

    public void OnClickEvent(GameObject target)
    {
        if (target == m_slotButton.gameObject)
        {
            OnSlotClick();
        }
    }

    void OnSlotClick()
    {
        var popupDialog = Assets.Script.Engine.Engine.Instance.UIContainer.CreateTreasureChestOpenPopupDialog();
        if (popupDialog == null)
            return;

        // When every release slot is taken, the popup offers the paid path with the box's
        // Open_Cost in gems. Otherwise it offers the free start with cost 0.
        if (Assets.Script.Engine.Engine.Instance.TreasureChestManager.GetReleaseSlotCount() >=
            Assets.Script.Engine.Engine.Instance.TreasureChestManager.ReleaseSlotMaxCount)
        {
            var rewardInfo = TreasureBox_RewardTable.GetTreasureBoxRewardInfo(m_item._ItemTableID);
            popupDialog.SetData(
                TreasureChestOpenPopupDialog.EOpenPopupButtonType.Full,
                m_item,
                rewardInfo.Open_Cost,
                OnConfirmDialogButton,
                OnThrowAway,
                OnClickImmediatelyOpen);
        }
        else
        {
            popupDialog.SetData(
                TreasureChestOpenPopupDialog.EOpenPopupButtonType.Free,
                m_item, 0,
                OnConfirmDialogButton,
                OnThrowAway,
                OnClickImmediatelyOpen);
        }
    }

    //버리기
    void OnThrowAway()
    {
        var rewardInfo = TreasureBox_RewardTable.GetTreasureBoxRewardInfo(m_item._ItemTableID);
        // Discarding sends the REMOVE op code along with the table's full Open_Cost.
        m_dialog.RequestTreasureBoxOpenEnd(m_item, rewardInfo.Open_Cost, TreasureBoxOpenEndRequestPacket.OPCodeType.REMOVE);
    }

    //즉시열기
    void OnClickImmediatelyOpen()
    {
        var rewardInfo = TreasureBox_RewardTable.GetTreasureBoxRewardInfo(m_item._ItemTableID);
        m_dialog.RequestTreasureBoxOpenEnd(m_item, rewardInfo.Open_Cost, TreasureBoxOpenEndRequestPacket.OPCodeType.USEGEM);
    }

    //오픈
    void OnConfirmDialogButton()
    {
        m_dialog.RequestOpenStartChest(m_item);
    }

    public void Init(TreasureChestDialog dialog, TreasureBoxItem chestInfo)
    {
        // A null chest keeps the previous item and dialog and redraws nothing.
        if (chestInfo == null)
            return;

        m_dialog = dialog;
        m_item = chestInfo;
        SetInvenSlot();
    }

    void SetInvenSlot()
    {
        var item = TreasureBox_RewardTable.GetTreasureBoxRewardInfo(m_item._ItemTableID);
        if (item == null)
            return;

        SetIcon(item);
        SetTime(item.Open_Time);
        m_nameLabel.text = item.Box_Name;
    }

    void SetIcon(TreasureBox_RewardInfo item)
    {
        m_chestIconTexture.SetTextureName(item.Icon_Name);
        // Sprite names append the table id to the prefix, so id 3 gives "small_item_03" and
        // "slot_item_03".
        m_gradeLineSprite.spriteName = GradeFrameName + m_item._ItemTableID;
        m_gradeBarSprite.spriteName = GradeBarName + m_item._ItemTableID;
    }

    void SetTime(int openTime)
    {
        // Shows whole hours when there is at least one, else whole minutes. For example, 5400 s
        // gives 1 plus the hour label, and 1800 s gives 30 plus the minute label; leftover seconds
        // are dropped.
        var hour = (openTime / 3600);
        var minute = (openTime / 60);

        if (hour > 0)
        {
            m_timeLabel.text = hour + UIStringDatas.GetStringData(UIStringDatas.StringData.TxtLabelHour);
        }
        else
        {
            m_timeLabel.text = minute + UIStringDatas.GetStringData(UIStringDatas.StringData.TxtLabelMin);
        }
    }
}
