/*
 * Asset that holds every item definition plus tables of valid and wrong item pairings. Both
 * lookups scan their list in order, accept the pair in either order, and return the first match
 * through an out parameter.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryDatabase : ScriptableObject 
{
	public List<InventoryItem> items = new List<InventoryItem>();
	public List<InventoryCombine> combinations = new List<InventoryCombine>();
    public List<InventoryWrongCombineMapping> wrongCombinations = new List<InventoryWrongCombineMapping>();

    /// <summary>
    /// With a mapping (X, Y), both (X, Y) and (Y, X) return its conversation. When nothing matches,
    /// the out value is null and the result is false.
    /// </summary>
    public bool UniqueResponseForWrongCombine(string itemA, string itemB, out Conversation conversation)
    {
        foreach (InventoryWrongCombineMapping response in wrongCombinations)
        {
            // The reversed test under else loses nothing. If itemKeyA matched itemA, it could also
            // match itemB only when both arguments are equal, a case the first test already
            // checked.
            if (response.itemKeyA == itemA)
            {
                if (response.itemKeyB == itemB)
                {
                    conversation = response.conversation;
                    return true;
                }
            }
            
            else
            if (response.itemKeyA == itemB)
            {
                if (response.itemKeyB == itemA)
                {
                    conversation = response.conversation;
                    return true;
                }
            }
        }

        conversation = null;
        return false;
    }

    /// <summary>
    /// Same lookup over combinations, with combination null on failure. Keys are compared only for
    /// equality, so the default "any" for itemKeyB matches only an item keyed "any".
    /// </summary>
    public bool CanBeCombined(string itemA, string itemB, out InventoryCombine combination)
    {
        combination = null;
        foreach (InventoryCombine combine in combinations)
        {
            if (combine.itemKeyA == itemA)
            {
                if (combine.itemKeyB == itemB)
                {
                    combination = combine;
                    return true;
                }

            }

            else
            if (combine.itemKeyA == itemB)
            {
                if (combine.itemKeyB == itemA)
                {
                    combination = combine;
                    return true;
                }
            }
        }

        return false;
    }
}
