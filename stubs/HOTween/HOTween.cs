// Stand-in for the HOTween tweening library: the static entry points that start tweens on an
// object's properties or fields and kill them, with the ease and loop enums they take.
using System;
using Holoville.HOTween.Core;
using Tweening;

namespace Holoville.HOTween
{
	/// <summary>
	/// Numbered exactly like the game's AnimatorEaseType, which the game casts to this type.
	/// AnimationCurve has no curve to follow here and eases like the default, EaseOutQuad.
	/// </summary>
	public enum EaseType
	{
		Linear,
		EaseInSine,
		EaseOutSine,
		EaseInOutSine,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseInCubic,
		EaseOutCubic,
		EaseInOutCubic,
		EaseInQuart,
		EaseOutQuart,
		EaseInOutQuart,
		EaseInQuint,
		EaseOutQuint,
		EaseInOutQuint,
		EaseInExpo,
		EaseOutExpo,
		EaseInOutExpo,
		EaseInCirc,
		EaseOutCirc,
		EaseInOutCirc,
		EaseInElastic,
		EaseOutElastic,
		EaseInOutElastic,
		EaseInBack,
		EaseOutBack,
		EaseInOutBack,
		EaseInBounce,
		EaseOutBounce,
		EaseInOutBounce,
		AnimationCurve
	}

	/// <summary>
	/// Restart jumps back to the start at each new loop; Yoyo plays every other loop backwards.
	/// </summary>
	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public static class HOTween
	{
		internal static readonly TweenUpdater updater = new TweenUpdater("HOTween");

		/// <summary>
		/// Tweens the target's property or field from its value when the tween starts to endVal.
		/// </summary>
		public static Tweener To(object target, float duration, string propName, object endVal)
		{
			return To(target, duration, new TweenParms().Prop(propName, endVal));
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms, false);
			updater.Register(tweener);
			return tweener;
		}

		/// <summary>
		/// Sets the properties to the given values at once and tweens them back to their current ones.
		/// </summary>
		public static Tweener From(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms, true);
			updater.Register(tweener);
			return tweener;
		}

		/// <summary>
		/// Kills every tween and sequence, without completing them.
		/// </summary>
		public static int Kill()
		{
			int count = 0;
			foreach(Timeline tween in updater.Running())
			{
				tween.Kill();
				count++;
			}
			updater.RemoveKilled();
			return count;
		}

		/// <summary>
		/// Kills the given tween or sequence, or else every tween on that target and every sequence
		/// holding one.
		/// </summary>
		public static int Kill(object target)
		{
			if(target == null)
			{
				return 0;
			}
			int count = 0;
			ABSTweenComponent component = target as ABSTweenComponent;
			if(component != null)
			{
				if(!component.isKilled)
				{
					component.Kill();
					count++;
				}
			}
			else
			{
				foreach(Timeline tween in updater.Running())
				{
					if(tween.HasTarget(target))
					{
						tween.Kill();
						count++;
					}
				}
			}
			updater.RemoveKilled();
			return count;
		}
	}
}
