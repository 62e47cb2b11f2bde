/*
 * Static wrappers forward listener registration, removal and dispatch to the shared Instance bus;
 * blocking events reach listeners at once, async ones wait in a queue until the bus's next Update.
 */
using UnityEngine;
using System;
using MessageSystem;

namespace MessageSystem
{
    public class GameEventBus : BaseAsyncMessageBus<GameEventBus>
    {
        protected override void OnDestroy()
        {
            // Sent before base.OnDestroy clears the listener lists, so registered listeners still
            // receive it.
            Instance.DispatchBlockingMessage(new GameEventBusDestroyedEvent(Instance));
            base.OnDestroy();
        }

        public static void RegisterEventListener(Type eventType, MessageListener listen, int priority)
        {
            Debug.LogFormat("GameEventBus.RegisterEventListener({0}, {1}, {2}", eventType, listen, priority);
            // Registering a listener again for a type replaces its earlier entry; higher
            // priorities run first.
            Instance.RegisterMessageListener(eventType, listen, priority);
        }
        public static void RemoveEventListener(Type eventType, MessageListener listen)
        {
            Instance.RemoveMessageListener(eventType, listen);
        }
        public static void DispatchBlockingEvent(BaseEvent e)
        {
            Instance.DispatchBlockingMessage(e);
        }
        public static void DispatchAsyncEvent(BaseEvent e)
        {
            Instance.DispatchAsyncMessage(e);
        }
    }
}
