using System;

/// <summary>
/// The conversation played when these two items (in either order) are combined though they don't
/// go together.
/// </summary>
[Serializable]
public class InventoryWrongCombineMapping {
	public string itemKeyA;
	public string itemKeyB;
	public Conversation conversation;
}
