using UnityEngine;

public class InspectNextSlidePlaySound : MonoBehaviour
{
	public SoundSource source;

	//---SendMessage Functions---
	public void OnInspectChangeSlide()
	{
		source.Play();
	}
	//---End of SendMessage Functions---
}
