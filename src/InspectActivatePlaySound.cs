using UnityEngine;

public class InspectActivatePlaySound : MonoBehaviour
{
    public SoundSource source;

    //---SendMessage Functions----
    public void OnInspectActivated()
    {
        source.Play();
    }
    //--End of SendMessage Functions---
}
