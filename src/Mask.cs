/*
 * Builds a flat four-vertex quad sized by width, height and anchorPoint at a chosen depth, and
 * gives it a mask material picked by maskType: either a plain rectangle shader or a texture alpha
 * shader fed by _texture. Setting the size or depth rebuilds the mesh at once. Awake runs
 * UpdateMesh before CreateMaterial because UpdateMesh is what adds the MeshRenderer that
 * CreateMaterial reads.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class Mask: View
{	
	[SerializeField()]
	[HideInInspector()]
	private Texture2D _texture;
	
	[HideInInspector()]
	[SerializeField()]
    private MaskType _maskType;

	[HideInInspector()]
	[SerializeField()]
	private float _depth = 100f;

	public MaskType maskType{
		get {
			return _maskType;
		}
		
		// Each assignment creates a new Material, so setting the same value again still replaces
		// the renderer's material; a type other than Rect or Texture leaves the material as it
		// was.
		set {
			_maskType = value;

			if(_maskType == MaskType.Rect)
			{
				GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Swift/Mask"));
			}
			else if(_maskType == MaskType.Texture){
				GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Swift/TextureAlphaMask"));
				GetComponent<Renderer>().sharedMaterial.mainTexture = _texture;
			}
		}
	}

	public Texture2D texture{
		get {
			return _texture;
		}
		
		set {
			_texture = value;
			GetComponent<Renderer>().sharedMaterial.mainTexture = _texture;
 		}
	}

	public float depth {
		get{
			return _depth;
		}
		set {
			_depth = value;
			UpdateMesh();
		}
	}
	

	void Awake()
	{
		UpdateMesh();
		CreateMaterial();
	}
	
	
	public new float width{
		get{
			return base.width;
		}
		set{
			base.width = value;
			UpdateMesh();
		}
	}
	
	public new float height{
		get{
			return base.height;
		}
		set{
			base.height = value;
			UpdateMesh();
		}
	}
	
	public void CreateMaterial() {
		if( GetComponent<Renderer>().sharedMaterial == null )
		{
			// The self-assignment exists only to run the setter, which builds the material for the
			// stored type.
			maskType = maskType;
		}
	}
	
	public void UpdateMesh()
	{
		Mesh mesh = new Mesh();
		
		// Corners are placed relative to the anchor: with anchorPoint (0.5, 0.5), width 100 and
		// height 40, x spans -50..50 and y spans -20..20, all at z = -depth.
		Vector3[] vertices = new Vector3[4]{
			new Vector3(-anchorPoint.x * width, 	-anchorPoint.y * height,		-depth ),
			new Vector3(-anchorPoint.x * width, 	(1 - anchorPoint.y) * height,	-depth ),
			new Vector3((1 - anchorPoint.x) * width, 	(1 - anchorPoint.y) * height,	-depth ),
			new Vector3((1 - anchorPoint.x) * width, 	-anchorPoint.y * height, 		-depth )
		};
		
		Vector2 [] uv = new Vector2[4]{
			new Vector2(0,0),
			new Vector2(0,1),
			new Vector2(1,1),
			new Vector2(1,0),
		};
		
		int [] triangles = new int[6]{
			0,1,2,
			0,2,3
		};
		
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
	
		if(GetComponent<MeshFilter>() == null)
		{
			gameObject.AddComponent<MeshFilter>();
		}	
		
		if(GetComponent<MeshRenderer>() == null)
		{
			gameObject.AddComponent<MeshRenderer>();
		}
		
		// Bounds start at the first corner and cover width by height, with no extent along z.
		var bounds = new Bounds();
		var min = vertices[0];
		bounds.SetMinMax(min, min + new Vector3(width, height,0) );
		mesh.bounds = bounds;
				
		GetComponent<MeshFilter>().mesh = mesh;
	}
	
	/// <summary>
	/// The texture's pixel size is divided by s and multiplied by SWMain.cameraScale; any
	/// exception, such as a missing renderer or material, is swallowed and leaves the size
	/// unchanged.
	/// </summary>
	public void SizeToFit(float s = 1.0f){
		try{
			if(GetComponent<Renderer>().sharedMaterial.mainTexture != null) {
				Vector2 size = new Vector2(GetComponent<Renderer>().sharedMaterial.mainTexture.width, GetComponent<Renderer>().sharedMaterial.mainTexture.height);
				width = size.x / s * SWMain.cameraScale ;
				height = size.y / s * SWMain.cameraScale;
				transform.localScale = new Vector3(1,1,1);
				UpdateMesh();
			}
		}
		catch(System.Exception) {
		}
	}
}
