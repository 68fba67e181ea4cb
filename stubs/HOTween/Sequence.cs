// Stand-in for the HOTween tweening library: a sequence that plays tweeners one after another on a
// timeline of its own, which can loop; it waits for Play().
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class Sequence : ABSTweenComponent
	{
		sealed class Item
		{
			internal ABSTweenComponent tween;
			internal float startTime;
			// The member's own time last shown, NaN before it has been shown.
			internal float lastTime = float.NaN;
		}

		readonly List<Item> items = new List<Item>();
		int lastLoop = -1;
		float lastPosition;

		public Sequence() : this(new SequenceParms())
		{
		}

		public Sequence(SequenceParms parms)
		{
			SetLoops(parms.loops, parms.loopType);
			isPaused = true;
			HOTweenComponent.Register(this);
		}

		/// <summary>
		/// Puts the tween at the end of the sequence, which drives it from then on; returns the new
		/// duration of one loop.
		/// </summary>
		public float Append(ABSTweenComponent twMember)
		{
			HOTweenComponent.Unregister(twMember);
			twMember.isSequenced = true;
			items.Add(new Item { tween = twMember, startTime = duration });
			duration += twMember.FullDuration;
			return duration;
		}

		public void Play()
		{
			isPaused = false;
		}

		internal override void Startup()
		{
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
				ABSTweenComponent tween = item.tween;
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

		internal override bool HasTarget(object target)
		{
			foreach(Item item in items)
			{
				if(item.tween.HasTarget(target))
				{
					return true;
				}
			}
			return false;
		}

		internal override bool IsTargetDestroyed()
		{
			return false;
		}
	}
}
