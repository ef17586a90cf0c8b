/*
 * Swings this object about Z between its starting angle and openingAngle, using linear DOTween
 * rotations that last openingSpeed seconds. Start must run before OpenDoor or CloseDoor, because
 * it caches the transform and the original Z angle.
 */
using UnityEngine;
using DG.Tweening;

public class DoorWay : MonoBehaviour
{

	public float openingAngle;
	public float openingSpeed = 0.3f;
	private Transform thisTransform;
	private float originalRotationZ;

	// Use this for initialization
	void Start ()
	{
		//Save origin rotation z
		thisTransform = transform;
		originalRotationZ = thisTransform.rotation.eulerAngles.z;
	}

	public void OpenDoor()
	{
		Vector3 newRotation =  new Vector3(transform.rotation.eulerAngles.x,transform.rotation.eulerAngles.y, openingAngle);
		// X and Y keep their current Euler values, so only Z turns, and RotateMode.Fast takes the
		// shortest way round.
		thisTransform.DORotate(newRotation, openingSpeed, RotateMode.Fast).SetEase(Ease.Linear);
	}
	public void CloseDoor()
	{
		Vector3 newRotation =  new Vector3(transform.rotation.eulerAngles.x,transform.rotation.eulerAngles.y, originalRotationZ);
		// Closing targets the Z cached in Start, so a door opened twice still returns to its
		// starting angle.
		thisTransform.DORotate(newRotation, openingSpeed, RotateMode.Fast).SetEase(Ease.Linear);
	}
	
	
}
