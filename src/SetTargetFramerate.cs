/*
 * On Awake, sets Application.targetFrameRate to targetFramerate, which is 60 unless changed.
 */
using UnityEngine;

public class SetTargetFramerate : MonoBehaviour {
	
	public int targetFramerate = 60;

	void Awake () {
		Application.targetFrameRate = targetFramerate;
	}
}
