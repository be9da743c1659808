/*
 * Base for effects that run when the sibling Interaction raises onDoneEvent, with subclasses
 * overriding OnInteractionRan.
 */
using UnityEngine;

[RequireComponent(typeof(Interaction))]
public abstract class InteractionResult : MonoBehaviour
{
	private void Start()
	{
		GetComponent<Interaction>().onDoneEvent += OnInteractionRan;
	}

    protected virtual void OnInteractionRan()
	{

	}
}
