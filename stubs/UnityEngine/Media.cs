// Stand-in for the engine's renderers, sprites, materials, textures, meshes, fonts and particle systems (UnityEngine),
// written for this project's scripts. Nothing is drawn: they are kept as data.
using System.Collections.Generic;

namespace UnityEngine {
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public class Texture : Object {
		[SerializeField] int m_Width, m_Height;
		[SerializeField] FilterMode m_FilterMode = FilterMode.Bilinear;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get { return m_FilterMode; } set { m_FilterMode = value; } }
	}

	public class Texture2D : Texture {
		public Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object {
		[SerializeField] Texture2D m_Texture;
		[SerializeField] Rect m_Rect;
		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		/// <summary>
		/// The pivot and pixelsPerUnit arguments are ignored here, while Unity keeps both on the
		/// sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) {
			return new Sprite { m_Texture = texture, m_Rect = rect };
		}
	}

	public class Material : Object {
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] Texture m_MainTexture;
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 o; return offsets.TryGetValue(propertyName, out o) ? o : Vector2.zero; }
	}

	public abstract class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		[SerializeField] string m_SortingLayerName = "Default";
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// The stored material, or a new blank one, is handed out as is, while Unity's
		/// renderer.material gives the renderer its own copy of the shared material on first
		/// access.
		/// </summary>
		public Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
	}

	public class SpriteRenderer : Renderer {
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component {
		[SerializeField] bool m_Playing;
		public bool isPlaying { get { return m_Playing; } }
		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
	}

	public class Mesh : Object {
		[SerializeField] Vector3[] m_Vertices = new Vector3[0];
		// Copied in and out, as the engine hands them.
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
	}

	public class MeshFilter : Component {
		[SerializeField] Mesh m_Mesh;
		public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
	}

	public class Font : Object {
		[SerializeField] Material m_Material;
		// A font's glyphs live in its material's texture.
		public Material material {
			get { return m_Material ?? (m_Material = new Material { mainTexture = new Texture2D() }); }
			set { m_Material = value; }
		}
	}
}
