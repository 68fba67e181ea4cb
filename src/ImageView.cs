/*
 * Shows a texture or sprite on the object's mesh through the renderer's shared material, with an
 * optional highlighted alternative, shader parameters for several render modes, localized
 * textures, asynchronous loading and frame animation. The parameter setters write both the backing
 * field and the material, so CreateMaterial can replay stored values by self-assignment after
 * replacing the material. Setting highlighted switches which texture the material shows, and the
 * sprite setters also recompute the shared sprite UVs and rebuild the mesh. Awake builds the mesh,
 * creates or reuses the material, applies localization and then sets the texture's wrap mode.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class ImageView : View 
{
	[HideInInspector]
	[SerializeField]
	private RenderMode _renderMode;
	public RenderMode renderMode {
		get {
			return _renderMode;
		}
		set {
			// Only a real change forces a new material, since the shader is chosen from the mode.
			if (_renderMode != value) {
				_renderMode = value;
				CreateMaterial(true);
			}
		}
	}

	[SerializeField] 
	[HideInInspector]
	private Texture2D _texture;
	public Texture2D texture {
		get {
			return _texture;
		}
		set {
			_texture = value;
			// The material shows this texture only when no highlighted texture is in effect; null
			// shows clearTexture instead. Ellipse meshes with keepRatio are rebuilt for the new
			// texture.
			if (!highlighted || textureHighlighted == null) {
				if (value != null) {
					GetComponent<Renderer>().sharedMaterial.mainTexture = _texture;
					if (keepRatio && meshType == MeshType.Ellipse) {
						UpdateMesh();
					}
				} else {
					GetComponent<Renderer>().sharedMaterial.mainTexture = clearTexture;
				}
			}
		}
	}

	[HideInInspector]
	[SerializeField]
	private Texture2D _textureHighlighted;
	public Texture2D textureHighlighted {
		get {
			return _textureHighlighted;
		}
		set {
			_textureHighlighted = value;
			// Touches the material only while highlighted and given a texture; otherwise just the
			// field is stored.
			if (highlighted && value != null) {
				if (value != null) {
					GetComponent<Renderer>().sharedMaterial.mainTexture = _textureHighlighted;
				} else {
					GetComponent<Renderer>().sharedMaterial.mainTexture = clearTexture;
				}
			}
		}
	}

	[HideInInspector]
	[SerializeField]
	private Sprite _sprite;
	public Sprite spriteTexture {
		get {
			return _sprite;
		}
		set {
			_sprite = value;
			if (value != null) {
				// Assigned first so the UV division below uses the sprite's own texture size.
				texture = _sprite.texture;
				
				if (!_highlighted) {
					// Corners in normalized texture space, bottom-left, top-left, top-right,
					// bottom-right: a 64x32 rect at (64, 0) on a 256x128 texture gives (0.25,0),
					// (0.25,0.25), (0.5,0.25), (0.5,0). spriteUVs is shared with the highlighted
					// sprite, so it is rebuilt only for the sprite shown.
					Rect rect = _sprite.textureRect;
					spriteUVs = new Vector2[4];
					spriteUVs[0] = new Vector2(rect.x/texture.width, rect.y/texture.height);
					spriteUVs[1] = new Vector2(rect.x/texture.width, (rect.y+rect.height)/texture.height);
					spriteUVs[2] = new Vector2((rect.x+rect.width)/texture.width, (rect.y+rect.height)/texture.height);
					spriteUVs[3] = new Vector2((rect.x+rect.width)/texture.width, rect.y/texture.height);
					UpdateMesh();
				}
			} else {
				texture = null;
			}
		}
	}
	
	[HideInInspector]
	[SerializeField]
	private Sprite _spriteHighlighted;
	public Sprite spriteTextureHighlighted {
		get {
			return _spriteHighlighted;
		}
		set {
			_spriteHighlighted = value;
			if (value != null) {
				textureHighlighted = _spriteHighlighted.texture;
				
				// Mirrors spriteTexture, recomputing spriteUVs only while the highlighted sprite
				// is the one shown.
				if (_highlighted) {
					Rect rect = _spriteHighlighted.textureRect;
					spriteUVs = new Vector2[4];
					spriteUVs[0] = new Vector2(rect.x/textureHighlighted.width, rect.y/textureHighlighted.height);
					spriteUVs[1] = new Vector2(rect.x/textureHighlighted.width, (rect.y+rect.height)/textureHighlighted.height);
					spriteUVs[2] = new Vector2((rect.x+rect.width)/textureHighlighted.width, (rect.y+rect.height)/textureHighlighted.height);
					spriteUVs[3] = new Vector2((rect.x+rect.width)/textureHighlighted.width, rect.y/textureHighlighted.height);
					UpdateMesh();
				}
			} else {
				textureHighlighted = null;
			}
		}
	}



	//shadow view
	[HideInInspector]
	[SerializeField]
	private float _shadowOpacity = 0.5f;
	public float shadowOpacity {
		get {
			return _shadowOpacity;
		}
		set {
			// Pushed to the material before being stored, so CreateMaterial can replay it onto a
			// new material.
			GetComponent<Renderer>().sharedMaterial.SetFloat("_ShadowOpacity", value);
			_shadowOpacity = value;
		}
	}

	[HideInInspector]
	[SerializeField]
	private float _brightness = 0.5f;
	public float brightness {
		get {
			return _brightness;
		}
		set {
			GetComponent<Renderer>().sharedMaterial.SetFloat("_Brightness", value);
			_brightness = value;
		}
	}

	[HideInInspector]
	[SerializeField]
	private float _shadowOffsetX = 0.02f;
	public float shadowOffsetX {
		get {
			return _shadowOffsetX;
		}
		set {
			GetComponent<Renderer>().sharedMaterial.SetFloat("_XOffset", value);
			_shadowOffsetX = value;
		}
	}

	[HideInInspector]
	[SerializeField]
	private float _shadowOffsetZ = 0.05f;
	public float shadowOffsetZ {
		get {
			return _shadowOffsetZ;
		}
		set {
			GetComponent<Renderer>().sharedMaterial.SetFloat("_ZOffset", value);
			_shadowOffsetZ = value;
		}
	}

	[SerializeField]
	[HideInInspector]
	private float _shadowOffsetY = -0.02f;
	public float shadowOffsetY {
		get {
			return _shadowOffsetY;
		}
		set {
			GetComponent<Renderer>().sharedMaterial.SetFloat("_YOffset", value);
			_shadowOffsetY = value;
		}
	}

	//RGBA Color
	[HideInInspector]
	[SerializeField]
	private Color _tintColor = new Color(1f, 1f, 1f, 1f);
	public Color tintColor {
		get {
			return _tintColor;
		}
		set {
			GetComponent<Renderer>().sharedMaterial.color = value;
			_tintColor = value;
		}
	}

	//RGBA Opacity
	[SerializeField]
	[HideInInspector]
	private float _opacity = 1.0f;
	public float opacity {
		get {
			return _opacity;
		}
		set {
			GetComponent<Renderer>().sharedMaterial.SetFloat("_Alpha", value);
			_opacity = value;
		}
	}
	
	
	//RGBA Fade
	[SerializeField]
	[HideInInspector]
	private float _fadeLevel = 1.0f;
	public float fadeLevel {
		get {
			return _fadeLevel;
		}
		set {
			GetComponent<Renderer>().sharedMaterial.SetFloat("_FadeLevel", value);
			_fadeLevel = value;
		}
	}
	
	[SerializeField]
	[HideInInspector]
	private bool _highlighted = false;
	public bool highlighted {
		get {
			return _highlighted;
		}
		set {
			_highlighted = value;
			// A missing or destroyed highlighted texture tests false, leaving the material
			// untouched. _highlighted is set first so the sprite self-assignments below recompute
			// spriteUVs for the sprite now shown.
			if (_textureHighlighted) {
				if (_highlighted && _textureHighlighted != null) {
					if (meshType == MeshType.Sprite) {
						spriteTextureHighlighted = spriteTextureHighlighted;
					} else {
						
						GetComponent<Renderer>().sharedMaterial.mainTexture = _textureHighlighted;
					}
				} else {
					if (meshType == MeshType.Sprite) {
						spriteTexture = spriteTexture;
					} else {
						if (_texture == null) {
							
							GetComponent<Renderer>().sharedMaterial.mainTexture = clearTexture;
						} else {
							
							GetComponent<Renderer>().sharedMaterial.mainTexture = _texture;
						}
					}
				}
			}
		}
	}

	[HideInInspector]
	public string userInfo;

	[HideInInspector]
	public bool isLocalizeTexture;
	[HideInInspector]
	public bool isLocalizeTextureHighlighted;
	/// <summary>
	/// Indexed by Language.languageIndex in UpdateLocalization, so it needs an entry at that index
	/// whenever isLocalizeTexture is set.
	/// </summary>
	[HideInInspector]
	public Texture2D[] localizeTextures;
	[HideInInspector]
	public Texture2D[] localizeTextureHighlighteds;
	//材质
	[HideInInspector]
	public bool isRepeat = false;
	/// <summary>
	/// Tile counts: Awake uses them as the main texture scale when isRepeat is on, and SizeToFit
	/// multiplies the texture size by them.
	/// </summary>
	[HideInInspector]
	public int repeatX = 1;
	[HideInInspector]
	public int repeatY = 1;
	//继续
	public void CreateMaterial (bool forceCreate = false) {
		// Sprite meshes look up a shared material from texture and render mode and use it directly
		// when one is found.
		Material material = _GetCachedMaterial(texture, renderMode);
		if (meshType == MeshType.Sprite) {
			GetComponent<Renderer>().sharedMaterial = material;
		}

		Shader shader = null;
		// Keeps the current shader unless forced or no material exists; then the render mode's
		// shader is used.
		if (GetComponent<Renderer>().sharedMaterial != null && !forceCreate) {
			shader = GetComponent<Renderer>().sharedMaterial.shader;
		} else {
			shader = GetShaderByRenderMode(renderMode);
		}

		// A forced call replaces even a cached material assigned just above.
		if (GetComponent<Renderer>().sharedMaterial == null || forceCreate) {
			GetComponent<Renderer>().sharedMaterial = new Material(shader);
		}

		// A sprite material made because none was cached is added to the cache.
		if (meshType == MeshType.Sprite && material == null) {
			_AddCachedMaterial(GetComponent<Renderer>().sharedMaterial);		
		}

		if (highlighted) {
			GetComponent<Renderer>().sharedMaterial.mainTexture = textureHighlighted;
		} else {
			GetComponent<Renderer>().sharedMaterial.mainTexture = texture;
		}

		// Self-assignments replay stored parameters into a possibly new material; other modes set
		// nothing here.
		switch (renderMode) {
			case RenderMode.RGBA_OPACITY:
				opacity = opacity;
				break;
				
			case RenderMode.RGBA_COLOR:
				tintColor = tintColor;
				break;
				
			case RenderMode.RGBA_FADE:
				fadeLevel = fadeLevel;
				break;
			
			case RenderMode.RGBA_SHADOW:
				shadowOffsetX = shadowOffsetX;
				shadowOffsetY = shadowOffsetY;
				shadowOffsetZ = shadowOffsetZ;
				shadowOpacity = shadowOpacity;
				break;
		}
	}
	
	/// <summary>
	/// Sprite meshes size to the sprite rect, others to the texture times repeat counts: a 128x64
	/// texture with repeatX 3 and s 1 gets width 384 times cameraScale. Any exception inside is
	/// caught and ignored.
	/// </summary>
	public void SizeToFit (float s = 1) {
		try {
			if (GetComponent<Renderer>().sharedMaterial.mainTexture != null) {
				Vector2 size;
				if (meshType == MeshType.Sprite) {
					width = spriteTexture.textureRect.width / s * SWMain.cameraScale;
					height = spriteTexture.textureRect.height / s * SWMain.cameraScale;
				} else {
					size = new Vector2(GetComponent<Renderer>().sharedMaterial.mainTexture.width, GetComponent<Renderer>().sharedMaterial.mainTexture.height);
					width = size.x * repeatX / s * SWMain.cameraScale;
					height = size.y * repeatY / s * SWMain.cameraScale;
				}
				transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				UpdateMesh();
			}
		} catch {
		
		}
	}
	
	public void SizeToFit (Vector2 maxSize) {
		if (GetComponent<Renderer>().sharedMaterial.mainTexture != null ) {
			float scale = GetComponent<Renderer>().sharedMaterial.mainTexture.width / maxSize.x;
			if (scale < GetComponent<Renderer>().sharedMaterial.mainTexture.height / maxSize.y) {
				scale = GetComponent<Renderer>().sharedMaterial.mainTexture.height / maxSize.y;
			}
			SizeToFit(scale);
		}
	}
	
	private void Awake() {
		UpdateMesh(false);
		
		// In edit mode the material is always rebuilt; in play mode an existing one is kept.
		if (!Application.isPlaying) {
			CreateMaterial(true);
		} else {
			CreateMaterial(false);
		}
		UpdateLocalization();
		
		// Wrap mode is set on the texture object, so it applies wherever that texture is used;
		// tiling uses repeatX by repeatY.
		if (GetComponent<Renderer>().sharedMaterial.mainTexture != null) {
			//ref guide: http://forum.unity3d.com/viewtopic.php?t=7824
			if (isRepeat) {
				GetComponent<Renderer>().sharedMaterial.mainTexture.wrapMode = TextureWrapMode.Repeat;
				GetComponent<Renderer>().sharedMaterial.mainTextureScale = new Vector2(repeatX, repeatY);
				
			} else {
				GetComponent<Renderer>().sharedMaterial.mainTexture.wrapMode = TextureWrapMode.Clamp;
				
			}
		} else {
			// Re-running the setter with null shows clearTexture unless a highlighted texture is
			// in effect.
			texture = null;
		}
	}
	
	public static ImageView Find(string name) {
		GameObject imageObject = GameObject.Find(name);
		if (imageObject != null) {
			return imageObject.GetComponent<ImageView>();
		} else {
			return null;
		}
	}

	/// <summary>
	/// The texture is set before SizeToFit so sizing reads it; the parent is attached afterwards.
	/// </summary>
	public static ImageView Create (string name, Texture2D texture = null, Transform parent = null) {
		GameObject imageObject = new GameObject();
		imageObject.name = name;
		ImageView image = imageObject.AddComponent<ImageView>();
		image.texture = texture;
		image.SizeToFit();
		if (parent != null) {
			image.transform.parent = parent;
		}
		return image;
	}
	
	//异步操作
	public void LoadTextureAsyn (string filePath, float sizeToFitScale = 0, bool clearCurrentTexture = true) {
		// Clearing first keeps the old image from showing during the load. The load is a
		// coroutine, so StopAnimation, which stops all coroutines, cancels it too.
		if (clearCurrentTexture) {
			texture = null;
		}
		StartCoroutine(LoadTexture(filePath, sizeToFitScale));
	}
	
	public IEnumerator LoadTexture (string filePath, float sizeToFitScale = 0) {
		// Paths are relative to StreamingAssetsPath.path. A load error sets the texture to null; a
		// sizeToFitScale of 0 or less leaves the size as it is.
		WWW www = new WWW(StreamingAssetsPath.path + "/" + filePath);
		yield return www;
		
		if (string.IsNullOrEmpty(www.error)) {
			texture = www.texture;
			texture.wrapMode = TextureWrapMode.Clamp;
		} else {
			texture = null;
		}
		www.Dispose();
		
		if (sizeToFitScale > 0) {
			SizeToFit(sizeToFitScale);
		}

	}

	public void PlayImageAnimation (ArrayList imageList, float timeBetween, int loopCount = 1, ImageLastFrame lastFrame = ImageLastFrame.First, ImageLoopType loopType = ImageLoopType.ABAB) {
		// Stops any running animation or pending load first, since StopAnimation stops every
		// coroutine on this component.
		StopAnimation();
		StartCoroutine(_PlayImageAnimation(imageList, timeBetween, loopCount, lastFrame, loopType));
	}
	
	public void PlayImageAnimation (Texture2D[] imageList, float timeBetween, int loopCount = 1, ImageLastFrame lastFrame = ImageLastFrame.First, ImageLoopType loopType = ImageLoopType.ABAB) {
		StopAnimation();
		StartCoroutine(_PlayImageAnimation(imageList, timeBetween, loopCount, lastFrame, loopType));
	}
	
	public void StopAnimation () {
		StopAllCoroutines();
		// Re-applies the stored texture to the material through its setter.
		texture = texture;
	}
	
	public void UpdateLocalization () {
		// Only in play mode, so editing a scene keeps the serialized textures.
		if (Application.isPlaying) {
			if (isLocalizeTexture) {
				texture = localizeTextures[Language.languageIndex];
			}
			if (isLocalizeTextureHighlighted) {
				textureHighlighted = localizeTextureHighlighteds[Language.languageIndex];
			}
		}
	}
}
