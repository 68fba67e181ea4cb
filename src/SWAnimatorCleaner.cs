/*
 * Component that kills its bound HOTween sequence when destroyed, and destroys itself after
 * killTime seconds.
 */
using UnityEngine;
using Holoville.HOTween;

public class SWAnimatorCleaner : MonoBehaviour 
{
	public Sequence sequence;
	
	public float killTime
	{
		set
		{
			Invoke("KillSelf",value);
		}
	}
	
	void OnDestroy()
	{
		if(sequence != null)
		{
			HOTween.Kill(sequence);	
		}
	}
	
	void KillSelf()
	{
		DestroyImmediate(this);
	}
}
