/*
 * Declares a broker that publishes messages and streams them to receivers by type.
 */
using System;

namespace UniRx
{
    public interface IMessageBroker
    {
        void Publish<T>(T message);

        IObservable<T> Receive<T>();
    }
}
