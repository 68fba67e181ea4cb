// Stand-in for the HOTween tweening library: a sequence that plays tweeners one after another on a
// timeline of its own, which can loop; it waits for Play().
using Holoville.HOTween.Core;
using Tweening;

namespace Holoville.HOTween
{
	public class Sequence : ABSTweenComponent
	{
		readonly SequenceMembers members;

		public Sequence() : this(new SequenceParms())
		{
		}

		public Sequence(SequenceParms parms)
		{
			members = new SequenceMembers(this);
			SetLoops(parms.loops, parms.loopType == LoopType.Yoyo);
			isPaused = true;
			HOTween.updater.Register(this);
		}

		/// <summary>
		/// Puts the tween at the end of the sequence, which drives it from then on; returns the new
		/// duration of one loop.
		/// </summary>
		public float Append(ABSTweenComponent twMember)
		{
			HOTween.updater.Unregister(twMember);
			members.Add(twMember, duration);
			return duration;
		}

		public void Play()
		{
			isPaused = false;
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

		internal override bool HasTarget(object target)
		{
			return members.HasTarget(target);
		}
	}
}
