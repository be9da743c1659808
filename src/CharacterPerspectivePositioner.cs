/*
 * Each frame copies the object's y position into z, unconditionally, so depth follows height.
 */
using UnityEngine;

public class CharacterPerspectivePositioner : MonoBehaviour {
	Transform cachedTransform;
	
	void Start ()
	{
		cachedTransform = transform;
	}
	
	void Update ()
	{
		Vector3 pos = cachedTransform.position;
		pos.z = pos.y;
		cachedTransform.position = pos;
	}
}
