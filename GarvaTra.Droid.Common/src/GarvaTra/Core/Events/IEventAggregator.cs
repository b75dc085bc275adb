/*
 * Contract for publishing messages to subscribers; Publish's marshal callback receives the action
 * to run, so the caller chooses where handlers execute.
 */
namespace GarvaTra.Core.Events
{
	using System;

	public interface IEventAggregator
	{
	    bool HandlerExistsFor(Type messageType);

        void Subscribe(object subscriber);

        void Unsubscribe(object subscriber);

        void Publish(object message, Action<System.Action> marshal);
	}

	public interface IHandle<TMessage> : IHandle
	{
		void Handle(TMessage message);
	}
}
