using UnityEngine;
using System.Collections.Generic;

namespace MessageSystem
{
	/*
		Async messages add the ability to queue messages and send them off at the same time.
		This would be used for things like broadcasting a slot machine result.
		It's sometimes easier to have such broadcasts happen all at once
	 */
 
	public abstract class BaseAsyncMessageBus<BusType> : BaseMessageBus<BusType> where BusType: Component 
	{
		private List<BaseMessage> m_asycMessages;
		protected List<BaseMessage> AsyncMessages
		{
			get
			{
				if(m_asycMessages == null)
				{
					m_asycMessages = new List<BaseMessage>();
				}
				return m_asycMessages;
			}
		}

		protected virtual void Update()
		{
			// Dispatch waiting messages
			int size = AsyncMessages.Count;
			if(size > 0)
			{
				for(int i = 0; i < size; i++)
				{
					DispatchBlockingMessage(AsyncMessages[i]);
				}
				lock(AsyncMessages)
				{
					AsyncMessages.RemoveRange(0, size);
				}
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			AsyncMessages.Clear();
		}

		// An async message can be used to dipatch a message
		// outside of a main thread.
		protected virtual void DispatchAsyncMessage(BaseMessage bm)
		{
			lock(AsyncMessages)
			{
				AsyncMessages.Add(bm);
			}
		}
	}
}
