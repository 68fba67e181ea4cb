// Stand-in for the DOTween tweening library: the hidden "[DOTween]" GameObject whose Update
// advances every running tween by Time.deltaTime, made at the first tween and kept across scene
// loads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	public class DOTweenComponent : MonoBehaviour
	{
		static DOTweenComponent instance;
		static readonly List<Tween> tweens = new List<Tween>();

		internal static void Create()
		{
			if(instance == null)
			{
				// None yet, or destroyed with every other object: the tweens it drove went with it.
				tweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<DOTweenComponent>();
			}
		}

		/// <summary>
		/// Starts driving the tween from the next frame on.
		/// </summary>
		internal static void Register(Tween tween)
		{
			Create();
			tween.createdFrame = Time.frameCount;
			tweens.Add(tween);
		}

		/// <summary>
		/// Hands the tween over to a sequence.
		/// </summary>
		internal static void Unregister(Tween tween)
		{
			tweens.Remove(tween);
		}

		void Update()
		{
			int frame = Time.frameCount;
			float deltaTime = Time.deltaTime;
			foreach(Tween tween in tweens.ToArray())
			{
				if(tween.isKilled || tween.createdFrame == frame)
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
			tweens.RemoveAll(tween => tween.isKilled);
		}
	}
}
