/*
 * Creates a persistent object that carries the failure count across scene loads; GetMessage
 * returns the latest one, or null before any has been created.
 */
using UnityEngine;

public class ChaseFailureMessage : MonoBehaviour
{
	public int timesFailed;
	
	static ChaseFailureMessage message;
	
	public static void CreateMessage (int timesFailed)
	{
		GameObject go = new GameObject ("ChaseFailureMessage");
		message = go.AddComponent<ChaseFailureMessage> ();
		message.timesFailed = timesFailed;
		GameObject.DontDestroyOnLoad (go);
	}
	
	public static ChaseFailureMessage GetMessage ()
	{
		return message;
	}
}
