/*
 * Maps wrong item names to dialogues spoken by the interactive character. Unlike the conversation
 * variant, removal is one flag shared by all mappings, and the item is removed right after the
 * dialogue starts rather than when it ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnWrongItemRunDialogue : OnWrongItemEventListener
{
    public List<Mapping> mappings;
    public bool removeItemFromInventory;

    protected override bool WillHandleWrongItem(string itemName)
    {
        Mapping m = mappings.Find(delegate(Mapping obj) {
            return obj.itemName == itemName;
        });

        if (m == null) return false;

        return true;
    }

    protected override void OnWrongItem(string itemName)
    {
        Mapping m = mappings.Find(delegate(Mapping obj) {
            return obj.itemName == itemName;
        });

        if (m != null)
        {
            CharacterManager.instance.interactiveCharacter.RunDialogue(m.dialogue);
            if (removeItemFromInventory)
                InventoryManager.instance.RemoveItemByName(itemName);
        }
    }

    [System.Serializable]
    public class Mapping
    {
        public string itemName;
        public Dialogue dialogue;
    }
}
