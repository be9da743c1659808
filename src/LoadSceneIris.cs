/*
 * Animates an iris transition by moving the mesh vertices that lie near its origin. Awake records
 * those vertices and closes the iris by collapsing them to zero. Open places the hole and spreads
 * the vertices back, then destroys the object. The object survives scene loads, so the close can
 * run in one scene and the open in the next. Both passes last as long as scaleCurve's last key
 * time, and each resets Time.timeScale to 1 first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadSceneIris : MonoBehaviour {

	public AnimationCurve scaleCurve;
	
	public Camera camera;


	public bool animating {get; private set;}

	class CenterVertex {
		public int index;
		public Vector3 position;
	}

	Mesh mesh;

	List<CenterVertex> centerVertices = new List<CenterVertex>();

	/// <summary>
	/// Vertices closer than this to the local origin count as the hole's edge and are the only ones
	/// moved.
	/// </summary>
	public float centerVertexDistanceThreshold = 100;

	public void SetPosition (Vector3 screenPosition) {
		Vector3 worldPosition = camera.ScreenToWorldPoint(screenPosition);
		this.transform.Find("BertramIris/default").SetPosition2D(new Vector2(worldPosition.x, worldPosition.y));
	}

	bool initialised = false;

	void Awake () {
		DontDestroyOnLoad(gameObject);
		animating = false;
		mesh = transform.Find("BertramIris/default").GetComponent<MeshFilter>().mesh;
		for (int i = 0; i < mesh.vertices.Length; i++) {
			Vector3 vertex = mesh.vertices[i];
			if (vertex.magnitude < centerVertexDistanceThreshold) {
				CenterVertex cv = new CenterVertex();
				cv.index = i;
				cv.position = vertex;
				centerVertices.Add(cv);  
			}
		}
		StartCoroutine (CloseIris());
	}

	IEnumerator CloseIris () {
		camera.clearFlags = CameraClearFlags.SolidColor;
		animating = true;
		Time.timeScale = 1;
		yield return StartCoroutine(pTween.To(scaleCurve.lastTime(), t => {
			Vector3[] vertices = mesh.vertices;
			foreach (CenterVertex v in centerVertices) {
				// Only the recorded vertices change; the rest of the mesh stays where it is.
				vertices[v.index] = Vector3.Lerp(v.position, Vector3.zero, t);
			}
			mesh.vertices = vertices;
		}));

		animating = false;
	}
	
	public void Open() {
		camera.clearFlags = CameraClearFlags.Nothing;
		CameFromSceneMessage message = CameFromSceneMessage.GetMessage();
		if (message != null) {
			EnterOtherSceneInteraction[] scenes = (EnterOtherSceneInteraction[]) EnterOtherSceneInteraction.FindObjectsOfType(typeof(EnterOtherSceneInteraction));
			foreach (EnterOtherSceneInteraction scene in scenes) {
				// If several entries match, the last one sets the position.
				if (scene.otherSceneName == message.sceneName) {
					Vector3 screenPosition = Camera.main.WorldToScreenPoint(scene.transform.position);
					SetPosition (screenPosition);
				}
			}
		}
		else {
			// Without a message, the hole opens at the screen centre.
			SetPosition (new Vector2(Screen.width, Screen.height) * 0.5f);
		}
		StartCoroutine(OpenIris());
	}

	
	IEnumerator OpenIris () {
		Time.timeScale = 1;
		yield return StartCoroutine(pTween.To(scaleCurve.lastTime(), t => {
			Vector3[] vertices = mesh.vertices;
			foreach (CenterVertex v in centerVertices) {
				vertices[v.index] = Vector3.Lerp(Vector3.zero, v.position, t);
			}
			mesh.vertices = vertices;
		}));
		// The object is destroyed once the iris is fully open.
		GameObject.Destroy(gameObject);
	}
}
