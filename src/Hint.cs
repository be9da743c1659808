/*
 * Shows a GUI widget tied to a world position, fading it in on Activate and out on Deactivate.
 * Activate creates the touch prefab under the tagged UI root, caches the main and UI cameras, and
 * places the widget once through UpdateScreenPos. UpdateScreenPos maps the world point to GUI
 * units centred on the screen, or uses a fixed GUI position instead. The activated flag is
 * serialised, so Start reactivates a hint that was saved while shown. With hideInventory set, a
 * hide-counter token keeps the inventory hidden from Activate until Deactivate.
 */
using UnityEngine;
using System.Collections;

public class Hint : SerialisationBehaviour
{
	public AnimationCurve fadeCurveIn;
	public AnimationCurve fadeCurveOut;
	public UIWidget hintPrefabTouch;
	public UIWidget hintPrefabMouse;
	public bool placeInGuiSpace;
	public bool topAnchoredInGUISpace;
    public bool topCenteredInGUISpace;
	public Vector2 positionInGuiSpace;
    public bool hideInventory = false;
    private UIWidget widget;
	private bool activated;
	private float guiHeight;
    private Camera camera;
    private Camera guiCamera;
    private TokenCounter.Token inventoryHideToken;

    private void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(transform.position, 0.1f);
	}
	
	new private void Start()
	{
		base.Start();
		if(activated)
		{
			Activate();
		}
	}

	public void Activate()
	{
		GameObject root = GameObject.FindGameObjectWithTag("UIRoot");
		// The root's manualHeight is the GUI height in units; GUI width is derived from it using
		// the UI camera's aspect.
		guiHeight = root.GetComponent<UIRoot>().manualHeight;
		
		// The touch prefab is always used; hintPrefabMouse plays no part here. The widget of an
		// earlier activation is replaced.
		if(widget != null)
			Destroy(widget.gameObject);
		GameObject w = NGUITools.AddChild(root, hintPrefabTouch.gameObject);

        widget = w.GetComponent<UIWidget>();
		widget.gameObject.layer = 20;

        camera = GameObject.FindGameObjectWithTag("MainCamera").camera;
		guiCamera = GameObject.FindGameObjectWithTag("UICamera").camera;
        if(hideInventory)
        {
            inventoryHideToken = InventoryGUI.instance.AddHideCounter();
        }

 		activated = true;
		UpdateScreenPos();
		StartCoroutine(Fade(fadeCurveIn));
	}
	private void UpdateScreenPos()
	{
		//project hint position into GUI space
        Vector3 viewportPos;
        viewportPos = camera.WorldToViewportPoint(transform.position);
        Vector2 screenPos;
        screenPos = new Vector2();
        // Maps viewport coordinates through the camera's rect, giving a fraction of the whole
        // screen.
        screenPos.x = (camera.rect.x + (camera.rect.width * viewportPos.x));
        screenPos.y = (camera.rect.y + (camera.rect.height * viewportPos.y));
        float guiWidth = guiCamera.aspect * guiHeight;

        Vector3 guiPos;
        guiPos = new Vector3();
        // Moves the origin to the screen centre. With guiHeight 720 and aspect 16/9, guiWidth is
        // 1280, so a screen fraction of 0.75 lands at 960 - 640 = 320.
        guiPos.x = screenPos.x * guiWidth - guiWidth * 0.5f;
        guiPos.y = screenPos.y * guiHeight - guiHeight * 0.5f;

        //override with a fixed position in GUI space
		if(placeInGuiSpace)
		{
			guiPos.x = (positionInGuiSpace.x - guiWidth * 0.5f);
            if(topCenteredInGUISpace)
            {
                // Centring overrides any x and puts the widget at the horizontal middle.
                guiPos.x = 0f;
            }

			if(!topAnchoredInGUISpace)
			{
				guiPos.y = positionInGuiSpace.y - guiHeight * 0.5f;
			}
			else
			{
				// When top anchored, y is an offset from the top edge, so a negative
				// positionInGuiSpace.y moves the widget down from it.
				guiPos.y = positionInGuiSpace.y + guiHeight * 0.5f;
			}
		}
		widget.transform.localPosition = guiPos;
	}
	
	public void Deactivate()
	{
	    if(hideInventory)
        {
            InventoryGUI.instance.RemoveHideCounter(inventoryHideToken);
        }
        activated = false;
		StartCoroutine(Fade(fadeCurveOut));
	}
	
	private IEnumerator Fade(AnimationCurve curve)
	{
		// Samples the curve across its key range from 0 to its last time, setting the widget alpha
		// at each step.
		yield return StartCoroutine(pTween.To(curve.lastTime(), 0, curve.lastTime(), t => widget.alpha = curve.Evaluate(t)));
	}

	protected override void DeserialiseTokens (string[] tokens)
	{
		// Only the flag is restored here; Start then rebuilds the widget from it.
		activated = SerialisationUtility.DeserialiseBool (tokens [0]);
	}

	public override string GetSerialisedString ()
	{
		return SerialisationUtility.Serialise (activated);
	}

	public override bool IsSingleInstance 
	{
		get
		{
			return false;
		}
	}
}
