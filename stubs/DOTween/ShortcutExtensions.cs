// Stand-in for the DOTween tweening library: the Transform shortcuts that tween its position, local
// position, rotation and scale.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>
		/// DOTween's DOMove, DOMoveX, DOMoveY, DOLocalMove and DOBlendableLocalMoveBy take an
		/// optional snapping flag that rounds the tweened values to whole numbers; this stub takes
		/// none.
		/// </summary>
		public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3>(target, () => target.position, x => target.position = x, endValue, duration, ValuePlugins.Vector3);
		}

		/// <summary>
		/// DOTween's DOMoveX and DOMoveY return a Vector3 tweener limited to one axis by its
		/// options; these return a float tweener that writes that one axis back into the position.
		/// </summary>
		public static TweenerCore<float> DOMoveX(this Transform target, float endValue, float duration)
		{
			return new TweenerCore<float>(target, () => target.position.x, x =>
			{
				Vector3 position = target.position;
				position.x = x;
				target.position = position;
			}, endValue, duration, ValuePlugins.Float);
		}

		public static TweenerCore<float> DOMoveY(this Transform target, float endValue, float duration)
		{
			return new TweenerCore<float>(target, () => target.position.y, y =>
			{
				Vector3 position = target.position;
				position.y = y;
				target.position = position;
			}, endValue, duration, ValuePlugins.Float);
		}

		public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3>(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, ValuePlugins.Vector3);
		}

		/// <summary>
		/// Moves by the given offset added to whatever else moves the transform at the same time.
		/// </summary>
		public static TweenerCore<Vector3> DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
		{
			Vector3 applied = Vector3.zero;
			return new TweenerCore<Vector3>(target, () => applied, x =>
			{
				target.localPosition = target.localPosition + (x - applied);
				applied = x;
			}, byValue, duration, ValuePlugins.Vector3);
		}

		/// <summary>
		/// Tweens the euler angles, endValue in degrees.
		/// </summary>
		public static TweenerCore<Vector3> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new TweenerCore<Vector3>(target, () => target.eulerAngles, x => target.eulerAngles = x, endValue, duration, RotatePlugin(mode));
		}

		public static TweenerCore<Vector3> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new TweenerCore<Vector3>(target, () => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration, RotatePlugin(mode));
		}

		/// <summary>
		/// Scales all three axes to endValue.
		/// </summary>
		public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration)
		{
			return new TweenerCore<Vector3>(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration, ValuePlugins.Vector3);
		}

		public static TweenerCore<float> DOScaleY(this Transform target, float endValue, float duration)
		{
			return new TweenerCore<float>(target, () => target.localScale.y, y =>
			{
				Vector3 scale = target.localScale;
				scale.y = y;
				target.localScale = scale;
			}, endValue, duration, ValuePlugins.Float);
		}

		static ValuePlugin<Vector3> RotatePlugin(RotateMode mode)
		{
			return mode == RotateMode.Fast ? ValuePlugins.ShortestEuler : ValuePlugins.Vector3;
		}
	}
}
