/*
 * Passes app events to whoever registered for their type; handlers run on the raising thread.
 */
namespace GarvaTra.Droid.Common.Events
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class EventAggregator
    {
        /// <summary>
        /// Handlers are keyed by the T given at Register, and Raise looks up its own T, so a
        /// handler registered for a base type is not called for a message raised as a derived type.
        /// </summary>
        private readonly Dictionary<Type, List<Delegate>> handlers = new Dictionary<Type, List<Delegate>>();

        public void Register<T>(Action<T> handler)
        {
            lock (handlers)
            {
                if (!handlers.ContainsKey(typeof(T)))
                {
                    handlers[typeof(T)] = new List<Delegate>();
                }
                handlers[typeof(T)].Add(handler);
            }
        }

        public void Unregister<T>(Action<T> handler)
        {
            lock (handlers)
            {
                if (handlers.ContainsKey(typeof(T)))
                {
                    // List.Remove drops only the first match, so a handler registered twice still
                    // runs once after one Unregister.
                    handlers[typeof(T)].Remove(handler);
                }
            }
        }

        public void Raise<T>(T message)
        {
            List<Delegate> registered;
            lock (handlers)
            {
                // The list is copied under the lock and the handlers run outside it, so a handler
                // may register or unregister without breaking the loop, and other threads are not
                // blocked while handlers run.
                registered = handlers.ContainsKey(typeof(T)) ? handlers[typeof(T)].ToList() : new List<Delegate>();
            }
            foreach (Action<T> handler in registered)
            {
                handler(message);
            }
        }
    }
}
