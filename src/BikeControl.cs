/*
 * Drives the player's bike in single-player and multiplayer matches. Update turns joystick or
 * keyboard input into the temp torque and steer fields, and FixedUpdate applies them to the wheel
 * colliders and rigidbody. OnGUI draws the camera toggle, bounty, chips and time-trial labels.
 * Damage arrives through Attack, the TakeDamage RPC or ApplyDamage and sets dead; Update then runs
 * a death countdown and ends the match through the NetworkAdmin component. matchType, read in
 * Start, picks the single or multi branch in each callback, and the opening level dialogue keeps
 * play paused until its tween completes and calls StartRace.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

[Serializable]
public class BikeControl : MonoBehaviour
{
	public Joystick joystickCntrl;
	public float buttonWidth;
	public float buttonHeight;
	public GameObject hud;
	public GameObject hud2;
	public GameObject hud3;
	public Texture[] hudTex;
	/// <summary>
	/// Index into hudTex, stepped 0 to 4 every half second by Update, so hudTex needs at least five
	/// entries.
	/// </summary>
	int texNo;
	float timer;
	public WheelCollider frontWheel1;
	public WheelCollider rearWheel1;
	public float comY;
	public float steerAng;
	public float torqueValDef;
	/// <summary>
	/// Equals torqueValDef while speed is below maxVelocity and 0 above it, recomputed each Update.
	/// </summary>
	private float torqueVal;
	public float maxVelocity;
	/// <summary>
	/// These three temp values are written by Update and applied to the wheels in FixedUpdate.
	/// </summary>
	public float tempFwheelTor;
	public float tempRwheelTor;
	public float tempFsteerAngle;
	public float health;
	public GameObject healthBar;
	public GameObject destructionParticle;
	public GameObject netAdmin;
	public bool dead;
	/// <summary>
	/// Seconds of death animation before the match ends; Start sets it to 2.
	/// </summary>
	public float deadTimer;
	public float curDeadTimer;
	public GUISkin guiSkin;
	public bool showOtherPlayer;
	public bool gameOver;
	/// <summary>
	/// Slot 0 shows the opening dialogue and pauses play until StartRace clears it; slot 1 is
	/// cleared by EnemyWave1.
	/// </summary>
	public bool[] UIBoolsLevel1 =  new bool[4];
	public GUISkin objectiveSkin;
	public bool pause;
	public DropShip dropShip;
	public string curDialogue;
	public string[] L1dialaogues =  new String[]{"Eliminate all bikes. Investigate the large vehicle platform picked up by satellite imagery at the following coordinates.", "Scans show the vehicle's armor is resistant to your conventional weaponry. Recommend immediate evacuation back to the extraction point"};
	public Texture2D fadeOutTexture;
	int fadeDir;
	float alpha;
	int drawDepth = -1000;
	String matchType;
	public GameObject speedBargui;
	/// <summary>
	/// Speed bar's starting y scale, used as its full-speed height.
	/// </summary>
	float maxSpeed;
	public GameObject healthBargui;
	float totalHealth;
	/// <summary>
	/// Camera mode, cycled 0, 1, 0 by the GUI button and passed to CamView.
	/// </summary>
	int fpsView;
	public GameObject cam;
	public GameObject destroyedAnimObj;
	int chipsCollected;
	/// <summary>
	/// Horizontal input, reused by FixedUpdate to spin the bike directly at low speed.
	/// </summary>
	float stuckRotation;
	public int bounty;
	public GameObject actionCam;
	public Transform actionCamPos;
	public WheelHit hit1;
	public WheelHit hit2;
	public Texture chipsTex;
	float tempAngSpeed;
	float tempStAng;
	public float levelTime;
	public int pointsNeeded;
	int curPoint;
	bool levelTimerBool;
	public String singleGameMode;
	public GameObject backgroundSound;
	AudioSource engineSound;
	public AudioClip engineClip;
	public bool singleGameOverBool;
	int selWeapon;
	public bool multiWin;
	GameObject endCamera;
	NetworkAdmin adminScript;
	/// <summary>
	/// Starting and maximum health; the bars are scaled against it.
	/// </summary>
	public float multiHealth;

	void Awake ()
	{
		
	}

	/// <summary>
	/// Both modes activate cam and deactivate actionCam and differ only in the clip played; values
	/// other than 0 and 1 change nothing.
	/// </summary>
	void CamView (int fpsView)
	{	
		if (fpsView == 0) {
			cam.SetActive (true);
			actionCam.SetActive (false);
			cam.animation.Play ("singlePlayerFPS");
		} else if (fpsView == 1) {
			cam.SetActive (true);
			actionCam.SetActive (false);
			cam.animation.Play ("singlePlayerTPS");
		}
	}

	void OnGUI ()
	{
		GUI.skin = guiSkin;
		// In multiplayer only the owning client draws anything, so remote bikes add no buttons.
		if (matchType == "Multi") {
			if (networkView.isMine) {
				if (!dead && !adminScript.gameEnd) {
					if (GUI.Button (
						    new Rect (
							    Screen.width * 0.9f,
							    Screen.height * 0.6f,
							    Screen.width * 0.1f,
							    Screen.height * 0.15f),
						    string.Empty, 
						    GUI.skin.customStyles [11])
				   	) {
						// Toggles the view between 0 and 1 before applying it.
						if (fpsView >= 1) {
							fpsView = 0;
						} else {
							fpsView++;
						}
						CamView (fpsView);
					}
				} else if (dead) {
					GUI.Label (new Rect (Screen.width * 0.2f, Screen.height * 0.4f, Screen.width * 0.8f, Screen.height * 0.2f), "YOU HAVE BEEN ELIMINATED");
				}
			}
		} else if (!gameOver && !dead) {
			if (GUI.Button (
				    new Rect (
					    Screen.width * 0.4f,
					    Screen.height * 0.9f,
					    Screen.width * 0.2f,
					    Screen.height * 0.1f),
				    string.Empty, 
				    GUI.skin.customStyles [11])
			    ) {
				if (fpsView >= 1) {
					fpsView = 0;
				} else {
					fpsView++;
				}
				CamView (fpsView);
			}

			GUI.Label (new Rect (Screen.width * 0.8f, Screen.height * 0.1f, Screen.width * 0.3f, Screen.height * 0.05f), "$ " + bounty);

			if (singleGameMode == "TimeTrial") {
				GUI.Label (new Rect (
					    Screen.width * 0.4f,
					    Screen.height * 0.05f,
					    Screen.width * 0.3f,
					    Screen.height * 0.05f),
					("Time: " + Mathf.Round (levelTime) + "sec")
				);
				GUI.Label (new Rect (
					    Screen.width * 0.4f,
					    Screen.height * 0.1f,
					    Screen.width * 0.3f,
					    Screen.height * 0.05f),
					("Points: " + curPoint + "(" + pointsNeeded + ")")
				);
			}
			if (!pause) {
				GUI.skin = guiSkin;
				GUI.Label (new Rect (Screen.width * 0.85f, Screen.height * 0.05f, Screen.width * 0.05f, Screen.height * 0.05f), chipsTex);

				GUI.Label (new Rect (Screen.width * 0.9f, Screen.height * 0.05f, Screen.width * 0.1f, Screen.height * 0.05f), " X " + chipsCollected, GUI.skin.customStyles [10]);
			}
			// While the dialogue flag is set, each GUI pass pauses both this bike and the
			// NetworkAdmin and blacks out the screen.
			if (UIBoolsLevel1[0]) {
				pause = true;
				((NetworkAdmin)netAdmin.GetComponent (typeof(NetworkAdmin))).pause = true;

				GUI.skin = objectiveSkin;
				GUI.Box (new Rect (0, 0, Screen.width, Screen.height), string.Empty);

				// The IsTweening check starts only one tween. It moves curDialogue toward the
				// first dialogue over 8 seconds and calls StartRace when it completes.
				if (!HOTween.IsTweening (this)) {
					HOTween.To (
						this,
						8,
						new TweenParms ().
	Prop ("curDialogue", L1dialaogues [0])
	.OnStepComplete (StartRace));
				}
				GUI.Box (new Rect (0, Screen.height * 0.8f, Screen.width, Screen.height * 0.2f), string.Empty, GUI.skin.customStyles [0]);
				GUI.Label (new Rect (0, Screen.height * 0.8f, Screen.width * 0.8f, Screen.height * 0.2f), curDialogue);
			}
		}
	}

	public AudioSource AddAudio (AudioClip clip, bool loop, bool playAwake, float vol)
	{
		// Each call adds a new AudioSource component to the bike.
		AudioSource newAudio = (AudioSource)gameObject.AddComponent (typeof(AudioSource));
		newAudio.clip = clip;
		newAudio.loop = loop;
		newAudio.playOnAwake = playAwake;
		newAudio.volume = vol;
		return newAudio;
	}

	/// <summary>
	/// Ends the opening dialogue in single-player: it unpauses, clears the drop ship timer flag,
	/// starts the level timer and starts a looping engine sound.
	/// </summary>
	public void StartRace ()
	{
		UIBoolsLevel1 [0] = false;
		
		pause = false; 
		dropShip.timerStart = false; 
		levelTimerBool = true;

		engineSound = AddAudio (engineClip, true, false, 1);
		engineSound.Play ();
	}

	public void EnemyWave1 ()
	{
		((NetworkAdmin)netAdmin.GetComponent (typeof(NetworkAdmin))).pause = false;
		UIBoolsLevel1 [1] = false;
		pause = false;
	}

	void Start ()
	{	
		// Captures the bars' starting heights as their full values; ApplyDamage and FixedUpdate
		// scale against these.
		totalHealth = healthBargui.transform.localScale.y;
		maxSpeed = speedBargui.transform.localScale.y;
		pause = false;
		gameOver = false;
		showOtherPlayer = false;

		// Integer division happens before the float conversion, so a width of 1000 gives 166.
		buttonWidth = Screen.width / 6;
		buttonHeight = Screen.height / 10;
		deadTimer = 2;
		curDeadTimer = 0;
		dead = false;
	
		// Only the y of the center of mass is replaced, with comY. FixedUpdate repeats this every
		// step.
		rigidbody.centerOfMass = new Vector3 (rigidbody.centerOfMass.x, comY, rigidbody.centerOfMass.z);

		// Zero sleep thresholds keep the rigidbody from being put to sleep at low speed.
		rigidbody.sleepAngularVelocity = 0;
		rigidbody.sleepVelocity = 0;
	
		timer = 0; 

		health = multiHealth;
		// Health over twice multiHealth, so full health shows this bar at half height.
		this.healthBar.transform.localScale = new Vector3 (healthBar.transform.localScale.x, health / (multiHealth * 2), healthBar.transform.localScale.z);
		destructionParticle.active = false;

		// Overwrites any inspector value with the scene object found by name.
		netAdmin = GameObject.Find ("NetworkAdmin");
		adminScript = (NetworkAdmin)netAdmin.GetComponent (typeof(NetworkAdmin));

		matchType = ((NetworkAdmin)netAdmin.GetComponent (typeof(NetworkAdmin))).matchType;
		if (matchType == "Multi") {
			joystickCntrl = (Joystick)GameObject.Find ("&Single Joystick").GetComponent (typeof(Joystick));
			if (networkView.isMine) {
				endCamera = GameObject.Find ("EndCamera");
				endCamera.SetActive (false);
			}

			// Disables every remote player's camera so only the local bike's camera renders.
			GameObject[] players = GameObject.FindGameObjectsWithTag ("Player");
			foreach (GameObject player in players) {
				if (!player.networkView.isMine) {
					player.transform.FindChild ("Main Camera").active = false; 
				}
			}
			
			engineSound = AddAudio (engineClip, true, false, 1);
			engineSound.Play (); 
		} else {
			// In single-player, enemy bikes are released as soon as the player spawns.
			GameObject[] enemyBikes = GameObject.FindGameObjectsWithTag ("EnemyBike"); 
			foreach (GameObject bike in enemyBikes) {
				((EnemyBikeAIPhyx)bike.GetComponent (typeof(EnemyBikeAIPhyx))).stop = false;
			}  
		}
	}
	
	void FixedUpdate ()
	{
		rigidbody.centerOfMass = new Vector3 (rigidbody.centerOfMass.x, comY, rigidbody.centerOfMass.z);
		if (!gameOver) {
			// This object's own AudioSource plays while the dialogue is up. After that, every step
			// stops it and activates the background sound.
			if (UIBoolsLevel1 [0]) {
				if (!audio.isPlaying) {
					audio.Play ();
				}
			} else {
				if (audio != null)
					audio.Stop ();		
				if (backgroundSound)
					backgroundSound.SetActive (true);
			}
			if (!pause) {
				if (!animation.isPlaying) {
					animation.Play ();
				}
		
				// Drag rises with speed; at speed 150 it is 0.5.
				rigidbody.drag = rigidbody.velocity.magnitude / 300;
				// Speed as a fraction of maxVelocity, floored at 0.01. With maxVelocity 50 and
				// speed 25 it gives engine pitch 0.5 and angular drag 10.
				tempAngSpeed = rigidbody.velocity.magnitude / maxVelocity;
				if (tempAngSpeed <= 0.01f)
					tempAngSpeed = 0.01f;
				
				if(engineSound != null)
					engineSound.pitch = tempAngSpeed;

				rigidbody.angularDrag = 20 * tempAngSpeed;
		
				frontWheel1.steerAngle = tempFsteerAngle;
		
				frontWheel1.motorTorque = tempFwheelTor;
				rearWheel1.motorTorque = tempRwheelTor;

				// Below speed 15 the bike is turned directly at up to 80 degrees per second by
				// horizontal input. The turn is mirrored when front torque is negative, so
				// reversing steers the other way.
				if (rigidbody.velocity.magnitude < 15) {
					if (tempFwheelTor >= 0) {
						transform.Rotate (0, 80 * stuckRotation * Time.deltaTime, 0); 
					} else {
						transform.Rotate (0, -80 * stuckRotation * Time.deltaTime, 0); 
					}
				}
				speedBargui.transform.localScale = new Vector3 (
					speedBargui.transform.localScale.x, 
					maxSpeed * (rigidbody.velocity.magnitude / maxVelocity), 
					speedBargui.transform.localScale.z);
				// The texture scale matches the bar height, so the fill texture is not stretched.
				speedBargui.renderer.material.mainTextureScale = new Vector2 (1, rigidbody.velocity.magnitude / maxVelocity);

				
				// Animations play faster as the bike speeds up; speed 20 gives playback speed 1.
				foreach (AnimationState state in animation) {
					state.speed = rigidbody.velocity.magnitude * 0.05f;
				}
			} 
		}
	}
	
	// Update is called once per frame
	void Update ()
	{	
		if (matchType != "Multi") {
			// The block runs unless pause and gameOver are both set.
			if (!pause || !gameOver) { 
				if (!dead) {
					// The time-trial countdown starts only after StartRace. When it reaches zero,
					// GameOver runs once, guarded by singleGameOverBool.
					if (singleGameMode == "TimeTrial" && levelTimerBool) {
						if (levelTime > 0) {
							levelTime -= Time.deltaTime;
						} else if (!singleGameOverBool) {
							GameOver ();
							singleGameOverBool = true;
						}
					}
					// Advances the HUD animation frame every 0.5 seconds.
					if (timer < 0.5f) {
						timer += Time.deltaTime;
					} else {
						timer = 0;
						if (texNo < 4) {
							texNo++;
						} else {
							texNo = 0; 
						}
					}
			
					if (hud) {
						hud.renderer.material.mainTexture = hudTex [texNo];
					}

					if (hud2) {
						hud2.renderer.material.mainTexture = hudTex [texNo]; 
					}
					
					if (hud3) {
						hud3.renderer.material.mainTexture = hudTex [texNo]; 
					}

					if (rigidbody.velocity.magnitude < maxVelocity) {
						torqueVal = torqueValDef;
					} else {
						torqueVal = 0; 
					}
				
					if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
						if (Input.touchCount <= 0) {
							tempFwheelTor = 0; 
							tempRwheelTor = 0;
						}

						// Steering narrows with speed. The divisor is speed over maxVelocity times
						// 10, floored at 1. With steerAng 2 and full input, the angle is 15 below
						// a tenth of maxVelocity and 1.5 at maxVelocity.
						tempStAng = rigidbody.velocity.magnitude / maxVelocity * 10;
						if (tempStAng <= 1) {
							tempStAng = 1;
						}
				
						tempFsteerAngle = 1.0f / tempStAng * 7.5f * steerAng * joystickCntrl.position.x;
						tempFwheelTor = torqueVal * joystickCntrl.position.y;
						tempRwheelTor = torqueVal * joystickCntrl.position.y;
						stuckRotation = joystickCntrl.position.x; 
					} else {
						// On desktop, Vertical drives both wheels and Horizontal steers.
						tempFwheelTor = Input.GetAxis ("Vertical") * torqueVal;
						stuckRotation = Input.GetAxis ("Horizontal");
						tempStAng = rigidbody.velocity.magnitude / maxVelocity * 10;
						if (tempStAng <= 1) {
							tempStAng = 1;
						}
				
						tempFsteerAngle = 1.0f / tempStAng * 7.5f * steerAng * Input.GetAxis ("Horizontal");
						tempRwheelTor = Input.GetAxis ("Vertical") * torqueVal;
					
						// Pulling back applies a brake of 60 percent of torqueValDef on both
						// wheels, along with reverse torque.
						if (Input.GetAxis ("Vertical") < 0) {
							frontWheel1.brakeTorque = torqueValDef * 0.6f;
							rearWheel1.brakeTorque = torqueValDef * 0.6f;
						} else {
							frontWheel1.brakeTorque = 0;
							rearWheel1.brakeTorque = 0;
						}
					}
				} else if (!(curDeadTimer >= deadTimer)) { 
					destructionParticle.active = true;
					curDeadTimer += Time.deltaTime;
				} else if (!singleGameOverBool) {
					((NetworkAdmin)netAdmin.GetComponent (typeof(NetworkAdmin))).SingleGameOver ();
					singleGameOverBool = true; 
				}
			}
		} else {
			// Escape quits the application in multiplayer.
			if (Input.GetKey (KeyCode.Escape))
				Application.Quit ();
			
			if (!pause || !gameOver) { 
				if (!dead) {
					if (timer < 0.5f) {
						timer += Time.deltaTime;
					} else {
						timer = 0;
						if (texNo < 4) {
							texNo++;
						} else {
							texNo = 0; 
						}
					}
			
					if (hud) {
						hud.renderer.material.mainTexture = hudTex [texNo];
					}

					if (hud2) {
						hud2.renderer.material.mainTexture = hudTex [texNo]; 
					}
					
					if (hud3) {
						hud3.renderer.material.mainTexture = hudTex [texNo]; 
					}

					if (rigidbody.velocity.magnitude < maxVelocity) {
						torqueVal = torqueValDef;
					} else {
						torqueVal = 0; 
					}
				
					if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
						if (Input.touchCount <= 0) {
							tempFwheelTor = 0; 
							tempRwheelTor = 0;
						}

						tempStAng = rigidbody.velocity.magnitude / maxVelocity * 10;
						if (tempStAng <= 1) {
							tempStAng = 1;
						}
				
						tempFsteerAngle = 1.0f / tempStAng * 7.5f * steerAng * joystickCntrl.position.x;
						tempFwheelTor = torqueVal * joystickCntrl.position.y;
						tempRwheelTor = torqueVal * joystickCntrl.position.y;
						stuckRotation = joystickCntrl.position.x; 
					} else {
						tempFwheelTor = Input.GetAxis ("Vertical") * torqueVal;
						stuckRotation = Input.GetAxis ("Horizontal");
						tempStAng = rigidbody.velocity.magnitude / maxVelocity * 10;
						if (tempStAng <= 1) {
							tempStAng = 1;
						}
				
						tempFsteerAngle = 1.0f / tempStAng * 7.5f * steerAng * Input.GetAxis ("Horizontal");
						tempRwheelTor = Input.GetAxis ("Vertical") * torqueVal;
					
						if (Input.GetAxis ("Vertical") < 0) {
							frontWheel1.brakeTorque = torqueValDef * 0.6f;
							rearWheel1.brakeTorque = torqueValDef * 0.6f;
						} else {
							frontWheel1.brakeTorque = 0;
							rearWheel1.brakeTorque = 0;
						}
					}
				} else if (!(curDeadTimer >= deadTimer)) { 
					destructionParticle.active = true;
					curDeadTimer += Time.deltaTime;
					// Flags that another player's view should be shown while this bike's death
					// plays out.
					showOtherPlayer = true;
				} else {
					// After the countdown, the owner requests its rank. Buffered RPCs from this
					// bike's owner are removed and ranks updated. The owner is marked as losing
					// and sees the end camera, and the bike is destroyed over the network.
					if (networkView.isMine)
						((NetworkAdmin)netAdmin.GetComponent (typeof(NetworkAdmin))).GetPlayerRankRPC ();
					Network.RemoveRPCs (networkView.viewID.owner);
					Debug.Log ("Killed"); 
					((NetworkAdmin)netAdmin.GetComponent (typeof(NetworkAdmin))).UpdateRanks ();
					if(networkView.isMine) {
						((MultiResult)GameObject.FindGameObjectWithTag ("MultiResult").GetComponent (typeof(MultiResult))).win = false; 
						endCamera.SetActive (true);
					} else if(endCamera) 
						endCamera.SetActive (false);
					Network.Destroy (networkView.viewID);
				}
			}
		}
	}

	/// <summary>
	/// Win or loss depends on whether curPoint reached pointsNeeded; either way NetworkAdmin ends
	/// the single-player game.
	/// </summary>
	public void GameOver ()
	{
		if (curPoint >= pointsNeeded) {
			((NetworkAdmin)GameObject.Find ("NetworkAdmin").GetComponent (typeof(NetworkAdmin))).singleWin = true; 
			((NetworkAdmin)GameObject.Find ("NetworkAdmin").GetComponent (typeof(NetworkAdmin))).SingleGameOver ();
		} else {
			((NetworkAdmin)GameObject.Find ("NetworkAdmin").GetComponent (typeof(NetworkAdmin))).singleWin = false; 
			((NetworkAdmin)GameObject.Find ("NetworkAdmin").GetComponent (typeof(NetworkAdmin))).SingleGameOver ();
		}
	}

	/// <summary>
	/// In multiplayer, the other clients receive a TakeDamage RPC naming go's view. In
	/// single-player, the damage is applied to this bike's own health.
	/// </summary>
	public void Attack (GameObject go, float damage)
	{
		if (matchType == "Multi") {
			networkView.RPC ("TakeDamage", RPCMode.Others, go.networkView.viewID, damage);
		} else {
			ApplyDamage (damage);
		}
	}

	/// <summary>
	/// Closes the given player's connection. If this client owns the NetworkAdmin, it re-enables
	/// that object's first child and its initial GUI.
	/// </summary>
	[RPC]
	public void CloseConnection (NetworkPlayer player)
	{
		Network.CloseConnection (player, true);
		netAdmin = GameObject.Find ("NetworkAdmin");
		if (netAdmin.networkView.isMine) {
			netAdmin.transform.GetChild (0).active = true;
			((NetworkAdmin)netAdmin.GetComponent (typeof(NetworkAdmin))).showInitialGUI = true;
		}
	}

	/// <summary>
	/// Resolves the view ID to its observed object and sends ApplyDamage upward from there, so it
	/// reaches this component on that bike.
	/// </summary>
	[RPC]
	public void TakeDamage (NetworkViewID viewID, float amount)
	{
		NetworkView view = NetworkView.Find (viewID);
		GameObject player = view.observed.gameObject;
		player.SendMessageUpwards ("ApplyDamage", amount);
	}

	/// <summary>
	/// Damage is subtracted only while health is positive, so a final hit can leave it below zero.
	/// With multiHealth 100 and health 40, the world bar is 0.2, the GUI bar is 0.4 of full and the
	/// texture scale is 0.4.
	/// </summary>
	public void ApplyDamage (float amount)
	{
		if (health > 0)
			health -= amount;
		this.healthBar.transform.localScale = new Vector3 (healthBar.transform.localScale.x, health / (multiHealth * 2), healthBar.transform.localScale.z);
		healthBargui.transform.localScale = new Vector3 (healthBargui.transform.localScale.x, totalHealth * health / multiHealth, healthBargui.transform.localScale.z);
		healthBargui.renderer.material.mainTextureScale = new Vector2 (1, health * (1 / multiHealth));
		if (health <= 0 && !dead) {
			dead = true;
		}
	}

	/// <summary>
	/// Heals and clamps to multiHealth, so 90 plus 25 gives 100; the bars are not rescaled here.
	/// </summary>
	public void IncreaseHealth (int amount)
	{
		if (health < multiHealth)
			health += amount;
		if (health > multiHealth) {
			health = multiHealth; 
		}
	}

	/// <summary>
	/// Touching anything tagged Boss kills the bike at once.
	/// </summary>
	void OnCollisionEnter (Collision c)
	{
		if (c.collider.CompareTag ("Boss")) {
			Debug.Log ("ulala");
			health = 0;
			dead = true;
		}
	}

	/// <summary>
	/// Each enemy kill adds one chip and 10 points. Bounty grows by 100 divided by bonusTimer,
	/// truncated; bonusTimer 4 adds 25.
	/// </summary>
	public void EnemyDestroyed (float bonusTimer)
	{
		chipsCollected++;
		destroyedAnimObj.SetActive (true);
		destroyedAnimObj.animation.Play ();
		curPoint += 10;
		bounty = (int)(bounty + 100 / bonusTimer);
	}

	/// <summary>
	/// Plays the destroyed animation and adds the given points without counting a chip.
	/// </summary>
	public void ObjectDestroyed (int point)
	{
		destroyedAnimObj.SetActive (true);
		destroyedAnimObj.animation.Play ();
		curPoint += point;
	}
}
