/*
 * A draggable head part that snaps onto mount points when dropped. While held, it shows its
 * dragged mapping. Trigger contact with a tagged mount point that the shared panel still lets it
 * claim marks that point as the drop candidate. Each mount switches the enabled sprite, the active
 * collider and the panel depth to those of the matching mapping. Releasing on a claimable point
 * mounts the part there, claims the point, plays the put sound and starts a random placement line.
 */
using UnityEngine;
using System.Linq;
using System;

[RequireComponent(typeof(UIPanel))]
public class DeadHeadPart : UIDragDropItem {
	private const string mountTag = "DeadHeadMountPoint";
	public const string draggedName = "Dragged";
	
	[Serializable]
	public class MountSpriteMapping {
		public UI2DSprite sprite;
		public string mountName;
		public Dialogue[] dialogueOnPlacement;
		public int depth;
	}

	/// <summary>
	/// Holds the name of the current mount point, or draggedName while held or unplaced.
	/// CorrectlyMounted compares this value with correctMappings.
	/// </summary>
	public string MountedTo = draggedName;
	
	private Transform mountPoint;

	public MountSpriteMapping[] mappings;
	
	public string[] correctMappings;
	
	private UI2DSprite currentSprite;
	private MountSpriteMapping currentMapping;
	private UIPanel partPanel;
	private int defaultDepth;
	private Vector3 dragStartPosition;
	private string dragStartMount;
	
	private Collider activeCollider;
	
	private void Awake() {
		partPanel = GetComponent<UIPanel>();
	}
	
	protected override void Start() {
		base.Start();
	}
	
	public bool CorrectlyMounted {
		get {
			foreach(string mapping in correctMappings) {
				if(mapping == MountedTo)
					return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Only mount points the panel still allows to be claimed are remembered. Leaving any
	/// mount-tagged trigger clears the candidate.
	/// </summary>
	private void OnTriggerStay(Collider collider) {
		if(collider.CompareTag(mountTag) && InventoryGUIDeadHeadPanel.instance.CanClaimMountPoint(collider.name))
			mountPoint = collider.transform;
	}
	
	private void OnTriggerExit(Collider collider) {
		if(collider.CompareTag(mountTag))
			mountPoint = null;
	}
	
	public void Mount(string mountName) {
		if(currentSprite != null)
			currentSprite.enabled = false;
		// First throws when no mapping has this name, so every mount name used, including
		// draggedName, needs its own mapping.
		currentMapping = mappings.First(m => m.mountName == mountName);
		currentSprite = currentMapping.sprite;
		currentSprite.enabled = true;
		if(activeCollider != null)
			activeCollider.enabled = false;
		MountedTo = mountName;
		if(partPanel == null)
			partPanel = GetComponent<UIPanel>();
		partPanel.depth = currentMapping.depth;
		activeCollider = currentSprite.collider;
		activeCollider.enabled = true;
	}
	
	/// <summary>
	/// Frees the old mount point before the drag so another part can take it. The starting mount
	/// and position are saved so a rejected drop can return there.
	/// </summary>
	protected override void OnDragDropStart() {
		dragStartMount = MountedTo;
		if(MountedTo != draggedName) {
			InventoryGUIDeadHeadPanel.instance.ReleaseMountPoint(MountedTo);
			InventoryGUIDeadHeadPanel.instance.takeSound.Play();
		}
		dragStartPosition = this.transform.position;
		partPanel.depth = 30;
		MountedTo = draggedName;
		base.OnDragDropStart();
		Mount(draggedName);
	}
	
	protected override void OnDragDropRelease (GameObject surface) {
		base.OnDragDropRelease(surface);
		// There are three outcomes. A claimable point mounts the part there. A point that can no
		// longer be claimed sends the part back to its drag start. No point leaves it in the
		// dragged state.
		if(mountPoint != null && InventoryGUIDeadHeadPanel.instance.CanClaimMountPoint(mountPoint.name)) {
			this.transform.position = mountPoint.position;
			Mount(mountPoint.name);
			InventoryGUIDeadHeadPanel.instance.ClaimMountPoint(mountPoint.name);
			InventoryGUIDeadHeadPanel.instance.putSound.Play();
			// Integer Random.Range excludes its upper bound, so any index can be picked. The
			// placement dialogue list needs at least one entry.
			Dialogue dialogue = currentMapping.dialogueOnPlacement[UnityEngine.Random.Range(0, currentMapping.dialogueOnPlacement.Length)];
			CharacterManager.instance.interactiveCharacter.RunDialogue(dialogue);
		} else if(mountPoint != null) {
			this.transform.position = dragStartPosition;
			Mount(dragStartMount);
			InventoryGUIDeadHeadPanel.instance.ClaimMountPoint(dragStartMount);
			InventoryGUIDeadHeadPanel.instance.putSound.Play();
		} else
			Mount(draggedName);
	}
}
