/*
 * Serializable record that pairs two item keys with a conversation and may name an item the pair
 * creates.
 */
using UnityEngine; 

[System.Serializable]
public class InventoryCombine 
{
	public string itemKeyA = string.Empty;
    public string itemKeyB = "any";
    public Conversation onCombineConversation;

    public bool createsNewItem;
    public string createdItemKey;
}
