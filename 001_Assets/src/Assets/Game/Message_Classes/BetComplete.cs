/*
 * Payload-free event type; its only data is an optional callback.
 */
using MessageSystem;

namespace MessageSystem
{
    public class BetCompleteEvent : BaseEvent
    {
        // Constructor.
        public BetCompleteEvent(MessageCallback cb = null) : base(cb)
        {
        }
    }
}
