/*
 * Listener that passes the interaction's click on to subscribers of its own onClick event, after
 * any walk the base sets up.
 */
using UnityEngine;

public class OnClickContinueStoryChain : OnClickEventListener
{
    public event System.Action onClick;

    protected override void DoAction()
    {
        if (onClick != null)
            onClick();
    }
}
