/*
 * Keeps a single multicast OnUpdateEvent delegate that UI objects join with AddOnUpdateEvent and
 * leave with DeleteOnUpdateEvent. OnUpdateEvents calls every subscriber in order, and
 * ClearOnUpdateEvent drops them all at once.
 */
namespace Assets.Script
{    
    public class EventUIManager
    {
        public delegate void OnUpdateEvent();

        private OnUpdateEvent onUpdateEvent;

        public void OnUpdateEvents()
        {
            if (onUpdateEvent != null)
            {
                onUpdateEvent();
            }
        }

        public void AddOnUpdateEvent(OnUpdateEvent updateEvent)
        {
            // Adding the same handler twice subscribes it twice, so it then runs twice per
            // broadcast.
            onUpdateEvent += updateEvent;
        }

        public void DeleteOnUpdateEvent(OnUpdateEvent updateEvent)
        {
            if (onUpdateEvent != null)
            {
                onUpdateEvent -= updateEvent;
            }
        }

        public void ClearOnUpdateEvent()
        {
            onUpdateEvent = null;
        }
    }
}
