/*
 * Routes single-finger touch input to scene objects and to registered scroll views. Update reads
 * one touch while locked is false and calls OnFingerDown, OnFingerMove or OnFingerUp. Each of
 * these first forwards the position to every active TouchMove in the static scrollAbleView list,
 * then raycasts through the cameras from last to first. The object hit on finger down is held in
 * the static touchObject until finger up and receives messages such as OnDown, BackAnimation,
 * TouchMoveInside, TouchMoveOutside, and OnUp or OnUpOutSide, while a draggable Button gets
 * DragStart, DragMove and DragEnd instead. Awake also sets up the camera and, on the first
 * play-mode Awake only, a persistent sound object.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

[ExecuteInEditMode()]
public class SWMain : MonoBehaviour {

    /// <summary>
    /// Set to the newest instance in every Awake; TouchMove uses it to register and unregister
    /// itself and to replay touches.
    /// </summary>
    public static SWMain sharedSWMain = null;
    /// <summary>
    /// Static, so it survives scene loads and the SoundControl object and app settings in Awake are
    /// created only once per run.
    /// </summary>
    private static bool created = false;
    /// <summary>
    /// While true, both this Update and TouchMove.Update return early, so no touches are dispatched
    /// and scroll inertia stops.
    /// </summary>
    public static bool locked = false;
    public static ArrayList _cachedMaterial;
    
	// Editor variable
    [HideInInspector]
    [SerializeField]
    private bool _isOrthographic = true;
    [HideInInspector]
    public float _cameraScale = 1.0f;
    [HideInInspector]
    public string _sceneName;
    [HideInInspector]
    public Shader[] _forceLoadShaders;
    
    
    [HideInInspector]
    public static GameObject touchObject;
    [HideInInspector]
    public static Camera touchCamera;
    [HideInInspector]
    public static Vector2 touchPoint;
    [HideInInspector]
    public static Vector3 touchOffset;
    [HideInInspector]
    public static Button dragButton;
    /// <summary>
    /// True once the finger has left touchObject since the press; it picks OnUpOutSide over OnUp
    /// and keeps BackAnimation from being sent on every move while outside.
    /// </summary>
    private bool isOut=false;
    private Vector2 _moveLastPosition;

	[HideInInspector]
	public static bool alignmentEnabled = false;
    /// <summary>
    /// Awake moves an orthographic main camera here and then resets it to (0,0,-7000), so a value
    /// set before a scene load applies to the next Awake only.
    /// </summary>
    [HideInInspector]
    public static Vector3 initCameraPosition;

    private SWMain() {
        _cachedMaterial = new ArrayList();
    }

    #region Property
    public bool isOrthographic {
        get {
            return _isOrthographic;
        }
        // Pushes the new value straight to the Camera on this GameObject, so the serialized flag
        // and the camera stay in step.
        set {
            _isOrthographic = value;
            GetComponent<Camera>().orthographic = isOrthographic;
        }
    }
    public static float cameraScale = 1;
    #endregion



    void OnDestroy() {
        _cachedMaterial = null;
    }


	// Use this for initialization
	void Awake () {

        sharedSWMain = this;
        // The one-time setup runs only in play mode, not when the script executes in the editor.
        if(!created && Application.isPlaying) {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            created = true;
            
            GameObject go = new GameObject();
            go.name = "SoundControl";
            // Kept across scene loads so the sound manager and its AudioListener persist.
            GameObject.DontDestroyOnLoad(go);

            Application.targetFrameRate = 60;

            go.gameObject.AddComponent<SoundMgr>();
            go.gameObject.AddComponent<AudioListener>();
            
            Input.multiTouchEnabled = false;
            initCameraPosition = new Vector3(0, 0, -7000);
        }
        // A new list on every Awake, so TouchMoves from a previous scene are dropped; current ones
        // add themselves in their Start.
        scrollAbleView = new ArrayList();
        
        for(int i=Camera.allCameras.Length-1; i>=0; --i) {
            Camera.allCameras[i].transparencySortMode = TransparencySortMode.Orthographic;
        }
        SetupCamera();
        if(Application.isPlaying) {
            if(Camera.main.orthographic) {
                Camera.main.transform.position = initCameraPosition;
				initCameraPosition = new Vector3(0, 0, -7000);
            }
            SendMessage("OnLoad",SendMessageOptions.DontRequireReceiver);
        }
      
    }

    public void SetupCamera() {
        
        // Orthographic size is half the visible height, so with _cameraScale 1.5 it becomes 600
        // and 1200 world units are visible vertically.
        float height = 400f;
        cameraScale = _cameraScale;
        Camera.main.orthographicSize = height*cameraScale;
    }
    
    /// <summary>
    /// Sets clip planes and a fixed position for the chosen projection. It also removes this
    /// object's AudioListener, leaving the listener on SoundControl.
    /// </summary>
    public void InitCamera() {
        if(isOrthographic) {
            GetComponent<Camera>().nearClipPlane = 0;
            GetComponent<Camera>().farClipPlane = 9999;
            this.gameObject.transform.position = new Vector3(0, 0, -7000);
        }else{
            GetComponent<Camera>().nearClipPlane = 0.01f;
            GetComponent<Camera>().farClipPlane = 9999;
            this.gameObject.transform.position = new Vector3(0, 0, -100);
        }
        this.gameObject.transform.rotation = Quaternion.identity;
        GetComponent<Camera>().orthographic = isOrthographic;
        GetComponent<Camera>().backgroundColor = Color.black;

        DestroyImmediate(this.gameObject.GetComponent<AudioListener>());
    }
    
    
    /// <summary>
    /// Finds the editor GameView type by name through reflection and calls its non-public static
    /// size method; the type only resolves where the UnityEditor assembly is loaded.
    /// </summary>
    private Vector2 GetMainGameViewSize() {
        System.Type T = System.Type.GetType("UnityEditor.GameView,UnityEditor");
        MethodInfo GetSizeOfMainGameView = T.GetMethod("GetSizeOfMainGameView", BindingFlags.NonPublic | BindingFlags.Static);
        System.Object Res = GetSizeOfMainGameView.Invoke(null,null);
        return (Vector2)Res;
    }

	// Update is called once per frame
	void Update () {
        if(locked)
            return;
        // Only exactly one touch is handled; with two or more touches nothing is dispatched that
        // frame.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                {
                    OnFingerDown(touch.position);
                }
                break;
                case TouchPhase.Moved:
                {
                    OnFingerMove(touch.position);
                }
                break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                {
                    OnFingerUp(touch.position);
                }
                break;
            }
        }

    }

    
    Ray ray;
    RaycastHit hit;
    /// <summary>
    /// Only the first hit claims touchObject, because later cameras see it non-null; a press that
    /// hits nothing leaves it null, so moves and up then only reach scroll views.
    /// </summary>
    public void OnFingerDown(Vector2 pos) {
        touchPoint = pos;
        if(scrollAbleView != null) {
            foreach(TouchMove tm in scrollAbleView) {
                if(tm.gameObject.activeInHierarchy) {
                    tm.OnFingerDown(pos);
                }
            }
        }


        for(int i=Camera.allCameras.Length-1; i>=0; --i) {
            Camera currentCamera= Camera.allCameras[i];

            ray = currentCamera.ScreenPointToRay(pos);
            if (Physics.Raycast(ray, out hit, 99999,currentCamera.cullingMask)) {
                if(touchObject == null) {
                    touchObject = hit.transform.gameObject;
                    touchCamera = currentCamera;
					dragButton = touchObject.GetComponent<Button>();
					isOut = false;
					if (dragButton != null)
					{
						if (dragButton.dragable == false)
						{
							dragButton = null;
						}
						else
						{
							// The depth passed is the z distance from camera to object, so the
							// finger point lands in the object's plane; touchOffset stores object
							// minus finger in x and y only.
							Vector3 tp = touchCamera.ScreenToWorldPoint(new Vector3(touchPoint.x, touchPoint.y, touchObject.transform.position.z - touchCamera.transform.position.z));
							touchOffset = new Vector3(touchObject.transform.position.x - tp.x, touchObject.transform.position.y - tp.y, 0); //позицияObj -позиция_мыши
						
							dragButton.SendMessage("DragStart", SendMessageOptions.DontRequireReceiver);
						}
					}
                    hit.transform.SendMessage("OnDown", pos,SendMessageOptions.DontRequireReceiver); //передача события на GameObject... точнее проброс метода в любой скрипт 
                                                                                    //на подконтрольном ему объекте-раз нет объекта,нет опроса.

                }
            }
        }
		
    }

    /// <summary>
    /// Ends a drag and then sends BackAnimation followed by OnUp or OnUpOutSide to the pressed
    /// object, clearing it so the next press can claim a new one.
    /// </summary>
    public void OnFingerUp(Vector2 pos) {
        touchPoint = pos;
        touchCamera = null;
        if(scrollAbleView != null) {
            foreach(TouchMove tm in scrollAbleView) {
                if(tm.gameObject.activeInHierarchy) {
                    tm.OnFingerUp(pos);
                }
            }
        }
		if(dragButton != null)
			dragButton.SendMessage("DragEnd", SendMessageOptions.DontRequireReceiver);
		dragButton = null;
        if(touchObject != null) {
            touchObject.SendMessage("BackAnimation", SendMessageOptions.DontRequireReceiver);
            touchObject.SendMessage(isOut ? "OnUpOutSide" : "OnUp", pos, SendMessageOptions.DontRequireReceiver);
            touchObject = null;
        }
    }

    public void OnFingerMove(Vector2 pos) {
        if(scrollAbleView != null) {
            foreach(TouchMove tm in scrollAbleView) {
                if(tm.gameObject.activeInHierarchy) {
                    tm.OnFingerMove(pos);
                }
            }
        }
        // No object was claimed on the press, so only the scroll views get the move.
        if(touchObject == null)
            return;
        

        touchPoint = pos;
#region MadnessCode
        // A draggable button receives every move and skips the inside or outside tracking below.
        if (dragButton != null)
        {
			dragButton.SendMessage("DragMove", SendMessageOptions.DontRequireReceiver);
            return;
        }
#endregion


        // Stops at the first camera whose ray hits anything. Hitting another object marks the
        // touch as out once, with BackAnimation, and coming back onto touchObject sends
        // StartAnimation.
        for(int i=Camera.allCameras.Length-1; i>=0; --i) {
            Camera currentCamera = Camera.allCameras[i];
            ray = currentCamera.ScreenPointToRay(pos);
            if(Physics.Raycast(ray, out hit, 99999, currentCamera.cullingMask)) {
                if(hit.transform.gameObject != touchObject) {
                    if(!isOut) {
                        touchObject.SendMessage("BackAnimation", SendMessageOptions.DontRequireReceiver);
                        isOut=true;
                    }
                } else {
                    if (isOut) {
                        hit.transform.SendMessage("StartAnimation", SendMessageOptions.DontRequireReceiver);
                        isOut=false;
                    }
                }
                touchObject.transform.SendMessage("TouchMoveInside", pos,SendMessageOptions.DontRequireReceiver);
				
                break;
            } else {
                // Tests the object's layer bit in the mask: layer 5 gives 32. Only a miss by a
                // camera that could render the object counts as leaving it.
                if (!isOut && ((1 << touchObject.layer) & Camera.allCameras[i].cullingMask) > 0) {
                    touchObject.SendMessage("BackAnimation", SendMessageOptions.DontRequireReceiver);
                    isOut=true;
                }
                touchObject.transform.SendMessage("TouchMoveOutside", pos, SendMessageOptions.DontRequireReceiver);
            }
        }
    }


    /// <summary>
    /// Shared by all instances; Awake replaces it and TouchMove adds or removes itself in Start and
    /// OnDestroy.
    /// </summary>
    private static ArrayList scrollAbleView;
    public void AddScrollableObject(TouchMove tm) {
        scrollAbleView.Add(tm);
    }

    public void RemoveScrollableObject(TouchMove tm) {
        scrollAbleView.Remove(tm);
    }

}
