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
		int num = texList.Length;
		int index = 1;
		while (index < num) {
			yield return new WaitForSeconds(gap);
			imageView.texture = texList[index];
			index++;
			if(index >= num && isLoop){
				index %= num;
			}else if(index >= num){
				break;
			}
		}
	}
}
