/*
 * Draws an editable IMGUI text field over the view's screen rectangle on each OnGUI call,
 * converting width, height and font size from world units to pixels. Awake makes the view's own
 * quad fully transparent.
 */
using System;
using UnityEngine;

public class TextField : View
{
	public string text;
	[HideInInspector][SerializeField] Font _font;
	[HideInInspector][SerializeField] int _fontSize;
	[HideInInspector] public int maxNumber = 100;
	[HideInInspector][SerializeField] TextFieldAlignment _alignment = TextFieldAlignment.Center;

	[HideInInspector] public GUIStyle textFieldStyle = new GUIStyle();

	public int fontSize
	{
		get
		{
			return _fontSize;
		}
		set
		{
			_fontSize = value;
		}
	}

	public Font font
	{
		get
		{
			return _font;
		}
		set
		{
			_font = value;
			textFieldStyle.font = value;
		}
	}

	public TextFieldAlignment alignment
	{
		get
		{
			return _alignment;
		}
		set
		{
			_alignment = value;
			if (value == TextFieldAlignment.Left)
				textFieldStyle.alignment = TextAnchor.MiddleLeft;
			else if (value == TextFieldAlignment.Center)
				textFieldStyle.alignment = TextAnchor.MiddleCenter;
			else if (value == TextFieldAlignment.Right)
				textFieldStyle.alignment = TextAnchor.MiddleRight;
		}
	}

	void OnGUI()
	{
		Vector2 pos = Camera.main.WorldToScreenPoint(transform.position);
		// Screen pixels per world unit along x, measured between the world origin and (1,0,0).
		// With 0.5, fontSize 20 becomes 10, or 12 on a retina iPad after the 1.2 factor.
		float pixelsPerUnit = (Camera.main.WorldToScreenPoint(new Vector3(1,0,0)) - Camera.main.WorldToScreenPoint(Vector3.zero)).x;
		int width = (int)(this.width * pixelsPerUnit);
		int height = (int)(this.height  * pixelsPerUnit );

		if (Device.isRetinaIPad)
		{
			textFieldStyle.fontSize = (int)(_fontSize * 1.2f);
		}
		else
		{
			textFieldStyle.fontSize = _fontSize;
		}
		textFieldStyle.fontSize = (int)(textFieldStyle.fontSize * pixelsPerUnit);

		// Screen points count y from the bottom and GUI rects count it from the top, so y is
		// flipped with pixelHeight. maxNumber caps the text length.
		text = GUI.TextField(new Rect(pos.x - width / 2f, Camera.main.pixelHeight - pos.y - height / 2f, width, height), text, maxNumber, textFieldStyle);
	}

	void Update()
	{
		text = text.Replace("\n", string.Empty);
	}

	void Awake()
	{
		UpdateMesh();
		CreateMaterial();

		GetComponent<Renderer>().sharedMaterial.color = new Color(0, 0, 0, 0);
	}
}
