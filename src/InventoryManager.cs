using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The items owned, looked up by key in the database, and the one selected. Owned keys are saved;
/// restored items are added again with firstTime false, so the bar shows them silently.
/// </summary>
public class InventoryManager : SerialisationBehaviour {

	public InventoryDatabase database;

	List<InventoryItem> ownedItems = new List<InventoryItem>();

	public InventoryItem selectedItem { get; private set; }

	public event Action<InventoryItem, bool> OnItemAdded;
	public event Action<InventoryItem> OnItemRemoved;
	public event Action<InventoryItem> OnItemSelected;
	public event Action<InventoryItem> OnItemDeselected;
	public event Action OnWrongItemCombineComplete;

	public static InventoryManager instance { get; private set; }

	void Awake () {
		instance = this;
	}

	InventoryItem GetItem (string key) {
		return database.items.Find(i => i.nameLocalisationKey == key);
	}

	/// <summary>
	/// An item already owned is not added twice.
	/// </summary>
	public void AddItemByName (string key, bool firstTime) {
		InventoryItem item = GetItem(key);
		if (item == null) {
			Debug.LogError("No inventory item " + key);
			return;
		}
		if (ownedItems.Contains(item)) {
			return;
		}
		ownedItems.Add(item);
		if (OnItemAdded != null) {
			OnItemAdded(item, firstTime);
		}
	}

	/// <summary>
	/// A selected item is deselected before it goes.
	/// </summary>
	public void RemoveItemByName (string key) {
		InventoryItem item = ownedItems.Find(i => i.nameLocalisationKey == key);
		if (item == null) {
			return;
		}
		if (selectedItem == item) {
			DeselectItem();
		}
		ownedItems.Remove(item);
		if (OnItemRemoved != null) {
			OnItemRemoved(item);
		}
	}

	public bool IsItemOwnedByName (string key) {
		return ownedItems.Exists(i => i.nameLocalisationKey == key);
	}

	public bool IsItemSelected (string key) {
		return selectedItem != null && selectedItem.nameLocalisationKey == key;
	}

	/// <summary>
	/// Selecting another item deselects the one held.
	/// </summary>
	public void SelectItem (string key) {
		InventoryItem item = GetItem(key);
		if (item == null) {
			return;
		}
		if (selectedItem != null && selectedItem != item) {
			DeselectItem();
		}
		selectedItem = item;
		if (OnItemSelected != null) {
			OnItemSelected(item);
		}
	}

	/// <summary>
	/// Cleared before the event, so its listeners see nothing selected.
	/// </summary>
	public void DeselectItem () {
		InventoryItem item = selectedItem;
		if (item == null) {
			return;
		}
		selectedItem = null;
		if (OnItemDeselected != null) {
			OnItemDeselected(item);
		}
	}

	/// <summary>
	/// An item used once is used up.
	/// </summary>
	public void ItemUsed (InventoryItem item) {
		if (item.typeOfUse == InventoryItem.TypeOfUse.Once) {
			RemoveItemByName(item.nameLocalisationKey);
		}
	}

	/// <summary>
	/// Two items that go together play their conversation, then both count as used and the created
	/// item comes. Others play their own wrong-combination conversation, or else the interactive
	/// character says a default line of the dragged item, and then OnWrongItemCombineComplete.
	/// </summary>
	public void CombineItems (string keyA, string keyB) {
		InventoryCombine combination;
		if (database.CanBeCombined(keyA, keyB, out combination)) {
			ConversationTimelineManager.instance.RunConversation(combination.onCombineConversation, () => {
				ItemUsed(GetItem(keyA));
				ItemUsed(GetItem(keyB));
				if (combination.createsNewItem) {
					AddItemByName(combination.createdItemKey, true);
				}
			});
			return;
		}
		Conversation conversation;
		if (database.UniqueResponseForWrongCombine(keyA, keyB, out conversation)) {
			ConversationTimelineManager.instance.RunConversation(conversation, WrongCombineComplete);
			return;
		}
		List<Dialogue> lines = GetItem(keyA).defaultUseDialogue;
		if (lines.Count == 0) {
			WrongCombineComplete();
			return;
		}
		Character character = CharacterManager.instance.interactiveCharacter;
		SpeakCharacterAction action = new SpeakCharacterAction(character, lines.GetRandom());
		action.onDoneEvent += WrongCombineComplete;
		character.stateMachine.RunAction(action);
	}

	void WrongCombineComplete () {
		if (OnWrongItemCombineComplete != null) {
			OnWrongItemCombineComplete();
		}
	}

	protected override void DeserialiseTokens (string[] tokens) {
		foreach (string key in tokens) {
			if (key.Length > 0) {
				AddItemByName(key, false);
			}
		}
	}

	public override string GetSerialisedString () {
		return string.Join(serialisationSeparator.ToString(), ownedItems.ConvertAll(i => i.nameLocalisationKey).ToArray());
	}

	public override bool IsSingleInstance { get { return true; } }
}
