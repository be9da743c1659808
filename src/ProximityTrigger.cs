using UnityEngine;

/// <summary>
/// This is a component meant to be placed on things with a collider that is not player start game triggers
/// or player stop game triggers. Basically it is just a trigger object. 
/// </summary>
public class ProximityTrigger : MonoBehaviour
{
    /// <summary>
    /// This is the tag of what triggers this trigger.
    /// </summary>
    public string tagToTriggerOn = "Bertram";

    /// <summary>
    /// Determines whether this trigger has been triggered.
    /// </summary>
    /// <value><c>true</c> if triggered; otherwise, <c>false</c>.</value>
    public bool Triggered { get; private set; }

    void OnTriggerEnter(Collider other)
    {
        // Matches either a foot collider whose parent has the tag, or a collider that has the tag
        // itself.
        if (other.CompareTag("FootCollider") && other.transform.parent.CompareTag(tagToTriggerOn))
        {
            Triggered = true;
        }

        if (other.CompareTag(tagToTriggerOn))
        {
            Triggered = true;
        }
    }

    /// <summary>
    /// Triggered is a single flag, not a count, so any matching exit clears it even while another
    /// matching collider is still inside.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("FootCollider") && other.transform.parent.CompareTag(tagToTriggerOn))
        {
            Triggered = false;
        }

        if (other.CompareTag(tagToTriggerOn))
        {
            Triggered = false;
        }
    }


}
