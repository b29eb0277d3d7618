/*
 * Listeners are kept per exact event type, and DispatchEvent<T> looks up typeof(T), so the
 * compile-time type at the call picks the list, not the event's runtime class. Listeners run
 * synchronously in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Utils.Singleton;

namespace Belmera.Common.Events
{
    /// <summary>
    /// Listeners by event class; DispatchEvent calls them at once. Kept across scenes, so that the app singletons keep hearing.
    /// </summary>
    public class EventManager : ApplicationSingleton<EventManager>
    {
        /// <summary>
        /// Each key holds a list of Action&lt;T&gt; delegates boxed as Delegate. DispatchEvent
        /// casts them back with the same T used to add them.
        /// </summary>
        private readonly Dictionary<Type, List<Delegate>> _listeners = new Dictionary<Type, List<Delegate>>();

        public void AddEventListener<T>(Action<T> listener) where T : IEvent
        {
            if (!_listeners.TryGetValue(typeof(T), out List<Delegate> listeners))
            {
                listeners = new List<Delegate>();
                _listeners[typeof(T)] = listeners;
            }
            // Duplicates are kept; adding the same delegate twice makes it run twice per dispatch.
            listeners.Add(listener);
        }

        public void RemoveEventListener<T>(Action<T> listener) where T : IEvent
        {
            if (_listeners.TryGetValue(typeof(T), out List<Delegate> listeners))
            {
                // Only the first equal delegate is removed. An unknown type or listener is
                // ignored.
                listeners.Remove(listener);
            }
        }

        public void DispatchEvent<T>(T e) where T : IEvent
        {
            if (_listeners.TryGetValue(typeof(T), out List<Delegate> listeners))
            {
                // The list is copied before the loop. A listener added or removed during dispatch
                // takes effect from the next dispatch, and one removed mid-dispatch is still
                // called this time.
                foreach (Action<T> listener in listeners.ToList())
                {
                    // An exception from a listener stops the loop, so later listeners miss this
                    // event.
                    listener(e);
                }
            }
        }
    }
}
