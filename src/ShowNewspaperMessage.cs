/*
 * Keeps this component's GameObject across scene loads once Persist is called.
 */
using UnityEngine;

public class ShowNewspaperMessage : MonoBehaviour 
{
    public void Persist()
    {
        DontDestroyOnLoad(this);
    }
}
