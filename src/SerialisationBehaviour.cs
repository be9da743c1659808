/*
 * Base for components whose state is stored in SerialisationManager under serialisationGuid. Start
 * fetches the saved string, splits it on '#' and passes the tokens to DeserialiseTokens, and
 * GetSerialisedString supplies the string the manager saves.
 */
using System;
using UnityEngine;

public abstract class SerialisationBehaviour : MonoBehaviour {

    public string serialisationGuid;
    protected char serialisationSeparator = '#';

    public virtual void Reset() {
        GenerateSerialisationGuid();
    }

    public void GenerateSerialisationGuid() {
        // Single-instance types use their type name as a stable key; other types get a new GUID.
        // Reset assigns it when the component is reset in the editor.
        if(IsSingleInstance)
            serialisationGuid = this.GetType().Name;
        else
            serialisationGuid = Guid.NewGuid().ToString();
    }

    public abstract bool IsSingleInstance { get; }

    public virtual void Start() {
        Deserialise();
    }

    void Deserialise() {
        string serialisedRaw;
        // With no guid, or no stored entry, nothing is restored and the scene values stay. The
        // lookup also marks the manager as used, so later Saves write.
        if(string.IsNullOrEmpty(serialisationGuid) == false && SerialisationManager.instance.GetSaveString(serialisationGuid, out serialisedRaw)) {
            DeserialiseTokens (serialisedRaw.Split(serialisationSeparator));
        }
    }

    protected abstract void DeserialiseTokens(string[] tokens);

    public abstract string GetSerialisedString();
}
