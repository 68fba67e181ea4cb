/*
 * Declares an observable started by Connect, which returns a disposable handle.
 */
using System;

namespace UniRx
{
    // Connectable
    public interface IConnectableObservable<T> : IObservable<T>
    {
        IDisposable Connect();
    }
}
