using UnityEngine;

/// <summary>
/// Holds size and offset settings for the dialogue label; this script does not use them.
/// </summary>
public class DialogueGUI : MonoBehaviour {
	public UILabel label;

	public int normalSize = 31;
	public int largeSize = 50;
	public int normalOffset = 100;
	public int largeOffset = 150;

	private void Start() {
    }

    // Update is called once per frame
    private void Update () {
    }
}
