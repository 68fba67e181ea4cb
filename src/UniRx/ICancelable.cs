/*
 * Declares a disposable that also reports whether it has already been disposed.
 */
using System;

namespace UniRx
{
    public interface ICancelable : IDisposable
    {
        bool IsDisposed { get; }
    }
}
