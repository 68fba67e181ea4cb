/*
 * Draws the filled part of a progress bar as a quad whose x scale and texture coordinates both
 * follow the current progress, so the texture is cropped rather than squashed. The anchor sits on
 * the left edge, or on the right when reversed, so scaling keeps that edge fixed while the other
 * end moves. ProgressView creates this component and drives it through UpdateProgress, texture,
 * progressBlock and isReverseProgress.
 */
using UnityEngine;

public class ProgressBar: View 
{
	[SerializeField()]
	[HideInInspector()]
	private Material materialCache = null;

	[HideInInspector()]
	[SerializeField()]
	private Texture2D _texture;

	[SerializeField()]
	[HideInInspector()]
	private bool _isReverseProgress;
	
	[HideInInspector()]
	public float progress = 1.0f;
	
	[HideInInspector()]
	[SerializeField()]
	private int _progressBlock = 1;

	public Texture2D texture{
		get {
			return _texture;
		}
		
		set {
			_texture = value;
			// Writes through materialCache, which CreateMaterial fills, so CreateMaterial must
			// have run first.
			materialCache.mainTexture = _texture;
 		}
	}

	public int progressBlock 
	{
		get{
			return _progressBlock;
		}
		set {
			if(value < 1){
				value = 1;
			}
			_progressBlock = value;
		}
	}

	public bool isReverseProgress
	{
		get { return _isReverseProgress; }
		set{
			_isReverseProgress = value;
			
			// Putting the anchored edge at minus or plus half the width centres a full bar on its
			// parent; z -1 places it one unit nearer negative z than the parent.
			if(isReverseProgress == false){
				anchorPoint = new Vector2(0, 0.5f);
				transform.localPosition = new Vector3(-width / 2f, 0, -1);
			}else{
				anchorPoint = new Vector2(1, 0.5f);
				transform.localPosition = new Vector3(width / 2f, 0, -1);
			}
			
			updateMesh();
		}
	}

	void Awake()
	{
		updateMesh();
		CreateMaterial();
	}
	
	public void UpdateProgress(float progress)
	{
		this.progress = progress;
		
		Vector2[] uvs = null;
		
		float realProgress = progress;
		
		// Snaps to whole blocks: with 4 blocks, progress 0.6 is 2.4 units of 0.25, which rounds to
		// 2, so 0.5 is shown.
		if( progressBlock > 1){
			float unit = 1f / progressBlock;
			realProgress = Mathf.Round(progress / unit) * unit;
		}
		transform.localScale = new Vector3(realProgress, 1, 1);
		if(isReverseProgress == false){
			uvs = new Vector2[4]{
				new Vector2(0,0),		new Vector2(0,1),		new Vector2(realProgress,1),		new Vector2(realProgress,0)
			};
		}else{
			uvs = new Vector2[4]{
				new Vector2(1-realProgress, 0),		new Vector2(1-realProgress,1),		new Vector2(1,1),		new Vector2(1,0)
			};
		}
		// Only the UVs of the existing mesh are replaced; the vertices stay full size and the
		// transform's x scale does the shortening.
		GetComponent<MeshFilter>().sharedMesh.uv = uvs;
	}
	
	public void CreateMaterial(bool forceCreate = false) {
		
		Shader shader = Shader.Find("Swift/TextureAlpha");
		if( GetComponent<Renderer>().sharedMaterial == null || forceCreate)
		{
			GetComponent<Renderer>().sharedMaterial = new Material(shader);
			GetComponent<Renderer>().sharedMaterial.mainTexture = texture;
		}
		// Cached even when an existing material is kept, so later calls of the texture setter and
		// SizeToFit write to the renderer's current material.
		materialCache = GetComponent<Renderer>().sharedMaterial;
	}
	
	public void SizeToFit(float s = 1.0f){
		try{
			// Any exception, such as a null materialCache, is swallowed and leaves the size
			// unchanged.
			if(materialCache.mainTexture != null) {
				Vector2 size = new Vector2(materialCache.mainTexture.width, materialCache.mainTexture.height);
				width = size.x / s * SWMain.cameraScale ;
				height = size.y / s * SWMain.cameraScale;
				updateMesh();
			}
		}
		catch(System.Exception) {
		}
	}
	
	public void updateMesh(){
		Mesh mesh = new Mesh();
		
		Vector3[] vertices = new Vector3[4]{
			new Vector3(-anchorPoint.x * width, 	-anchorPoint.y * height,		0 ),
			new Vector3(-anchorPoint.x * width, 	(1 - anchorPoint.y) * height,	0 ),
			new Vector3((1 - anchorPoint.x) * width, 	(1 - anchorPoint.y) * height,	0 ),
			new Vector3((1 - anchorPoint.x) * width, 	-anchorPoint.y * height, 		0 )
		};
		
		Vector2[] uvs = null;
		float realProgress = progress;
		if( progressBlock > 1){
			float unit = 1f / progressBlock;
			realProgress = Mathf.Round(progress / unit) * unit;
		}
		if(isReverseProgress == false){
			uvs = new Vector2[4]{
				new Vector2(0,0),		new Vector2(0,1),		new Vector2(realProgress,1),		new Vector2(realProgress,0)
			};
		}else{
			uvs = new Vector2[4]{
				new Vector2(1-realProgress,0),		new Vector2(1-realProgress,1),			new Vector2(1,1),		new Vector2(1,0)
			};
		}
		
		int [] triangles = new int[6]{
			0,2,1,
			0,3,2
		};
		
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;

		if(GetComponent<MeshFilter>() == null)
		{
			gameObject.AddComponent<MeshFilter>();
		}	
		
		if(GetComponent<MeshRenderer>() == null)
		{
			gameObject.AddComponent<MeshRenderer>();
		}
		
		GetComponent<MeshFilter>().mesh = mesh;
	}
}
