// Stand-in for the Unity engine: what the scripts draw with – meshes, mesh filters and renderers,
// materials and named shaders, textures (decoded and encoded with StbImageSharp and
// StbImageWriteSharp), sprites, fonts and text meshes. Nothing is rendered: the state is kept for the
// scripts and for the host's `show`.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine {
	/// <summary>
	/// Holds the drawing state as plain fields and collections with no graphics device behind it.
	/// Mesh bounds feed Renderer.bounds through the transform's matrix. Texture2D converts between
	/// its bottom-row-first Color array and top-row-first RGBA bytes when it loads and encodes
	/// images.
	/// </summary>
	public class Mesh : Object {
		Vector3[] _vertices = new Vector3[0];
		int[] _triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Bounds bounds;

		public Vector3[] vertices {
			get { return _vertices; }
			set { _vertices = value; }
		}

		public int[] triangles {
			get { return _triangles; }
			set {
				_triangles = value;
				RecalculateBounds();
			}
		}

		public int vertexCount {
			get { return _vertices.Length; }
		}

		public void RecalculateBounds() {
			if (_vertices.Length == 0) {
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(_vertices[0], Vector3.zero);
			foreach (Vector3 v in _vertices) b.Encapsulate(v);
			bounds = b;
		}

		public void MarkDynamic() {
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;

		public Mesh mesh {
			// Returns the shared mesh itself, unlike Unity, which gives this filter its own copy
			// on first access.
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial;

		public Material material {
			// Returns the shared material itself, unlike Unity, which copies it for this renderer
			// on first access.
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}

		// The world-space box around the mesh this renderer draws.
		public Bounds bounds {
			get {
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter == null || filter.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds local = filter.sharedMesh.bounds;
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds world = new Bounds(m.MultiplyPoint3x4(local.min), Vector3.zero);
				for (int i = 0; i < 8; i++) {
					Vector3 corner = new Vector3((i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z);
					world.Encapsulate(m.MultiplyPoint3x4(corner));
				}
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class Shader : Object {
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		// Every shader the scripts name exists; the same name gives the same shader.
		public static Shader Find(string name) {
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object {
		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureScale = Vector2.one;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Color color { get; set; } = Color.white;

		public Material(Shader shader) {
			this.shader = shader;
			name = shader != null ? shader.name : string.Empty;
		}

		public Material(Material source) {
			shader = source.shader;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			color = source.color;
			floats = new Dictionary<string, float>(source.floats);
			name = source.name;
		}

		public void SetFloat(string propertyName, float value) {
			floats[propertyName] = value;
		}

		public float GetFloat(string propertyName) {
			return floats.TryGetValue(propertyName, out float v) ? v : 0;
		}
	}

	public enum TextureFormat {
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum TextureWrapMode {
		Repeat,
		Clamp
	}

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	// Pixels are kept bottom row first, as the engine keeps them.
	public class Texture2D : Texture {
		Color[] pixels;
		int w, h;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) {
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			Resize(width, height);
		}

		void Resize(int width, int height) {
			w = width;
			h = height;
			pixels = new Color[width * height];
		}

		public override int width {
			get { return w; }
		}

		public override int height {
			get { return h; }
		}

		public void SetPixel(int x, int y, Color color) {
			// Coordinates outside the texture are dropped, unlike Unity, which clamps or repeats
			// them according to the wrap mode.
			if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color;
		}

		public void Apply() {
		}

		// Nothing is rendered, so the screen reads back as clear pixels.
		public void ReadPixels(Rect source, int destX, int destY) {
			for (int y = 0; y < (int)source.height; y++) {
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.clear);
			}
		}

		public bool LoadImage(byte[] data) {
			ImageResult image;
			try {
				image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			} catch (Exception) {
				return false;
			}
			Resize(image.Width, image.Height);
			for (int y = 0; y < h; y++) {
				for (int x = 0; x < w; x++) {
					int i = ((h - 1 - y) * w + x) * 4;
					pixels[y * w + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
				}
			}
			return true;
		}

		public byte[] EncodeToPNG() {
			byte[] data = new byte[w * h * 4];
			for (int y = 0; y < h; y++) {
				for (int x = 0; x < w; x++) {
					Color c = pixels[y * w + x];
					int i = ((h - 1 - y) * w + x) * 4;
					data[i] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255);
					data[i + 1] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255);
					data[i + 2] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255);
					data[i + 3] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.a) * 255);
				}
			}
			using (MemoryStream stream = new MemoryStream()) {
				new ImageWriter().WritePng(data, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}
	}

	public class Sprite : Object {
		public Texture2D texture { get; }
		public Rect textureRect { get; }
	}

	public class Font : Object {
		public Material material;

		// The engine's built-in font, which a new text mesh uses.
		internal static readonly Font builtin = new Font { name = "Arial", material = new Material(Shader.Find("GUI/Text Shader")) { mainTexture = new Texture2D(1, 1) { name = "Font Texture" } } };
	}

	public enum TextAlignment {
		Left,
		Center,
		Right
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component {
		public string text = string.Empty;
		public int fontSize;
		public float characterSize = 1;
		public Font font = Font.builtin;
		public Color color = Color.white;
		public TextAlignment alignment;
		public TextAnchor anchor;
	}
}
