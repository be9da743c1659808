/*
 * Maps wrong item names to conversations. When a mapped conversation ends, the item can be removed
 * from the inventory.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnWrongItemRunConversation : OnWrongItemEventListener
{
    public List<Mapping> mappings;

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
        print("On wrong item " + itemName);

        // Looks the mapping up again, since only the name is kept across the walk delay.
        lastMapping = mappings.Find(delegate(Mapping m)
        {
            return m.itemName == itemName;
        });

        if (lastMapping != null)
            ConversationTimelineManager.instance.RunConversation(lastMapping.conversation, OnConversationEnded);
    }

    /// <summary>
    /// Mapping of the most recently started conversation, read by the end callback. A second
    /// conversation started before the first ends replaces it.
    /// </summary>
    Mapping lastMapping;
    void OnConversationEnded()
    {
        if (lastMapping.removeItemFromInventory)
            InventoryManager.instance.RemoveItemByName(lastMapping.itemName);
    }

    [System.Serializable]
    public class Mapping
    {
        public string itemName;
        public Conversation conversation;
        public bool removeItemFromInventory;
    }


}
