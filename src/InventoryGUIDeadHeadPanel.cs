/*
 * Runs the head-assembly panel: a set of DeadHeadPart objects, named mount points they can claim,
 * and open and close hooks. Opening takes a hide token from InventoryGUI and a disable token from
 * HighlightManager, and Close returns both. A part counts as owned while its GameObject is active.
 * Save data stores each part's active flag, local position and mount name.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class InventoryGUIDeadHeadPanel : SerialisationBehaviour {

	public DeadHeadPart[] headParts;
	public GameObject head;
	public List<Transform> mountPoints;
	/// <summary>
	/// The subset of mountPoints currently taken, matched by name; claiming a name twice adds it
	/// twice, and each release removes one entry.
	/// </summary>
	private List<Transform> usedMountPoints = new List<Transform>();

	public SoundSource takeSound;
	public SoundSource putSound;

	public UIPanel panel;

	public static InventoryGUIDeadHeadPanel instance { get; private set; }

	public event Action onClose;

	void Awake () {
		instance = this;
	}

	public bool CanClaimMountPoint (string mountName) {
		Transform t = usedMountPoints.Find(i => i.name == mountName);
		if (t == null) {
			return true;
		}
		return false;
	}

	public void ClaimMountPoint (string mountName) {
		// An unknown name adds nothing, but the widgets are still re-sorted.
		Transform t = mountPoints.Find(i => i.name == mountName);
		if (t != null) {
			usedMountPoints.Add(t);
		}
		panel.SortWidgets();
	}

	public void ReleaseMountPoint (string mountName) {
		Transform t = usedMountPoints.Find(i => i.name == mountName);
		if (t != null) {
			usedMountPoints.Remove(t);
		}
	}

	public bool HasBodyPart (int index) {
		return headParts[index].gameObject.activeSelf;
	}

	public void GiveBodyPart (int index) {
		headParts[index].gameObject.SetActive(true);
		// Mounts at DeadHeadPart.draggedName, a static value shared by all parts.
		headParts[index].Mount(DeadHeadPart.draggedName);
	}

	TokenCounter.Token disableInventoryToken;
	TokenCounter.Token disableHighlightsToken;

	public void Open () {
		head.SetActive(true);
		print ("calls");
		// The null check keeps repeated Open calls from taking more tokens than Close gives back.
		if (disableInventoryToken == null) {
			disableInventoryToken = InventoryGUI.instance.AddHideCounter();
			disableHighlightsToken = HighlightManager.instance.AddDisableToken();
		}
	}

	public void Close () {
		head.SetActive(false);
		InventoryGUI.instance.RemoveHideCounter(disableInventoryToken);
		HighlightManager.instance.RemoveDisableToken(disableHighlightsToken);
		disableInventoryToken = null;
		disableHighlightsToken = null;
		if (onClose != null) {
			onClose();
		}
	}

	/// <summary>
	/// True only when every part reports CorrectlyMounted; with no parts it is true.
	/// </summary>
	public bool CorrectlyAssembled {
		get {
			bool correctlyAssembled = true;
			foreach (DeadHeadPart part in headParts) {
				if (!part.CorrectlyMounted) {
					correctlyAssembled = false;
				}
			}
			return correctlyAssembled;
		}
	}

	public bool HasAllParts {
		get {
			bool hasAllParts = true;
			foreach (DeadHeadPart part in headParts) {
				if (!part.gameObject.activeSelf) {
					hasAllParts = false;
				}
			}
			return hasAllParts;
		}
	}

	protected override void DeserialiseTokens (string[] tokens) {
		// Each part uses three tokens: active flag, local position and mount name. For example,
		// with two parts the second part reads tokens 3 to 5.
		int tokenIndex = 0;
		int tokenStep = 3;

		foreach (DeadHeadPart headPart in headParts) {

			bool active = SerialisationUtility.DeserialiseBool(tokens[tokenIndex]);
			headPart.gameObject.SetActive(active);

			// An inactive part still consumes its three tokens, but its position and mount are
			// left unchanged and no mount point is claimed.
			if (active) {
				headPart.transform.localPosition = SerialisationUtility.DeserialiseVector3(tokens[tokenIndex + 1]);
				headPart.Mount(tokens[tokenIndex + 2]);
				ClaimMountPoint(headPart.MountedTo);
			}

			tokenIndex += tokenStep;
		}
	}

	/// <summary>
	/// Writes the same three fields per part in headParts order, each followed by the separator,
	/// which is the layout DeserialiseTokens reads.
	/// </summary>
	public override string GetSerialisedString () {
		string serialised = "";

		foreach (DeadHeadPart headPart in headParts) {

			serialised += SerialisationUtility.Serialise(headPart.gameObject.activeSelf);
			serialised += serialisationSeparator;

			serialised += SerialisationUtility.Serialise(headPart.transform.localPosition);
			serialised += serialisationSeparator;

			serialised += headPart.MountedTo;
			serialised += serialisationSeparator;

		}

		return serialised;
	}

	public override bool IsSingleInstance { get { return true; } }
}
