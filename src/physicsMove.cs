/*
 * Moves a rigidbody only while Up Arrow is held. It sets the velocity to five times the forward
 * direction, turns by changing the local rotation's quaternion y value, and pushes the body down
 * with a force of 10.
 */
using UnityEngine;

[System.Serializable]
public class physicsMove : MonoBehaviour
{
	private float x;
	private float y;
	private float z;
	public Rigidbody rigidB;
	public Vector3 moveDir;
	public float moveSpeed;

	public void Start()
	{
		moveSpeed = 5;
	}

	public void Update()
	{
		moveDir = transform.TransformDirection(Vector3.forward);
		if (Input.GetKey(KeyCode.UpArrow))
		{
			transform.rigidbody.velocity = moveDir * 5;
			// This adds to a raw quaternion value rather than an angle, so each frame's turn is
			// not a fixed number of degrees.
			float tempY = transform.localRotation.y + Input.GetAxis("Horizontal") * 0.08f;

			Quaternion tempQ = transform.localRotation;
			tempQ.y = tempY;
			transform.localRotation = tempQ;
			rigidB.AddForce(Vector3.up * -10);
		}
	}
}
