/*
 * Wraps a TextMesh on the same object, passing text, size and colour straight through, and keeps
 * the renderer's shared material on a font shader chosen by fontShaderType, carrying the font's
 * texture. Awake applies localized text first and then UpdateMaterial, which adds a centred
 * TextMesh if missing and replaces the material only when the shader changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Label : MonoBehaviour
{
	
	//属性
	[SerializeField]
	[HideInInspector]
	private FontShaderType _fontShaderType;
	public FontShaderType fontShaderType {
		get {
			return _fontShaderType;
		}
		
		set {
			// Every change rebuilds the material through UpdateMaterial.
			_fontShaderType = value;
			
			UpdateMaterial();
		}
	}

	/// <summary>
	/// A null or empty key turns localization off for this label.
	/// </summary>
	[HideInInspector]
	public string localizationKey = string.Empty; //Refer to localization.txt;
	
	//文本
	public string text {
		get {
			TextMesh textMesh = GetComponent<TextMesh>();
			return textMesh.text;
		}
		
		set {
			TextMesh textMesh = GetComponent<TextMesh>();
			textMesh.text = value;
		}
	}
	
	//字体大小
	public int fontSize {
		get {
			TextMesh textMesh = GetComponent<TextMesh>();
			return textMesh.fontSize;
		}
		
		set {
			TextMesh textMesh = GetComponent<TextMesh>();
			textMesh.fontSize = value;
		}
	}
	
	public float characterSize {
		get {
			TextMesh textMesh = GetComponent<TextMesh>();
			
			return textMesh.characterSize;
		}
		
		set {
			TextMesh textMesh = GetComponent<TextMesh>();
			
			textMesh.characterSize = value;
		}
	}
	
	public Font font {
		get {
			TextMesh textMesh = GetComponent<TextMesh>();
			return textMesh.font;
		}
		set {
			TextMesh textMesh = GetComponent<TextMesh>();
			textMesh.font = value;
			// The font's atlas texture is copied into the material so it draws the new font's
			// glyphs.
			GetComponent<Renderer>().sharedMaterial.mainTexture = value.material.mainTexture;
		}
	}
	
	//文本颜色
	public Color textColor {
		get {
			TextMesh textMesh = GetComponent<TextMesh>();
			
			return textMesh.color;
		}
		
		set {
			TextMesh textMesh = GetComponent<TextMesh>();
			
			textMesh.color = value;
		}
	}

	//更新材质&效果
	public void UpdateMaterial() {
		TextMesh textMesh = GetComponent<TextMesh>();

		if (textMesh == null) {
			textMesh = gameObject.AddComponent<TextMesh>();
			// These defaults apply only when the TextMesh is created here.
			textMesh.alignment = TextAlignment.Center;
			textMesh.anchor = TextAnchor.MiddleCenter;
			textMesh.characterSize = 20f;
		}

		Shader targetShader = null;

		if (fontShaderType == FontShaderType.Default) {
			targetShader = Shader.Find("Swift/Font");
		} else if (fontShaderType == FontShaderType.Shadow) {
			targetShader = Shader.Find("Swift/FontShadow");
		}
		
		//设置材质
		if (GetComponent<Renderer>().sharedMaterial == null) {
			GetComponent<Renderer>().sharedMaterial = new Material(targetShader);
		} else if (GetComponent<Renderer>().sharedMaterial.shader != targetShader) {
			GetComponent<Renderer>().sharedMaterial = new Material(targetShader);
		}
		
		//更新材料属性
		if (textMesh.font != null) {
			GetComponent<Renderer>().sharedMaterial.mainTexture = GetComponent<TextMesh>().font.material.mainTexture;
		}
	}
	
	void Awake() {
		UpdateLocalization();
		UpdateMaterial();
	
	}

	//查找
	public static Label Find(string name) {
		GameObject labelObject = GameObject.Find(name);
		if (labelObject != null) {
			return labelObject.GetComponent<Label>();
		} else {
			return null;
		}
	}
	
	public static Label Create(string name, string text = null, Font font = null, int fontSize = 70, Transform parent = null) {
		GameObject labelObject = new GameObject();
		// AddComponent runs Awake at once, which adds the TextMesh the setters below rely on;
		// characterSize 10 then overrides the default 20.
		Label label = labelObject.AddComponent<Label>();
		labelObject.name = name;
		

		if (font != null) {
			label.font = font;
		}
		label.fontSize = fontSize;
		label.characterSize = 10;
		
		if (text != null) {
			label.text = text;
		}
		
		if (parent != null) {
			label.transform.parent = parent;
		}

		return label;
	}
	
	public void UpdateLocalization() {
		// Skipped in edit mode and for a null or empty key.
		if (localizationKey != null && localizationKey != string.Empty && Application.isPlaying) {
			text = Language.GetLocalizedText(localizationKey);
			
			float targetSize = Language.GetLocalizedSize(localizationKey);
			// Only positive sizes apply, so a localized size of 0 keeps the current characterSize.
			if (targetSize > 0) {
				characterSize = targetSize;
			}
		}
	}
}
