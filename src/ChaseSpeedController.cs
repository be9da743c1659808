using UnityEngine;

/// <summary>
/// Chase speed: eases up to highestSpeed while the chase runs, and eases down to a stop once the
/// chase has ended (ChaseEndChase destroys the progress manager).
/// </summary>
public class ChaseSpeedController : MonoBehaviour
{
	public static ChaseSpeedController instance { get; private set; }
	
	public float speed = 3.0f;
	public float highestSpeed = 6.0f;
	public float acceleration = 0.5f;
	
	void Awake ()
	{
		instance = this;
	}
	
	void Update ()
	{
		float targetSpeed = ChaseProgressManager.instance != null ? highestSpeed : 0;
		speed = Mathf.MoveTowards (speed, targetSpeed, acceleration * Time.deltaTime);
	}
}
