/*
 * Lays out one dot child per page in a centred row and marks the current page by swapping
 * textures. Changing the page count or the gap destroys and recreates every child. Changing
 * currentPage only retextures the existing children, finding the current one by the name "page"
 * plus its index.
 */
using UnityEngine;

public class PageControl : MonoBehaviour {

	[HideInInspector()]
	public int _numberOfPages;
		
	[HideInInspector()]
	public int _currentPage;
	
	[HideInInspector()]
	public Texture2D pageDotTexture;
	
	[HideInInspector()]
	public Texture2D currentPageDotTexture;
		
	[HideInInspector()]
	public int _gap = 30;
			
	[HideInInspector()]
	public float dotScale = 1.0f;
	
	
	public int numberOfPages {
		get {
			return _numberOfPages;
		}
		
		set {
			if(value < 0){
				value = 0;
			}
			_numberOfPages = value;
			UpdateDots();

			// Pulls an out-of-range current page back to the last page: 5 pages at page 4 cut to 3
			// pages gives page 2. With zero pages, the -1 is clamped to 0 by the setter.
			if(_numberOfPages <= currentPage) {
				currentPage = _numberOfPages - 1;
			}
		}
	}
	
	
	public int dotDistance {
		get {
			return _gap;
		}
		
		set {
			_gap = value;
			UpdateDots();
		}
	}
	
	public int currentPage {
		get {
			return _currentPage;
		}
		
		set {
			// Indices past the end wrap to 0 rather than clamping to the last page.
			if (value >= numberOfPages) {
				value = 0;
			}
			
			if(value < 0 ){
				value = 0;
			}
			
			Transform targetTrans = null;
			if(numberOfPages >=0) {
				targetTrans = transform.Find("page"+value);
				if (targetTrans) {
					targetTrans.GetComponent<Renderer>().sharedMaterial.mainTexture = currentPageDotTexture;
				}
			}
			
			
			foreach(Transform child in transform){
				if (child != targetTrans) {
					child.gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture = pageDotTexture;
				}
			}
			
			_currentPage = value;
		}
	}
	
	public void UpdateDots() {
		Transform[] transforms = GetComponentsInChildren<Transform>();
		foreach(Transform t in transforms){
			if (t != transform) {
				DestroyImmediate(t.gameObject);
			}
		}
		for(var i=0;i<_numberOfPages;i++){
		
			GameObject newDot = new GameObject();
			ImageView iv = newDot.AddComponent<ImageView>();
			if(i == _currentPage){
				iv.texture = currentPageDotTexture;
			}else{
				iv.texture = pageDotTexture;
			}
			iv.SizeToFit();
			newDot.name = "page"+i;
			newDot.transform.parent = transform;
			// Centres the row: 3 dots with a gap of 30 give offsetX 30 and x positions -30, 0 and
			// 30.
			float offsetX = (float)(_numberOfPages - 1) * dotDistance / 2.0f;
			newDot.transform.localPosition = new Vector3((float)i * dotDistance - offsetX, 0, 0);
			newDot.layer = gameObject.layer;
			iv.transform.localScale = iv.transform.localScale * dotScale;
		}
	}
}
