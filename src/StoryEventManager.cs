/*
 * Runs a list of story events one at a time. Start calls OnStart on every event, restores any
 * saved progress and enters the event at currentIndex. Each event finishes itself by calling
 * EndCurrentEvent, which advances the index and enters the next event, or marks the chain finished
 * after the last one. Update passes each frame to the current event, FastForward passes to the
 * current event, and Rewind notifies every event and starts over. Progress is saved as the index,
 * then the finished flag, then one string per event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryEventManager : SerialisationBehaviour
{
    public StoryEvent currentEvent
    {
        get; private set;
    }
    public int currentIndex
    {
        get; private set;
    }
    public bool finished
    {
        get
        {
            return reachedEnd;
        }
    }

    private bool reachedEnd = false;
    public List<StoryEvent> events = new List<StoryEvent>();

    public override bool IsSingleInstance { get { return false; } }

    protected override void DeserialiseTokens(string[] tokens)
    {
        // tokens[0] is the index, tokens[1] is the finished flag, and tokens[2] onward hold one
        // entry per event in list order, so the event list must match the one that was saved.
        currentIndex = SerialisationUtility.DeserialiseInt(tokens[0]);
        reachedEnd = SerialisationUtility.DeserialiseBool(tokens[1]);
        
        for (int index = 0; index < events.Count; index++)
        {
            events[index].DeserialiseTokens(tokens[index+2].Split(StoryEvent.serialisationSeparator));
        }
    }

    public override string GetSerialisedString()
    {
        // For example, index 2 with two events gives "2#false#first#second".
        string data = SerialisationUtility.Serialise(currentIndex);
        data += serialisationSeparator;
        data += SerialisationUtility.Serialise(reachedEnd);

        for (int index = 0; index < events.Count; index++)
        {
            data += serialisationSeparator;
            data += events[index].GetSerialisedString();
        }

        return data;
    }

    void Start()
    {
        foreach (StoryEvent storyEvent in events)
        {
            try
            {
                // A failing event is logged and skipped, so the remaining events still get
                // OnStart.
                storyEvent.OnStart(this);
            }
            catch (NullReferenceException)
            {
                Debug.LogError("story chain \""  + transform.name + "\" - START " + storyEvent.name + "threw a Null Reference Exception");
            }
        }

        // The index is reset before base.Start, which may then overwrite it with the saved index.
        currentIndex = 0;
        base.Start();
        // Called after restoring, so a reload resumes at the saved event. A chain that was saved
        // as finished returns at once.
        EnterNextEvent();
    }

    public void Rewind(RewindStoryChainStoryEvent rewindEvent)
    {
        // Clears the index and finished flag, lets every event reset its own state through
        // OnRewind, then enters the first event again.
        currentIndex = 0;
        reachedEnd = false;
        foreach (StoryEvent storyEvent in events)
        {
            storyEvent.OnRewind();
        }
        EnterNextEvent();
        
    }

    void Update()
    {
             
        try
        {
            // An empty chain has currentIndex -1 and a finished chain has reachedEnd set, so in
            // both cases no event is updated.
            if(currentIndex >= 0 && finished == false)
                currentEvent.OnEventUpdate();
        }
        catch (NullReferenceException)
        {
            Debug.LogError("story chain \"" + transform.name + "\" - Update " + currentEvent.name + "threw a Null Reference Exception");
        }

    }

    public void FastForward()
    {
        // Only the current event is fast-forwarded. Whether the chain advances depends on that
        // event ending itself.
        currentEvent.OnFastForward();
    }

    void EnterNextEvent()
    {

        if (reachedEnd)
            return;

        if (events.Count > 0)
        {
            try
            {
                // Reached only with a non-empty list, so currentIndex must be within its range.
                currentEvent = events[currentIndex];
                currentEvent.OnEventEnter();
            }
            catch (NullReferenceException e)
            {
                Debug.LogError("story chain \""  + transform.name + "\" - ENTER " + currentIndex + " threw a Null Reference Exception");
                Debug.LogException(e);
            }
        }
        else
        {
            // -1 marks an empty chain, which Update checks before updating.
            currentIndex = -1;
            reachedEnd = true;
        }

    }

    //end the current event and increment current event to next event in list, or finish if nothing left
    public void EndCurrentEvent(StoryEvent storyEvent)
    {
        // Calls from a non-current event are ignored; the last event's own call marks the chain
        // ended.
        if (currentEvent == storyEvent && (currentIndex + 1) <= (events.Count - 1))
        {
            // For example, with three events: at index 1, 2 <= 2 holds, so the index becomes 2 and
            // event 2 is entered. At index 2, 3 > 2, so reachedEnd is set and the index stays 2.
            currentIndex++;
            EnterNextEvent();
        }
        
        else if (currentEvent == storyEvent && currentIndex + 1 > events.Count - 1)
        {
            reachedEnd = true;
        }
    }
}
