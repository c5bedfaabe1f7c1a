/*
 * Queues exploration notices (text, gacha loot, reward loot) and shows them one at a time. Each
 * notice's endAction is this class's ShowNotice, so when one notice finishes, the next is
 * dequeued. m_locked is set while a chain is running and cleared only when ShowNotice finds the
 * queue empty. Update starts a chain only while unlocked, and the owner must call it regularly.
 */
using System;
using System.Collections.Generic;

public class ExplorationInGameUINotice
{
    public enum NotiType
    {
        NoticeWindow = 0,
        GachaItem = 1,
        RewardItem = 2,
    }

    /// <summary>
    /// True from the first dequeue until the queue is found empty, which blocks Update from
    /// starting a second chain.
    /// </summary>
    private bool m_locked;
    readonly Queue<AbstractExplorationNotice> noticeQueue = new Queue<AbstractExplorationNotice>();
    
    public abstract class AbstractExplorationNotice
    {
        public NotiType notiType;

        public Action endAction;

        abstract public void ShowNotice();
    }
    
    public class TextNotice : AbstractExplorationNotice
    {
        readonly string noticeString;

        public TextNotice(string noticeStr, Action action)
        {
            notiType = NotiType.NoticeWindow;
            noticeString = noticeStr;
            endAction = action;
        }

        public override void ShowNotice()
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.HudScene.setNoticeLabel(0, noticeString, endAction);
        }
    }

    public class GachaItemNotice : AbstractExplorationNotice
    {
        readonly GachaResult[] gachaResults;

        public GachaItemNotice(GachaResult[] datas, Action action)
        {
            notiType = NotiType.GachaItem;
            gachaResults = datas;
            endAction = action;
        }

        public override void ShowNotice()
        {
            // Only the first gacha result is shown. An empty array throws IndexOutOfRangeException
            // here.
            GachaData gachaData = UIUnitConverter.ItemInfoToGachaRendererData(gachaResults[0]);

            if (gachaData.itemInfo != null)
            {
                Assets.Script.Engine.Engine.Instance.UIContainer.CreateLooting(gachaData.itemInfo, endAction);
            }
            else
            {
                // With no item to show, the chain continues at once by dequeuing the next notice
                // synchronously.
                endAction();
            }
        }
    }

    public class RewardItemNotice : AbstractExplorationNotice
    {
        readonly RewardInfo rewardInfo;

        public RewardItemNotice(RewardInfo info, Action action)
        {
            notiType = NotiType.RewardItem;
            rewardInfo = info;
            endAction = action;
        }

        public override void ShowNotice()
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateLooting(rewardInfo, endAction);
        }
    }

    public void AddNoticeQueue(string noticeString)
    {
        TextNotice nData = new TextNotice(noticeString, ShowNotice);
        noticeQueue.Enqueue(nData);
    }

    public void AddNoticeQueue(GachaResult[] gachaResult)
    {
        GachaItemNotice nData = new GachaItemNotice(gachaResult, ShowNotice);
        noticeQueue.Enqueue(nData);
    }

    public void AddNoticeQueue(RewardInfo rewradInfo)
    {
        RewardItemNotice nData = new RewardItemNotice(rewradInfo, ShowNotice);
        noticeQueue.Enqueue(nData);
    }

    public void Update()
    {
        if (m_locked == false && noticeQueue.Count > 0)
        {
            ShowNotice();
        }
    }
    
    /// <summary>
    /// Both starts a chain and continues it, because every notice ends by calling this method
    /// again.
    /// </summary>
    void ShowNotice()
    {
        if (noticeQueue.Count <= 0)
        {
            m_locked = false;
            return;
        }

        m_locked = true;

        AbstractExplorationNotice nData = noticeQueue.Dequeue();
        nData.ShowNotice();
    }
}
