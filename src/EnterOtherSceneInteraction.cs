/*
 * Turns a scene object into a doorway that loads another scene on a quick second tap. A first tap
 * records the time and runs the base tap handling, so the character walks over as usual. A second
 * tap on the same object within the window checks every condition and loads the level at once.
 * Loading turns off highlights, creates a CameFromSceneMessage with the interactive character's
 * name, and passes the object's screen position to the loader. The selection gizmos draw two entry
 * paths, each as offsets from the object.
 */
using UnityEngine;

public class EnterOtherSceneInteraction : Interaction
{
    public string otherSceneName;
    public Vector2 OnEnterSceneWalkToOffset;
    public Vector2 OnEnterSceneGavinStartPoint;
    public Vector2 OnEnterSceneGavinWalkToOffset;

    /// <summary>
    /// Window, in seconds, in which a second tap counts as a double tap.
    /// </summary>
    private const float doubleTapThreshold = 0.4f;
    private float lastTimePicked = 0;

    /// <summary>
    /// The Unity editor calls Reset when the component is added or reset, so new doorways default
    /// to walking before interacting.
    /// </summary>
    public void Reset()
    {
        walkToBeforeInteracting = true;
    }

    public override void OnTouchEnd (OnTapData data)
    {
        // Example: a tap at 10.0 s stores 10.0; a second tap at 10.3 s, with this object still
        // reported as last picked, gives 0.3 < 0.4 and loads the scene. A tap at 10.5 s takes the
        // else branch and restarts the window from 10.5.
        if (TouchManager.instance.lastPickedObject == transform && (Time.time - lastTimePicked) < doubleTapThreshold)
        {
            foreach (InteractionCondition condition in conditions)
            {
                // Any failing condition ends the tap; this path starts no walk first.
                if (!condition.OnCheckInteraction())
                    return;
            }

            DoInteraction();
        }
        else
        {
            lastTimePicked = Time.time;
            base.OnTouchEnd(data);
        }
    }

    protected override void DoInteraction ()
    {
        HighlightManager.instance.DisableAllHighlights();

        CameFromSceneMessage.CreateMessage(CharacterManager.instance.interactiveCharacterName);
        Vector2 screenPosition = Camera.main.WorldToScreenPoint(transform.position);
        LevelLoadManager.LoadLevel(otherSceneName, screenPosition, false);
    }

    protected override void OnDrawGizmosSelected ()
    {
        base.OnDrawGizmosSelected();

        Gizmos.color = Color.red;

        // The red pair is the point the character enters from and the regular walk-to point, each
        // ringed by the threshold circle and joined by a line.
        Vector2 startPointWalkTo = OnEnterSceneWalkToOffset + transform.GetPosition2D();
        Vector2 destinationWalkTo = pointToWalkToOffset + transform.GetPosition2D();

        Gizmos.DrawWireSphere(startPointWalkTo, walkToThresholdRadius);
        Gizmos.DrawWireSphere(destinationWalkTo, walkToThresholdRadius);

        Gizmos.DrawLine(startPointWalkTo, destinationWalkTo);


        Gizmos.color = Color.green;

        Vector2 startPointGavinWalkTo = OnEnterSceneGavinStartPoint + transform.GetPosition2D();
        Vector2 destinationGavinWalkTo = OnEnterSceneGavinWalkToOffset + transform.GetPosition2D();

        Gizmos.DrawWireSphere(startPointGavinWalkTo, walkToThresholdRadius);
        Gizmos.DrawWireSphere(destinationGavinWalkTo, walkToThresholdRadius);

        Gizmos.DrawLine(startPointGavinWalkTo, destinationGavinWalkTo);
    }

    protected override string gizmoIconName
    {
        get
        {
            return "Icons/EnterOtherSceneInteractionIcon.png";
        }
    }
}
