// Stand-in for the HOTween and DOTween tweening libraries: the timeline shared by both libraries'
// tweeners and sequences, which turns elapsed time into a delay, a loop and a position in it.
using System;

namespace Tweening
{
	/// <summary>
	/// A tween or a sequence. It is driven either by its library's TweenUpdater or, once placed in a
	/// sequence, by that sequence; it takes its start values when its delay (none in HOTween) is over.
	/// </summary>
	public abstract class Timeline
	{
		// Frame times add up with rounding errors: a tween this close to a time has reached it.
		const float Epsilon = 0.00001f;

		// The object whose destruction kills the tween, if any.
		internal object target;
		internal float delay;
		internal float duration;
		internal int loops = 1;
		// Every other loop plays backwards; else each loop starts over.
		internal bool yoyo;
		internal Action onComplete;
		internal bool isPaused;
		internal bool isKilled;
		internal int createdFrame;
		internal bool started;
		bool completed;
		double elapsed;

		/// <summary>
		/// All loops; infinite when looping forever.
		/// </summary>
		internal float LoopsDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
		}

		internal float FullDuration
		{
			get { return delay + LoopsDuration; }
		}

		/// <summary>
		/// -1 loops forever.
		/// </summary>
		internal void SetLoops(int loops, bool yoyo)
		{
			this.loops = loops == 0 ? 1 : loops;
			this.yoyo = yoyo;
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
		/// Shows the tween as it is at that time from its creation, and calls OnComplete when that is
		/// the end of the last loop.
		/// </summary>
		internal void Goto(float time)
		{
			if(!started)
			{
				if(time < delay - Epsilon)
				{
					return;
				}
				started = true;
				Startup();
			}
			time = Math.Max(0f, time - delay);
			int loop;
			float position;
			bool finished = loops >= 0 && time >= LoopsDuration - Epsilon;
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
			if(yoyo && loop % 2 == 1)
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
		internal virtual void Startup()
		{
		}

		/// <summary>
		/// Shows the given position (0 to duration) of the given loop.
		/// </summary>
		internal abstract void Render(int loop, float position);

		internal virtual bool HasTarget(object target)
		{
			return ReferenceEquals(this.target, target);
		}

		/// <summary>
		/// True when the target is a UnityEngine.Object that has been destroyed.
		/// </summary>
		internal bool IsTargetDestroyed()
		{
			UnityEngine.Object unityObject = target as UnityEngine.Object;
			return !ReferenceEquals(unityObject, null) && unityObject == null;
		}
	}
}
