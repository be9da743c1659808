/*
 * When the chase fails, swaps the running sprite for the failure sprite and moves the hit sprite
 * far away; it subscribes to that event in Start.
 */
using UnityEngine;

public class ChaseChangeSpriteOnFailure : MonoBehaviour
{
	public GameObject runSprite;
	public GameObject failSprite;
	public GameObject hitSpriteToDisplace;
	
	void Start ()
	{
		ChaseProgressManager.instance.onChaseFailed += OnFailure;
	}
	
	void OnFailure()
	{
		runSprite.SetActive(false);
		failSprite.SetActive(true);
		
		hitSpriteToDisplace.transform.position = new Vector3(99999, 999999, 99999);
	}
}
