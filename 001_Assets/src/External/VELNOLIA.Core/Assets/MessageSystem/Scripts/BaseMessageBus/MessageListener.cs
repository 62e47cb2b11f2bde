/*
 * Delegate for a handler that gets a BaseMessage.
 */
namespace MessageSystem
{
	public delegate void MessageListener(BaseMessage message);
}
