// Stand-in for the HOTween and DOTween tweening libraries: the members of a sequence of either
// library, each placed at a time on the sequence's timeline, and how they are shown at a time of it.
using System;
using System.Collections.Generic;

namespace Tweening
{
	internal sealed class SequenceMembers
	{
		sealed class Item
		{
			internal Timeline tween;
			internal float startTime;
			// The member's own time last shown, NaN before it has been shown.
			internal float lastTime = float.NaN;
		}

		readonly Timeline sequence;
		readonly List<Item> items = new List<Item>();
		int lastLoop = -1;
		float lastPosition;

		internal SequenceMembers(Timeline sequence)
		{
			this.sequence = sequence;
		}

		/// <summary>
		/// Places the tween, which the sequence drives from then on, and lengthens the sequence to
		/// its end.
		/// </summary>
		internal void Add(Timeline tween, float startTime)
		{
			items.Add(new Item { tween = tween, startTime = startTime });
			sequence.duration = Math.Max(sequence.duration, startTime + tween.FullDuration);
		}

		/// <summary>
		/// Lengthens the sequence to the members' ends, in case their settings changed since they
		/// were placed.
		/// </summary>
		internal void Measure()
		{
			foreach(Item item in items)
			{
				sequence.duration = Math.Max(sequence.duration, item.startTime + item.tween.FullDuration);
			}
		}

		/// <summary>
		/// Shows the members at that position of that loop of the sequence.
		/// </summary>
		internal void Render(int loop, float position)
		{
			if(lastLoop >= 0 && loop != lastLoop)
			{
				// Finish the loop left, then, for Restart, rewind to the start of the new one.
				float boundary = sequence.yoyo && lastLoop % 2 == 1 ? 0 : sequence.duration;
				RenderItems(boundary, boundary >= lastPosition);
				lastPosition = boundary;
				if(!sequence.yoyo)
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
				Timeline tween = item.tween;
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

		internal void Kill()
		{
			foreach(Item item in items)
			{
				item.tween.Kill();
			}
		}

		internal bool HasTarget(object target)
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
	}
}
