/*
 * Static helpers that tween a Transform's local position, scale and rotation, or the opacity of
 * ImageView and Button components, through HOTween. Most overloads accept a Transform, a
 * GameObject or a name looked up with GameObject.Find, and funnel into one Transform overload that
 * calls DoAnimation, which builds single-property TweenParms. DoRepeatAnimation instead builds a
 * looping there-and-back Sequence and attaches an SWAnimatorCleaner to a GameObject so the
 * sequence is killed along with it. The RemoveAnimation methods kill tweens by target, and the
 * zoom helpers move and scale the GameObject named "root".
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;

public class SWAnimator : ScriptableObject
{
	
	static SWAnimator _swanimator;
	
	public static SWAnimator sharedAnimator
	{
		get
		{
			if(_swanimator == null)
			{
				_swanimator = new SWAnimator();
			}
			return _swanimator;
		}
	}
	
	/// <summary>
	/// Builds a tween from the target's current value of property p to v over duration seconds and
	/// starts it through HOTween.To. p must name a property of the target that HOTween can tween.
	/// The returned Tweener lets callers keep or kill it.
	/// </summary>
	public static Tweener DoAnimation(System.Object target, string p, System.Object v, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
    {
		TweenParms parms = new TweenParms();

		parms.Prop(p,v);
	
		// AnimationCurve means no ease is set, so HOTween's default applies. Any other value is
		// cast by its underlying number, so AnimatorEaseType must keep the same numbering as
		// HOTween's EaseType.
		if(easeType != AnimatorEaseType.AnimationCurve)
		{
			parms.Ease((EaseType)easeType);
		}

		return HOTween.To(target, duration, parms);
		
    }
	
	/// <summary>
	/// Sets the property to fromValue right away, then plays toValue and back to fromValue, each
	/// leg taking duration seconds. The whole cycle repeats loops times.
	/// </summary>
	public static Sequence DoRepeatAnimation(System.Object target, GameObject bindGameObject, string p, System.Object fromValue, System.Object toValue, float duration, int loops = 1, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
    {
		System.Type objectType = target.GetType();
		
		// p must be a public instance property of the target's runtime type. GetProperty returns
		// null otherwise, and the SetValue call below then throws.
		PropertyInfo pi = objectType.GetProperty(p);
		pi.SetValue(target, fromValue, null);
			
		TweenParms parms = new TweenParms();
		
		parms.Prop(p,toValue);
	
		if(easeType != AnimatorEaseType.AnimationCurve)
		{
			parms.Ease((EaseType)easeType);
		}
		
		TweenParms parms2 = new TweenParms();
		
		parms2.Prop(p,fromValue);
		
		if(easeType != AnimatorEaseType.AnimationCurve)
		{
			parms2.Ease((EaseType)easeType);
		}
		
		// LoopType.Restart replays the pair of tweens from the start of each loop. This works
		// smoothly because the second tween already returns the value to fromValue.
		Sequence sequence = new Sequence(new SequenceParms().Loops(loops, LoopType.Restart));
		
		sequence.Append(HOTween.To(target, duration, parms));
		sequence.Append(HOTween.To(target, duration, parms2));
		
		sequence.Play();
		
		// The cleaner kills the sequence when its component is destroyed, and it destroys itself
		// after the full running time. For example, duration 0.5 and loops 3 give 0.5 * 2 * 3 = 3
		// seconds.
		if(bindGameObject)
		{
			SWAnimatorCleaner sac = bindGameObject.AddComponent<SWAnimatorCleaner>();
			sac.sequence = sequence;
			sac.killTime = duration * 2 * loops;
		}
		
		return sequence;
    }	
	
	/// <summary>
	/// Pulses localScale between Vector3.one and Vector3.one * scale, repeating 99999 times unless
	/// told otherwise. The name must match an active GameObject, or go is null.
	/// </summary>
	public static void DoRepeatScaleAnimation(string name, float scale, float duration, int times = 99999)
	{
		GameObject go = GameObject.Find(name);
		DoRepeatAnimation(
			go.transform,
			go,
			"localScale",
			Vector3.one,
			Vector3.one * scale,
			duration,
			times);
	}
	
	public static void DoRepeatScaleAnimation(Transform t, float scale, float duration, int times = 99999)
	{
		DoRepeatAnimation(
			t,
			t.gameObject,
			"localScale",
			Vector3.one,
			Vector3.one * scale,
			duration,
			times);
	}
	
	public static void MoveTo(Transform targetTransform, Vector3 position, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{		
		DoAnimation(targetTransform, "localPosition", position, duration, easeType);
	}
	
	public static void MoveTo(string name, Vector3 position, float duration,AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{		
		MoveTo(GameObject.Find(name).transform, position, duration, easeType);
	}
	
	public static void MoveTo(GameObject gameObject, Vector3 position, float duration,AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{		
		MoveTo(gameObject.transform, position, duration, easeType);
	}
	
	public static void MoveBy(Transform targetTransform, Vector3 offset, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{
		// The target is read from localPosition at call time. If a move is still running, the
		// offset is added to its current in-between position, not to its end point.
		Vector3 newVec = targetTransform.localPosition + offset;
		
		DoAnimation(targetTransform, "localPosition", newVec, duration, easeType);
	}
	
	public static void MoveBy(string name, Vector3 offset, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{
		MoveBy(GameObject.Find(name).transform, offset, duration, easeType);
	}
	
	public static void MoveBy(GameObject gameObject, Vector3 offset, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{
		MoveBy(gameObject.transform, offset, duration, easeType);
	}
	
	public static void ScaleTo(Transform targetTransform, Vector3 scale, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve, int loops = 1)
	{
		DoAnimation(targetTransform, "localScale", scale, duration, easeType);
	}
	
	public static void ScaleTo(string name, Vector3 scale, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{
		ScaleTo(GameObject.Find(name).transform, scale, duration, easeType,1);
	}
	
	public static void ScaleTo(GameObject gameObject, Vector3 scale, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{
		ScaleTo(gameObject.transform, scale, duration, easeType, 1);
	}
	
	public static void ScaleBy(Transform targetTransform, Vector3 scale, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve, int loops = 1)
	{
		// The offset is added to the scale, not multiplied into it. For example, localScale
		// (1,1,1) plus (0.5,0.5,0) tweens to (1.5,1.5,1).
		DoAnimation(targetTransform, "localScale", targetTransform.localScale + scale, duration, easeType);
	}
	
	public static void ScaleBy(string name, Vector3 scale, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{
		ScaleBy(GameObject.Find(name).transform, scale, duration, easeType, 1);
	}
	
	public static void ScaleBy(GameObject gameObject, Vector3 scale, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{
		ScaleBy(gameObject.transform, scale, duration, easeType, 1);
	}
	
	public static void RotateTo(Transform targetTransform, Vector3 deg, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{
		DoAnimation(targetTransform, "localRotation", Quaternion.Euler(deg), duration, easeType);
	}
	
	public static void RotateTo(string name, Vector3 deg, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{
		RotateTo(GameObject.Find(name).transform, deg, duration, easeType);
	}
	
	public static void RotateTo(GameObject gameObject, Vector3 deg, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{
		RotateTo(gameObject.transform, deg, duration, easeType);
	}
	
	public static void RotateBy(Transform targetTransform, Vector3 degOffset, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{
		// Multiplying on the right applies the Euler offset in the object's local frame, after its
		// current rotation. The result is tweened as a Quaternion.
		Quaternion newQu = targetTransform.localRotation * Quaternion.Euler(degOffset);
		
		DoAnimation(targetTransform, "localRotation", newQu, duration, easeType);
	}
	
	public static void RotateBy(string name, Vector3 degOffset, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve, int loops = 1)
	{
		RotateBy(GameObject.Find(name).transform, degOffset, duration, easeType);
	}
	
	public static void RotateBy(GameObject gameObject, Vector3 degOffset, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve, int loops = 1)
	{
		RotateBy(gameObject.transform, degOffset, duration, easeType);
	}
	

	public static void ScaleUpIn(string name, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{
		ScaleUpIn(GameObject.Find(name).transform, duration, easeType);
	}
	
	public static void ScaleUpIn(GameObject gameObject, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{
		ScaleUpIn(gameObject.transform, duration, easeType);
	}
	
	public static void ScaleUpIn(Transform t, float duration, AnimatorEaseType easeType = AnimatorEaseType.AnimationCurve)
	{
		TweenParms parms = new TweenParms();

		parms.Prop("localScale",new Vector3(0.01f,0.01f,1.0f));
		
		if(easeType != AnimatorEaseType.AnimationCurve)
		{
			parms.Ease((EaseType)easeType);
		}

		// HOTween.From jumps the scale to (0.01,0.01,1) and tweens back to the scale it had before
		// the call, so the object grows in from almost nothing.
		HOTween.From(t, duration, parms);
	}
	
	public static void RemoveAnimation(System.Object ob)
	{
		HOTween.Kill(ob);
	}
	
	public static void RemoveAnimation(GameObject go)
	{
		// Tweens may target either the GameObject or its Transform, so both are killed. The
		// repeating sequence started by DoRepeatAnimation is reached through the cleaner
		// component.
		HOTween.Kill(go);
		HOTween.Kill(go.transform);
		
		SWAnimatorCleaner sac = go.GetComponent<SWAnimatorCleaner>();
		
		if(sac != null)
		{
			HOTween.Kill(sac.sequence);
			MonoBehaviour.DestroyImmediate(sac);
		}
	}
	
	public static void RemoveAllAnimation()
	{
		HOTween.Kill();		
	}
		
	public static void AlphaFadeTo(Transform t, float alphaValue, float duration,bool changeChildren = false, AnimatorEaseType easeType = AnimatorEaseType.Linear)
	{
		if(changeChildren)
		{
			ImageView[] images =  t.GetComponentsInChildren<ImageView>(true);
			
			foreach(ImageView iv in images)
			{
				// Components that are neither RGBA_OPACITY nor CUSTOM are switched to RGBA_OPACITY
				// so the opacity tween shows. CUSTOM modes are left as they are.
				if(iv.renderMode != RenderMode.RGBA_OPACITY && iv.renderMode != RenderMode.CUSTOM)
				{
					iv.renderMode = RenderMode.RGBA_OPACITY;
				}
	
				DoAnimation(iv, "opacity", alphaValue, duration, easeType);
			}

			Button[] buttons =  t.GetComponentsInChildren<Button>(true);
			
			foreach(Button bt in buttons)
			{
				if(bt.renderMode != RenderMode.RGBA_OPACITY && bt.renderMode != RenderMode.CUSTOM)
				{
					bt.renderMode = RenderMode.RGBA_OPACITY;
				}
				
				DoAnimation(bt, "opacity", alphaValue, duration, easeType);
			}
		}
		else
		{
			// Without changeChildren, only a Button and an ImageView on t itself are faded, and
			// their renderMode is not changed.
			Button bt = t.GetComponent<Button>();
			
			if(bt)
			{
				DoAnimation(bt, "opacity", alphaValue, duration, easeType);
			}
			
			ImageView iv = t.GetComponent<ImageView>();
			
			if(iv)
			{
				DoAnimation(iv, "opacity", alphaValue, duration, easeType);
			}
		}
	}
	
	public static void AlphaFadeTo(GameObject go, float alphaValue, float duration, bool changeChildren = false, AnimatorEaseType easeType = AnimatorEaseType.Linear)
	{
		AlphaFadeTo(go.transform, alphaValue, duration, changeChildren, easeType);
	}
	
	public static void AlphaFadeTo(string name, float alphaValue, float duration, bool changeChildren = false, AnimatorEaseType easeType = AnimatorEaseType.Linear)
	{
		AlphaFadeTo(GameObject.Find(name).transform, alphaValue, duration, changeChildren, easeType);
	}

	public static void AlphaFadeTo(Transform t, float fromValue, float toValue, float duration, bool changeChildren = false, AnimatorEaseType easeType = AnimatorEaseType.Linear)
	{
		// Only t's own Button and ImageView are set to fromValue. With changeChildren, the
		// children fade from whatever opacity they have.
		Button bt = t.GetComponent<Button>();
		
		if(bt)
		{
			bt.opacity = fromValue;
		}
		
		ImageView iv = t.GetComponent<ImageView>();
		
		if(iv)
		{
			iv.opacity = fromValue;
		}

		AlphaFadeTo(t, toValue, duration, changeChildren, easeType);
	}
	
	public static void AlphaFadeTo(GameObject t, float fromValue, float toValue, float duration, bool changeChildren = false, AnimatorEaseType easeType = AnimatorEaseType.Linear)
	{
		AlphaFadeTo(t.transform, fromValue, toValue, duration, changeChildren, easeType);
	}
	
	public static void AlphaFadeTo(string name, float fromValue, float toValue, float duration, bool changeChildren = false, AnimatorEaseType easeType = AnimatorEaseType.Linear)
	{
		AlphaFadeTo(GameObject.Find(name).transform, fromValue, toValue, duration, changeChildren, easeType);
	}
	
	public static void ZoomToPosition(Vector3 position, float zoomLevel, float duration)
	{
		GameObject root = GameObject.Find("root");
		
		if(root == null)
		{
			return ;
		}
		
		// The root is tweened by the negated world offset, with z flattened to 0. For example,
		// root at (0,0,0) and position (100,50,0) move to (-100,-50,0) while the root scales to
		// zoomLevel.
		Vector3 vec = root.transform.position - position;
		

		DoAnimation(root.transform, "position", new Vector3(vec.x,vec.y,0), duration, AnimatorEaseType.EaseInCubic);
		
		ScaleTo(root,new Vector3(zoomLevel,zoomLevel,1f),duration,AnimatorEaseType.EaseInCubic);
	}
	
	public static void ZoomFromPosition(Vector3 position, float zoomLevel, float duration)
	{
		GameObject root = GameObject.Find("root");
	
		if(root == null)
		{
			return ;
		}
		
		Vector3 orignalPosition = root.transform.position;
		
		Vector3 vec = orignalPosition - position;
		
		// Sets root straight to the zoomed-in pose, then tweens position back to the world
		// position it had before and scale back to (1,1,1).
		root.transform.position = new Vector3(vec.x,vec.y,0);
		root.transform.localScale = new Vector3(zoomLevel,zoomLevel,1f);
		
		HOTween.To(root.transform, duration, "position", orignalPosition);
		
		ScaleTo(root,new Vector3(1,1,1),duration,AnimatorEaseType.AnimationCurve);
	}
}
