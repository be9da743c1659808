using UnityEngine;

/// <summary>
/// Toggles a set of GUI objects with H or a four-finger touch; the state is static, so every
/// instance and later scene share it.
/// </summary>
public class ToggleGUI : MonoBehaviour
{
	public GameObject[] gameObjects;
	private static bool dontShow = false;

	private void Start()
	{
		foreach(GameObject gameObject in gameObjects)
		{
			gameObject.SetActive(!dontShow);
		}
	}

	private void Update()
	{
		// The toggle fires on every frame that four touches are held, so a long hold flips it
		// repeatedly.
		if (Input.GetKeyDown(KeyCode.H) || Input.touchCount == 4)
		{
			dontShow = !dontShow;
			foreach(GameObject gameObject in gameObjects)
			{
				gameObject.SetActive(!dontShow);
			}
		}
	}
}
