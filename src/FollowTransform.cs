/*
 * Copies the target's world position onto this object every frame, and also its forward direction
 * when faceForward is set.
 */
using UnityEngine;

[System.Serializable]
public class FollowTransform : MonoBehaviour {

	public Transform targetTransform;
	public bool faceForward = false;
	
	private Transform thisTransform;
	
	public void Start ()
	{
		thisTransform = transform;
	}
	
	public void Update ()
	{
		thisTransform.position= targetTransform.position;
		if(faceForward)
			thisTransform.forward = targetTransform.forward;	
	}
	
	public void Main(){}
}
