/*
 * Turns mouse or touch input into messages sent up the hierarchy of the object under the pointer:
 * OnTouchStart, OnSwipe, OnTouchEnd, OnTouchHold, OnTouchHoldWorldPos and OnCircularSwipe. Each
 * Update first lets a press skip a pausing dialogue and handles hold-to-highlight. It then stops
 * if the pointer is over GUI or input is disabled. A press picks an object with a 2D ray, and
 * dragging feeds a circular swipe detector that tracks which of eight directions around the picked
 * object the pointer lies in. Touch positions and the drag delta are static so SwipeAllignment
 * works without an instance.
 */
using UnityEngine;

public class TouchManager : SerialisationBehaviour
{
	/// <summary>
	/// A dot product above 0.95 means the pointer is within about 18 degrees of a neighbouring
	/// wheel direction, which counts as one tick.
	/// </summary>
	private const float circularSwipeTickSensitivity = 0.95f;

	private Transform currentPickedObject;

	private static Vector3 startTouchPosition;
	private static Vector3 currentTouchPosition;
	private Vector3 lastTouchPosition;
	private static Vector3 deltaTouch;
    public LayerMask guiMask;
	public LayerMask mask;

	public Transform lastPickedObject {get; private set;}
	public static TouchManager instance {get; private set;}
	
	public bool inputEnabled = true;
	/// <summary>
	/// Input counts as disabled while the flag is off or any token is held in this counter.
	/// </summary>
	public TokenCounter disabledTokenCounter = new TokenCounter();
    public bool InputDisabled {
        get {
            return !inputEnabled || !disabledTokenCounter.Empty;
        }
    }

    /// <summary>
    /// Eight unit vectors in 45 degree steps, counterclockwise from +x, so index + 1 is the next
    /// counterclockwise direction.
    /// </summary>
    private Vector3[] directionWheel = new Vector3[] {
		new Vector3(1, 0, 0),
		(new Vector3(1, 1, 0)).normalized,
		new Vector3(0, 1, 0),
		(new Vector3(-1, 1, 0)).normalized,
		(new Vector3(-1, 0, 0)).normalized,
		(new Vector3(-1, -1, 0)).normalized,
		new Vector3(0, -1, 0),
		(new Vector3(1, -1, 0)).normalized};
	
	/// <summary>
	/// -1 means no circular tracking is active.
	/// </summary>
	private int currentClosestDirection = -1;

	/// <summary>
	/// Set to 4 (half the wheel) in Awake; OnCircularSwipe is sent only once the tick count has
	/// reached this value in either direction.
	/// </summary>
	private int circularSwipeDirectionThreshold;

	/// <summary>
	/// Positive values count counterclockwise ticks and negative values count clockwise ones;
	/// reversing direction walks the count back toward zero before messages resume the other way.
	/// </summary>
	private int circularSwipeCounter = 0;
	
	private bool HoldDown = false;
	
	private int adjacentCounterClockwiseDirection;
	private int adjacentClockwiseDirection;
	

	private void Awake()
	{
		instance = this;
		circularSwipeDirectionThreshold = directionWheel.Length/2;
	}
	
	private void OnDrawGizmos()
	{
		if (currentPickedObject != null) {
			for (int i = 0; i < directionWheel.Length; i++) {
				if (i == currentClosestDirection) Gizmos.color = Color.red;
				else if (i == adjacentClockwiseDirection || i == adjacentCounterClockwiseDirection) Gizmos.color = Color.blue;
				else Gizmos.color = Color.white;
				Gizmos.DrawLine(currentPickedObject.position, currentPickedObject.position + directionWheel[i]*6);
			}
			Gizmos.DrawLine(currentPickedObject.position, currentTouchPosition);
			Gizmos.DrawLine(Camera.main.transform.position, currentTouchPosition);
		}
	}
	
	/// <summary>
	/// Picks the wheel direction with the largest positive dot product; if none is positive, for
	/// example when the pointer sits exactly on the object, currentClosestDirection keeps its
	/// previous value.
	/// </summary>
	private void CircularDetectionStart()
	{
		Vector3 direction = currentTouchPosition - currentPickedObject.position;
		direction.z = 0;
		direction.Normalize();
		
		float closest = 0;
		
		for (int i = 0; i < directionWheel.Length; i++) {
			if (Vector3.Dot (direction, directionWheel[i]) > closest) {
				closest = Vector3.Dot (direction, directionWheel[i]);
				currentClosestDirection = i;
			}
		}
	}
	
	private void CircularrSwipeEnd()
	{
		currentClosestDirection = -1;
		circularSwipeCounter = 0;
	}

	private void CircularSwipeUpdate()
	{		
        Vector3 direction = currentTouchPosition - currentPickedObject.position;
        direction.z = 0;
        direction.Normalize();

		// Wraps around the wheel, so index 0's clockwise neighbour is 7 and index 7's
		// counterclockwise neighbour is 0.
		if (currentClosestDirection == 0) {
			adjacentCounterClockwiseDirection = 1;
			adjacentClockwiseDirection = directionWheel.Length-1;
		} else if (currentClosestDirection == directionWheel.Length-1) {
			adjacentCounterClockwiseDirection = 0;
			adjacentClockwiseDirection = currentClosestDirection-1;
		} else {
			adjacentClockwiseDirection = currentClosestDirection-1;
			adjacentCounterClockwiseDirection = currentClosestDirection+1;
		}
		
		// Example: closest is 2 (up) and the pointer moves to the upper left, so the dot with
		// index 3 passes 0.95, 3 becomes closest and the count rises. The count is checked before
		// it is incremented, so the fifth straight tick is the first to send a message.
		if (Vector3.Dot (direction, directionWheel[adjacentCounterClockwiseDirection]) > circularSwipeTickSensitivity) {
			currentClosestDirection = adjacentCounterClockwiseDirection;
			if (circularSwipeCounter >= circularSwipeDirectionThreshold) {
				currentPickedObject.SendMessageUpwards("OnCircularSwipe", new OnCircularSwipeData (deltaTouch.magnitude, OnCircularSwipeData.SwipeDirection.counterClockwise), SendMessageOptions.DontRequireReceiver);
			}
            circularSwipeCounter++;
		} else if (Vector3.Dot (direction, directionWheel[adjacentClockwiseDirection]) > circularSwipeTickSensitivity) {
			currentClosestDirection = adjacentClockwiseDirection;
			if (circularSwipeCounter <= -circularSwipeDirectionThreshold) {
				currentPickedObject.SendMessageUpwards("OnCircularSwipe", new OnCircularSwipeData (deltaTouch.magnitude, OnCircularSwipeData.SwipeDirection.clockwise), SendMessageOptions.DontRequireReceiver);
			}
            circularSwipeCounter--;
		}
	}
	
	private float timeTouchHeld = 0;
	private bool triggeredHighlightShow = false;

    private void Update()
    {
        //fast continue dialogue
        if (Input.GetMouseButtonDown(0) && DialogueManager.instance.IsRunningDialouge && !DialogueManager.instance.DialogueNotPausingGame) {
            DialogueManager.instance.Interrupt();
            return;
        }
        
		// On release after highlights were shown they are hidden; otherwise the hold timer resets
		// whenever the button isn't held.
		if (Input.GetMouseButtonUp(0) && triggeredHighlightShow) {
			if (triggeredHighlightShow) {
				HighlightManager.instance.HideAllInteractHighlights ();
				triggeredHighlightShow = false;
			}
		}
		else if (!Input.GetMouseButton(0)) {
			timeTouchHeld = 0;
		}
		
		// Needs an object tagged "UICamera"; a hit on guiMask ends the frame before the
		// input-disabled check, so GUI clicks never reach world objects.
		Ray r2 = GameObject.FindGameObjectWithTag("UICamera").camera.ScreenPointToRay (Input.mousePosition);
        if (Physics.Raycast(r2, Mathf.Infinity, guiMask)) {
            return;
        }
        
		if (!inputEnabled || !disabledTokenCounter.Empty) {
			return;
		}
		
		if (Input.GetMouseButton(0)) {
			// Dividing by timeScale gives roughly unscaled seconds, so slow motion doesn't
			// lengthen the hold needed.
			timeTouchHeld += Time.deltaTime/Time.timeScale;
		    if (timeTouchHeld > highlightInteractionTimeTreshold && !triggeredHighlightShow) {
				HighlightManager.instance.ShowAllInteractHighlights ();
				triggeredHighlightShow = true;
			}
		}

        // Once highlights are triggered, every held frame is handled as a fresh press, so
        // OnTouchStart repeats and no OnSwipe is sent until release.
        if (Input.GetMouseButtonDown(0) || (triggeredHighlightShow && Input.GetMouseButton(0))) {
            Ray r1 = Camera.main.ScreenPointToRay(Input.mousePosition);
            
            RaycastHit2D hit = Physics2D.GetRayIntersection(r1, Mathf.Infinity, mask);
            if (hit.collider != null) {//if we are hitting something
                currentPickedObject = hit.collider.transform;
                // Converts at 10 units in front of the camera, then zeroes z so all touch
                // positions lie on the z=0 plane.
                Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * 10);
                position.z = 0;
                startTouchPosition = position;
                currentTouchPosition = position;
                lastTouchPosition = position;
                currentPickedObject.SendMessageUpwards("OnTouchStart", new OnTapData(position), SendMessageOptions.DontRequireReceiver);
                CircularDetectionStart();
                HoldDown = true;
            }
        } else if (Input.GetMouseButton(0) && currentPickedObject != null) {
            currentTouchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * 10);
            currentTouchPosition.z = 0;

            // deltaTouch is this frame's movement, set before CircularSwipeUpdate so
            // OnCircularSwipe carries this frame's distance; lastTouchPosition is updated only
            // after it.
            deltaTouch = currentTouchPosition-lastTouchPosition;
            CircularSwipeUpdate(); 
            lastTouchPosition = currentTouchPosition;
            
            OnSwipeData swipeData = new OnSwipeData(startTouchPosition, currentTouchPosition, deltaTouch);
            currentPickedObject.SendMessageUpwards("OnSwipe", swipeData, SendMessageOptions.DontRequireReceiver);
            HoldDown = true;
        } else if (Input.GetMouseButtonUp(0) && currentPickedObject != null) {
                Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * 10);
                position.z = 0;
                currentPickedObject.SendMessageUpwards("OnTouchEnd", new OnTapData(position), SendMessageOptions.DontRequireReceiver);
                // lastPickedObject keeps the released object available after currentPickedObject
                // is cleared.
                lastPickedObject = currentPickedObject;
                CircularrSwipeEnd();
                currentPickedObject = null;
                HoldDown = false;
        }
        
        // While held, a 3D raycast with the same mask can replace currentPickedObject, which then
        // gets later swipes; OnTouchHoldWorldPos passes the 3D hit point rather than the z=0
        // position.
        if (HoldDown) {
            Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(r, out hit, 10000, mask)) {
                Debug.DrawRay(hit.point, Vector3.forward * 10);

                currentPickedObject = hit.collider.transform;
                Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * 10);
                position.z = 0;
                currentPickedObject.SendMessageUpwards("OnTouchHold", new OnTapData(position), SendMessageOptions.DontRequireReceiver);
                
                currentPickedObject.SendMessageUpwards("OnTouchHoldWorldPos", new OnTapData(hit.point), SendMessageOptions.DontRequireReceiver);
                
            }
        }
	}

    /// <summary>Should be 1 when swipe is aligned with direction</summary>
	public static float SwipeAllignment(Vector3 direction)
	{
		// Uses the latest frame's drag delta and gives the cosine of the angle: -1 when opposite,
		// and 0 when perpendicular or when there was no movement.
		Vector3 deltaTouchNormalised = deltaTouch.normalized;
		deltaTouchNormalised.z = 0;

		return Vector3.Dot(direction.normalized, deltaTouchNormalised);	
	}
	
	/// <summary>
	/// Seconds of roughly unscaled holding before interaction highlights appear.
	/// </summary>
	public float highlightInteractionTimeTreshold = 1f;

	// SERIALIZATION //////////////////////////////////

	protected override void DeserialiseTokens(string[] tokens) {
		// Only inputEnabled is persisted; tokens in disabledTokenCounter are not saved.
		inputEnabled = SerialisationUtility.DeserialiseBool(tokens[0]);
	}

	public override string GetSerialisedString() {
		return SerialisationUtility.Serialise(inputEnabled);
	}

    public override bool IsSingleInstance {
        get {
            return false;
        }
    }
}
