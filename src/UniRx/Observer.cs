/*
 * Declares UniRx's own observable and observer contracts: Subscribe returns a disposable, and
 * observers receive values, errors or completion.
 */
using System;

namespace UniRx
{
    public interface IObservable<T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }

    public interface IObserver<T>
    {
        void OnCompleted();
        void OnError(Exception error);
        void OnNext(T value);
    }
}
