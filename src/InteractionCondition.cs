/*
 * Base for checks an Interaction runs before acting: subclasses return whether to proceed and may
 * play dialogueOnFailure when they refuse.
 */
using UnityEngine;

[RequireComponent(typeof(Interaction))]
public abstract class InteractionCondition : MonoBehaviour
{
	public Dialogue dialogueOnFailure;
	public abstract bool OnCheckInteraction();
	protected Interaction interaction
	{
		get
		{
			return GetComponent<Interaction>();
		}
	}
}
