using UnityEngine;

namespace MessageSystem
{
	/*
		Base class for messages/events.

		Events are for messages in which multiple systems have a need for notification.
		The main difference from a message/command is that events can have multiple listeners.
		Events are also one-way messages in which listeners are one way receivers.
	 */

	public abstract class BaseEvent : BaseMessage
	{
		public BaseEvent(MessageCallback cb = null) : base(cb){} 
	}
}
