// Stand-in for the HOTween tweening library: Robert Penner's easing equations, on a time and a
// value that both run from 0 to 1. The DOTween stand-in eases with them too.
using System;

namespace Holoville.HOTween.Core
{
	internal static class Easing
	{
		internal static float Evaluate(EaseType easeType, float t)
		{
			if(easeType == EaseType.Linear)
			{
				return t;
			}
			if(easeType < EaseType.Linear || easeType >= EaseType.AnimationCurve)
			{
				easeType = EaseType.EaseOutQuad;
			}
			// After Linear come ten families (Sine ... Bounce), each as In, Out and InOut.
			int family = ((int)easeType - 1) / 3;
			int kind = ((int)easeType - 1) % 3;
			if(kind == 0)
			{
				return (float)In(family, t, false);
			}
			if(kind == 1)
			{
				return (float)(1 - In(family, 1 - t, false));
			}
			return (float)(t < 0.5f ? In(family, 2 * t, true) / 2 : 1 - In(family, 2 - 2 * t, true) / 2);
		}

		// The In form of each family; Out and InOut are mirrors of it. Penner's InOut Elastic and
		// Back use a longer period and a larger overshoot.
		static double In(int family, double t, bool inOut)
		{
			switch(family)
			{
			case 0:
				return 1 - Math.Cos(t * Math.PI / 2);
			case 1:
			case 2:
			case 3:
			case 4:
				return Math.Pow(t, family + 1);
			case 5:
				return t <= 0 ? 0 : Math.Pow(2, 10 * (t - 1));
			case 6:
				return 1 - Math.Sqrt(Math.Max(0, 1 - t * t));
			case 7:
				if(t <= 0 || t >= 1)
				{
					return t <= 0 ? 0 : 1;
				}
				double period = inOut ? 0.45 : 0.3;
				return -Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1 - period / 4) * 2 * Math.PI / period);
			case 8:
				double overshoot = inOut ? 1.70158 * 1.525 : 1.70158;
				return t * t * ((overshoot + 1) * t - overshoot);
			default:
				return 1 - BounceOut(1 - t);
			}
		}

		static double BounceOut(double t)
		{
			if(t < 1 / 2.75)
			{
				return 7.5625 * t * t;
			}
			if(t < 2 / 2.75)
			{
				t -= 1.5 / 2.75;
				return 7.5625 * t * t + 0.75;
			}
			if(t < 2.5 / 2.75)
			{
				t -= 2.25 / 2.75;
				return 7.5625 * t * t + 0.9375;
			}
			t -= 2.625 / 2.75;
			return 7.5625 * t * t + 0.984375;
		}
	}
}
