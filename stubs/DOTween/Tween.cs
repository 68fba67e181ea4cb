// Stand-in for the DOTween tweening library: the base of tweeners and sequences, on the timeline
// shared with the HOTween stand-in, and the sequence itself.
using Tweening;

namespace DG.Tweening
{
	/// <summary>
	/// A tween or a sequence. It is driven either by DOTween.updater or, once placed in a sequence,
	/// by that sequence; it takes its start values when its delay is over.
	/// </summary>
	public abstract class Tween : Timeline
	{
		internal Ease ease = Ease.OutQuad;
		internal bool isRelative;

		/// <summary>
		/// One loop, or all of them (infinite when looping forever); the delay is not counted.
		/// </summary>
		public float Duration(bool includeLoops = true)
		{
			return includeLoops ? LoopsDuration : duration;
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
		readonly SequenceMembers members;
		float lastInsertTime;

		internal Sequence()
		{
			members = new SequenceMembers(this);
			DOTween.updater.Register(this);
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
			DOTween.updater.Unregister(t);
			members.Add(t, atPosition);
			lastInsertTime = atPosition;
			return this;
		}

		// Members' settings may have changed since they were placed.
		internal override void Startup()
		{
			members.Measure();
		}

		internal override void Render(int loop, float position)
		{
			members.Render(loop, position);
		}

		internal override void Kill()
		{
			base.Kill();
			members.Kill();
		}
	}
}
