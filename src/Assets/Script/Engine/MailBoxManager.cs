/*
 * Keeps the client's mails sorted into MailBoxCategory buckets and counts down the remaining time
 * of mails that are not permanent. Refresh and ReFresh map each MailBoxInfo's MailType to a
 * category and append it to that bucket's list. Update gathers elapsed time and, once a whole
 * second has built up, subtracts the whole seconds from every timed mail and deletes mails whose
 * RemainSec is 1 or less. ReceiveMail and DeleteMailBoxInfo remove mails by MailNO, and Get and
 * the count methods read the same dictionary.
 */
using Assets.Script.Common;
namespace Assets.Script.Engine
{
    using System;
    using System.Collections.Generic;

    using ServerLibrary.Packets;

    public class MailBoxManager
    {
        /// <summary>
        /// Buckets are created only by AddToCategory, so a category that never received mail has no
        /// key; Get returns null for it and the count methods treat it as zero.
        /// </summary>
        private readonly Dictionary<MailBoxCategory, List<MailBoxInfo>> m_mailBoxCategory =
            new Dictionary<MailBoxCategory, List<MailBoxInfo>>();

        /// <summary>
        /// Fractional seconds not yet applied to mail timers; Update leaves it below 1 after each
        /// tick.
        /// </summary>
        private float m_flowTime;

        public MailBoxManager()
        {
        }

        public void Clear()
        {
            this.m_mailBoxCategory.Clear();
        }

        public void Update(float deltaTime)
        {
            this.m_flowTime += deltaTime;

            // Only whole seconds are applied. With 0.4 stored and a deltaTime of 0.7, m_flowTime
            // becomes 1.1, the floor is 1, 0.1 carries over and TotalMailsFlowTime(1) runs; a 2.5
            // s frame applies 2 at once.
            if (this.m_flowTime >= 1)
            {
                var flowTime = (int)Math.Floor(this.m_flowTime);
                this.m_flowTime -= flowTime;

                this.TotalMailsFlowTime(flowTime);
            }
        }

        /// <summary>
        /// Entries are appended to what is already stored and are not matched by MailNO, so a mail
        /// passed in again is held twice.
        /// </summary>
        public void Refresh(MailBoxInfo[] infos)
        {
            for (var i = 0; i < infos.Length; i++)
            {
                var info = infos[i];
                this.AddToCategory(this.MailTypeToMailBoxCategory(info.MailType), info);
            }
        }

        public void ReFresh(MailBoxInfo info)
        {
            this.AddToCategory(this.MailTypeToMailBoxCategory(info.MailType), info);
        }

        /// <summary>
        /// PVE_TICKET goes to Tickets, the listed item, rune, auction and selection types go to
        /// Gachas, and any other MailType falls through to Presents.
        /// </summary>
        private MailBoxCategory MailTypeToMailBoxCategory(MailType type)
        {
            switch (type)
            {
                case MailType.PVE_TICKET:
                    return MailBoxCategory.Tickets;
                case MailType.ItemPackage:
                case MailType.Level_ItemPackage:
                case MailType.StackItem:
                case MailType.NickNameChange:
                case MailType.JewerlySelection:
                case MailType.Auction_Item:
                case MailType.Auction_StackItem:
                case MailType.Auction_Gem:
                case MailType.SelectedItem:
                case MailType.SelectedRune:
                    return MailBoxCategory.Gachas;
                default:
                    return MailBoxCategory.Presents;
            }
        }

        private void AddToCategory(MailBoxCategory category, MailBoxInfo mailInfo)
        {
            List<MailBoxInfo> mailInfos;
            if (!this.m_mailBoxCategory.TryGetValue(category, out mailInfos))
            {
                mailInfos = new List<MailBoxInfo>();
                this.m_mailBoxCategory.Add(category, mailInfos);
            }

            mailInfos.Add(mailInfo);
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so a caller that changes it changes
        /// the mailbox; returns null when the category has no bucket.
        /// </summary>
        public List<MailBoxInfo> Get(MailBoxCategory data)
        {
            List<MailBoxInfo> mailInfos;

            if (!this.m_mailBoxCategory.TryGetValue(data, out mailInfos))
            {
                return null;
            }

            return this.m_mailBoxCategory[data];
        }

        /// <summary>
        /// Maps the type with the same rule used when the mail was added, so the lookup lands in
        /// the bucket that holds the mail.
        /// </summary>
        public void ReceiveMail(MailType category, long mailNo)
        {
            this.ReceiveMail(this.MailTypeToMailBoxCategory(category), mailNo);
        }

        public void DeleteMailBoxInfo(MailBoxCategory data, long mailNo)
        {
            var element = this.Get(data);

            for (int i = 0; i < element.Count; i++)
            {
                if (element[i].MailNO == mailNo)
                {
                    element.RemoveAt(i);
                }
            }
        }

        public void ReceiveMail(MailBoxCategory category, long mailNo)
        {
            var element = this.Get(category);

            for (int i = 0; i < element.Count; i++)
            {
                if (element[i].MailNO == mailNo)
                {
                    element.Remove(element[i]);
                }
            }

            this.m_mailBoxCategory[category] = element;
        }

        public int GetTotalMailCount()
        {
            int totalMailCount = 0;
            var categorys = (MailBoxCategory[])Enum.GetValues(typeof(MailBoxCategory));

            for (int i = 0; i < categorys.Length; i++)
            {
                var element = new List<MailBoxInfo>();

                if (this.m_mailBoxCategory.TryGetValue(categorys[i], out element))
                {
                    totalMailCount += element.Count;
                }
            }

            return totalMailCount;
        }

        public int GetMailTypeCount(MailBoxCategory type)
        {
            var element = new List<MailBoxInfo>();
            if (this.m_mailBoxCategory.TryGetValue(type, out element))
            {
                return element.Count;
            }

            return 0;
        }

        /// <summary>
        /// Works on a flat copy of all buckets, so DeleteMailBoxInfo can remove mails from the real
        /// lists while this loop still visits every gathered mail.
        /// </summary>
        private void TotalMailsFlowTime(int value)
        {
            var categorys = (MailBoxCategory[])Enum.GetValues(typeof(MailBoxCategory));

            var totalMailInfo = new List<MailBoxInfo>();

            for (int i = 0; i < categorys.Length; i++)
            {
                var element = new List<MailBoxInfo>();

                if (this.m_mailBoxCategory.TryGetValue(categorys[i], out element))
                {
                    totalMailInfo.AddRange(element);
                }
            }

            for (int i = 0; i < totalMailInfo.Count; i++)
            {
                if (totalMailInfo[i].PeriodType == PeriodType.Permanent)
                {
                    continue;
                }
                // A mail with RemainSec 5 and value 1 drops to 4; once it is at 1 or below, the
                // next tick removes it instead of decrementing it. Permanent mails are skipped
                // above and never expire.
                if (totalMailInfo[i].RemainSec > 1)
                {
                    totalMailInfo[i].RemainSec -= value;
                }
                else
                {
                    this.DeleteMailBoxInfo(this.MailTypeToMailBoxCategory(totalMailInfo[i].MailType), totalMailInfo[i].MailNO);
                }
            }
        }
    }
}
