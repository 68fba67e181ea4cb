/*
 * Stand-in for the part of UniRx the scripts call that src/UniRx lacks: ObservableWWW.Get and Post
 * as cold observables over the engine's WWW, and Subscribe with an onNext action. It compiles into
 * Assembly-CSharp beside src/UniRx, whose IObservable and IObserver it completes. The request starts
 * at Subscribe and runs as a coroutine on a hidden dispatcher object; its text arrives through
 * OnNext then OnCompleted, or its error through OnError, which a Subscribe without onError throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	public static class ObservableWWW
	{
		public static IObservable<string> Get(string url, Dictionary<string, string> headers = null)
		{
			return new WWWObservable(() => new WWW(url, null, headers));
		}

		public static IObservable<string> Post(string url, WWWForm content)
		{
			return new WWWObservable(() => new WWW(url, content));
		}
	}

	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(new ActionObserver<T>(onNext));
		}
	}

	class ActionObserver<T> : IObserver<T>
	{
		readonly Action<T> onNext;

		public ActionObserver(Action<T> onNext)
		{
			this.onNext = onNext;
		}

		public void OnNext(T value)
		{
			onNext(value);
		}

		public void OnError(Exception error)
		{
			throw error;
		}

		public void OnCompleted()
		{
		}
	}

	class WWWObservable : IObservable<string>
	{
		readonly Func<WWW> request;

		public WWWObservable(Func<WWW> request)
		{
			this.request = request;
		}

		public IDisposable Subscribe(IObserver<string> observer)
		{
			Coroutine routine = MainThreadDispatcher.Instance.StartCoroutine(Fetch(observer));
			return new Cancel(() => MainThreadDispatcher.Instance.StopCoroutine(routine));
		}

		IEnumerator Fetch(IObserver<string> observer)
		{
			WWW www = request();
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				observer.OnError(new Exception(www.error));
				yield break;
			}
			observer.OnNext(www.text);
			observer.OnCompleted();
		}
	}

	class Cancel : IDisposable
	{
		readonly Action dispose;

		public Cancel(Action dispose)
		{
			this.dispose = dispose;
		}

		public void Dispose()
		{
			dispose();
		}
	}

	// Runs the observables' coroutines on a hidden object kept across scenes.
	public class MainThreadDispatcher : MonoBehaviour
	{
		static MainThreadDispatcher instance;

		public static MainThreadDispatcher Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject("MainThreadDispatcher");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<MainThreadDispatcher>();
				}
				return instance;
			}
		}
	}
}
