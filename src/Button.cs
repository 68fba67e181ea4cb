/*
 * Defines a clickable button component on a View whose mesh, collider and material carry one of
 * three images: normal, highlighted or disabled. It takes the image from plain textures or from
 * sprites, and sprites also get UV coordinates. Touch callbacks (OnDown, OnUp, OnUpOutSide, the
 * drag and move methods) run a short press animation and forward named events to a target object
 * through SendMessage. They can also change scene or open a URL after release. The enabled flag,
 * the highlighted flag and a temporary lock all go through the buttonEnabled and highlighted
 * setters. Several of those setters assign a property to itself so that it re-applies its current
 * value to the material, mesh or collider. Awake must run first, because it builds the mesh,
 * collider and material that every property setter then writes to.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class Button : View {
	/// <summary>
	/// Image for each state. The setters below pick which one is shown; the disabled image takes
	/// priority only when it exists and the button is disabled.
	/// </summary>
	[SerializeField][HideInInspector]
	private Texture2D _textureNormal;
	[SerializeField][HideInInspector]
	private Texture2D _textureHighlighted;
	[SerializeField][HideInInspector]
	private Texture2D _textureDisabled;
	/// <summary>
	/// Sprite source for each state. The sprite setters also fill the texture fields above with the
	/// sprite's texture.
	/// </summary>
	[SerializeField][HideInInspector]
	private Sprite _sprite;
	[SerializeField][HideInInspector]
	private Sprite _spriteHighlighted;
	[SerializeField][HideInInspector]
	private Sprite _spriteDisabled;
	
	/// <summary>
	/// Serialized copies of the shader values. The matching properties push each one into the
	/// shared material, and CreateMaterial pushes them again after it creates a material.
	/// </summary>
	[SerializeField][HideInInspector]
	
	private float _opacity = 1.0f;
	
	[SerializeField][HideInInspector]
	
	
	private float _brightness = 0.5f;
	
	[SerializeField][HideInInspector]
	private float _fadeLevel = 1.0f;
	
	/// <summary>
	/// Backing value for highlighted. When highlightedWhenPressed is set, OnDown turns it on and
	/// the release handlers turn it off.
	/// </summary>
	[SerializeField][HideInInspector]
	private bool _highlighted = false;
	[HideInInspector]
	public bool highlightedWhenPressed = false;
	
	[SerializeField][HideInInspector]
	private float _shadowOpacity = 0.5f;
	
	[SerializeField][HideInInspector]
	
	private float _shadowOffsetX = 0.02f;
	[SerializeField][HideInInspector]
	
	private float _shadowOffsetY = -0.02f;
	
	[SerializeField][HideInInspector]
	private float _shadowOffsetZ = 0.05f;
	
	[SerializeField][HideInInspector]
	
	private Color _tintColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	
	[SerializeField][HideInInspector]
	private bool _buttonEnabled = true;
	
	
	/// <summary>
	/// Object that receives every event by SendMessage. Start sets it to the main camera's
	/// GameObject when it is left null.
	/// </summary>
	[HideInInspector]
	public GameObject target = null;
	[HideInInspector]
	public string _targetName = null;
	/// <summary>
	/// Each event field holds a method name passed to SendMessage on target with
	/// DontRequireReceiver, so a target without that method ignores it.
	/// </summary>
	[HideInInspector]
	public string pressEvent = null;
	[HideInInspector]
	public string releaseEvent = null;
	[HideInInspector]
	public string releaseOutsideEvent = null;
	[HideInInspector]
	public string dragStartEvent = null;
	[HideInInspector]
	public string dragMoveEvent = null;
	[HideInInspector]
	public string dragEndEvent = null;
	
	[HideInInspector]
	public string touchMoveInsideEvent = null;
	[HideInInspector]
	public string touchMoveOutsideEvent = null;
	[HideInInspector]
	public bool dragable = false;
	/// <summary>
	/// Change in screen position between the last two touch-move callbacks, updated only while
	/// target is set.
	/// </summary>
	[HideInInspector]
	public Vector2 slideOffset = new Vector2(0, 0);
	[HideInInspector]
	public Vector2 touchPosition = new Vector2(0, 0);
	/// <summary>
	/// When on, every release blocks the collider for buttonLockSeconds, so repeated presses within
	/// that window do not register.
	/// </summary>
	[HideInInspector]
	public bool buttonLockEnabled = true;
	[HideInInspector]
	public float buttonLockSeconds = 0.3f;
	[HideInInspector]
	public ButtonAnimationType animationType;
	
	/// <summary>
	/// Makes sure localPosition is captured only on the first press, so move animations always
	/// return to that same rest position even if a press arrives mid-animation.
	/// </summary>
	[HideInInspector]
	private bool buttonPositionSetted = false;
	
	[HideInInspector]
	public bool delayAnimationTouchUpEvent = false;
	
	[HideInInspector]
	public ButtonAnimationEffect animationEffect;
	
	[HideInInspector]
	public float animationIntensity = 0.5f;
	
	/// <summary>
	/// Set to true 0.2 seconds after a press animation starts. The release paths use it to wait for
	/// the press tween before reversing it.
	/// </summary>
	[HideInInspector]
	private bool animated = false;
	/// <summary>
	/// Rest scale and rest position used as the start and return points of the press animations.
	/// Awake records the scale and the first OnDown records the position.
	/// </summary>
	[HideInInspector]
	private Vector3 _localScale;
	[HideInInspector]
	private Vector3 _localPosition;
	
	[HideInInspector]
	public AudioClip buttonSound = null;
	
	[HideInInspector]
	public RenderMode _renderMode;
	[HideInInspector]
	public ButtonAppearance appearanceType;
	[HideInInspector]
	public string userInfo;
	[HideInInspector]
	public bool showAdvanceOption = false;
	
	/// <summary>
	/// While true, the buttonEnabled setter records the new value without touching the collider.
	/// UnlockButton applies the recorded value afterwards.
	/// </summary>
	[HideInInspector]
	private bool isLocking = false;
	
	[HideInInspector]
	public bool _isAppStoreButton = false;
	[HideInInspector]
	public int _appID = 0;
	[HideInInspector]
	public bool _toCommentPage = false;
	[HideInInspector]
	public string _websiteURL;
	
	[HideInInspector]
	public bool _shouldChangeScene = false;
	[HideInInspector]
	public string _changeSceneName;
	[HideInInspector]
	public SceneChageEffect _sceneChageEffect;
	[HideInInspector]
	public float _sceneChageTime = 0.3f;
	
	/// <summary>
	/// When on, disabling switches to RGBA_OPACITY at half opacity and enabling switches back to
	/// RGBA at full opacity.
	/// </summary>
	[HideInInspector]
	public bool fadeWhenDisabled = false;
	
	/// <summary>
	/// Per-language texture tables indexed by Language.languageIndex in UpdateLocalization. The
	/// matching flag decides whether a table is used.
	/// </summary>
	[HideInInspector]
	public bool isLocalizeTexture = false;
	[HideInInspector]
	public bool isLocalizeTextureHighlighted = false;
	[HideInInspector]
	public bool isLocalizeTextureDisabled = false;
	
	[HideInInspector]
	public Texture2D[] localizeTextures;
	[HideInInspector]
	public Texture2D[] localizeTextureHighlighteds;
	[HideInInspector]
	public Texture2D[] lacalizeTextureDisableds;
	
	/// <summary>
	/// Changing the mode forces a new material with the mode's shader. Assigning the current mode
	/// does nothing.
	/// </summary>
	public RenderMode renderMode {
		get {
			return _renderMode;
		}
		set {
			if (_renderMode != value) {
				_renderMode = value;
				CreateMaterial(true);
			}
		}
	}
	
	public Sprite spriteTexture {
		get {
			return _sprite;
		}
		// Setting a sprite also sets texture to the sprite's texture. Its UV rectangle is loaded
		// into spriteUVs and the mesh is rebuilt only when this image is the one that should show.
		// For example, a 64x32 rect at (64,0) in a 256x128 texture gives corners (0.25,0),
		// (0.25,0.25), (0.5,0.25) and (0.5,0).
		set {
			_sprite = value;
			if (value != null) {
				
				texture = _sprite.texture;
				if (!_highlighted) {
					
					if (_buttonEnabled || !_textureDisabled) {
						Rect rect = _sprite.textureRect;
						spriteUVs = new Vector2[4];
						spriteUVs[0] = new Vector2(rect.x / texture.width, rect.y / texture.height);
						spriteUVs[1] = new Vector2(rect.x / texture.width, (rect.y + rect.height) / texture.height);
						spriteUVs[2] = new Vector2((rect.x + rect.width) / texture.width, (rect.y + rect.height) / texture.height);
						spriteUVs[3] = new Vector2((rect.x + rect.width) / texture.width, rect.y / texture.height);
						
						UpdateMesh();
					}
				}
			} else {
				
				texture = null;
			}
		}
	}
	
	public Sprite spriteTextureHighlighted {
		get {
			return _spriteHighlighted;
		}
		// Same as spriteTexture but for the highlighted state. UVs are rebuilt only while
		// highlighted and not showing the disabled image.
		set {
			_spriteHighlighted = value;
			if (value != null) {
				
				textureHighlighted = _spriteHighlighted.texture;
				if (_highlighted) {
					
					if (_buttonEnabled || !_textureDisabled) {
						Rect rect = _spriteHighlighted.textureRect;
						spriteUVs = new Vector2[4];
						spriteUVs[0] = new Vector2(rect.x / textureHighlighted.width, rect.y / textureHighlighted.height);
						spriteUVs[1] = new Vector2(rect.x / textureHighlighted.width, (rect.y + rect.height) / textureHighlighted.height);
						spriteUVs[2] = new Vector2((rect.x + rect.width) / textureHighlighted.width, (rect.y + rect.height) / textureHighlighted.height);
						spriteUVs[3] = new Vector2((rect.x + rect.width) / textureHighlighted.width, rect.y / textureHighlighted.height);
						
						UpdateMesh();
					}
				}
			} else {
				
				textureHighlighted = null;
			}
		}
	}
	
	public Sprite spriteTextureDisabled {
		get {
			return _spriteDisabled;
		}
		// Disabled-state sprite. UVs are rebuilt only while the button is disabled, with no check
		// on the other images.
		set {
			_spriteDisabled = value;
			if (value != null) {
				
				textureDisabled = _spriteDisabled.texture;
				if (!_buttonEnabled) {
					
					Rect rect = _spriteDisabled.textureRect;
					spriteUVs = new Vector2[4];
					spriteUVs[0] = new Vector2(rect.x / textureDisabled.width, rect.y / textureDisabled.height);
					spriteUVs[1] = new Vector2(rect.x / textureDisabled.width, (rect.y + rect.height) / textureDisabled.height);
					spriteUVs[2] = new Vector2((rect.x + rect.width) / textureDisabled.width, (rect.y + rect.height) / textureDisabled.height);
					spriteUVs[3] = new Vector2((rect.x + rect.width) / textureDisabled.width, rect.y / textureDisabled.height);
					
					UpdateMesh();
				}
			} else {
				
				textureDisabled = null;
			}
		}
	}
	
	
	/// <summary>
	/// These setters write to sharedMaterial, so the change reaches every renderer using that
	/// material instance, which in Sprite mode can be a cached one. Each one needs a Renderer with
	/// a material, so they fail before Awake has built one.
	/// </summary>
	public float brightness {
		set {
			GetComponent<Renderer>().sharedMaterial.SetFloat("_Brightness", value);
			_brightness = value;
		}
		get {
			return _brightness;
		}
	}
	
	public float shadowOpacity {
		set {
			GetComponent<Renderer>().sharedMaterial.SetFloat("_ShadowOpacity", value);
			_shadowOpacity = value;
		}
		get {
			return _shadowOpacity;
		}
	}
	
	
	public float shadowOffsetX {
		set {
			GetComponent<Renderer>().sharedMaterial.SetFloat("_XOffset", value);
			_shadowOffsetX = value;
		}
		get {
			return _shadowOffsetX;
		}
	}
	
	public float shadowOffsetZ {
		set {
			GetComponent<Renderer>().sharedMaterial.SetFloat("_ZOffset", value);
			_shadowOffsetZ = value;
		}
		
		get {
			return _shadowOffsetZ;
		}
	}
	
	public float shadowOffsetY {
		set {
			GetComponent<Renderer>().sharedMaterial.SetFloat("_YOffset", value);
			_shadowOffsetY = value;
		}
		get {
			return _shadowOffsetY;
		}
	}
	
	public float opacity {
		set {
			GetComponent<Renderer>().sharedMaterial.SetFloat("_Alpha", value);
			_opacity = value;
		}
		get {
			return _opacity;
		}
	}
	
	public float fadeLevel {
		set {
			GetComponent<Renderer>().sharedMaterial.SetFloat("_FadeLevel", value);
			_fadeLevel = value;
		}
		get {
			return _fadeLevel;
		}
	}
	
	public Color tintColor {
		set {
			GetComponent<Renderer>().sharedMaterial.color = value;
			_tintColor = value;
		}
		get {
			return _tintColor;
		}
	}
	
	/// <summary>
	/// Applies the enabled state in three steps: the collider, then the displayed image, then the
	/// optional fade. A disabled button keeps its collider but with no mesh, so it cannot be hit.
	/// During a lock only the stored flag changes.
	/// </summary>
	public bool buttonEnabled {
		set {
			_buttonEnabled = value;
			if (isLocking) {
				return;
			}
			MeshCollider collider = GetComponent<MeshCollider>();
			collider.enabled = value;
			
			if (value) {
				
				collider.sharedMesh = GetComponent<MeshFilter>().sharedMesh;
			} else {
				
				collider.sharedMesh = null;
			}
			
			// The image is swapped only when a disabled image exists. On re-enable, reassigning
			// highlighted puts back the normal or highlighted image.
			if (_textureDisabled != null) {
				
				if (!_buttonEnabled) {
					
					if (meshType == MeshType.Sprite) {
						
						// Reassigning the sprite re-runs its setter, which reloads the disabled
						// sprite's UVs now that the button is disabled.
						spriteTextureDisabled = spriteTextureDisabled;
					} else {
						
						GetComponent<Renderer>().sharedMaterial.mainTexture = _textureDisabled;
					}
				} else {
					
					highlighted = highlighted;
				}
			}
			
			if (fadeWhenDisabled) {
				if (!_buttonEnabled) {
					renderMode = RenderMode.RGBA_OPACITY;
					opacity = 0.5f;
				} else {
					renderMode = RenderMode.RGBA;
					opacity = 1.0f;
				}
			}
		}
		get {
			return _buttonEnabled;
		}
	}
	
	/// <summary>
	/// Setting either of these moves the transform too. The getters return the stored rest values,
	/// not the live transform, which may be mid-tween.
	/// </summary>
	private Vector3 localScale {
		set {
			_localScale = value;
			transform.localScale = value;
		}
		
		get {
			return _localScale;
		}
	}
	
	private Vector3 localPosition {
		set {
			_localPosition = value;
			transform.localPosition = value;
		}
		
		get {
			return _localPosition;
		}
	}
	
	
	/// <summary>
	/// Hides the base size so every resize also rebuilds the mesh and, through the UpdateMesh
	/// override, the collider.
	/// </summary>
	public new float width {
		set {
			base.width = value;
			UpdateMesh();
			
		}
		get {
			return base.width;
		}
	}
	
	public new float height {
		set {
			base.height = value;
			UpdateMesh();
			
		}
		get {
			return base.height;
		}
	}
	
	/// <summary>
	/// Switches the displayed image between highlighted and normal, but only if a highlighted
	/// texture exists. If it does not, just the flag changes. Nothing is swapped while the disabled
	/// image is showing.
	/// </summary>
	public bool highlighted {
		set {
			_highlighted = value;
			
			
			if (_textureHighlighted) {
				
				if (_buttonEnabled || !_textureDisabled) {
					
					if (_highlighted) {
						
						if (meshType == MeshType.Sprite) {
							
							spriteTextureHighlighted = spriteTextureHighlighted;
						} else {
							
							GetComponent<Renderer>().sharedMaterial.mainTexture = _textureHighlighted;
						}
					} else {
						
						if (meshType == MeshType.Sprite) {
							
							// Reassigning the sprite re-runs its setter to reload the normal
							// sprite's UVs and texture.
							spriteTexture = spriteTexture;
						} else {
							
							if (_textureNormal == null) {
								
								// With no normal texture, clearTexture is shown in its place.
								GetComponent<Renderer>().sharedMaterial.mainTexture = clearTexture;
							} else {
								
								GetComponent<Renderer>().sharedMaterial.mainTexture = _textureNormal;
							}
						}
					}
				}
			}
		}
		get {
			return _highlighted;
		}
	}
	
	/// <summary>
	/// Looks up a child named "model" and returns the object held by its Model component. Setting a
	/// non-null object creates that child at the local origin when it is missing. Setting null
	/// destroys the child at once.
	/// </summary>
	public GameObject modelGameObject {
		get {
			Transform modelTransform = gameObject.transform.FindChild("model");
			if (modelTransform) {
				Model model = modelTransform.GetComponent<Model>();
				return model._model;
			} else {
				return null;
			}
		}
		set {
			Transform modelTransform = gameObject.transform.FindChild("model");
			if (value) {
				
				Model model;
				if (modelTransform == null) {
					
					GameObject go = new GameObject();
					go.name = "model";
					go.transform.parent = transform;
					go.transform.localPosition = new Vector3(0, 0, 0);
					model = go.AddComponent<Model>();
				} else {
					
					model = modelTransform.GetComponent<Model>();
				}
				model.modelGameObject = value;
			} else if (modelTransform != null) {
				
				DestroyImmediate(modelTransform.gameObject);
			}
		}
	}
	
	public Model model {
		get {
			Transform modelTransform = gameObject.transform.FindChild("model");
			if (modelTransform) {
				return modelTransform.GetComponent<Model>();
			} else {
				return null;
			}
		}
	}
	
	/// <summary>
	/// Stores the normal image and shows it only when neither the highlighted nor the disabled
	/// image should show. A null value displays clearTexture. Ellipse meshes that keep their ratio
	/// are rebuilt, since their shape depends on the texture.
	/// </summary>
	public Texture2D texture {
		set {
			_textureNormal = value;
			if (!highlighted) {
				
				if (_buttonEnabled || !_textureDisabled) {
					
					if (value != null) {
						
						GetComponent<Renderer>().sharedMaterial.mainTexture = _textureNormal;
						if (keepRatio && meshType == MeshType.Ellipse) {
							
							UpdateMesh();
						}
					} else {
						
						GetComponent<Renderer>().sharedMaterial.mainTexture = clearTexture;
					}
				}
			}
		}
		
		get {
			return _textureNormal;
		}
	}
	
	/// <summary>
	/// Stores the highlighted image and shows it only while highlighted and not showing the
	/// disabled image. A null value shows clearTexture.
	/// </summary>
	public Texture2D textureHighlighted {
		set {
			_textureHighlighted = value;
			if (highlighted) {
				
				if (_buttonEnabled || !_textureDisabled) {
					
					if (value != null) {
						
						GetComponent<Renderer>().sharedMaterial.mainTexture = _textureHighlighted;
					} else {
						
						GetComponent<Renderer>().sharedMaterial.mainTexture = clearTexture;
					}
				}
			}
		}
		
		get {
			return _textureHighlighted;
		}
	}
	
	/// <summary>
	/// Stores the disabled image and shows it only while the button is disabled. Because of the
	/// outer check, assigning null never reaches the clearTexture branch.
	/// </summary>
	public Texture2D textureDisabled {
		set {
			_textureDisabled = value;
			if (!_buttonEnabled && _textureDisabled != null) {
				
				if (value != null) {
					
					GetComponent<Renderer>().sharedMaterial.mainTexture = _textureDisabled;
				} else {
					
					GetComponent<Renderer>().sharedMaterial.mainTexture = clearTexture;
				}
			}
		}
		
		get {
			return _textureDisabled;
		}
	}
	
	/// <summary>
	/// Converts touchPosition from screen to world space through the main camera. It then takes the
	/// offset from the button's world position and divides by the x lossy scale. For example, a
	/// touch 2 units right of the center on a button scaled 2 gives (1,0).
	/// </summary>
	public Vector2 touchPositionInButton {
		get {
			
			Vector3 worldTouchPoint = Camera.main.ScreenToWorldPoint(touchPosition);
			return new Vector2(worldTouchPoint.x - transform.position.x, worldTouchPoint.y - transform.position.y) / transform.lossyScale.x;
		}
	}
	
	/// <summary>
	/// Rebuilds the base mesh, then keeps exactly one MeshCollider. Extra ones are destroyed and a
	/// missing one is added. The collider gets the mesh only when the button is enabled and has a
	/// MeshFilter.
	/// </summary>
	public new void UpdateMesh(bool forceCreate = true) {
		base.UpdateMesh(forceCreate);
		while (GetComponents<MeshCollider>().Length > 1) {
			DestroyImmediate(GetComponent<MeshCollider>());
		}
		MeshCollider collider = GetComponent<MeshCollider>();
		if (collider == null) {
			
			collider = gameObject.AddComponent<MeshCollider>();
		}
		if (buttonEnabled && GetComponent<MeshFilter>()) {
			collider.sharedMesh = GetComponent<MeshFilter>().sharedMesh;
		} else {
			
			collider.sharedMesh = null;
		}
	}
	
	/// <summary>
	/// Sprite buttons first take a material cached per texture and render mode. A new material is
	/// created only when none is present or forceCreate is set. It starts with the image for the
	/// current state, then the stored values for the mode's shader properties are pushed into it.
	/// </summary>
	public void CreateMaterial(bool forceCreate = false) {
		
		Material cachedMaterial = _GetCachedMaterial(this.texture, renderMode);
		
		if (meshType == MeshType.Sprite) {
			
			GetComponent<Renderer>().sharedMaterial = cachedMaterial;
		}
		
		
		Shader s = null;
		
		if (GetComponent<Renderer>().sharedMaterial != null && !forceCreate) {
			s = GetComponent<Renderer>().sharedMaterial.shader;
		} else {
			s = GetShaderByRenderMode(renderMode);
		}
		
		if (GetComponent<Renderer>().sharedMaterial == null || forceCreate) {
			
			GetComponent<Renderer>().sharedMaterial = new Material(s);
			if (highlighted) {
				
				GetComponent<Renderer>().sharedMaterial.mainTexture = _textureHighlighted;
			} else if (!buttonEnabled && _textureDisabled) {
				
				GetComponent<Renderer>().sharedMaterial.mainTexture = _textureDisabled;
			} else {
				
				GetComponent<Renderer>().sharedMaterial.mainTexture = _textureNormal;
			}
		}
		
		// A Sprite button that found no cached material registers its own, so later sprite buttons
		// with the same texture and mode can reuse it.
		if (meshType == MeshType.Sprite && cachedMaterial == null) {
			_AddCachedMaterial(GetComponent<Renderer>().sharedMaterial);
		}
		
		
		// A fresh material holds shader defaults, so reassigning each stored property writes the
		// saved value back. Only the properties of the active mode are written.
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
	/// Every appearance except Image hides the renderer at run time, leaving only the collider to
	/// receive touches.
	/// </summary>
	void Start() {
		if (appearanceType == ButtonAppearance.Image) {
			
		} else {
			
			GetComponent<Renderer>().enabled = false;
		}
		
		if (target == null && Camera.main != null) {
			target = Camera.main.gameObject;
		}
	}
	
	/// <summary>
	/// Handles a press: records the touch and the rest position, highlights if configured, starts
	/// the press animation, then sends pressEvent and plays the sound. Nothing happens on a
	/// disabled button.
	/// </summary>
	void OnDown(Vector2 pos) {
		if (_buttonEnabled) {
			
			touchPosition = pos;
			if (!buttonPositionSetted) {
				localPosition = transform.localPosition;
				buttonPositionSetted = true;
			}
			
			if (_textureHighlighted && highlightedWhenPressed) {
				highlighted = true;
			}
			
			StartAnimation();
			
			if (target != null) {
				target.SendMessage(pressEvent, this, SendMessageOptions.DontRequireReceiver);
			}
			
			if (buttonSound != null) {
				SoundMgr.PlaySoundClip(buttonSound, false);
			}
		}
	}
	
	/// <summary>
	/// Picks the easing from animationEffect and tweens toward the pressed pose. At the default
	/// intensity 0.5 the offset is 30 units and the scale factor 0.25, so Bigger goes to 1.25 times
	/// and Smaller to 0.75 times the rest scale.
	/// </summary>
	void StartAnimation() {
		if (!_buttonEnabled) {
			return;
		}
		
		float defaultOffset = 60f * animationIntensity;
		float defaultScale = animationIntensity / 2;
		
		AnimatorEaseType ease = AnimatorEaseType.Linear;
		if (animationEffect == ButtonAnimationEffect.Bounce) {
			ease = AnimatorEaseType.EaseOutCirc;
		} else if (animationEffect == ButtonAnimationEffect.EaseInOut) {
			ease = AnimatorEaseType.EaseInCubic;
		} else if (animationEffect == ButtonAnimationEffect.EaseOutIn) {
			ease = AnimatorEaseType.EaseOutCubic;
		}
		
		if (animationType == ButtonAnimationType.Bigger) {
			
			SWAnimator.ScaleTo(transform, new Vector3(localScale.x * (1 + defaultScale), localScale.y * (1 + defaultScale), localScale.z * (1 + defaultScale)), 0.1f, ease, 1);
		} else if (animationType == ButtonAnimationType.Smaller) {
			
			SWAnimator.ScaleTo(transform, new Vector3(localScale.x * (1 - defaultScale), localScale.y * (1 - defaultScale), localScale.z * (1 - defaultScale)), 0.1f, ease, 1);
		} else if (animationType == ButtonAnimationType.MoveLeft) {
			
			SWAnimator.MoveTo(transform, localPosition - new Vector3(defaultOffset, 0, 0), 0.1f, ease);
		} else if (animationType == ButtonAnimationType.MoveRight) {
			
			SWAnimator.MoveTo(transform, localPosition + new Vector3(defaultOffset, 0, 0), 0.1f, ease);
		} else if (animationType == ButtonAnimationType.MoveUp) {
			
			SWAnimator.MoveTo(transform, localPosition + new Vector3(0, defaultOffset, 0), 0.1f, ease);
		} else if (animationType == ButtonAnimationType.MoveDown) {
			
			SWAnimator.MoveTo(transform, localPosition - new Vector3(0, defaultOffset, 0), 0.1f, ease);
		}
		
		// Marks the press tween as running. StartAnimationDone sets animated again after 0.2
		// seconds, which _BackAnimation scheduling relies on.
		animated = false;
		Invoke("StartAnimationDone", 0.2f);
	}
	
	void StartAnimationDone() {
		animated = true;
	}
	
	
	/// <summary>
	/// Sizes the mesh to the shown image's pixel size divided by s and multiplied by
	/// SWMain.cameraScale, then resets the local scale to one. Sprite mode uses the sprite rect
	/// instead of the whole texture. Nothing changes when no main texture is set.
	/// </summary>
	public void SizeToFit(float s = 1) {
		
		if (GetComponent<Renderer>().sharedMaterial.mainTexture != null) {
			
			Vector2 size;
			if (meshType == MeshType.Sprite) {
				
				width = spriteTexture.textureRect.width / s * SWMain.cameraScale;
				height = spriteTexture.textureRect.height / s * SWMain.cameraScale;
			} else {
				
				size = new Vector2(GetComponent<Renderer>().sharedMaterial.mainTexture.width, GetComponent<Renderer>().sharedMaterial.mainTexture.height);
				width = size.x / s * SWMain.cameraScale;
				height = size.y / s * SWMain.cameraScale;
			}
			transform.localScale = new Vector3(1, 1, 1);
			UpdateMesh();
		}
	}
	
	/// <summary>
	/// Picks the larger of the width and height ratios so the image fits inside maxSize. For
	/// example, 512x256 into 256x256 gives ratios 2 and 1, so s is 2 and the width becomes 256
	/// times cameraScale.
	/// </summary>
	public void SizeToFit(Vector2 maxSize) {
		if (GetComponent<Renderer>().sharedMaterial.mainTexture != null) {
			float s = GetComponent<Renderer>().sharedMaterial.mainTexture.width / maxSize.x;
			if (s < GetComponent<Renderer>().sharedMaterial.mainTexture.height / maxSize.y) {
				s = GetComponent<Renderer>().sharedMaterial.mainTexture.height / maxSize.y;
			}
			SizeToFit(s);
		}
	}
	
	/// <summary>
	/// Waits 0.2 seconds when the press tween has not finished, so the return tween does not
	/// overlap it.
	/// </summary>
	void BackAnimation() {
		if (animated) {
			_BackAnimation();
		} else {
			Invoke("_BackAnimation", 0.2f);
		}
	}
	
	/// <summary>
	/// Tweens back to the stored rest scale or position over 0.25 seconds. The easing mirrors the
	/// one used on press.
	/// </summary>
	void _BackAnimation() {
		if (animationType > ButtonAnimationType.None) {
			
			AnimatorEaseType ease = AnimatorEaseType.Linear;
			if (animationEffect == ButtonAnimationEffect.Bounce) {
				ease = AnimatorEaseType.EaseOutBack;
			} else if (animationEffect == ButtonAnimationEffect.EaseInOut) {
				ease = AnimatorEaseType.EaseOutCubic;
			} else if (animationEffect == ButtonAnimationEffect.EaseOutIn) {
				ease = AnimatorEaseType.EaseInCubic;
			}
			
			if (animationType == ButtonAnimationType.Bigger || animationType == ButtonAnimationType.Smaller) {
				
				SWAnimator.ScaleTo(transform, localScale, 0.25f, ease, 1);
			} else if (animationType == ButtonAnimationType.MoveLeft || animationType == ButtonAnimationType.MoveRight || animationType == ButtonAnimationType.MoveUp || animationType == ButtonAnimationType.MoveDown) {
				SWAnimator.MoveTo(transform, localPosition, 0.25f, ease);
			}
		}
	}
	
	/// <summary>
	/// Handles a release inside the button: locks it, sends releaseEvent and resets the highlight.
	/// It then runs the scene change or URL opening. When an animation type is set, these steps are
	/// delayed 0.25 seconds so the animation can play.
	/// </summary>
	void OnUp(Vector2 pos) {
		if (_buttonEnabled) {
			
			touchPosition = pos;
			if (buttonLockEnabled) {
				LockForSecond(buttonLockSeconds);
			}
			
			if (releaseEvent != null) {
				// With delayAnimationTouchUpEvent, the release event waits 0.25 seconds, or 0.5
				// seconds if the press tween is still running.
				if (animationType > ButtonAnimationType.None && delayAnimationTouchUpEvent) {
					float additionalTime = 0;
					if (!animated) {
						additionalTime = 0.25f;
					}
					Invoke("UpEvent", 0.25f + additionalTime);
				} else {
					UpEvent();
				}
			}
			
			if (animationType > ButtonAnimationType.None) {
				
				Invoke("ResetNormalTexture", 0.25f);
			} else {
				
				ResetNormalTexture();
			}
			
			// Locks for the same 0.25 seconds before the scene change or URL opening, so no second
			// press can fire during the delay.
			if (_shouldChangeScene || _isAppStoreButton) {
				if (animationType > ButtonAnimationType.None) {
					LockForSecond(0.25f);
					Invoke("AdditionalUpEvent", 0.25f);
				} else {
					
					AdditionalUpEvent();
				}
			}
		}
	}
	
	void ResetNormalTexture() {
		if (texture && highlightedWhenPressed) {
			highlighted = false;
		}
	}
	
	void UpEvent() {
		if (target != null) {
			target.SendMessage(releaseEvent, this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void AdditionalUpEvent() {
		if (_shouldChangeScene) {
			SceneMgr.LoadScene(_changeSceneName, _sceneChageEffect, _sceneChageTime, AnimatorEaseType.EaseOutCubic);
		}
		if (_isAppStoreButton) {
			Application.OpenURL(_websiteURL);
		}
	}
	
	/// <summary>
	/// Release outside the button: clears the highlight at once, applies the lock and sends
	/// releaseOutsideEvent without any delay.
	/// </summary>
	void OnUpOutSide(Vector2 pos) {
		if (_buttonEnabled) {
			
			touchPosition = pos;
			
			if (texture && highlightedWhenPressed) {
				highlighted = false;
			}
			
			if (buttonLockEnabled) {
				LockForSecond(buttonLockSeconds);
			}
			
			if (releaseOutsideEvent != null) {
				UpOutsideEvent();
			}
		}
	}
	
	void UpOutsideEvent() {
		if (target != null) {
			target.SendMessage(releaseOutsideEvent, this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void DragStart() {
		if (target && _buttonEnabled) {
			target.SendMessage(dragStartEvent, this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Moves the button under the touch point. Screen z is set to the depth between the button and
	/// the touch camera, so the result stays at the button's depth, and SWMain.touchOffset is added
	/// to it.
	/// </summary>
	public void DragMove() {
		if (_buttonEnabled) {
			Camera touchCamera = SWMain.touchCamera;
			Vector3 worldPosition = touchCamera.ScreenToWorldPoint(new Vector3(SWMain.touchPoint.x, SWMain.touchPoint.y, base.gameObject.transform.position.z - touchCamera.transform.position.z));
			base.gameObject.transform.position = worldPosition + SWMain.touchOffset;
			
			if (target != null) {
				target.SendMessage(dragMoveEvent, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// slideOffset is the change since the previous stored touch. For example, (120,80) after
	/// (100,100) gives (20,-20).
	/// </summary>
	public void TouchMoveInside(Vector2 pos) {
		if (!_buttonEnabled) {
			return;
		}
		if (target != null) {
			
			slideOffset = pos - touchPosition;
			touchPosition = pos;
			target.SendMessage(touchMoveInsideEvent, this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void TouchMoveOutside(Vector2 pos) {
		if (!_buttonEnabled) {
			return;
		}
		if (target != null) {
			slideOffset = pos - touchPosition;
			touchPosition = pos;
			target.SendMessage(touchMoveOutsideEvent, this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void DragEnd() {
		if (target && _buttonEnabled) {
			target.SendMessage(dragEndEvent, this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Disables the collider right away and sets isLocking. UnlockButton runs after sec seconds and
	/// restores the collider according to buttonEnabled.
	/// </summary>
	public void LockForSecond(float sec) {
		GetComponent<MeshCollider>().enabled = false;
		isLocking = true;
		Invoke("UnlockButton", sec);
	}
	
	/// <summary>
	/// Reassigning buttonEnabled re-runs its setter now that isLocking is false. This applies any
	/// enable or disable requested during the lock.
	/// </summary>
	void UnlockButton() {
		isLocking = false;
		buttonEnabled = buttonEnabled;
	}
	
	/// <summary>
	/// Builds the mesh and collider, then the material. In the editor the material is always
	/// recreated and an Empty button's renderer is hidden. Localized textures are then applied.
	/// With no main texture, texture is set to null so clearTexture shows. The scale is recorded
	/// last as the rest scale for animations.
	/// </summary>
	void Awake() {
		UpdateMesh(false);
		
		if (!Application.isPlaying) {
			
			CreateMaterial(true);
			if (appearanceType == ButtonAppearance.Empty) {
				
				GetComponent<Renderer>().enabled = false;
			}
		} else {
			CreateMaterial();
		}
		
		UpdateLocalization();
		
		if (GetComponent<Renderer>().sharedMaterial.mainTexture == null) {
			
			texture = null;
		}
		
		localScale = transform.localScale;
	}
	
	
	public static Button Find(string name) {
		
		GameObject go = GameObject.Find(name);
		if (go != null) {
			return go.GetComponent<Button>();
		}
		return null;
	}
	
	
	/// <summary>
	/// Optionally blanks the image right away, then loads the file in a coroutine. StopAnimation's
	/// StopAllCoroutines also cancels this load.
	/// </summary>
	public void LoadTextureAsyn(string filePath, float sizeToFitScale = 0, bool clearCurrentTexture = true) {
		if (clearCurrentTexture) {
			texture = null;
		}
		
		StartCoroutine(LoadTexture(filePath, sizeToFitScale));
	}
	
	public System.Collections.IEnumerator LoadTexture(string filePath, float sizeToFitScale = 0) {
		string path = string.Empty;
		if (filePath.StartsWith("http://") || filePath.StartsWith("https://")) {
			path = filePath;
		} else {
			path = StreamingAssetsPath.path + "/" + filePath;
		}
		WWW www = new WWW(path);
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
	
	
	/// <summary>
	/// AddComponent runs Awake immediately, so the mesh and material exist before the texture is
	/// assigned and sized at one pixel per unit scale. The parent is set last.
	/// </summary>
	public static Button Create(string name, Texture2D texture = null, Transform parent = null) {
		
		GameObject go = new GameObject();
		go.name = name;
		
		Button button = go.AddComponent<Button>();
		
		button.texture = texture;
		button.SizeToFit(1.0f);
		
		if (parent != null) {
			button.transform.parent = parent;
		}
		
		return button;
	}
	
	
	public void PlayImageAnimation(System.Collections.ArrayList imageList, float timeBetween, ImageLastFrame lastFrame = ImageLastFrame.First, int loopCount = 1, ImageLoopType loopType = ImageLoopType.ABAB) {
		StopAnimation();
		StartCoroutine(_PlayImageAnimation(imageList, timeBetween, loopCount, lastFrame, loopType));
	}
	
	public void PlayImageAnimation(Texture2D[] imageList, float timeBetween, int loopCount = 1, ImageLastFrame lastFrame = ImageLastFrame.First, ImageLoopType loopType = ImageLoopType.ABAB) {
		StopAnimation();
		StartCoroutine(_PlayImageAnimation(imageList, timeBetween, loopCount, lastFrame, loopType));
	}
	
	/// <summary>
	/// Stops every coroutine on this component, then reassigns texture to show the normal image
	/// again.
	/// </summary>
	public void StopAnimation() {
		StopAllCoroutines();
		texture = texture;
	}
	
	/// <summary>
	/// Only in play mode, replaces each flagged image with the entry at Language.languageIndex.
	/// Each flagged array must have an element at that index.
	/// </summary>
	public void UpdateLocalization() {
		
		if (Application.isPlaying) {
			if (isLocalizeTexture) {
				texture = localizeTextures[Language.languageIndex];
			}
			if (isLocalizeTextureHighlighted) {
				textureHighlighted = localizeTextureHighlighteds[Language.languageIndex];
			}
			if (isLocalizeTextureDisabled) {
				textureDisabled = lacalizeTextureDisableds[Language.languageIndex];
			}
		}
	}
}
