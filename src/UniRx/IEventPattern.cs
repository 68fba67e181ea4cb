/*
 * Declares a pairing of an event's sender with its event arguments.
 */
using System;

namespace UniRx
{
    public interface IEventPattern<TSender, TEventArgs>
    {
        TSender Sender { get; }
        TEventArgs EventArgs { get; }
    }
}
