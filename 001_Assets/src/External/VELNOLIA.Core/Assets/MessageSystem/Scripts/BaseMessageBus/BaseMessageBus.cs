using UnityEngine;
using System;
using System.Collections.Generic;

namespace MessageSystem
{
    /*
		Base class for message busses.

		A message bus is responsibile for holding collections of listeners for specific events.

		When a particular message comes in the bus is responsible for dispatching the message to all of the
		listeners of that type.  The message can also notify all of the listeners that it has finished and that 
		the bus should continue to the next message.
	*/

    public abstract class BaseMessageBus<BusType> : GenericSingletonMonoBehaviour<BusType> where BusType : Component
    {
        protected class ListenerWithPriority : IComparable<ListenerWithPriority>
        {
            public MessageListener listener;
            public int priority;

            public ListenerWithPriority(MessageListener lst, int prty)
            {
                listener = lst;
                priority = prty;
            }
            public int CompareTo(ListenerWithPriority other) 
            {	
                if (other == null)
                {
                    return -1;
                }
                return priority.CompareTo(other.priority) * -1;
            }
        }

        // m_listeners is a list of MessageListeners organized by type (one list for each type).
        private Dictionary<Type, List<ListenerWithPriority>> m_listeners;
        protected Dictionary<Type, List<ListenerWithPriority>> Listeners
        {
            get
            {
                if (m_listeners == null)
                {
                    m_listeners = new Dictionary<Type, List<ListenerWithPriority>>();
                }
                return m_listeners;
            }
        }

        // Clean up resources.
        protected virtual void OnDestroy()
        {
            foreach (KeyValuePair<Type, List<ListenerWithPriority>> oKeyValue in Listeners)
            {
                oKeyValue.Value.Clear();
            }
            Listeners.Clear();
        }

        // Register a listener for a message with a given priority
        // A higher priority will be called before a lower priority
        protected virtual void RegisterMessageListener(Type eventType, MessageListener listen, int priority)
        {
            // If the list already contains the eventType then we'll remove it
            // to make sure no duplicates exist.  Then we'll add the listener and re-sort the list.
            if (Listeners.ContainsKey(eventType))
            {
                List<ListenerWithPriority> list = Listeners[eventType];
                RemoveMessageListener(eventType, listen);
                list.Add(new ListenerWithPriority(listen, priority));
                list.Sort();
            }
            else	// add the event type to the list and assign it a new list of listeners.
            {	
                List<ListenerWithPriority> newList = new List<ListenerWithPriority>();
                newList.Add(new ListenerWithPriority(listen, priority));
                Listeners.Add(eventType, newList);
            }
        }

        // Remove a message listener
        protected virtual void RemoveMessageListener(Type eventType, MessageListener listen)
        {
            if (Listeners.ContainsKey(eventType))
            {
                List<ListenerWithPriority> list = Listeners[eventType];
                foreach (ListenerWithPriority listener in list)
                {
                    if (listener.listener == listen)
                    {
                        list.Remove(listener);
                        return;
                    }
                }
            }
        }

        // Dispatch a message immediately (this is a blocking call)
        protected virtual void DispatchBlockingMessage(BaseMessage bm)
        {
            if (Listeners.ContainsKey(bm.GetType()))
            {
                List<MessageListener> listeners = new List<MessageListener>();
                List<ListenerWithPriority> oldListeners = Listeners[bm.GetType()];
                foreach (ListenerWithPriority listener in oldListeners)
                {
                    listeners.Add(listener.listener);
                }

                foreach (MessageListener listener in listeners)
                {
                    listener(bm);
                }
            }
        }
    }
}
