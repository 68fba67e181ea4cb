// Stand-in for the HOTween tweening library: the timeline shared by tweeners and sequences, which
// turns elapsed time into a loop and a position in it, and the callback delegate.
using System;

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	/// <summary>
	/// A tween or a sequence. It is driven either by HOTweenComponent or, once appended, by its
	/// sequence; it takes its start values the first time it is driven.
	/// </summary>
	public abstract class ABSTweenComponent
	{
		// Frame times add up with rounding errors: a tween this close to its end has ended.
		const float Epsilon = 0.00001f;

		internal float duration;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal TweenDelegate.TweenCallback onComplete;
		internal bool isPaused;
		internal bool isKilled;
		internal bool isSequenced;
		internal int createdFrame;
		internal bool started;
		bool completed;
		double elapsed;

		/// <summary>
		/// All loops; infinite when looping forever.
		/// </summary>
		internal float FullDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
		}

		internal void SetLoops(int loops, LoopType loopType)
		{
			this.loops = loops == 0 ? 1 : loops;
			this.loopType = loopType;
		}

		/// <summary>
		/// Moves on by deltaTime; true once the last loop has ended.
		/// </summary>
		internal bool Advance(float deltaTime)
		{
			elapsed += deltaTime;
			Goto((float)elapsed);
			return completed;
		}

		/// <summary>
		/// Shows the tween as it is at that time from its start, and calls OnComplete when that is
		/// the end of the last loop.
		/// </summary>
		internal void Goto(float time)
		{
			if(!started)
			{
				started = true;
				Startup();
			}
			int loop;
			float position;
			bool finished = loops >= 0 && time >= FullDuration - Epsilon;
			if(finished)
			{
				loop = Math.Max(loops - 1, 0);
				position = duration;
			}
			else if(duration <= 0)
			{
				loop = 0;
				position = 0;
			}
			else
			{
				loop = (int)(time / duration);
				position = time - loop * duration;
			}
			if(loopType == LoopType.Yoyo && loop % 2 == 1)
			{
				position = duration - position;
			}
			Render(loop, position);
			if(finished && !completed)
			{
				completed = true;
				if(onComplete != null)
				{
					onComplete();
				}
			}
			else if(!finished)
			{
				completed = false;
			}
		}

		internal virtual void Kill()
		{
			isKilled = true;
		}

		/// <summary>
		/// Takes the start values.
		/// </summary>
		internal abstract void Startup();

		/// <summary>
		/// Shows the given position (0 to duration) of the given loop.
		/// </summary>
		internal abstract void Render(int loop, float position);

		internal abstract bool HasTarget(object target);

		/// <summary>
		/// True when the target is a UnityEngine.Object that has been destroyed.
		/// </summary>
		internal abstract bool IsTargetDestroyed();

		internal static bool IsDestroyed(object target)
		{
			UnityEngine.Object unityObject = target as UnityEngine.Object;
			return !ReferenceEquals(unityObject, null) && unityObject == null;
		}
	}
}
