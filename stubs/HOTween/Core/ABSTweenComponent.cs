// Stand-in for the HOTween tweening library: the base of tweeners and sequences, on the timeline
// shared with the DOTween stand-in, and the callback delegate.
using Tweening;

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	/// <summary>
	/// A tween or a sequence. It is driven either by HOTween.updater or, once appended, by its
	/// sequence; it takes its start values the first time it is driven.
	/// </summary>
	public abstract class ABSTweenComponent : Timeline
	{
	}
}
