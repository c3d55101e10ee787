/*
 * Drives a two-wheeled physics bike from keyboard or tilt input, tracks its health and death, and
 * draws the health label, the level objective dialogue and the end-of-race fade. Update reads
 * input into the temp torque and steer fields, and FixedUpdate copies them onto the wheel
 * colliders; both are skipped while pause is set. Attack sends damage as a TakeDamage RPC in a
 * "Multi" match and otherwise calls ApplyDamage directly. While UIBoolsLevel1[0] is set, OnGUI
 * tweens curDialogue through two lines, and the chain Dialogue2 then StartRace ends the pause.
 * Start requires a scene object named NetworkAdmin.
 */
using UnityEngine;
using Holoville.HOTween;

[System.Serializable]
public class BikeControlSingle : MonoBehaviour {
	//UI
	public float buttonWidth;
	public float buttonHeight;
	
	//hud status
	public GameObject hud;
	public GameObject hud2;
	public GameObject hud3;
	public Texture[] hudTex;
	/// <summary>
	/// Index into hudTex that advances every half second and wraps from 4 back to 0, so hudTex
	/// needs at least five textures.
	/// </summary>
	int texNo = 0;
	float timer = 0;
	
	//Bike physic
	public WheelCollider frontWheel1;
	public WheelCollider rearWheel1;
	public float comY;
	public float steerAng;
	public float torqueValDef;
	/// <summary>
	/// Equals torqueValDef below maxVelocity and zero at or above it, which acts as the speed cap.
	/// </summary>
	float torqueVal;
	public float maxVelocity;
	
	/// <summary>
	/// Written in Update and applied to the wheel colliders in FixedUpdate.
	/// </summary>
	float tempFwheelTor;
	float tempRwheelTor;
	float tempFsteerAngle;
	
	//control
	public int health;
	public GameObject healthBar;
	public GameObject destructionParticle;
	
	//For multiplayer...
	public GameObject netAdmin;
	public bool dead;
	public float deadTimer;
	public float curDeadTimer;
	public GUISkin guiSkin;
	public bool showOtherPlayer;
	public bool gameOver;
	
	//GUI stuff
	public bool[] UIBoolsLevel1 = new bool[4];
	public GUISkin objectiveSkin;
	public bool pause;
	
	//Dialogue stuff
	public DropShip dropShip;
	public string curDialogue;
	public string[] L1dialaogues = new string[]{"Eliminate all bikes. Investigate the large vehicle platform picked up by satellite imagery at the following coordinates.", "Scans show the vehicle's armor is resistant to your conventional weaponry. Recommend immediate evacuation back to the extraction point"};
	
	public Texture2D fadeOutTexture; //texture that will overlay the screen. This can be a black image or a loading graphic
	private int fadeDir = 0; //the direction to fade: in = -1 or out = 1
	private float alpha = 0; //the texture's alpha value between 0 and 1
	private int drawDepth = -1000; //the texture's order in the draw hierarchy: a low number means it renders on top

	
	public void Awake()
	{
	}
	
	public void OnGUI()
	{
		GUI.skin = guiSkin;
		
		// The match type is compared as a string, and anything other than "Multi" is treated as
		// single player.
		if(netAdmin.GetComponent<NetworkAdmin>().matchType == "Multi")
		{
			if(!dead)
			{
				if (networkView.isMine)
					GUI.Label( new Rect(Screen.width-buttonWidth, Screen.height-buttonHeight, buttonWidth*0.5f, buttonHeight), health.ToString());
			}
			else if(dead && networkView.isMine) 
			{
				GUI.skin = guiSkin;
				GUI.Box( new Rect(0, 0, Screen.width, Screen.height), "");
			}
		}
		else
		{
			if (!gameOver)
			{
				if(dead == false)
				{
					if (!pause)
						GUI.Label( new Rect(Screen.width-buttonWidth, Screen.height-buttonHeight, buttonWidth*0.5f, buttonHeight), health.ToString());
					if (UIBoolsLevel1[0] == true)
					{
						pause = true;
						// The NetworkAdmin pause flag is set along with the local one, so whatever
						// reads it also stops while the objective is shown.
						netAdmin.GetComponent<NetworkAdmin>().pause = true;
						GUI.skin = objectiveSkin;
						GUI.Box( new Rect (0, 0, Screen.width, Screen.height), "");
						// The check stops a new tween from starting on every GUI event; once
						// Dialogue2 starts its own tween on this object, the first tween is not
						// started again.
						if (!HOTween.IsTweening (this))
							HOTween.To (this, 8f, new TweenParms().Prop ( "curDialogue", L1dialaogues[0]).OnStepComplete(Dialogue2));
						GUI.Box( new Rect (0, Screen.height*0.8f, Screen.width, Screen.height*0.2f), string.Empty, GUI.skin.customStyles[0]);
						GUI.Label( new Rect (0, Screen.height*0.8f, Screen.width*0.8f, Screen.height*0.2f), curDialogue);
					}
					else
						pause = false;
				}
				else if (dead == true)
				{
					GUI.skin = guiSkin;
					GUI.Box( new Rect(0, 0, Screen.width, Screen.height), "");
				}
			}
			else
			{
				// Each OnGUI call adds 0.3 times the frame time, clamped to 1, so the screen fades
				// to fadeOutTexture and then stays fully covered.
				alpha += 0.3f * Time.deltaTime; 
	        		
		        alpha = Mathf.Clamp01(alpha); 	
		        
		        //set color of our guiTexture...it is black but with alpha values which change over time
		        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha); //set the alpha value
		        
		        //make sure the texture is drawn on top of everything else
		        GUI.depth = drawDepth;
		
		        //draw the texture to fit the entire screen area
		        GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), fadeOutTexture);
			}
		}
	}
	
	public void Dialogue2()
	{
		// Clearing the text first makes the second line start from empty instead of from the first
		// line.
		curDialogue = null;
		HOTween.To (this, 8f, new TweenParms().Prop ( "curDialogue", L1dialaogues[1]).OnStepComplete(StartRace));
	}
	
	public void StartRace()
	{
		// Clearing the flag ends the dialogue branch in OnGUI, which otherwise sets pause back to
		// true on every call.
		UIBoolsLevel1[0] = false;
		pause = false;
		dropShip.timerStart = false;
	}
	
	public void Start()
	{
		pause = false;
		gameOver = false;
		showOtherPlayer = false;
		
		 // Integer division: on a 1920x1080 screen this gives 320 by 108, and the health label
		 // sits in the bottom-right corner at half that width.
		 buttonWidth = Screen.width/6;
		 buttonHeight = Screen.height/10;
		
		deadTimer = 2;
		curDeadTimer = 0;
		dead = false;
		
		// centerOfMass is a struct, so it is edited as a copy and then assigned back. Zero sleep
		// thresholds keep the body from sleeping at low speed.
		Vector3 centerOfMass = GetComponent<Rigidbody>().centerOfMass;
		centerOfMass.y = comY;
		GetComponent<Rigidbody>().centerOfMass = centerOfMass;
		GetComponent<Rigidbody>().sleepAngularVelocity = 0;
		GetComponent<Rigidbody>().sleepVelocity = 0;
		
		timer = 0;
		health = 100;
		// The health bar's y scale is health/200, so full health of 100 gives 0.5.
		float scaleY = health/200f;
		Vector3 temp = healthBar.transform.localScale;
		temp.y = scaleY;
		healthBar.transform.localScale = temp;
		destructionParticle.active = false;
		
		netAdmin = GameObject.Find("NetworkAdmin");
		
		if(netAdmin.GetComponent<NetworkAdmin>().matchType == "Multi")
		{
			// Each player bike that this client does not own has its camera turned off, so only
			// the local bike's camera stays active.
			var bikes = GameObject.FindGameObjectsWithTag("Player");
			
			
			foreach (GameObject b in bikes)
			{
				if (!b.networkView.isMine)
					b.transform.FindChild("Main Camera").active = false;
			}
		}
		else
		{
			var AIbikes = GameObject.FindGameObjectsWithTag("EnemyBike");
		
			foreach (GameObject ab in AIbikes)
			{
				// In single player, the AI bikes are released here by clearing their stop flag.
				ab.GetComponent<EnemyBikeAIPhyx>().stop = false;
			}
		}
	}
	
	public void FixedUpdate()
	{
		if (!pause)
		{
			// Drag grows with speed, so at 30 m/s it is 0.1.
			GetComponent<Rigidbody>().drag = GetComponent<Rigidbody>().velocity.magnitude/300;
			frontWheel1.motorTorque = tempFwheelTor;
			frontWheel1.steerAngle = tempFsteerAngle;
			rearWheel1.motorTorque = tempRwheelTor;
		}
	}	

	public void Update()
	{
		if (Input.GetKey (KeyCode.Escape))
			Application.Quit();
		
		if (!pause)
		{
			if (dead == false)
			{
		
				if(timer >= 0.5f)
				{
					timer = 0;
					if(texNo<4)
						texNo++;
					else
						texNo=0;
				}
				else
					timer += Time.deltaTime;
		
				hud.GetComponent<Renderer>().material.mainTexture = hudTex[texNo];
				hud2.GetComponent<Renderer>().material.mainTexture = hudTex[texNo];
				hud3.GetComponent<Renderer>().material.mainTexture = hudTex[texNo];
		
				if(GetComponent<Rigidbody>().velocity.magnitude >= maxVelocity)
				{
					torqueVal = 0;
				}
				else
				{
					torqueVal = torqueValDef;
				}
		
				//control
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
				{
					tempFwheelTor = torqueVal;
					tempRwheelTor = torqueVal;
					// On mobile, full torque is always applied, and steering comes from sideways
					// tilt multiplied by 3.
					tempFsteerAngle = steerAng * Input.acceleration.x*3;
				}
				else
				{
					tempFwheelTor = Input.GetAxis("Vertical") * torqueVal;
					tempFsteerAngle = steerAng * Input.GetAxis("Horizontal");
					tempRwheelTor = Input.GetAxis ("Vertical")*torqueVal;

					// Reversing the vertical axis also applies a brake of 0.6 times torqueValDef
					// to both wheels, on top of the negative motor torque.
					if(Input.GetAxis("Vertical") < 0)
					{
						frontWheel1.brakeTorque = torqueValDef*0.6f;
						rearWheel1.brakeTorque = torqueValDef*0.6f;
					}
					else
					{
						frontWheel1.brakeTorque = 0;
						rearWheel1.brakeTorque = 0;
					}
				}
			}
			else if (dead == true)
			{
				// After death, the destruction particle plays for deadTimer seconds (2 from
				// Start). Then the owner's buffered RPCs are removed, the rank is requested, and
				// the bike is destroyed across the network.
				if(curDeadTimer < deadTimer)
				{
					destructionParticle.active = true;
					curDeadTimer += Time.deltaTime;
					showOtherPlayer = true;
				}
				else
				{
					//RPC destroy
					Network.RemoveRPCs(GetComponent<NetworkView>().viewID.owner, 0);
					Debug.Log("Killed");
				
					netAdmin.GetComponent<NetworkAdmin>().GetPlayerRank();
				
					Network.Destroy(GetComponent<NetworkView>().viewID);
				}
			}
		}
	}
	
	public void Attack(GameObject go, float damage)
	{
		// The damage is truncated to an int, so 12.7 becomes 12.
		if (netAdmin.GetComponent<NetworkAdmin>().matchType == "Multi")
			GetComponent<NetworkView>().RPC("TakeDamage", RPCMode.All, go.GetComponent<NetworkView>().viewID, (int)damage);
		else
			ApplyDamage((int)damage);
	}
	
	[RPC]
	public void CloseConnection(NetworkPlayer player)
	{
		// After dropping the connection, this client re-finds NetworkAdmin. If this client owns
		// it, its first child and its initial GUI are shown again.
		Network.CloseConnection(player, true);
		netAdmin = GameObject.Find("NetworkAdmin");
		
		if(netAdmin.networkView.isMine)
		{
			netAdmin.transform.GetChild(0).active = true;
			netAdmin.GetComponent<NetworkAdmin>().showInitialGUI = true;
		}
	}
	
	[RPC]
	public void TakeDamage(NetworkViewID viewID, int amount)
	{
		// The target is the object whose component the found view observes. SendMessageUpwards
		// calls ApplyDamage on that object and its parents.
		NetworkView view = NetworkView.Find(viewID);
		GameObject target = view.observed.gameObject;
		
		target.SendMessageUpwards("ApplyDamage", amount);
	}
	
	public void ApplyDamage(int amount)
	{
		// Damage is only subtracted while health is positive, but one hit can push it below zero:
		// 10 minus 25 gives -15.
		if (health > 0)
			health -= amount;
		
		float scaleY = health/200f;
		Vector3 temp = healthBar.transform.localScale;
		temp.y = scaleY;
		healthBar.transform.localScale = temp;
		
		// dead only ever goes from false to true, which starts the death sequence in Update.
		if(health <= 0 && dead == false)
		{
			dead = true;
		}
	}
	
	public void OnTriggerEnter(Collider c)
	{
		if (c.CompareTag ("FinishLine"))
		{
			fadeDir = 1;
			gameOver = true;
		}
	}
	
	public void Main(){}
}
