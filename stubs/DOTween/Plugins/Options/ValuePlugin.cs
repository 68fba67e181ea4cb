// Stand-in for the DOTween tweening library: how each type of value is interpolated and how a
// relative end value is added to the start one.
using System;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
	public sealed class ValuePlugin<T>
	{
		// Unclamped, so that Back and Elastic eases overshoot.
		internal readonly Func<T, T, float, T> Lerp;
		internal readonly Func<T, T, T> Add;

		internal ValuePlugin(Func<T, T, float, T> lerp, Func<T, T, T> add)
		{
			Lerp = lerp;
			Add = add;
		}
	}

	internal static class ValuePlugins
	{
		internal static readonly ValuePlugin<float> Float = new ValuePlugin<float>(
			(a, b, t) => a + (b - a) * t,
			(a, b) => a + b);

		internal static readonly ValuePlugin<Vector3> Vector3 = new ValuePlugin<Vector3>(
			(a, b, t) => new UnityEngine.Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t),
			(a, b) => a + b);

		internal static readonly ValuePlugin<Color> Color = new ValuePlugin<Color>(
			(a, b, t) => new UnityEngine.Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
			(a, b) => a + b);

		/// <summary>
		/// Euler angles turned the shorter way round on each axis.
		/// </summary>
		internal static readonly ValuePlugin<Vector3> ShortestEuler = new ValuePlugin<Vector3>(
			(a, b, t) => new UnityEngine.Vector3(a.x + DeltaAngle(a.x, b.x) * t, a.y + DeltaAngle(a.y, b.y) * t, a.z + DeltaAngle(a.z, b.z) * t),
			(a, b) => a + b);

		// From one angle to another in degrees, between -180 and 180.
		static float DeltaAngle(float from, float to)
		{
			float delta = (to - from) % 360f;
			if(delta > 180f)
			{
				delta -= 360f;
			}
			else if(delta < -180f)
			{
				delta += 360f;
			}
			return delta;
		}
	}
}
