/*
 * Declares a scheduler that reports its current time and runs actions now or after a delay,
 * returning a disposable that cancels them.
 */
using System;

namespace UniRx
{
    public interface IScheduler
    {
        DateTimeOffset Now { get; }

        /// <summary>
        /// This is the immediate form; the overload below waits a relative TimeSpan.
        /// </summary>
        IDisposable Schedule(Action action);

        /// <summary>
        /// <para>Schedules an action to be executed after dueTime.</para>
        /// </summary>
        /// <param name="dueTime">Relative time after which to execute the action.</param>
        /// <param name="action">Action to be executed.</param>
        /// <returns>The disposable object used to cancel the scheduled action.</returns>
        IDisposable Schedule(TimeSpan dueTime, Action action);
    }
}
