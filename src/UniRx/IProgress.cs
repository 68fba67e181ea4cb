/*
 * Declares a receiver that gets progress updates of type T through Report.
 */
using System;

namespace UniRx
{
	public interface IProgress<T>
	{
		void Report(T value);
	}
}
