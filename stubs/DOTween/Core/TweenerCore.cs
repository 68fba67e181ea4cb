// Stand-in for the DOTween tweening library: the tweener of one value read and written through a
// getter and a setter, and those delegate types.
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);

	public class TweenerCore<T> : Tweener
	{
		readonly DOGetter<T> getter;
		readonly DOSetter<T> setter;
		readonly ValuePlugin<T> plugin;
		readonly T endValue;
		T startValue;
		T changeTo;

		/// <summary>
		/// Plays from the next frame on. The target, if any, is the object whose destruction kills it.
		/// </summary>
		internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, ValuePlugin<T> plugin)
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration > 0 ? duration : 0;
			this.plugin = plugin;
			DOTween.updater.Register(this);
		}

		internal override void Startup()
		{
			startValue = getter();
			changeTo = isRelative ? plugin.Add(startValue, endValue) : endValue;
		}

		internal override void Render(int loop, float position)
		{
			float ratio = duration > 0 ? Holoville.HOTween.Core.Easing.Evaluate((Holoville.HOTween.EaseType)ease, position / duration) : 1f;
			setter(plugin.Lerp(startValue, changeTo, ratio));
		}
	}
}
