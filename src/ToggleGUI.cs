using UnityEngine;

/// <summary>
/// Toggles a set of GUI objects with H or a four-finger touch; the state is static, so every
/// instance and later scene share it.
/// </summary>
public class ToggleGUI : MonoBehaviour
{
	public GameObject[] gameObjects;
	private static bool dontShow = false;
	private int lastTouchCount;

	private void Start()
	{
		foreach(GameObject gameObject in gameObjects)
		{
			gameObject.SetActive(!dontShow);
		}
	}

	private void Update()
	{
		// The toggle fires on the frame the fourth touch comes, not on every frame it is held.
		bool fourTouchesBegan = Input.touchCount == 4 && lastTouchCount != 4;
		lastTouchCount = Input.touchCount;
		if (Input.GetKeyDown(KeyCode.H) || fourTouchesBegan)
		{
			dontShow = !dontShow;
			foreach(GameObject gameObject in gameObjects)
			{
				gameObject.SetActive(!dontShow);
			}
		}
	}
}
