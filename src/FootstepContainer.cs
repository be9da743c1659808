/*
 * Plays footstep sounds from this object's own instantiated copy of a sound source, which is moved
 * to the foot collider's position before each play.
 */
using UnityEngine;

public class FootstepContainer : MonoBehaviour
{
    public SoundSource footstepSource;
    Transform footTransform;
    SoundSource source;


    // Use this for initialization
    void Awake() {
        // The parent must have a child named FootCollider, and it is looked up once here.
        footTransform = transform.parent.Find("FootCollider");
        source = (SoundSource)Instantiate(footstepSource);
    }

    public void PlayFootstep() {
        source.transform.position = footTransform.position;
        source.Play();
    }



}
