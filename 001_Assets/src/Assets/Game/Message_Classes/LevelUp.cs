using MessageSystem;

namespace MessageSystem
{
    public class LevelUpEvent : BaseEvent
    {
        // Level contains the new level the player has reached.
        public uint Level;

        // Constructor.
        public LevelUpEvent(uint level, MessageCallback cb = null) : base(cb)
        {
            Level = level;
        }
    }
}
