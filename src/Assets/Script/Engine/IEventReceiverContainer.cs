/*
 * Declares a container exposing receiver socket arrays keyed by string, plus a cleaning call.
 */
using System.Collections.Generic;


namespace Assets.Script.Engine
{
    public interface IEventReceiverContainer
    {
        IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays { get; }
        void EventReceiverSocketsCleaning();
    }
}
