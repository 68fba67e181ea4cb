/*
 * Pins an object at a fixed world-unit margin from one screen corner, so it keeps its corner when
 * the screen size changes. On Start, resetMarginOffset converts the screen size to world units
 * through the main camera. It then places the object from the stored quadrant and margin.
 * UpdateMarginOffset does the inverse and derives the quadrant and margin from the current
 * position.
 */
using UnityEngine;

/// <summary>
/// Each quadrant names one corner by sign: 1 is x≥0 and y≥0, 2 is x≥0 and y≤0, 3 has both ≤0, and 4
/// is x≤0 and y≥0.
/// </summary>
public enum QuadrantLayout
{
	Quadrant1, //第一象限
	Quadrant2, //第二象限
	Quadrant3, //第三象限
	Quadrant4  //第四象限	
}


[ExecuteInEditMode]
[AddComponentMenu("Auto Layout #0")]
public class AutoLayout : MonoBehaviour {

	[HideInInspector]
	public QuadrantLayout quadrant;

	[HideInInspector]
	public Vector2 margin;

	private Vector3 lastPostion;

	// Use this for initialization
	void Start () {
		resetMarginOffset();
	}
	
	void UpdateMarginOffset(){

		// Screen pixels per world unit along x, taken from where world x 1 and world x 0 project.
		float pixelsUnit = Camera.main.WorldToScreenPoint (new Vector3 (1, 0, 0)).x - Camera.main.WorldToScreenPoint (Vector3.zero).x;
		
		float halfWidth = Camera.main.pixelWidth/2f/pixelsUnit;
		float halfHeight = Camera.main.pixelHeight/2f/pixelsUnit;

		Vector3 position = this.transform.position;

		// A point on an axis matches the first branch that fits, so (0,0) and (5,0) become
		// Quadrant1.
		if (position.x >= 0 && position.y >= 0) 
		{
			quadrant = QuadrantLayout.Quadrant1;
			margin = new Vector2(halfWidth - position.x,halfHeight-position.y);

		}
		else if (position.x >= 0 && position.y <= 0)
		{
			quadrant = QuadrantLayout.Quadrant2;
			margin = new Vector2(halfWidth - position.x,halfHeight+position.y);
		}
		else if(position.x <=0 && position.y<=0)
		{
			quadrant = QuadrantLayout.Quadrant3;
			margin = new Vector2(halfWidth + position.x,halfHeight+position.y);
		}
		else if(position.x <=0 && position.y>=0)
		{
			quadrant = QuadrantLayout.Quadrant4;
			margin = new Vector2(halfWidth + position.x,halfHeight-position.y);
		}

	}

	void resetMarginOffset()
	{
		Vector3 newPos = Vector3.zero;
		
		float newWidth, newHeight, pixelsUnit;
		
		Vector3 pixelsPos1 = (Camera.main.WorldToScreenPoint (new Vector3 (1, 0, 0)) - Camera.main.WorldToScreenPoint (Vector3.zero));
		
		pixelsUnit = pixelsPos1.x;
		// A zero scale would divide by zero, so the position is left unchanged.
		if (pixelsUnit == 0) {
			return;
		}
		
		// Half the screen in world units. At 1920x1080 and 100 pixels per unit this gives 9.6 and
		// 5.4, so Quadrant1 with margin (1.6, 0.4) places the object at (8, 5).
		newWidth = Screen.width / 2f / pixelsUnit;
		newHeight = Screen.height / 2f / (pixelsUnit);
		
		switch (quadrant) {
		case QuadrantLayout.Quadrant1:
			newPos = new Vector3 (newWidth - margin.x, newHeight - margin.y, 0f);		
			break;
		case QuadrantLayout.Quadrant2:
			newPos = new Vector3 (newWidth - margin.x, - newHeight + margin.y, 0f);		
			break;
		case QuadrantLayout.Quadrant3:
			newPos = new Vector3 (- newWidth + margin.x, - newHeight + margin.y, 0f);			
			break;
		case QuadrantLayout.Quadrant4:
			newPos = new Vector3 (- newWidth + margin.x, newHeight - margin.y, 0f);			
			break;
		}
		// Only x and y are laid out; z is kept from the current position.
		newPos.z = this.transform.position.z;
		this.transform.position = newPos;

	}
}
