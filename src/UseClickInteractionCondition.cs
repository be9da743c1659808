/*
 * Fails the first check and passes every later one, so the interaction runs only from the second
 * attempt on.
 */
using UnityEngine;

public class UseClickInteractionCondition : InteractionCondition
{
    private bool hasRun = false;

    public override bool OnCheckInteraction()
    {
        bool result = hasRun;
        hasRun = true;
		return result;
    }
}
