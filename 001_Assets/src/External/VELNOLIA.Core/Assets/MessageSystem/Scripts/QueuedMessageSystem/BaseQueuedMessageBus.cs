using UnityEngine;
using System;
using System.Collections.Generic;

namespace MessageSystem
{
	/*
		Like an async message, queued messages can also be queued up and sent off all at once.
		The difference is that they will be sent off one message at a time in sequential order. 
		The listeners of a queued message are invoked one after another, each waiting for the previous one to finish.

		Any callbacks attached to the queued message must ensure that they call the callback of the queued message when they are done..
	*/

	public abstract class BaseQueuedMessageBus<BusType> : BaseMessageBus<BusType> where BusType : Component 
	{	
		// Whether or not we are currently waiting for a callback before dispatching the next message.
		private bool m_bWaitingForCallback;
		public bool WaitingForCallback
		{
			get{return m_bWaitingForCallback;}
		}

		// This class is used internally in the base class.
		// It ensures that any messages that are queued up are properly sorted
		// and waiting to be dispatched.
		private class QueuedMessage
		{
			public BaseMessage Message;
			public int ListenerIndex;
			public MessageCallback OriginalCallback;
			
			public int Priority;
			
			public QueuedMessage(BaseMessage msg, MessageCallback callback, int priority)
			{
				Priority = priority;
				Message = msg;
				OriginalCallback = Message.Callback;
				// Each listener's completion goes through MessageComplete, which calls the
				// original callback once per listener, not once per message.
				Message.Callback = callback;
			}
		}

		private List<QueuedMessage> m_messages;
		private List<QueuedMessage> Messages
		{
			get
			{
				if(m_messages == null)
				{
					m_messages = new List<QueuedMessage>();
				}
				return m_messages;
			}
		}

		// Dispatch a queued message
		protected virtual void DispatchQueuedMessage(BaseMessage bm, int priority = 0)
		{
			QueuedMessage qm = new QueuedMessage(bm, new MessageCallback(MessageComplete), priority);
			InsertionSort(Messages, qm);
		}

		// We poll the dispatcher in the update to make sure we are waiting for the callback
		// before being able to dispatch the next message.
		void Update()
		{
			if(!m_bWaitingForCallback && Messages.Count > 0)
			{
                // Set before the listener is called. A listener that finishes at once calls
                // MessageComplete, which clears the flag; setting it afterwards would leave the
                // bus stuck waiting.
                m_bWaitingForCallback = true;
                QueuedMessage qm = Messages[0];
				List<ListenerWithPriority> l;
				Listeners.TryGetValue(qm.Message.GetType(), out l);
				if(l != null && qm.ListenerIndex < l.Count)
				{
					l[qm.ListenerIndex].listener(qm.Message);
				}
				else
				{
					// If no listener remains for this type, the message leaves the queue without
					// its original callback being called here.
					Messages.Remove(qm);
					m_bWaitingForCallback = false;
				}
			}
		}

		// When we have finished processing a queued message a callback needs to be sent to the bus
		// to make sure that we notify it that processing has completed.
		// We can then continue to other messages.
		public void MessageComplete(EventArgs e)
		{
			if(Messages.Count > 0)
			{
				QueuedMessage qm = Messages[0];
				if(qm.OriginalCallback != null)
				{
					qm.OriginalCallback(e);
				}
				List<ListenerWithPriority> l;
				Listeners.TryGetValue(qm.Message.GetType(), out l);
				// The listener list is looked up again on every completion, so listeners added or
				// removed mid-message change how many still run.
				qm.ListenerIndex++;
				if(l == null || qm.ListenerIndex >= l.Count)
				{
					Messages.Remove(qm);
				}
			}
			m_bWaitingForCallback = false;
		}

		// This is a naive insertion sort.
		// With the probable list sizes we'll have here it should be sufficient.
		// Messages with a higher priority are placed ahead of those with a lower priority, behind the message being dispatched.
		private void InsertionSort(List<QueuedMessage> list, QueuedMessage message)
		{
			for(int i = m_bWaitingForCallback ? 1 : 0; i < list.Count; i++)
			{
				// Strict less-than puts a new message after existing ones of equal priority, so
				// equal priorities keep arrival order.
				if(list[i].Priority < message.Priority)
				{
					list.Insert(i, message);
					return;
				}
			}

			list.Add(message);
		}
	}
}
