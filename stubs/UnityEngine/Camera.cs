// Stand-in for the engine's Camera (UnityEngine), written for this project's scripts.
// The view looks along +z from the camera's position (rotation is not modelled), always orthographic.
namespace UnityEngine {
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour {
		[SerializeField] bool m_Orthographic = true;
		[SerializeField] float m_OrthographicSize = 5;
		[SerializeField] Rect m_Rect = new Rect(0, 0, 1, 1);
		[SerializeField] float m_Aspect;
		[SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] float m_Depth;
		[SerializeField] Color m_BackgroundColor = new Color(0.192f, 0.302f, 0.475f, 0);

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }

		// The normalised rect, clipped to the screen, in pixels.
		public Rect pixelRect {
			get {
				float x0 = Mathf.Clamp01(m_Rect.xMin), x1 = Mathf.Clamp01(m_Rect.xMax), y0 = Mathf.Clamp01(m_Rect.yMin), y1 = Mathf.Clamp01(m_Rect.yMax);
				return Rect.MinMaxRect(x0 * Screen.width, y0 * Screen.height, x1 * Screen.width, y1 * Screen.height);
			}
		}
		public float aspect {
			get { if (m_Aspect > 0) return m_Aspect; Rect r = pixelRect; return r.height > 0 ? r.width / r.height : 1; }
			set { m_Aspect = value; }
		}

		// The enabled camera tagged MainCamera on an active object (the first made).
		public static Camera main {
			get {
				foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 c = transform.position;
			float d = p.z - c.z, h = m_OrthographicSize;
			return new Vector3((p.x - c.x) / (2 * h * aspect) + 0.5f, (p.y - c.y) / (2 * h) + 0.5f, d);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			Vector3 c = transform.position;
			float h = m_OrthographicSize;
			return new Vector3(c.x + (v.x - 0.5f) * 2 * h * aspect, c.y + (v.y - 0.5f) * 2 * h, c.z + v.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) {
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) {
			Rect r = pixelRect;
			return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }

		// Orthographic: from the screen point on the camera's plane, straight along +z.
		public Ray ScreenPointToRay(Vector3 s) {
			return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), Vector3.forward);
		}
	}
}
