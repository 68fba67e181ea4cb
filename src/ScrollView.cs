/*
 * Sets up a scrolling region around a child "TouchArea" collider and a child "ScrollAbleObject"
 * carrying TouchMove, to which most properties simply delegate. Awake surrounds the touch area
 * with large Mask quads on the sides the scroll direction uses, optionally with colliders that
 * catch touches outside the area. It also adds optional scroll bars and sets the page size when
 * paging is on. Offsets passed to TouchMoveEvnet are forwarded to touchMoveHandle subscribers.
 */
using UnityEngine;

public class ScrollView : MonoBehaviour

{
	/// <summary>
	/// Subscribers receive this scroll view and the offset passed to TouchMoveEvnet.
	/// </summary>
	public delegate void TouchDidMove(ScrollView scrollView, Vector3 offsetPosition);

	[HideInInspector()]
	public BoxCollider touchArea;

	[HideInInspector()]
	public GameObject target;
	
	[HideInInspector()]
	public string _targetName;
		
	[HideInInspector()]
	public string pageChangeEvent;
		
	[HideInInspector()]
	public string scrollingEvent;
			
	[HideInInspector()]
	public PageControl pc = null;

	[HideInInspector()]
	public bool showScrollBar;

	[HideInInspector()]
	public Texture2D scrollBarHorizontalTexture;

	[HideInInspector()]
	public Texture2D scrollBarVerticalTexture;
			
	[HideInInspector()]
	public bool blockTouchOutSide = true;

	[HideInInspector()]
	public bool autoHide = true;

	private BoxCollider bc;

	/// <summary>
	/// Backing delegate for the touchMoveHandle event; it is null while there are no subscribers.
	/// </summary>
	private TouchDidMove touchDidMove;

	public event TouchDidMove touchMoveHandle
	{
		add {
			touchDidMove += value;
		}
		remove {
			touchDidMove -= value;
		}
	}

	/// <summary>
	/// Content size is read from and written to the left and up travel limits; setting it also
	/// zeroes the right and down limits.
	/// </summary>
	public Vector2 contentSize {
		get {
			// Each property looks the child up again on every call and throws if the child or its
			// TouchMove is missing.
			var contentObject = transform.Find("ScrollAbleObject");
			var tm = contentObject.GetComponent<TouchMove>();

			return new Vector2(tm.moveLeftWidth, tm.moveUpHeight);
		}

		set {
			var contentObject = transform.Find("ScrollAbleObject");
			var tm = contentObject.GetComponent<TouchMove>();

			tm.moveRightWidth = 0;
			tm.moveDownHeight = 0;

			tm.moveUpHeight = value.y;
			tm.moveLeftWidth = value.x;
		}
	}




	public bool pagingEnabled {
		get {
			var contentObject = transform.Find("ScrollAbleObject");
			var tm = contentObject.GetComponent<TouchMove>();
			return tm.pagingEnabled;
		}

		set {
			var contentObject = transform.Find("ScrollAbleObject");
			var tm = contentObject.GetComponent<TouchMove>();
			tm.pagingEnabled = value;
		}
	}

	public int currentPage {
		get {
			var contentObject = transform.Find("ScrollAbleObject");
			var tm = contentObject.GetComponent<TouchMove>();
			return tm.currentPage;
		}

		set {
			var contentObject = transform.Find("ScrollAbleObject");
			var tm = contentObject.GetComponent<TouchMove>();
			tm.currentPage = value;
		}
	}

	public bool scrollEnabled {
		get {
			var contentObject = transform.Find("ScrollAbleObject");
			var tm = contentObject.GetComponent<TouchMove>();
			return tm.enabled;
		}

		set {
			var contentObject = transform.Find("ScrollAbleObject");
			var tm = contentObject.GetComponent<TouchMove>();
			tm.enabled = value;
		}
	}

	public void SetCurrentPageAnimated(int page, float animationTime = 0.3f)
	{
		var contentObject = transform.Find("ScrollAbleObject");
		var tm = contentObject.GetComponent<TouchMove>();
		// The animated page change is handled entirely by TouchMove.
		tm.SetCurrentPageAnimated(page, animationTime);
	}

	public int totalPageCount {
		get {
			var contentObject = transform.Find("ScrollAbleObject");
			var tm = contentObject.GetComponent<TouchMove>();
			return tm.totalPageCount;
		}
	}

	void Awake()
	{
		// Awake requires a child "TouchArea" with a BoxCollider and the "ScrollAbleObject" child;
		// if either is missing it throws before any mask is built.
		touchArea = transform.Find("TouchArea").GetComponent<BoxCollider>();

		var contentObject = transform.Find("ScrollAbleObject");
		var tm = contentObject.GetComponent<TouchMove>();

		// Used as each mask's depth so that, in an unscaled and unrotated hierarchy, mask vertices
		// at local z = -depth land on the touch area's z.
		var distance = transform.position.z - touchArea.transform.position.z;


		if(tm.controlType == ControlType.MoveVertical || tm.controlType == ControlType.MoveFree)
		{
			var topMaskGameObject = new GameObject();
			topMaskGameObject.name = "MaskTop";
			var topMask = topMaskGameObject.AddComponent<Mask>();
			topMask.width = (int)touchArea.size.x;
			topMask.height = 1440;
			topMask.transform.parent = transform;
			topMask.depth = distance;

			// The centre sits half the touch height plus half the mask height above the touch
			// centre, so for a centred anchor the mask's lower edge meets the top of the area: a
			// 400-high area centred at 0 puts the 1440-high mask at 920, spanning 200 to 1640.
			topMask.transform.localPosition = new Vector3 (touchArea.transform.localPosition.x + touchArea.center.x,
														   touchArea.transform.localPosition.y + touchArea.center.y + (touchArea.size.y + topMask.height)/2.0f,
			                                               0);
			
			if(blockTouchOutSide)
			{
				// The collider is centred at -distance to sit on the quad; bc keeps only the last
				// collider added.
				bc = topMaskGameObject.AddComponent<BoxCollider>();
				bc.center = new Vector3(0, 0, -distance);
			}

			var bottomMaskGameObject = new GameObject();
			bottomMaskGameObject.name = "MaskBottom";
			var bottomMask = bottomMaskGameObject.AddComponent<Mask>();
			bottomMask.width = (int)touchArea.size.x;
			bottomMask.height = 1440;
			bottomMask.transform.parent = transform;
			bottomMask.depth = distance;

			bottomMask.transform.localPosition = new Vector3 (touchArea.transform.localPosition.x + touchArea.center.x,
			                                                  touchArea.transform.localPosition.y + touchArea.center.y - (touchArea.size.y + bottomMask.height)/2.0f,
			                                                  0);
			
			if(blockTouchOutSide)
			{	
				bc = bottomMaskGameObject.AddComponent<BoxCollider>();
				bc.center = new Vector3(0, 0, -distance);
			}
		}

		if(tm.controlType == ControlType.MoveHorizontal || tm.controlType == ControlType.MoveFree)
		{
			var leftMaskGameObject = new GameObject();
			leftMaskGameObject.name = "MaskLeft";
			var leftMask = leftMaskGameObject.AddComponent<Mask>();
			leftMask.width = 1440;

			// In horizontal-only mode the side masks match the touch area's height; in free mode
			// they are full size, so they also cover the corners beside the top and bottom masks.
			if(tm.controlType == ControlType.MoveHorizontal)
			{
				leftMask.height = (int)touchArea.size.y;
			}else{
				leftMask.height = 1440;
			}
			
			leftMask.transform.parent = transform;
			leftMask.depth = distance;

			leftMask.transform.localPosition = new Vector3 (touchArea.transform.localPosition.x + touchArea.center.x - (touchArea.size.x + leftMask.width) / 2.0f,
			                                                touchArea.transform.localPosition.y + touchArea.center.y,
			                                                0);
			
			if(blockTouchOutSide)
			{	
				bc =leftMaskGameObject.AddComponent<BoxCollider>();
				bc.center = new Vector3(0, 0, -distance);
			}
			

			var rightMaskGameObject = new GameObject();
			rightMaskGameObject.name = "MaskRight";
			var rightMask = rightMaskGameObject.AddComponent<Mask>();
			rightMask.width = 1440;
			if(tm.controlType == ControlType.MoveHorizontal)
			{
				rightMask.height = (int)touchArea.size.y;
			}else{
				rightMask.height = 1440;
			}
			
			rightMask.transform.parent = transform;
			rightMask.depth = distance;
			
			rightMask.transform.localPosition = new Vector3 (touchArea.transform.localPosition.x + touchArea.center.x + (touchArea.size.x + rightMask.width) / 2.0f,
			                                                 touchArea.transform.localPosition.y + touchArea.center.y,
			                                                 0);
			
			if(blockTouchOutSide)
			{	
				bc = rightMaskGameObject.AddComponent<BoxCollider>();
				bc.center = new Vector3(0, 0, -distance);
			}
		}

		if(showScrollBar)
		{
			// Vertical Bar
			if(scrollBarVerticalTexture)
			{
				ImageView bar = ImageView.Create("VerticalBar", scrollBarVerticalTexture, transform);
				bar.renderMode = RenderMode.RGBA_OPACITY;

				if(autoHide)
				{
					// With autoHide the bar starts fully transparent.
					bar.opacity = 0;
				}

				bar.meshType = MeshType.Extendable;
				bar.extendFixedWidth = 0;
				bar.extendFixedHeight = 10;
				bar.height = 60;

				// Places the vertical bar against the right edge of the touch area, one unit
				// further along z; the horizontal bar below goes against the bottom edge the same
				// way.
				bar.transform.position = touchArea.transform.position + new Vector3(touchArea.size.x/2.0f - bar.width/2.0f, 0, 1);

				
			}
			if(scrollBarHorizontalTexture)
			{
				ImageView bar = ImageView.Create("HorizontalBar", scrollBarHorizontalTexture, transform);
				bar.renderMode = RenderMode.RGBA_OPACITY;
				
				if(autoHide)
				{
					bar.opacity = 0;
				}

				bar.meshType = MeshType.Extendable;
				bar.extendFixedWidth = 10;
				bar.extendFixedHeight = 0;
				bar.width = 60;

				bar.transform.position = touchArea.transform.position + new Vector3(0, -touchArea.size.y/2.0f + bar.height/2.0f, 1);
			}
		}

		if(pagingEnabled)
		{
			// Pages are sized to the visible touch area.
			tm.pageSize = touchArea.size;
		}		
	}

	public void TouchMoveEvnet(Vector3 offsetPosition)
	{
		// Skips the call when nothing has subscribed, since invoking a null delegate throws.
		if(touchDidMove != null)
		{
			touchDidMove.Invoke(this, offsetPosition);
		}
	}
}
