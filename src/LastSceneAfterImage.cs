/*
 * Stretches this object's mesh to fill loadCamera's view at depth 100 and keeps the object across
 * scene loads.
 */
using UnityEngine;

[RequireComponent (typeof(MeshFilter))]
public class LastSceneAfterImage : MonoBehaviour {

	public Camera loadCamera;

	void Awake () {
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		
		Vector3[] vertices = new Vector3[4];
		// Corners are in the order bottom-left, top-right, bottom-right, top-left; the mesh's
		// triangles decide how they are joined.
		vertices[0] = loadCamera.ViewportToWorldPoint(new Vector3(0, 0, 100));
		vertices[1] = loadCamera.ViewportToWorldPoint(new Vector3(1, 1, 100));
		vertices[2] = loadCamera.ViewportToWorldPoint(new Vector3(1, 0, 100));
		vertices[3] = loadCamera.ViewportToWorldPoint(new Vector3(0, 1, 100));
		
		mesh.vertices = vertices;

		DontDestroyOnLoad(gameObject);
	}
	
}
