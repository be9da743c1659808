/*
 * Lets a caller play one of sources by index, for example index 0 plays the first.
 */
using UnityEngine;

public class SoundSourceTrigger : MonoBehaviour {

	public SoundSource[] sources;

	public void PlaySoundSource(int index)
	{
		sources [index].Play ();
	}


}
