/*
 * Serializable definition of one inventory item: localisation keys, sprite, the sound played when
 * it is added, single or repeated use, and fallback dialogues for using it on a wrong object.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InventoryItem 
{
    public enum TypeOfUse
    {
        Once = 0,
        Multiple = 1
    }

	public string nameLocalisationKey;
	public Sprite sprite;
    public float addClipVolume = 1f;
    public AudioClip addClip;
    public TypeOfUse typeOfUse;
    public string inspectLocalisationKey;

    /// <summary>
    /// Interaction.OnUseItem picks one at random, while ModularInteraction always reads the first.
    /// </summary>
    public List<Dialogue> defaultUseDialogue = new List<Dialogue>();

    public Vector2 iOSNguiScalingNonsenseFactor = Vector2.one;
}
