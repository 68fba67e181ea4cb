/*
 * Base for flat views: builds a rectangle, sprite, nine-slice or ellipse-fan mesh from width,
 * height and anchorPoint into its MeshFilter, adding MeshFilter and MeshRenderer when missing, and
 * gives it a plain-colour material if it has none. The width, height and meshType setters rebuild
 * the mesh at once, while hidden and backgroundColor turn the renderer and collider on or off.
 * Subclasses also get shader lookup by RenderMode, lookup and addition in the shared
 * SWMain._cachedMaterial list, and coroutines that swap the material's main texture frame by
 * frame.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class View : MonoBehaviour
{
	[HideInInspector][SerializeField] Color bgColor;
	
	[HideInInspector] public float zOrder;
	[HideInInspector] public Vector2 anchorPoint = new Vector2(0.5f, 0.5f);
	
	[HideInInspector][SerializeField] bool _hidden;
	
	[HideInInspector][SerializeField] protected float _width = 300;
	[HideInInspector][SerializeField] protected float _height = 300;
	
	[HideInInspector][SerializeField] MeshType _meshType;
	
	[HideInInspector] public float extendFixedWidth = 10;
	[HideInInspector] public float extendFixedHeight = 10;
	
	[HideInInspector] public int ellipseFans = 20;
	[HideInInspector] public bool keepRatio = true;
	
	[HideInInspector][SerializeField] protected Vector2[] spriteUVs;
	
	static Texture2D _clearTexture;
	/// <summary>
	/// Made on first use as a 1x1 transparent texture shared by every view. It is made again if
	/// Unity has destroyed it.
	/// </summary>
	static public Texture2D clearTexture
	{
		get
		{
			if (_clearTexture == null)
			{
				_clearTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
				_clearTexture.SetPixel(0, 0, Color.clear);
				_clearTexture.Apply();
			}
			return _clearTexture;
		}
	}

	public bool hidden
	{
		get
		{
			return _hidden;
		}
		// Showing enables the renderer even when backgroundColor's alpha is 0, so whichever of
		// hidden and backgroundColor is set last decides visibility.
		set
		{
			_hidden = value;
			GetComponent<Renderer>().enabled = !_hidden;
			
			if (GetComponent<Collider>() != null) GetComponent<Collider>().enabled = !_hidden;
		}
	}
	
	public float width
	{
		get
		{
			return _width;
		}
		set
		{
			_width = value;
			UpdateMesh();
		}
	}

	public float height
	{
		get
		{
			return _height;
		}
		set
		{
			_height = value;
			UpdateMesh();
		}
	}

	public MeshType meshType
	{
		get
		{
			return _meshType;
		}
		set
		{
			_meshType = value;
			UpdateMesh();
		}
	}
	
	void Awake()
	{
		UpdateMesh();
		CreateMaterial();
	}
	
	/// <summary>
	/// Runs only when the renderer has no material. It then reapplies the serialized bgColor
	/// through backgroundColor, so the renderer's enabled state follows the alpha.
	/// </summary>
	public void CreateMaterial()
	{
		if (GetComponent<Renderer>().sharedMaterial == null)
		{
			GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Swift/PureColor"));
			backgroundColor = bgColor;
		}
	}
	
	public Color backgroundColor
	{
		get
		{
			return bgColor;
		}
		set
		{
			bgColor = value;
			GetComponent<Renderer>().sharedMaterial.color = value;
			
			// An alpha of 0 turns the renderer off rather than drawing a transparent quad.
			GetComponent<Renderer>().enabled = !(bgColor.a == 0) && !_hidden;
		}
	}
	
	
	/// <summary>
	/// CUSTOM keeps the shader already on the material, and unlisted modes get the RGBA shader.
	/// </summary>
	protected Shader GetShaderByRenderMode(RenderMode renderMode)
	{
		Shader shader = null;
		switch (renderMode)
		{
		case RenderMode.RGBA:
			shader = Shader.Find("Swift/TextureAlpha");
			break;
		case RenderMode.RGBA_OPACITY:
			shader = Shader.Find("Swift/TextureAlphaOpacity");
			break;
		case RenderMode.RGBA_SHADOW:
			shader = Shader.Find("Swift/TextureAlphaShadow");
			break;
		case RenderMode.RGB_BG:
			shader = Shader.Find("Swift/TextureBG");
			break;
		case RenderMode.RGBA_BG:
			shader = Shader.Find("Swift/TextureAlphaBG");
			break;
		case RenderMode.RGBA_FRONT:
			shader = Shader.Find("Swift/TextureAlphaFront");
			break;
		case RenderMode.RGBA_COLOR:
			shader = Shader.Find("Swift/TextureAlphaColor");
			break;
		case RenderMode.RGBA_FADE:
			shader = Shader.Find("Swift/TextureAlphaFade");
			break;
		case RenderMode.RGB:
			shader = Shader.Find("Swift/Texture");
			break;
		case RenderMode.RGBA_BRIGHTNESS:
			shader = Shader.Find("Swift/TextureAlphaBrightness");
			break;
		case RenderMode.CUSTOM:
			shader = GetComponent<Renderer>().sharedMaterial.shader;
			break;
		default:
			shader = Shader.Find("Swift/TextureAlpha");
			break;
		}
		return shader;
	}

	/// <summary>
	/// Rebuilds only when no mesh exists or forceCreate is true, which is the default. Vertices are
	/// placed relative to anchorPoint: with width 300, anchor x 0.5 spans -150 to 150 and anchor x
	/// 0 spans 0 to 300.
	/// </summary>
	public void UpdateMesh(bool forceCreate = true)
	{
		if (GetComponent<MeshFilter>() == null) gameObject.AddComponent<MeshFilter>();
		if (GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();

		if (GetComponent<MeshFilter>().sharedMesh == null || forceCreate)
		{
			Mesh mesh = new Mesh();

			// vertices
			Vector3[] v3s = null;
			if (meshType == MeshType.Rectangle)
			{
				// The order is left-bottom, left-top, right-top, right-bottom. The UVs and the
				// triangles 0,1,2 and 0,2,3 below depend on it.
				v3s = new Vector3[4]{
					new Vector3(-anchorPoint.x * width, -anchorPoint.y * height, 0),
					new Vector3(-anchorPoint.x * width, (1-anchorPoint.y) * height, 0),
					new Vector3((1-anchorPoint.x) * width, (1-anchorPoint.y) * height, 0),
					new Vector3((1-anchorPoint.x) * width, -anchorPoint.y * height, 0),
				};
			}
			else if (meshType == MeshType.Sprite)
			{
				v3s = new Vector3[4]{
					new Vector3(-anchorPoint.x * width, -anchorPoint.y * height, 0),
					new Vector3(-anchorPoint.x * width, (1-anchorPoint.y) * height, 0),
					new Vector3((1-anchorPoint.x) * width, (1-anchorPoint.y) * height, 0),
					new Vector3((1-anchorPoint.x) * width, -anchorPoint.y * height, 0),
				};
			}
			else if (meshType == MeshType.Extendable)
			{
                if (extendFixedWidth < 0)   extendFixedWidth = 0;
                if (extendFixedHeight < 0)  extendFixedHeight = 0;

				Vector3 LB = new Vector3(-anchorPoint.x * width, -anchorPoint.y * height, 0);
				Vector3 LT = new Vector3(-anchorPoint.x * width, (1-anchorPoint.y) * height, 0);
				Vector3 RT = new Vector3((1-anchorPoint.x) * width, (1-anchorPoint.y) * height, 0);
				Vector3 RB = new Vector3((1-anchorPoint.x) * width, -anchorPoint.y * height, 0);
				Vector3 vx = new Vector3(extendFixedWidth, 0, 0);
				Vector3 vy = new Vector3(0, extendFixedHeight, 0);
				// A 4x4 grid stored column by column, top to bottom, so the index is column*4 +
				// row. The inner lines sit extendFixedWidth and extendFixedHeight in from the
				// edges, which keeps the corners a fixed size while the middle stretches.
				v3s = new Vector3[16]{LT, LT - vy, LB + vy, LB, 
					LT + vx, LT + vx - vy, LB + vx + vy, LB + vx, 
					RT - vx, RT - vx - vy, RB - vx + vy, RB - vx, 
					RT, RT - vy, RB + vy, RB};
			}
			else if (meshType == MeshType.Ellipse)
			{
				// A fan of ellipseFans rim vertices, at least 3, around centre vertex 0. Vertex
				// i+1 lies at angle i*2π/ellipseFans on the ellipse that fills width by height.
				if (ellipseFans < 3) ellipseFans = 3;
				v3s = new Vector3[ellipseFans+1];
				Vector2[] v2s = new Vector2[ellipseFans+1];
				int[] fanIndexs = new int[ellipseFans*3];
				v3s[0] = new Vector3((0.5f-anchorPoint.x) * width, (0.5f-anchorPoint.y) * height, 0);
				v2s[0] = new Vector2(0.5f, 0.5f);
                for (int i = 0; i < ellipseFans; i++)
				{
					v3s[i + 1] = new Vector3((0.5f-anchorPoint.x) * width + Mathf.Cos(i * 2 * Mathf.PI / ellipseFans) * width / 2, (0.5f-anchorPoint.y) * height + Mathf.Sin(i * 2 * Mathf.PI / ellipseFans) * height / 2, 0);

					Texture2D texture = null;
					if (GetComponent<Renderer>().sharedMaterial != null) texture = (Texture2D)GetComponent<Renderer>().sharedMaterial.mainTexture;
					// keepRatio narrows the UV ellipse along the texture's longer side: a 100x100
					// view on a 200x100 texture gets an x radius of 0.25, the middle half of the
					// texture's width.
					if (keepRatio && texture != null)
					{
						if (texture.width > texture.height)
						{
							v2s[i + 1] = new Vector2(0.5f + Mathf.Cos(i * 2 * Mathf.PI / ellipseFans) * width / height * texture.height / texture.width / 2, 0.5f + Mathf.Sin(i * 2 * Mathf.PI / ellipseFans) / 2);
						}
						else
						{
							v2s[i + 1] = new Vector2(0.5f + Mathf.Cos(i * 2 * Mathf.PI / ellipseFans) / 2, 0.5f + Mathf.Sin(i * 2 * Mathf.PI / ellipseFans) / width * height / texture.height * texture.width / 2);
						}
					}
					else
					{
						v2s[i + 1] = new Vector2(0.5f + Mathf.Cos(i * 2 * Mathf.PI / ellipseFans) / 2, 0.5f + Mathf.Sin(i * 2 * Mathf.PI / ellipseFans) / 2);
					}
					
					fanIndexs[i*3+0] = 0;
                    // The modulo wraps the last triangle back to vertex 1; with 4 fans the
                    // triangles are (0,2,1), (0,3,2), (0,4,3) and (0,1,4).
                    fanIndexs[i*3+1] = (i+1) % ellipseFans + 1;
					fanIndexs[i*3+2] = i + 1;
				}
				mesh.vertices = v3s;
				mesh.uv = v2s;
				mesh.triangles = fanIndexs;
				
				// A nonzero zOrder replaces the computed bounds with a zero-size box at the local
				// x and y and at z = zOrder.
				if (zOrder != 0) mesh.bounds = new Bounds(new Vector3(transform.localPosition.x, transform.localPosition.y, zOrder), Vector3.zero);
				GetComponent<MeshFilter>().mesh = mesh;
				
				// The ellipse has set its own uv and triangles, so it skips the shared code below.
				return;
			}
			
			// uv
			Vector2[] v2 = null;
			if (meshType == MeshType.Rectangle)
			{
				v2 = new Vector2[]{
					new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0),
				};
			}
			else if (meshType == MeshType.Sprite)
			{
				// spriteUVs, when set, must follow the same four-corner vertex order.
				if (spriteUVs != null) v2 = spriteUVs;
				else v2 = new Vector2[]{
						new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0),
					};
			}
			else
            {
                float fixX = 0;
                float fixY = 0;
                if (GetComponent<Renderer>().sharedMaterial != null && GetComponent<Renderer>().sharedMaterial.mainTexture != null)
                {
                    // The border spans that many texture pixels: extendFixedWidth 10 on a
                    // 64-pixel-wide texture gives fixX 0.15625. Without a texture, fixX and fixY
                    // stay 0 and the border UVs collapse onto the edges.
                    fixX = extendFixedWidth / GetComponent<Renderer>().sharedMaterial.mainTexture.width;
                    fixY = extendFixedHeight / GetComponent<Renderer>().sharedMaterial.mainTexture.height;
                }
				
				v2 = new Vector2[]{
					new Vector2(0, 1), new Vector2(0, 1 - fixY), new Vector2(0, fixY), new Vector2(0, 0), 
					new Vector2(fixX, 1), new Vector2(fixX, 1 - fixY), new Vector2(fixX, fixY), new Vector2(fixX, 0),
					new Vector2(1 - fixX, 1), new Vector2(1 - fixX, 1 - fixY), new Vector2(1 - fixX, fixY), new Vector2(1 - fixX, 0),
					new Vector2(1, 1), new Vector2(1, 1 - fixY), new Vector2(1, fixY), new Vector2(1, 0), 
				};
			}
			
			// indexs
			int[] indexs = null;
			if (meshType == MeshType.Rectangle || meshType == MeshType.Sprite)
			{
				indexs = new int[]{ 0, 1, 2, 0, 2, 3 };
			}
			else
			{
				// Nine quads of two triangles each, 54 indices in all. Each quad joins grid
				// vertices c*4+r and (c+1)*4+r with the same pair one row down.
				indexs = new int[]{
					0, 4, 1, 4, 5, 1, 1, 5, 2, 5, 6, 2, 2, 6, 3, 6, 7, 3,
					4, 8, 5, 8, 9, 5, 5, 9, 6, 9, 10, 6, 6, 10, 7, 10, 11, 7,
					8, 12, 9, 12, 13, 9, 9, 13, 10, 13, 14, 10, 10, 14, 11, 14, 15, 11,
				};
			}
			
			// mesh
			mesh.vertices = v3s;
			mesh.uv = v2;
			mesh.triangles = indexs;

			if (zOrder != 0) mesh.bounds = new Bounds(new Vector3(transform.localPosition.x, transform.localPosition.y, zOrder), Vector3.zero);
			GetComponent<MeshFilter>().mesh = mesh;
		}
	}

	/// <summary>
	/// Searches the shared list in order for a material with this texture and the shader
	/// GetShaderByRenderMode gives. It returns null if the list is null or nothing matches.
	/// </summary>
	protected Material _GetCachedMaterial(Texture texture, RenderMode rm)
	{
		if (SWMain._cachedMaterial == null) return null;

		foreach (Material mat in SWMain._cachedMaterial)
		{
			if (mat.mainTexture == texture && mat.shader == GetShaderByRenderMode(rm))
			{
				return mat;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Adds mat when the list exists and logs the new count. The result is null in every case.
	/// </summary>
	protected Material _AddCachedMaterial(Material mat)
	{
		if (SWMain._cachedMaterial != null) SWMain._cachedMaterial.Add(mat);
		if (SWMain._cachedMaterial != null) Debug.Log(SWMain._cachedMaterial.Count);
		return null;
	}

	public static View Find(string name)
	{
		GameObject go = GameObject.Find(name);
		// Null when no object has that name or the object has no View.
		if (go != null) return go.GetComponent<View>();
		else return null;
	}
	
	/// <summary>
	/// Swaps the sharedMaterial's texture, so every renderer sharing it changes too. ABAB plays odd
	/// passes backwards: 3 frames with loopCount 2 show 0,1,2,2,1,0, each held for timeBetween.
	/// Afterwards lastFrame picks the clear, first or last texture, and First or Last need at least
	/// one frame. Entries that are not Texture2D throw when cast.
	/// </summary>
	protected IEnumerator _PlayImageAnimation(ArrayList imageList, float timeBetween, int loopCount = 1, ImageLastFrame lastFrame = ImageLastFrame.First, ImageLoopType loopType = ImageLoopType.ABAB)
    {
		Material mat = GetComponent<Renderer>().sharedMaterial;
		for (int i = 0 ; i < loopCount ; i ++)
		{
			for (int j = 0 ; j < imageList.Count ;j ++)
			{
				if (loopType == ImageLoopType.AB || i%2 == 0)
				{
					mat.mainTexture = (Texture2D)imageList[j];
				}
				else
				{
					mat.mainTexture = (Texture2D)imageList[imageList.Count-j-1];
				}
				yield return new WaitForSeconds(timeBetween);
			}
		}
		
		if (lastFrame == ImageLastFrame.Clear)
		{
			mat.mainTexture = clearTexture;
		}
		else if (lastFrame == ImageLastFrame.First)
		{
			mat.mainTexture = (Texture2D)imageList[0];
		}
		else if (lastFrame == ImageLastFrame.Last)
		{
			mat.mainTexture = (Texture2D)imageList[imageList.Count - 1];
		}
	}
	
	/// <summary>
	/// Behaves like the ArrayList version, but for a typed array.
	/// </summary>
	protected IEnumerator _PlayImageAnimation(Texture2D[] imageList, float timeBetween, int loopCount = 1, ImageLastFrame lastFrame = ImageLastFrame.First, ImageLoopType loopType = ImageLoopType.ABAB)
	{
		Material mat = GetComponent<Renderer>().sharedMaterial;
		for (int i = 0 ; i < loopCount ; i ++)
		{
			for (int j = 0 ; j < imageList.Length ;j ++)
			{
				if (loopType == ImageLoopType.AB || i%2 == 0)
				{
					mat.mainTexture = imageList[j];
				}
				else
				{
					mat.mainTexture = imageList[imageList.Length-j-1];
				}
				yield return new WaitForSeconds(timeBetween);
			}
		}
		
		if (lastFrame == ImageLastFrame.Clear)
		{
			mat.mainTexture = clearTexture;
		}
		else if (lastFrame == ImageLastFrame.First)
		{
			mat.mainTexture = imageList[0];
		}
		else if (lastFrame == ImageLastFrame.Last)
		{
			mat.mainTexture = imageList[imageList.Length - 1];
		}
		
	}
}
