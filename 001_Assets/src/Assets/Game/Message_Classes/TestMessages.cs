using MessageSystem;

public class TestEvent : BaseEvent
{
    // Blocking determines whether the listener will be invoked immediately.
    public bool Blocking;

    // Constructor.
    public TestEvent(bool block) : base(null)
    {
        Blocking = block;
    }
}

public class TestCommand : BaseCommand
{
    // Blocking determines whether the listener will be invoked immediately.
    public bool Blocking;

    // Constructor.
    public TestCommand(bool block) : base(null)
    {
        Blocking = block;
    }
}
