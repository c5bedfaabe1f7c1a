/*
 * Drives one chest-opening slot by deciding whether it is locked, empty, counting down or
 * finished, drawing the matching widgets and turning clicks into open-end or slot-expansion
 * requests on the owning TreasureChestDialog. Init copies the slot index, item and remaining
 * seconds, then SetState and SetReleaseSlot redraw everything. While counting down, TimeCounter
 * lowers m_remainTime once a second, refreshes the time and gem cost, and re-runs SetState until
 * the state leaves Releasing. m_isTimer marks a running counter so that ReleaseUI does not start a
 * second one.
 */
using System.Collections;
using UnityEngine;
using ServerLibrary.Packets;
using System;

/// <summary> 열고있는 슬롯 슬롯</summary>
public class TreasureChestReleaseSlot : MonoBehaviour
{
    private enum EChestReleaseState
    {
        Empty = 0,
        Releasing = 1,
        ReleaseEnd = 2,
        Lock = 3,
        None = 4
    }

    public UILabel m_discriptionLabel;
    public UILabel m_titleLabel;

    public UITextureLoaderFromAssetBundle m_IconTexture;
    public UIButton m_boxIconButton;

    public GameObject m_openSlotBgObj;
    public UISprite m_frameSprite;

    #region Lock
    [Header("Lock")]
    public GameObject m_slotLock;
    #endregion

    #region ActionButton
    [Header("ActionButton")]
    public UIButton m_actionButton;
    public UILabel m_actionBtnContentLabel;
    public UILabel m_actionBtnCostLabel;

    public UIButton m_openActionButton;
    #endregion

    /// <summary>
    /// Null means this slot holds no chest; IsEmpty and IsLock both test for that.
    /// </summary>
    private TreasureChestManager.WrappedTreasureBoxItem m_wrappedItem;
    private TreasureBox_RewardInfo m_tableInfo;
    /// <summary>
    /// Seconds left before the chest opens for free. It is set from the item in Init and then
    /// counted down locally by TimeCounter.
    /// </summary>
    private int m_remainTime;
    private EChestReleaseState m_state = EChestReleaseState.None;

    private TreasureChestDialog m_dialog;
    /// <summary>
    /// This zero-based index is compared with ReleaseSlotMaxCount to decide locking, and the
    /// open-cost table is keyed by m_slotIdx + 1.
    /// </summary>
    private int m_slotIdx;

    /// <summary>
    /// Set in Init, but applied to the action button only while the slot is drawn locked.
    /// </summary>
    private bool m_isEnableButton;
    private bool m_isTimer = false;

    public void Init(TreasureChestDialog dialog, int index, TreasureChestManager.WrappedTreasureBoxItem info, bool isEnableButton)
    {
        StopCoroutine(TimeCounter());

        m_slotIdx = index;
        m_dialog = dialog;
        m_wrappedItem = info;
        m_isEnableButton = isEnableButton;

        if (info == null)
        {
            m_remainTime = 0;
            m_tableInfo = null;
        }
        else
        {
            m_remainTime = info.GetRemainTime();
            m_tableInfo = TreasureBox_RewardTable.GetTreasureBoxRewardInfo(m_wrappedItem.m_item._ItemTableID);
        }

        SetState();
        SetReleaseSlot();
    }

    void SetState()
    {
        // Order matters here. Lock is checked first, so an index at or past ReleaseSlotMaxCount
        // with no item becomes Lock rather than Empty, while such a slot holding an item falls
        // through. An item with m_remainTime 0 ends as ReleaseEnd.
        if (IsLock())
        {
            m_state = EChestReleaseState.Lock;
        }
        else if (IsEmpty())
        {
            m_state = EChestReleaseState.Empty;
        }
        else if (IsReleasing())
        {
            m_state = EChestReleaseState.Releasing;
        }
        else
        {
            m_state = EChestReleaseState.ReleaseEnd;
        }
    }

    public void Disable()
    {
        StopCoroutine(TimeCounter());
    }

    private void OnDisable()
    {
        // Unity halts a GameObject's coroutines when it is deactivated, so clearing the flag lets
        // the next ReleaseUI start a fresh counter.
        m_isTimer = false;
    }

    public void OnClickEvent(GameObject target)
    {
        if (target == m_boxIconButton.gameObject)
        {
            OnBoxIcon();
            return;
        }

        if (target == m_actionButton.gameObject || target == m_openActionButton.gameObject)
        {
            OnReleaseAction();
        }
    }

    void OnReleaseAction()
    {
        // Indices at or past ReleaseSlotMaxCount are locked, and only the first of them can be
        // bought. With a maximum of 3, index 3 opens the purchase dialog for cost row 4, while
        // index 4 does nothing.
        if (m_slotIdx >= Assets.Script.Engine.Engine.Instance.TreasureChestManager.ReleaseSlotMaxCount)
        {
            if (m_slotIdx == Assets.Script.Engine.Engine.Instance.TreasureChestManager.ReleaseSlotMaxCount)
            {
                var openCostInfo = TreasureBox_OpenCostTable.GetOpenCostInfo(m_slotIdx + 1);
                if (openCostInfo == null)
                    return;

                Assets.Script.Engine.Engine.Instance.UIContainer.CreateGoodsDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxSlotOpenWarning),
                    Util.GetCurrencyFormat(openCostInfo.Box_Open_Cost_Gem),
                    PurchaseType.GemUse,
                    RequestSlotExpansion);
            }

            return;
        }

        // While time remains, the user first confirms a gem spend at the current cost; a finished
        // chest is claimed at once.
        if (m_remainTime > 0)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateGoodsDialog(
                0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxWarning),
                Util.GetCurrencyFormat(CalcOpenCost()),
                PurchaseType.GemUse,
                RequestTreasureBoxOpenEnd);
        }
        else
        {
            RequestTreasureBoxOpenEnd();
        }
    }

    void RequestTreasureBoxOpenEnd()
    {
        TreasureBoxOpenEndRequestPacket.OPCodeType type = TreasureBoxOpenEndRequestPacket.OPCodeType.COMPLETE;

        int openCost = CalcOpenCost();

        // Any remaining cost turns the claim into a paid USEGEM request; a zero cost completes it
        // for free.
        if (openCost > 0)
            type = TreasureBoxOpenEndRequestPacket.OPCodeType.USEGEM;

        m_dialog.RequestTreasureBoxOpenEnd(m_wrappedItem.m_item, openCost, type);
    }

    void RequestSlotExpansion()
    {
        // Sends the slot's one-based number, which is the same key used for its cost row.
        m_dialog.RequestSlotExpansion(m_slotIdx + 1);
    }

    void OnBoxIcon()
    {
        // The reward dialog takes a zero-based box index and adds 1 back when reading the reward
        // table.
        m_dialog.ShowRewardInfo(m_wrappedItem.m_item._ItemTableID - 1);
    }

    bool IsLock()
    {
        return m_slotIdx >= Assets.Script.Engine.Engine.Instance.TreasureChestManager.ReleaseSlotMaxCount &&
            m_wrappedItem == null;
    }

    void SetReleaseSlot()
    {
        if (m_state == EChestReleaseState.Lock)
        {
            SetLock();
        }
        else
        {
            SetUnLock();
        }
    }

    void SetUnLock()
    {
        m_slotLock.SetActive(false);
        // Restores full opacity, because SetLock dims the frame to half alpha.
        m_frameSprite.color = new Color(m_frameSprite.color.r, m_frameSprite.color.g, m_frameSprite.color.b, 1.0f);
        m_openSlotBgObj.SetActive(true);

        if (m_state == EChestReleaseState.Empty)
        {
            m_titleLabel.text = "[FFFFFF]" + UIStringDatas.GetStringData(UIStringDatas.StringData.EmptySlotLabel) + "[-]";

            m_IconTexture.gameObject.SetActive(false);
            m_actionButton.gameObject.SetActive(false);

            m_discriptionLabel.gameObject.SetActive(true);
            m_discriptionLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChooseBoxNotice);
            m_openActionButton.gameObject.SetActive(false);
            m_boxIconButton.gameObject.SetActive(false);
            return;
        }

        m_boxIconButton.gameObject.SetActive(true);
        // Needs m_tableInfo, which Init sets whenever an item is present; that is the only way to
        // reach this point.
        SetIcon();

        if (m_state == EChestReleaseState.Releasing)
        {
            ReleaseUI();
        }
        else if (m_state == EChestReleaseState.ReleaseEnd)
        {
            UnLockFinishUI();
        }
    }

    bool IsReleasing()
    {
        return m_remainTime > 0;
    }

    bool IsEmpty()
    {
        return m_wrappedItem == null;
    }

    void SetIcon()
    {
        m_IconTexture.SetTextureName(m_tableInfo.Icon_Name);
    }

    void ReleaseUI()
    {
        m_IconTexture.gameObject.SetActive(true);
        m_actionButton.gameObject.SetActive(true);

        m_actionBtnContentLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.UnlockBoxNow);

        m_discriptionLabel.gameObject.SetActive(false);
        m_openActionButton.gameObject.SetActive(false);

        // Init runs again on every refresh, and this flag keeps a single countdown running per
        // slot.
        if (!m_isTimer)
            StartCoroutine(TimeCounter());
    }

    void UnLockFinishUI()
    {
        m_titleLabel.text = "[FFFFFF]" + UIStringDatas.GetStringData(UIStringDatas.StringData.UnlockFinished) + "[-]";

        m_discriptionLabel.gameObject.SetActive(false);
        m_openActionButton.gameObject.SetActive(true);
        m_actionButton.gameObject.SetActive(false);
    }

    void SetLock()
    {
        m_slotLock.SetActive(true);
        m_openSlotBgObj.SetActive(false);
        
        string limitLevel = string.Empty;

        // A required level above Max_Class_Level is shown as a rank past it. For example, with
        // Max_Class_Level 100 and Box_Open_Level 105, the label reads the rank text plus " 5";
        // otherwise the raw level is shown.
        if (TreasureBox_OpenCostTable.GetOpenCostInfo(m_slotIdx + 1).Box_Open_Level >
            FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)
        {
            int guardianClass = (TreasureBox_OpenCostTable.GetOpenCostInfo(m_slotIdx + 1).Box_Open_Level -
                FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value);

            limitLevel = UIStringDatas.GetStringData(UIStringDatas.StringData.GurdianClass) + " " + guardianClass;
        }
        else
        {
            limitLevel = TreasureBox_OpenCostTable.GetOpenCostInfo(m_slotIdx + 1).Box_Open_Level.ToString();
        }

        limitLevel = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.BoxOpenLevelLimitNotice), limitLevel);

        // The lock object carries its own UILabel for the level notice.
        m_slotLock.GetComponent<UILabel>().text = limitLevel;
        m_frameSprite.color = new Color(m_frameSprite.color.r, m_frameSprite.color.g, m_frameSprite.color.b, 0.5f);
        m_actionButton.gameObject.SetActive(true);
        m_actionButton.isEnabled = m_isEnableButton;

        m_actionBtnContentLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BoxSlotOpen);
        m_actionBtnCostLabel.text = TreasureBox_OpenCostTable.GetOpenCostInfo(m_slotIdx + 1).Box_Open_Cost_Gem.ToString();

        m_discriptionLabel.gameObject.SetActive(false);
        m_titleLabel.text = "[FF3E3E]" + UIStringDatas.GetStringData(UIStringDatas.StringData.BoxOpenLevelLimit) + "[-]";
        m_openActionButton.gameObject.SetActive(false);
        m_boxIconButton.gameObject.SetActive(false);
        return;
    }

    IEnumerator TimeCounter()
    {
        m_isTimer = true;

        // Each pass decrements before drawing. SetState then ends the loop once m_remainTime
        // reaches 0, which moves the slot to ReleaseEnd.
        while (m_state == EChestReleaseState.Releasing)
        {
            m_remainTime--;

            TimeSpan time = TimeSpan.FromSeconds(m_remainTime);

            string timeStr = string.Empty;

            // Hours include whole days: 90060 s left is 1 day, 1 h, 1 min and 0 s, so the values
            // passed are 25, 1 and 0.
            timeStr = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.TxtLabelTotalTime,
                (time.Days * 24 + time.Hours), time.Minutes, time.Seconds));

            m_titleLabel.text = "[FFFFFF]" + timeStr + "[-]";

            SetOpenCost();
            SetState();

            yield return new WaitForSeconds(1f);
        }

        // After a natural finish, the slot switches straight to the claim button without going
        // through Init.
        if (m_wrappedItem != null)
        {
            UnLockFinishUI();
        }

        m_isTimer = false;
    }

    private void SetOpenCost()
    {
        if (m_tableInfo == null)
            return;

        m_actionBtnCostLabel.text = CalcOpenCost().ToString();
    }

    int CalcOpenCost()
    {
        // The gem cost is computed from the box's full open time, the seconds still left and the
        // table's Open_Cost, so it shrinks as the countdown runs.
        return Util.CalcOpenCost(m_tableInfo.Open_Time, m_remainTime, m_tableInfo.Open_Cost);
    }
}
