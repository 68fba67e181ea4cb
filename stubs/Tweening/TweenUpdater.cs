// Stand-in for the HOTween and DOTween tweening libraries: each library's running tweens and the
// hidden GameObject whose Update advances them by Time.deltaTime, made at the first tween and kept
// across scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tweening
{
	internal sealed class TweenUpdater
	{
		// The hidden GameObject's script.
		sealed class Driver : MonoBehaviour
		{
			internal TweenUpdater updater;

			void Update()
			{
				updater.Update();
			}
		}

		readonly string name;
		readonly List<Timeline> tweens = new List<Timeline>();
		Driver driver;

		/// <summary>
		/// The hidden GameObject takes the given name.
		/// </summary>
		internal TweenUpdater(string name)
		{
			this.name = name;
		}

		internal void Create()
		{
			if(driver == null)
			{
				// None yet, or destroyed with every other object: the tweens it drove went with it.
				tweens.Clear();
				GameObject go = new GameObject(name);
				UnityEngine.Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<Driver>();
				driver.updater = this;
			}
		}

		/// <summary>
		/// Starts driving the tween from the next frame on.
		/// </summary>
		internal void Register(Timeline tween)
		{
			Create();
			tween.createdFrame = Time.frameCount;
			tweens.Add(tween);
		}

		/// <summary>
		/// Hands the tween over to a sequence.
		/// </summary>
		internal void Unregister(Timeline tween)
		{
			tweens.Remove(tween);
		}

		internal Timeline[] Running()
		{
			return tweens.FindAll(tween => !tween.isKilled).ToArray();
		}

		internal void RemoveKilled()
		{
			tweens.RemoveAll(tween => tween.isKilled);
		}

		void Update()
		{
			int frame = Time.frameCount;
			float deltaTime = Time.deltaTime;
			foreach(Timeline tween in tweens.ToArray())
			{
				if(tween.isKilled || tween.isPaused || tween.createdFrame == frame)
				{
					continue;
				}
				if(tween.IsTargetDestroyed())
				{
					tween.Kill();
					continue;
				}
				try
				{
					if(tween.Advance(deltaTime))
					{
						tween.Kill();
					}
				}
				catch(Exception e)
				{
					tween.Kill();
					Debug.LogException(e);
				}
			}
			RemoveKilled();
		}
	}
}
