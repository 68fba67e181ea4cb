// Stand-in for the HOTween tweening library: a tween of one or more properties or fields of one
// target, eased from their start values to their end values.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
	public class Tweener : ABSTweenComponent
	{
		readonly EaseType easeType;
		readonly List<PropertyPlugin> plugins = new List<PropertyPlugin>();

		/// <summary>
		/// A From tween sets its properties to the given values at once and ends at their current ones.
		/// </summary>
		internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
		{
			this.target = target;
			this.duration = Math.Max(0f, duration);
			easeType = parms.easeType;
			onComplete = parms.onComplete == null ? null : new Action(parms.onComplete);
			SetLoops(parms.loops, parms.loopType == LoopType.Yoyo);
			foreach(KeyValuePair<string, object> prop in parms.props)
			{
				PropertyPlugin plugin = PropertyPlugin.Create(target, prop.Key, prop.Value, isFrom);
				if(plugin != null)
				{
					plugins.Add(plugin);
				}
			}
		}

		internal override void Startup()
		{
			foreach(PropertyPlugin plugin in plugins)
			{
				plugin.Startup();
			}
		}

		internal override void Render(int loop, float position)
		{
			float ratio = duration > 0 ? Easing.Evaluate(easeType, position / duration) : 1f;
			foreach(PropertyPlugin plugin in plugins)
			{
				plugin.Apply(ratio);
			}
		}
	}
}
