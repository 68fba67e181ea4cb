// Stand-in for the HOTween tweening library: the chained parameter objects that describe a tween
// (properties, ease, loops, completion callback) and a sequence (loops).
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal TweenDelegate.TweenCallback onComplete;

		/// <summary>
		/// The end value may be any number for a numeric member (an int for a float property).
		/// </summary>
		public TweenParms Prop(string propName, object endVal)
		{
			props.Add(new KeyValuePair<string, object>(propName, endVal));
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			this.easeType = easeType;
			return this;
		}

		/// <summary>
		/// -1 loops forever.
		/// </summary>
		public TweenParms Loops(int loops, LoopType loopType = LoopType.Restart)
		{
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}

		/// <summary>
		/// Runs once, when the last loop ends.
		/// </summary>
		public TweenParms OnComplete(TweenDelegate.TweenCallback function)
		{
			onComplete = function;
			return this;
		}
	}

	public class SequenceParms
	{
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;

		public SequenceParms Loops(int loops, LoopType loopType = LoopType.Restart)
		{
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}
	}
}
