/*
 * Shows a parental gate that asks for a two-finger swipe in a random direction and reports success
 * or failure to a caller's object by SendMessage. ShowUnLockScreen stores the callback object,
 * method names and prompt text in static fields before instantiating the PromptDialog prefab,
 * because Start reads those statics. Update tracks the midpoint of two touches, OnFingerUp sets
 * done when the swipe matches, and the gate closes once the fingers lift.
 */
using UnityEngine;
using System;



public class LockScreen : MonoBehaviour {
	static private string[] directionText;
	static private string promptPrefix;
	static private string promptSuffix;
	private int rand;
	private bool firstTouch;
	private bool done;
	private Vector2 startPosition;
	private Vector2 endPosition;
	static private string completeCallback;
	static private string failCallback;
	static private GameObject callbackObject;

    /// <summary>
    /// 功能:limit click,待机界面释放语音搜索按键等，主要是做家长控制
    /// </summary>
    /// <param name="callbackGameObject">Callback game object.</param>
    /// <param name="completeMethod">Complete method.</param>
    /// <param name="failMethod">Fail method.</param>
    /// <param name="lang">Lang.</param>
	static public void ShowUnLockScreen(GameObject callbackGameObject,string completeMethod,string failMethod = null,string lang = "cn"){
		Input.multiTouchEnabled = true;
		completeCallback = completeMethod;
		failCallback = failMethod;
		callbackObject = callbackGameObject;
		
		// Any lang other than "cn" gets the English text.
		if (lang == "cn"){
			directionText = new string[]{"上","下","左","右"};
			promptPrefix = "为了确认您是家长\n请用两根手指向";
			promptSuffix = "滑动";
		}
		else{
			directionText = new string[]{"UP","DOWN","LEFT","RIGHT"};
			promptPrefix = "To disable childlock,\n slide two fingers ";
			promptSuffix = String.Empty;
		}
		 UnityEngine.Object.Instantiate(Resources.Load("LockScreen/PromptDialog"));
	}

	private void Start(){
		TextMesh text = transform.FindChild("PromptText").GetComponent<TextMesh>();
		// The integer Range excludes its upper bound, so rand runs from 0 to 3 and indexes
		// directionText: 0 up, 1 down, 2 left, 3 right.
		rand = UnityEngine.Random.Range(0,4);
		text.text = promptPrefix + directionText[rand]+promptSuffix;
	}
	
	private void onComplete(){
		callbackObject.SendMessage(completeCallback,SendMessageOptions.DontRequireReceiver);
		Input.multiTouchEnabled = false;
		UnityEngine.Object.Destroy(gameObject);
	}
	
	private void onFail(){
		if (failCallback != null)
			callbackObject.SendMessage(failCallback,SendMessageOptions.DontRequireReceiver);
		Input.multiTouchEnabled = false;
		UnityEngine.Object.Destroy(gameObject);
	}
	
	void Update(){
		// Whichever finger begins records the start midpoint, and whichever ends or is canceled
		// tests the swipe; both switches run, so two events in one frame are both handled.
		if (Input.touchCount == 2){
			Touch touch1 = Input.GetTouch (0);
			Touch touch2 = Input.GetTouch (1);
			switch (touch2.phase) {
			case TouchPhase.Began:
				firstTouch = true;
				OnFingerDown ((touch1.position + touch2.position) / 2);
				break;
			case TouchPhase.Moved:{
				
				break;
			}
			case TouchPhase.Canceled:
			case TouchPhase.Ended:
				OnFingerUp((touch1.position + touch2.position)/2); 
				break;
			}
			switch (touch1.phase) {
			case TouchPhase.Began:
				firstTouch = true;
				OnFingerDown ((touch1.position + touch2.position) / 2);
				break;
			case TouchPhase.Moved:{
				break;
			}
			case TouchPhase.Canceled:
			case TouchPhase.Ended:
				OnFingerUp((touch1.position + touch2.position)/2); 
				break;
			}
		}else if (Input.touchCount == 1){
			Touch touch1 = Input.GetTouch (0);
			switch (touch1.phase) {
			case TouchPhase.Began:
				firstTouch = true;
				break;
			case TouchPhase.Moved:{
				break;
			}	
			case TouchPhase.Canceled:
			case TouchPhase.Ended:
				// When the last finger lifts, the gate fails if a touch began but no swipe
				// matched, and completes if one did.
				if (firstTouch && !done)
					onFail ();
				else if (done)
					onComplete ();
				break;
			}
		}else if (Input.touchCount == 0){
			// With no touches the same check runs each frame once a touch has begun, so the gate
			// closes in the first frame after all fingers leave.
			if (firstTouch && !done)
				onFail ();
			else if (done)
				onComplete ();
		}
		
	}
	
	private void OnFingerDown(Vector2 pos){
		startPosition = pos;
	}
	
	private bool samePositionX(Vector2 pos1,Vector2 pos2){
		if (Math.Abs (pos1.x - pos2.x) < 100)
			return true;
		return false;
	}
	private bool samePositionY(Vector2 pos1,Vector2 pos2){
		if (Math.Abs (pos1.y - pos2.y) < 100)
			return true;
		return false;
	}
	
	private void OnFingerUp(Vector2 pos){
		endPosition = pos;
		// Screen y grows upward, so rand 0 needs a rise of more than 100 pixels with x moving less
		// than 100. For example, start (500,300) to end (540,450) gives dx 40 and dy 150, which
		// sets done.
		if (rand == 0 && samePositionX(startPosition,endPosition) && (endPosition.y - startPosition.y > 100))
			done = true;
		else if (rand == 1 && samePositionX(startPosition,endPosition) && (endPosition.y - startPosition.y < -100))
			done = true;
		else if (rand == 2 && samePositionY(startPosition,endPosition) && (endPosition.x - startPosition.x < -100))
			done = true;
		else if (rand == 3 && samePositionY(startPosition,endPosition) && (endPosition.x - startPosition.x > 100))
			done = true;
	}
}
