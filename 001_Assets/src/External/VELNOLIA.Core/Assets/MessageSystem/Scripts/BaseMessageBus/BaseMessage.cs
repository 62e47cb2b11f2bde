/*
 * Root message type holding an optional callback supplied at construction.
 */
using UnityEngine;

namespace MessageSystem
{
	public abstract class BaseMessage
	{
		public MessageCallback Callback;
		
		public BaseMessage(MessageCallback cb = null)
		{
			Callback = cb;
		}
	}
}
