// Stand-in for the DOTween tweening library: the timeline shared by tweeners and sequences, which
// turns elapsed time into a delay, a loop and a position in it, and the sequence itself.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
	/// <summary>
	/// A tween or a sequence. It is driven either by DOTweenComponent or, once placed in a
	/// sequence, by that sequence; it takes its start values when its delay is over.
	/// </summary>
	public abstract class Tween
	{
		// Frame times add up with rounding errors: a tween this close to a time has reached it.
		const float Epsilon = 0.00001f;

		internal object target;
		internal float delay;
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.OutQuad;
		internal bool isRelative;
		internal TweenCallback onComplete;
		internal bool isKilled;
		internal int createdFrame;
		internal bool started;
		bool completed;
		double elapsed;

		/// <summary>
		/// One loop, or all of them (infinite when looping forever); the delay is not counted.
		/// </summary>
		public float Duration(bool includeLoops = true)
		{
			if(!includeLoops)
			{
				return duration;
			}
			return loops < 0 ? float.PositiveInfinity : duration * loops;
		}

		internal float FullDuration
		{
			get { return delay + Duration(); }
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
			bool finished = loops >= 0 && time >= Duration() - Epsilon;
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

		/// <summary>
		/// True when the target is a UnityEngine.Object that has been destroyed.
		/// </summary>
		internal virtual bool IsTargetDestroyed()
		{
			UnityEngine.Object unityObject = target as UnityEngine.Object;
			return !ReferenceEquals(unityObject, null) && unityObject == null;
		}
	}

	public abstract class Tweener : Tween
	{
	}

	/// <summary>
	/// Tweens placed on a timeline of its own, which can loop.
	/// </summary>
	public sealed class Sequence : Tween
	{
		sealed class Item
		{
			internal Tween tween;
			internal float startTime;
			// The member's own time last shown, NaN before it has been shown.
			internal float lastTime = float.NaN;
		}

		readonly List<Item> items = new List<Item>();
		float lastInsertTime;
		int lastLoop = -1;
		float lastPosition;

		internal Sequence()
		{
			DOTweenComponent.Register(this);
		}

		/// <summary>
		/// Places the tween at the end of the sequence, which drives it from then on.
		/// </summary>
		public Sequence Append(Tween t)
		{
			return Insert(duration, t);
		}

		/// <summary>
		/// Places the tween at the same time as the one placed last.
		/// </summary>
		public Sequence Join(Tween t)
		{
			return Insert(lastInsertTime, t);
		}

		public Sequence Insert(float atPosition, Tween t)
		{
			DOTweenComponent.Unregister(t);
			items.Add(new Item { tween = t, startTime = atPosition });
			lastInsertTime = atPosition;
			duration = Math.Max(duration, atPosition + t.FullDuration);
			return this;
		}

		// Members' settings may have changed since they were placed.
		internal override void Startup()
		{
			foreach(Item item in items)
			{
				duration = Math.Max(duration, item.startTime + item.tween.FullDuration);
			}
		}

		internal override void Render(int loop, float position)
		{
			if(lastLoop >= 0 && loop != lastLoop)
			{
				// Finish the loop left, then, for Restart, rewind to the start of the new one.
				float boundary = loopType == LoopType.Yoyo && lastLoop % 2 == 1 ? 0 : duration;
				RenderItems(boundary, boundary >= lastPosition);
				lastPosition = boundary;
				if(loopType == LoopType.Restart)
				{
					RenderItems(0, false);
					lastPosition = 0;
				}
			}
			RenderItems(position, position >= lastPosition);
			lastLoop = loop;
			lastPosition = position;
		}

		// Shows every member at that sequence time that has changed since last shown: forwards in
		// order of placement, backwards in reverse, so that members on the same property end right.
		// A member not yet reached is left alone.
		void RenderItems(float position, bool forwards)
		{
			for(int i = 0; i < items.Count; i++)
			{
				Item item = items[forwards ? i : items.Count - 1 - i];
				Tween tween = item.tween;
				if(tween.isKilled)
				{
					continue;
				}
				if(tween.IsTargetDestroyed())
				{
					tween.Kill();
					continue;
				}
				float time = position - item.startTime;
				if(time < 0 && !tween.started)
				{
					continue;
				}
				time = time < 0 ? 0 : time > tween.FullDuration ? tween.FullDuration : time;
				if(time == item.lastTime)
				{
					continue;
				}
				item.lastTime = time;
				tween.Goto(time);
			}
		}

		internal override void Kill()
		{
			base.Kill();
			foreach(Item item in items)
			{
				item.tween.Kill();
			}
		}
	}
}
