/*
 * Holds a quest ID, a completion flag and an Int16 status array; Clone copies the array, so edits
 * to the copy's Status leave the original unchanged.
 */
using System;


namespace ServerLibrary.Packets
{
    public class QuestStatus
    {
        public QuestID QuestID;
        public bool Completed;
        public Int16[] Status;

        public QuestStatus( QuestID questId, bool completed, Int16[] status )
        {
            QuestID = questId;
            Completed = completed;
            Status = status;
        }

        public QuestStatus()
        {
        }

        /// <summary>
        /// Throws if Status is null, as it is after the parameterless constructor.
        /// </summary>
        public QuestStatus Clone()
        {
            return new QuestStatus( this.QuestID, this.Completed, (Int16[])this.Status.Clone() );
        }
    }
}
