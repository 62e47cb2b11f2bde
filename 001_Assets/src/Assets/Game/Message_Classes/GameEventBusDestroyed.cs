/*
 * Event whose only payload is a GameEventBus reference; it never carries a callback.
 */
using MessageSystem;

namespace MessageSystem
{
    public class GameEventBusDestroyedEvent : BaseEvent
    {
        public GameEventBus Bus;
        public GameEventBusDestroyedEvent(GameEventBus bus) : base(null)
        {
            Bus = bus;
        }
    }
}
