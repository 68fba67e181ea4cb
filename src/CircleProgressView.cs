/*
 * Draws a texture as a pie-shaped fan mesh covering part of a full ellipse, used as a circular
 * progress display. Setting progress, width or height rebuilds the mesh, while setting texture
 * only writes into the renderer's shared material. Awake builds the mesh first, which adds any
 * missing MeshFilter and MeshRenderer, so CreateMaterial then finds a Renderer; it finally
 * re-applies the serialized texture.
 */
using UnityEngine;

public class CircleProgressView : View {
	//属性
	//Progress
	[SerializeField, HideInInspector]
	private float _progress = 1.0f;
	public float progress {
		get {
			return _progress;
		}
		set {
			// Values outside 0 to 1 are ignored without error, so setting 1.5 keeps the previous
			// progress and skips the rebuild.
			if (value >= 0 && value <= 1) {
				_progress = value;
				UpdateMesh();
			}
		}
	}
	
	//背景
	[HideInInspector, SerializeField]
	private Texture2D _texture;
	public Texture2D texture {
		get {
			return _texture;
		}
		set {
			_texture = value;
			GetComponent<Renderer>().sharedMaterial.mainTexture = value;
		}
	}
	
	//大小
	public float width {
		get {
			return _width;
		}
		set {
			_width = value;
			UpdateMesh();
		}
	}
	
	public float height {
		get {
			return _height;
		}
		set {
			_height = value;
			UpdateMesh();
		}
	}
	
	
	//本视图建的网格, 换新时销毁
	private Mesh builtMesh;
	
	//绘制
	private void Awake() {
		UpdateMesh();
		CreateMaterial();
		texture = texture;
	}
	
	public void CreateMaterial () {
		if (GetComponent<Renderer>().sharedMaterial == null) {
			GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Swift/TextureAlpha"));
		}
	}
	
	public void UpdateMesh (bool forceCreate = true) {
		//创建MeshFilter
		if (GetComponent<MeshFilter> () == null){
			gameObject.AddComponent<MeshFilter>();
		}
		
		//创建MeshRenderer
		if (GetComponent<MeshRenderer>() == null) {
			gameObject.AddComponent<MeshRenderer>();
		}
		
		if (GetComponent<MeshFilter>().sharedMesh == null || forceCreate) {
			// Segment count is the smaller dimension truncated to int: width 200 and height 150
			// give 150 segments, 151 vertices and 450 triangle indices.
			int size = (int)(width > height ? height : width);
			Mesh mesh = new Mesh();
			Vector3[] vertices = new Vector3[size+1];
			Vector2[] uvs = new Vector2[size+1];
			int[] triangles = new int[size*3];
			
			// The anchor shifts the centre: anchor (0.5, 0.5) puts it at the origin, anchor (0, 0)
			// at (width/2, height/2).
			vertices[0] = new Vector3((0.5f - anchorPoint.x)*width,(0.5f - anchorPoint.y)*height, 0); //圆心
			uvs[0] = new Vector2(0.5f,0.5f);
			
			// Only the first size*progress segments are filled; with 150 segments and progress
			// 0.5, i runs 0 to 74. Sin drives x and Cos drives y, so the fan starts at the top and
			// runs clockwise.
			for(int i = 0;i < size * progress;i++) {
				
				vertices[i+1] = new Vector3((0.5f - anchorPoint.x)*width + Mathf.Sin(i*2*Mathf.PI/size)*width/2,(0.5f - anchorPoint.y)*height + Mathf.Cos(i*2*Mathf.PI/size)*height/2, 0);
				
				Texture2D texture = null;
				if (GetComponent<Renderer>().sharedMaterial != null) {
					texture = (Texture2D) GetComponent<Renderer>().sharedMaterial.mainTexture;
				}
				
				// With keepRatio one UV axis is squeezed to the texture aspect: a square view with
				// a 200x100 texture gets a u radius of 0.25 and a v radius of 0.5.
				if (keepRatio && texture != null) {
					if (texture.width > texture.height) {
						uvs[i+1] = new Vector2(0.5f + Mathf.Sin(i*2*Mathf.PI/size)*width/height*texture.height/texture.width/2, 0.5f + Mathf.Cos(i*2*Mathf.PI/size)/2);
					} else {
						uvs[i+1] = new Vector2(0.5f + Mathf.Sin(i*2*Mathf.PI/size)/2, 0.5f + Mathf.Cos(i*2*Mathf.PI/size)/width*height/texture.height*texture.width/2);
					}
				} else {
					uvs[i+1] = new Vector2(0.5f + Mathf.Sin(i*2*Mathf.PI/size)/2, 0.5f + Mathf.Cos(i*2*Mathf.PI/size)/2);
				}
				
				triangles[i*3] = 0; 
				// Wraps the last segment back to vertex 1: with size 150, i = 149 gives 1.
				triangles[i*3+1] = (i+1) % size + 1;
				triangles[i*3+2] = i+1;
			}
			
			mesh.vertices = vertices;
			mesh.uv = uvs;
			mesh.triangles = triangles;
			
			// A non-zero zOrder replaces the bounds with an empty box at local x, y and z =
			// zOrder.
			if (zOrder != 0) {
				Bounds newBounds = new Bounds();
				newBounds.center = new Vector3(transform.localPosition.x, transform.localPosition.y, zOrder);
				mesh.bounds = newBounds;
			}
			if (builtMesh != null) {
				DestroyImmediate(builtMesh);
			}
			builtMesh = mesh;
			GetComponent<MeshFilter>().mesh = mesh;
		} 
	}
	
	public void SizeToFit (float s = 1) {
		if (GetComponent<Renderer>().sharedMaterial.mainTexture != null) {
			Vector2 size = new Vector2(GetComponent<Renderer>().sharedMaterial.mainTexture.width, GetComponent<Renderer>().sharedMaterial.mainTexture.height);
			width = size.x / s * SWMain.cameraScale;
			height = size.y / s * SWMain.cameraScale;
			transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			UpdateMesh();
		}
	}
	
	public void SizeToFit (Vector2 maxSize) {
		if (GetComponent<Renderer>().sharedMaterial.mainTexture != null ) {
			// Takes the larger axis ratio so both sides fit: a 400x200 texture into 100x100 gives
			// 4, so 100x50 before cameraScale.
			float scale = GetComponent<Renderer>().sharedMaterial.mainTexture.width / maxSize.x;
			if (scale < GetComponent<Renderer>().sharedMaterial.mainTexture.height / maxSize.y) {
				scale = GetComponent<Renderer>().sharedMaterial.mainTexture.height / maxSize.y;
			}
			SizeToFit(scale);
		}
	}
	
	public static CircleProgressView Find(string name) {
		GameObject progressObject = GameObject.Find(name);
		if (progressObject != null) {
			return progressObject.GetComponent<CircleProgressView>();
		} else {
			return null;
		}
	}
}
