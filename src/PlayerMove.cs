/*
 * Drives a bike through a CharacterController and counts its laps. Each frame Update reads input,
 * which is the keyboard or, on Android, touch and tilt, and steps curSpeed up or down. It then
 * turns the bike, eases its roll toward a bank angle and moves it forward. OnTriggerEnter keeps
 * the checkDirection stack, which Start seeds with a 0 sentinel, to decide whether crossing Finish
 * completes a lap. It reads totalLaps from the SceneController object, and on the last lap it adds
 * the bike to FinishLine.finishPosition and sets disableControll, after which Update lets the bike
 * slow down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerMove : MonoBehaviour
{
	public Stack<int> checkDirection;
	public float moveFactor = 0.9f;
	public int maxSpeed = 150;
	public float curSpeed;
	public int rotateSpeed = 1;
	public int curLap;
	public bool checkDir;
	public bool raceEnded;
	public bool disableControll;
	private Vector3 moveDirection;
	private CollisionFlags collisionFlags;

	public CharacterController controller;
	public float upSpeed;
	public BoxCollider bc;

	public void Start()
	{
		// Overrides the inspector value of 150, so the top value of curSpeed here is 5.
		maxSpeed = 5;
		curLap = 1;
		checkDirection = new Stack<int>();
		// The 0 at the bottom marks a fresh lap, and OnTriggerEnter tests for it before counting a
		// lap.
		checkDirection.Push(0);
		checkDir = true;
		raceEnded = false;
		disableControll = false;
		upSpeed = 0.1f;
	}

	public void Update()
	{
		Vector3 tempDir = transform.TransformDirection(Vector3.forward);

		tempDir.y = 0;
		tempDir = tempDir.normalized;
		Vector3 bikeRightDirection = new Vector3(tempDir.z, 0, -tempDir.x);

		float rot = 0;
		moveDirection = tempDir;

		float strafe = 0;
		if (Application.platform != RuntimePlatform.Android)
		{
			strafe = Input.GetAxis("Horizontal") * 1.5f * moveFactor * Time.deltaTime;

			if (disableControll == true)
			{
				if (curSpeed > 0)
					curSpeed -= 0.05f;
			}
			else
			{
				// Speed changes by a fixed step per frame, not scaled by Time.deltaTime, so
				// holding forward takes 250 frames to go from 0 to 5 at 0.02 per frame.
				if (Input.GetKey("w") || Input.GetKey(KeyCode.UpArrow))
				{
					if (this.gameObject.audio.isPlaying == false)
						this.gameObject.audio.Play(500);

					if (curSpeed < maxSpeed)
					{
						curSpeed += 0.02f;
					}
				}
				else if (Input.GetKey("s") || Input.GetKey(KeyCode.DownArrow))
				{
					this.gameObject.audio.Stop();

					// Nothing stops this at zero, so holding brake drives curSpeed negative and
					// the bike reverses, down to -maxSpeed.
					if (curSpeed > -maxSpeed)
						curSpeed -= 0.05f;
				}
				else
				{
					// While coasting, a speed above 0.05 drops by 0.01 per frame. Anything else,
					// including reverse speed, snaps to 0.
					if (curSpeed > 0.05f)
					{
						this.gameObject.audio.Stop();
						curSpeed -= 0.01f;
					}
					else
					{
						this.gameObject.audio.Stop();
						curSpeed = 0;
					}
				}
			}
			rot = Input.GetAxis("Horizontal") * -45;
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			strafe = Input.acceleration.x * 5 * moveFactor * Time.deltaTime;

			if (disableControll == true)
			{
				if (curSpeed > 0)
					curSpeed -= 0.05f;
			}
			else if (Input.touchCount >= 1)
			{
				if (this.gameObject.audio.isPlaying == false)
					this.gameObject.audio.Play(500);
				if (curSpeed < maxSpeed)
					curSpeed += 0.2f;
			}
			else
			{
				if (curSpeed > 0.05f)
				{
					curSpeed -= 0.1f;
				}
				else
				{
					curSpeed = 0;
				}
			}
			rot = Input.acceleration.x * 1.5f * -45;
		}

		// Turns speed into distance for this frame: curSpeed 5 with moveFactor 0.9 gives 9 units
		// per second.
		float speed = curSpeed * moveFactor * 2 * Time.deltaTime;

		//rotate
		controller.transform.RotateAround(Vector3.up, strafe);

		//bank bike
		float sharpness = 2.0f;

		Vector3 tmp = controller.transform.rotation.eulerAngles;
		// Keeps pitch and yaw and replaces roll with rot, so full right input gives -45 degrees of
		// bank.
		Quaternion terrainRotation = Quaternion.Euler(tmp.x, tmp.y, rot);
		controller.transform.rotation = Quaternion.Slerp(transform.rotation, terrainRotation, sharpness * Time.deltaTime);

		// The extra 0.1 downward each frame keeps the controller pressed onto the ground, so the
		// stored flags can report CollidedBelow to IsGrounded.
		collisionFlags = controller.Move(speed * tempDir + Vector3.down * 0.1f);
	}

	public void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (hit.moveDirection.y > 0.1f)
		{
		}
	}

	public bool IsGrounded()
	{
		return (collisionFlags & CollisionFlags.CollidedBelow) != 0;
	}

	public void OnTriggerEnter(Collider c)
	{
		if (c.CompareTag("checkDir") == true)
		{
			checkDirection.Push(1);
		}
		else if (c.CompareTag("Finish") == true)
		{
			SceneController ctrl = (SceneController)GameObject.Find("SceneController").GetComponent(typeof(SceneController));

			// A lap counts only when exactly one checkDir trigger was entered since the last
			// reset. For example, [0,1] pops to [0] and passes the test below, while [0,1,1] pops
			// to [0,1] with Count 2 and goes to the reset.
			if (checkDirection.Peek() == 1)
			{
				checkDirection.Pop();

				if (checkDirection.Peek() == 1)
					checkDir = true;
			}
			else
			{
				// Crossing Finish without a checkpoint sets checkDir false until the reset below.
				checkDirection.Push(2);
				checkDir = false;
			}
			if (checkDirection.Count == 1 && checkDirection.Peek() == 0 && checkDir)
			{
				if (curLap < ctrl.totalLaps)
				{
					curLap++;
				}
				else
				{
					// Once raceEnded is set, later crossings skip the Add, so the bike goes into
					// finishPosition only once.
					if (raceEnded == false)
					{
						FinishLine fl = (FinishLine)GameObject.FindGameObjectWithTag("Finish").GetComponent(typeof(FinishLine));
						fl.finishPosition.Add(this.gameObject);
					}
					disableControll = true;
					raceEnded = true;
				}
			}
			else
			{
				Debug.Log("Race not completed, Lap No: " + curLap);
				// Every crossing that does not count starts a fresh stack, so the next lap needs a
				// checkpoint again.
				checkDirection = new Stack<int>();
				checkDirection.Push(0);
				checkDir = true;
			}
		}
	}
}
