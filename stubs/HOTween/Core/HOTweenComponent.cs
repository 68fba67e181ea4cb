// Stand-in for the HOTween tweening library: the hidden "HOTween" GameObject whose Update advances
// every running tween by Time.deltaTime, made at the first tween and kept across scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	public class HOTweenComponent : MonoBehaviour
	{
		static HOTweenComponent instance;
		static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();

		/// <summary>
		/// Starts driving the tween from the next frame on.
		/// </summary>
		internal static void Register(ABSTweenComponent tween)
		{
			if(instance == null)
			{
				// None yet, or destroyed with every other object: the tweens it drove went with it.
				tweens.Clear();
				GameObject go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<HOTweenComponent>();
			}
			tween.createdFrame = Time.frameCount;
			tweens.Add(tween);
		}

		/// <summary>
		/// Hands the tween over to a sequence.
		/// </summary>
		internal static void Unregister(ABSTweenComponent tween)
		{
			tweens.Remove(tween);
		}

		internal static ABSTweenComponent[] Running()
		{
			return tweens.FindAll(tween => !tween.isKilled).ToArray();
		}

		internal static void RemoveKilled()
		{
			tweens.RemoveAll(tween => tween.isKilled);
		}

		void Update()
		{
			int frame = Time.frameCount;
			float deltaTime = Time.deltaTime;
			foreach(ABSTweenComponent tween in tweens.ToArray())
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
