/*
 * Scrolls its own transform from finger positions forwarded by SWMain, within limits set around
 * its local position at Awake. OnFingerDown starts tracking only when a raycast hits touchArea.
 * OnFingerMove places the object at its start position minus the scaled finger delta, with
 * rubber-band resistance past the limits. OnFingerUp turns the last step into inertia or, in
 * paging mode, snaps to a page. Update then slows that inertia, pulls the content back inside the
 * limits and places the optional bars found under the parent ScrollView. Shortly after a press
 * that has not moved, the touch is replayed to SWMain with touchArea disabled, so whatever lies
 * beneath receives the tap.
 */
using UnityEngine;

public class TouchMove : MonoBehaviour {

    /// <summary>
    /// When set, it receives currentPage and numberOfPages, and it is hidden when there is exactly
    /// one page.
    /// </summary>
    [HideInInspector]
    public PageControl pageControl;
    [HideInInspector]
    public int totalPageCount = 0;


    /// <summary>
    /// minOffset and maxOffset are offsets from origianlPosition; the width and height setters keep
    /// min components at zero or below and max components at zero or above.
    /// </summary>
    [HideInInspector]
    public Vector3 minOffset;
    [HideInInspector]
	[SerializeField]
    int _currentPage = 0;
    [HideInInspector]
    public Vector3 maxOffset;

    /// <summary>
    /// Absolute limits derived from the offsets by UpdateMoveLimit; they must be refreshed whenever
    /// an offset changes.
    /// </summary>
    Vector3 minPosition;
    Vector3 maxPosition;

    /// <summary>
    /// Each move is computed from these press-time values rather than added up step by step, so
    /// rounding does not build up during a drag.
    /// </summary>
    Vector2 startPoint;
    Vector3 controlObjectStartPoint;

	/// <summary>
	/// moveSpeed divided by the screen pixels per world unit, giving world units per pixel of
	/// finger travel.
	/// </summary>
	float _finalMoveSpeed = 0;
	/// <summary>
	/// moved becomes true once the finger travels more than 3 pixels, hitted is true from a press
	/// on touchArea until release, and isup is true from release until the next press on this area.
	/// </summary>
	bool moved = false;
	bool hitted = false;
	
	bool isup = false;

	public ControlType controlType = ControlType.MoveVertical;
	public BoxCollider touchArea;
    
	/// <summary>
	/// The local position at Awake; it is content offset zero and page 0.
	/// </summary>
	Vector3 origianlPosition;
	/// <summary>
	/// The position before the latest move; OnFingerUp uses the difference as the fling velocity
	/// per frame.
	/// </summary>
	Vector3 lastPosition;
	Vector3 offsetSpeed;


    public bool pagingEnabled = false;
    public Vector2 pageSize;

    public Vector3 touchPosition {
        get {
            return this.transform.localPosition;
        }
        // Notifies the parent ScrollView with the offset from the original position, so anything
        // that moves the content through this property keeps it informed.
        set {
            this.transform.localPosition=value;
            if(scrollView != null) {
                scrollView.TouchMoveEvnet(value-origianlPosition);
            }
        }
    }

    public int currentPage {
        get {
            return _currentPage;
        }
        // Clamps to the valid pages, so with 5 pages a value of 7 becomes 4, then jumps at once by
        // pageSize.x per page and raises the page change event.
        set {

            if(value < 0) {
                value = 0;
            } else if(value >= totalPageCount) {
                value = totalPageCount - 1;
            }
            _currentPage = value;
            UpdatePageControl();
            touchPosition = origianlPosition - new Vector3(pageSize.x, 0, 0)*value;
            SendPageChangeEvent();
        }
    }

    /// <summary>
    /// Animated variant. The page change event fires 0.1 s before the animation ends, and the delay
    /// is clamped at zero for short animations.
    /// </summary>
    public void SetCurrentPageAnimated(int page, float animationTime=0.3f) {
        if(page < 0) {
            page = 0;
        } else if(page >= totalPageCount) {
            page = totalPageCount - 1;
        }
        _currentPage = page;
        UpdatePageControl();
        SWAnimator.MoveTo(this.transform, origianlPosition - new Vector3(pageSize.x,0,0)*page, animationTime,AnimatorEaseType.EaseInOutCubic);
        float inv = animationTime-0.1f;
        if(inv < 0) {
            inv = 0;
        }
        this.Invoke("SendPageChangeEvent", inv);
    }

    void UpdatePageControl() {
        if(pageControl != null) {
            pageControl.currentPage = currentPage;
        }
    }

    [SerializeField]
    [HideInInspector]
    private float _moveSpeed=1;

    public float moveSpeed {
        get { return _moveSpeed; }
        // Measures how many pixels one world unit spans on the main camera. With 2 pixels per unit
        // and moveSpeed 1, _finalMoveSpeed is 0.5, so a 100-pixel drag moves 50 units.
        set {
            _moveSpeed = value;
            var v1 = Camera.main.WorldToScreenPoint(new Vector3(1, 0, 0));
            var v2 = Camera.main.WorldToScreenPoint(Vector3.zero);
            float w = v1.x - v2.x;
            _finalMoveSpeed = _moveSpeed / w;
        }
    }


    public float moveLeftWidth {
        get {
            return -minOffset.x;
        }
        // Also derives the page count: a width of 1000 with pageSize.x 320 gives ceil(3.125) = 4
        // pages.
        set {
            
            if(value<0)
                value = 0;
            minOffset.x = -value;
            totalPageCount = (int)Mathf.Ceil(moveLeftWidth / pageSize.x);
            if(pageControl!=null)
            {
                pageControl.numberOfPages = totalPageCount;
                pageControl.gameObject.SetActive(totalPageCount!=1);
            }
            UpdateMoveLimit();
        }
    }

    public float moveRightWidth {
        get {
            return maxOffset.x;
        }
        set { 
            if (value < 0) 
                value = 0;
            maxOffset.x = value;
            UpdateMoveLimit();
        }
    }

    public float moveUpHeight {
        get {
            return maxOffset.y;
        }
        set {
            if (value < 0) 
                value = 0;
            maxOffset.y = value;
            UpdateMoveLimit();
        }
    }

    public float moveDownHeight {
        get {
            return -minOffset.y;
        }
        set { 
            if(value<0)
                value = 0;
            minOffset.y = -value;
            UpdateMoveLimit();
        }
    }


    /// <summary>
    /// The self-assignment of moveLeftWidth reruns its setter, so the page count and page control
    /// are rebuilt from the serialized minOffset.
    /// </summary>
    void Awake() {
        origianlPosition = touchPosition;
        offsetSpeed = Vector3.zero;
        lastPosition = touchPosition;


        moveLeftWidth = moveLeftWidth;
        UpdatePageControl();
		UpdateMoveLimit();
    }
    
    Transform verticalBar;
    Transform horizontalBar;

    /// <summary>
    /// Expects SWMain's Awake to have set sharedSWMain already. The ScrollView and the bars are
    /// looked up on the parent, so bars must be siblings of this object.
    /// </summary>
    void Start() {
        SWMain.sharedSWMain.AddScrollableObject(this);
        scrollView = this.transform.parent.GetComponent<ScrollView>();
        verticalBar = this.transform.parent.FindChild("VerticalBar");
        horizontalBar = this.transform.parent.FindChild("HorizontalBar");
    }
    void OnDestroy() {
        SWMain.sharedSWMain.RemoveScrollableObject(this);
    }

    public Vector2 contentOffset {
        get {
            Vector3 pos = touchPosition - origianlPosition;
            return new Vector2(pos.x, pos.y);
        }
        set {
            SetContentOffset(value);
        }
    }


    /// <summary>
    /// Unlike dragging, which can overshoot, the target here is clamped inside the limits before it
    /// is applied.
    /// </summary>
    public void SetContentOffset(Vector2 offset,bool animated=true) {
        Vector3 goTo = origianlPosition + new Vector3(offset.x, offset.y,0);


        if(goTo.x< minPosition.x) {
            goTo.x=minPosition.x;
        } else if(goTo.x>maxPosition.x) {
            goTo.x=maxPosition.x;
        }
        if(goTo.y< minPosition.y) {
            goTo.y=minPosition.y;
        } else if(goTo.y>maxPosition.y) {
            goTo.y=maxPosition.y;
        }
        
        if(animated) {
            SWAnimator.MoveTo(this.transform, goTo, 0.3f, AnimatorEaseType.AnimationCurve);
        } else {
            this.touchPosition = goTo;
        }
    }


    
    void UpdateMoveLimit() {
        // The self-assignment recomputes _finalMoveSpeed from the current camera, and the inertia
        // is cleared so old speed does not carry past the new limits.
        this.moveSpeed = this.moveSpeed;
        minPosition = origianlPosition + minOffset;
        maxPosition = origianlPosition + maxOffset;
		offsetSpeed = new Vector3(0, 0, 0);
		
    }
    
    void OnDisable() {
        offsetSpeed = Vector2.zero;
    }

    void Update () {
        if(SWMain.locked)
            return;
		if (isup)
        {
            if(!pagingEnabled) {
                // Dividing by 1.05 every frame leaves about 5% of the speed after 60 frames, since
                // 1.05^60 is about 18.7; the decay therefore depends on frame rate.
                offsetSpeed /= 1.05f;
                Vector3 temp = touchPosition;
                // Past a limit, a speed heading back inside is replaced by 1/12 of the gap, and an
                // outward speed gets that amount added each frame until it turns around. 24 units
                // below min while moving inward gives a speed of 2.
                if(controlType == ControlType.MoveHorizontal || controlType== ControlType.MoveFree) {
                    if(temp.x < minPosition.x) {  //если объект зашел  за минимальное значение по оси х следовательно
                        if(offsetSpeed.x > 0) { //если offsetSpeed больше 0 следовательно
                            offsetSpeed.x = (minPosition.x - temp.x) / 12;
                        } else {
                            offsetSpeed.x += (minPosition.x - temp.x) / 12;
                        }
                    } else if(temp.x > maxPosition.x) {
                        if(offsetSpeed.x < 0) {
                            offsetSpeed.x = (maxPosition.x - temp.x) / 12;
                        } else {
                            offsetSpeed.x += (maxPosition.x - temp.x) / 12;
                        }
                    }
                }
                
                if(controlType == ControlType.MoveVertical || controlType == ControlType.MoveFree) {
                    if(temp.y < minPosition.y) {
                        if(offsetSpeed.y > 0) {
                            offsetSpeed.y = (minPosition.y - temp.y) / 12;
                        } else {
                            offsetSpeed.y += (minPosition.y - temp.y) / 12;
                        }
                    } else if(temp.y > maxPosition.y) {
                        if(offsetSpeed.y < 0) {
                            offsetSpeed.y = (maxPosition.y - temp.y) / 12;
                        } else {
                            offsetSpeed.y += (maxPosition.y - temp.y) / 12;
                        }
                    }
                }
                touchPosition+=offsetSpeed;
            }
        }

        // Maps the position range onto the touch area's height: at minPosition.y the bar sits at
        // the top edge, at maxPosition.y at the bottom edge.
        if (this.verticalBar != null)
        {
            Vector3 p = this.verticalBar.transform.localPosition;
            p.y = scrollView.touchArea.center.y + scrollView.touchArea.size.y/2 - (this.touchPosition.y - minPosition.y) * scrollView.touchArea.size.y / (maxPosition.y - minPosition.y);
            this.verticalBar.transform.localPosition = p;

        }
        // At maxPosition.x the bar sits at the left edge of the touch area and at minPosition.x at
        // the right edge.
        if (this.horizontalBar != null)
        {
            Vector3 p = this.horizontalBar.transform.localPosition;
            p.x = scrollView.touchArea.center.x -  scrollView.touchArea.size.x/2 -  (this.touchPosition.x - maxPosition.x) * scrollView.touchArea.size.x / (maxPosition.x - minPosition.x);
            this.horizontalBar.transform.localPosition = p;

        }
          
    }


    /// <summary>
    /// Every registered TouchMove receives every press, so inertia stops even when the press lands
    /// elsewhere; tracking starts only on a hit on touchArea.
    /// </summary>
    public void OnFingerDown(Vector2 pos) {
        if(!enabled) {
            return;
        }
		offsetSpeed = Vector3.zero;
		lastPosition = touchPosition;
		if (IsTouchingThis(pos))
		{
			isup = false;
			hitted = true;
			moved = false;

			startPoint = pos;
			controlObjectStartPoint = touchPosition;

			// If the finger has not moved by then, the delayed call forwards the press to whatever
			// is behind this area.
			this.Invoke("InvokeTouchDown", 0.1f);
        }
    }

    Ray ray;
    RaycastHit hit;

	/// <summary>
	/// Returns true if any camera's nearest hit object carries touchArea as its BoxCollider.
	/// </summary>
	bool IsTouchingThis(Vector2 pos)
	{
		for (int i = Camera.allCameras.Length - 1; i >= 0; --i)
		{
			ray = Camera.allCameras[i].ScreenPointToRay(pos);
			if(Physics.Raycast(ray, out hit, 99999, Camera.allCameras[i].cullingMask)) {
				if (hit.transform.gameObject.GetComponent<BoxCollider>() == touchArea)
				{
					return true;
				}
			}
		}
		return false;



	}

	/// <summary>
	/// Disables touchArea and clears SWMain.touchObject so the replayed raycast reaches the object
	/// behind. The replay also re-enters this OnFingerDown, which does not restart tracking because
	/// a disabled collider cannot be hit.
	/// </summary>
	void InvokeTouchDown()
	{
		if(moved) {
			return;
		}
		touchArea.enabled = false;
		SWMain.touchObject = null;
		SWMain.sharedSWMain.OnFingerDown(startPoint);
		
		// If the finger was already lifted, the release is replayed too so the object beneath gets
		// a full tap, and the collider comes back here; otherwise OnFingerUp re-enables it.
		if(isup) {
			SWMain.sharedSWMain.OnFingerUp(startPoint);
		}
		if (isup)
			touchArea.enabled = true;


    }

    void EnableBoxCollider() {
        touchArea.enabled = true;
    }

    public void OnFingerUp(Vector2 pos) {
        if(!enabled) {
            return;
        }
        // The last move step becomes the inertia that Update decays.
        offsetSpeed = touchPosition - lastPosition;
        isup = true;
		hitted = false;
        if (!moved)
            touchArea.enabled = true;
		else
        {
            this.Invoke("EnableBoxCollider", 0.1f);
		}

        // The page is the rounded offset in pages. A fling left advances it when the fraction is
        // 0.5 or less, and a fling right goes back when the fraction is above 0.5. With pageSize.x
        // 320, p.x -400 and speed.x -8, the ratio is 1.25, it rounds to 1 and the fling makes page
        // 2.
        if(pagingEnabled) {
            Vector3 p = touchPosition - origianlPosition;
            _currentPage = (int)Mathf.Round(-p.x / pageSize.x);
            if(offsetSpeed.x < -5) {
                if((( -p.x /pageSize.x ) % 1)<=0.5f)
                    _currentPage++;
            }
            if(offsetSpeed.x > 5) {
                if((( -p.x /pageSize.x ) % 1)>0.5f)
                    _currentPage--;
            }
            
            
            if(_currentPage < 0) {
                _currentPage = 0;
            } else if(_currentPage > totalPageCount-1) {
                _currentPage = totalPageCount-1;
            }

            UpdatePageControl();
            SWAnimator.DoAnimation(this,"touchPosition", origianlPosition + new Vector3(-_currentPage * pageSize.x, 0, 0), 0.3f, AnimatorEaseType.EaseOutCubic);

            this.Invoke("SendPageChangeEvent", 0.2f);
        }


        // With autoHide the bars fade 0.5 s after release; the next drag makes them opaque again.
        if(scrollView != null && scrollView.autoHide) {
            this.Invoke("FadeBar", 0.5f);
        }
    }

    void FadeBar() {
        if(verticalBar != null) {
            SWAnimator.AlphaFadeTo(verticalBar, 1.0f, 0, 0.1f, false, AnimatorEaseType.Linear);
        }
        if(horizontalBar != null) {
            SWAnimator.AlphaFadeTo(horizontalBar, 1.0f, 0, 0.1f, false, AnimatorEaseType.Linear);
        }
    }

    ScrollView scrollView;
    /// <summary>
    /// Sends the message named by pageChangeEvent to the ScrollView's target, with the ScrollView
    /// as the argument.
    /// </summary>
    void SendPageChangeEvent() {
        if(scrollView!=null) {
            scrollView.target.SendMessage(scrollView.pageChangeEvent, scrollView, SendMessageOptions.DontRequireReceiver);
        }
    }


    public void OnFingerMove(Vector2 pos) {
        if(!hitted || !enabled)
            return;

        // Travel beyond 3 pixels counts as a drag, which cancels the delayed touch replay.
        if(Vector2.Distance(startPoint, pos) > 3) {
            moved = true;
        }
        
        Vector3 diff = new Vector3(0, 0, 0);
        // Past a limit, diff is adjusted by 0.8 of the overshoot before this move, so a finger
        // aiming 100 units below min with a current overshoot of 50 lands 60 below.
        if(controlType == ControlType.MoveHorizontal) {
            diff = new Vector3(startPoint.x - pos.x, 0, 0) * _finalMoveSpeed;//Считаем перемещние тача

			if (touchPosition.x < minPosition.x)
			{ //если за пределы,то атрибутируем перемещение тача
				diff.x -= (minPosition.x - touchPosition.x) * 0.8f;
			}
			else if (touchPosition.x > maxPosition.x)
			{
				diff.x += (touchPosition.x - maxPosition.x) * 0.8f;
			}
        } else if(controlType == ControlType.MoveVertical) {
            diff = new Vector3(0, startPoint.y - pos.y, 0) * _finalMoveSpeed;
            if(touchPosition.y < minPosition.y) {
                diff.y -= (minPosition.y - touchPosition.y) * 0.8f;
            } else if(touchPosition.y > maxPosition.y) {
                diff.y += (touchPosition.y - maxPosition.y) * 0.8f;
            }
        } else if(controlType == ControlType.MoveFree) {
            diff = new Vector3(startPoint.x - pos.x, startPoint.y - pos.y, 0) * _finalMoveSpeed;
            
            if(touchPosition.x < minPosition.x) {
                diff.x -= (minPosition.x - touchPosition.x) * 0.8f;
            } else if(touchPosition.x > maxPosition.x) {
                diff.x += (touchPosition.x - maxPosition.x) * 0.8f;
            }
            
            
            if(touchPosition.y < minPosition.y) {
                diff.y -= (minPosition.y - touchPosition.y) * 0.8f;
            } else if(touchPosition.y > maxPosition.y) {
                diff.y += (touchPosition.y - maxPosition.y) * 0.8f;
            }
		}
//diff -перемещение тача по осям
		lastPosition = touchPosition;
		// lastPosition is saved just before this assignment, so OnFingerUp's velocity is only the
		// final step.
		this.touchPosition = controlObjectStartPoint - diff;
		// Forces the bar opaque and removes any running animation on it, which cancels a fade
		// started by FadeBar.
		if (verticalBar)
		{
			if (controlType == ControlType.MoveVertical || controlType == ControlType.MoveFree)
			{
				ImageView iv = verticalBar.GetComponent<ImageView>();
				SWAnimator.RemoveAnimation(iv);
				iv.opacity = 1;
			}
		}

		if (horizontalBar)
		{
			if (controlType == ControlType.MoveHorizontal || controlType == ControlType.MoveFree)
			{
				ImageView iv = horizontalBar.GetComponent<ImageView>();
				SWAnimator.RemoveAnimation(iv);
				iv.opacity = 1;
			}
		}

    }
}
