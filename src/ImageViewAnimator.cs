/*
 * Steps an ImageView's texture through a list of frames at a fixed gap, either once or in a loop.
 * Playback starts on enable when playOnAwake is set, and the component also runs in edit mode.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode()]
public class ImageViewAnimator : MonoBehaviour {
	public ImageView imageView;
	public Texture2D[] texList;
	public bool playOnAwake;
	public bool isLoop = true;
	public float gap = 0.35f;

	public void Play(){
		StartCoroutine ("PlayAnimator");
	}
	public void Start () {
	}
	void OnEnable(){
		if (playOnAwake) {
			Play();
		}
	}
	IEnumerator PlayAnimator(){
		imageView.texture = texList [0];
		int frameCount = texList.Length;
		int index = 1;
		while (index < frameCount) {
			yield return new WaitForSeconds(gap);
			imageView.texture = texList[index];
			index++;
			if(index >= frameCount && isLoop){
				// Wraps back to the first frame after the last; with three frames, index 3 becomes
				// 0, so a looping animation never ends.
				index %= frameCount;
			}else if(index >= frameCount){
				break;
			}
		}
	}
}
