/*
 * Runs the drop-ship intro cutscene. Start plays the ship and camera animations, and OnGUI types
 * out the briefing with a Skip button. EndCin, reached from SkipMovie or Idle, hides the cutscene
 * camera and activates the player bike as kinematic. Update then releases the bike's physics,
 * unpauses NetworkAdmin, opens the door and activates the enemies once timerStart is cleared.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System;
using System.Collections.Generic;

[Serializable]
public class DropShip: MonoBehaviour{

	public GameObject cam;
	GameObject admin;
	public float timer;
	public Transform player;
	public GameObject pl;
	GameObject dropShip;
	
	public Transform spawn;
	public bool timerStart;
	
	
	public GameObject[] enemies;
	
	//cutscene
	public GameObject skybox;
	public GUISkin objectiveSkin;
	public string L1dialaogues = "An illegal race is underway in the vicinity. Estimated time to drop:15 secs. Upon landfall eliminate all bikes and retrieve their AI Data Cores.";
	public string curDialogue;
	bool showGUI = true;
	
	public AudioSource engineSound;
	public AudioSource writingSound;
	
	public virtual void OnGUI () 
	{
		if (showGUI)
	{
	
		GUI.skin = objectiveSkin;
		if (GUI.Button(new Rect(Screen.width * 0.80f, Screen.height *0.05f,Screen.width *0.2f,Screen.height*0.1f), "Skip", GUI.skin.customStyles[1]))
			StartCoroutine(SkipMovie());
			
			
		// The IsTweening guard keeps a single eight-second tween at a time that moves curDialogue
		// toward the full briefing text.
		if(!HOTween.IsTweening(this))
		{
		if(!writingSound.isPlaying)
		writingSound.Play();
		HOTween.To(this,8,new TweenParms().Prop("curDialogue",L1dialaogues));
		}
		
		GUI.Box(new Rect (0,((Screen.height) * 0.8f),Screen.width, (Screen.height * 0.2f)),string.Empty, GUI.skin.customStyles[0]);
			GUI.Label(new Rect (0,((Screen.height) * 0.8f),((Screen.width) * 0.8f), (Screen.height * 0.2f)),curDialogue);
	}
	}
	public virtual void Start () {
		Screen.SetResolution(640,400,true);
		timerStart = true;
		engineSound.Play();
		// player is set only in single matches.
		admin = GameObject.Find("NetworkAdmin");
		// player is read from NetworkAdmin's avatar0 only when matchType is "Single".
		if(((NetworkAdmin)(GameObject.Find("NetworkAdmin").GetComponent(typeof(NetworkAdmin)))).matchType=="Single")
		{
			player = ((NetworkAdmin)(admin.GetComponent(typeof(NetworkAdmin)))).avatar0;
		}
		
		dropShip = GameObject.Find("DropShip");
		
		StartingCin();
		
	}
	
	public virtual void Update () {
		
	// Start sets timerStart, so this block waits until it is cleared elsewhere. Setting it again
	// afterwards makes the release happen once.
	if(!timerStart)
	{
	pl.rigidbody.isKinematic = false;
	// The bike's centre of mass height comes from its own BikeControl.comY.
	Vector3 com = pl.rigidbody.centerOfMass; com.y = ((BikeControl)(pl.GetComponent(typeof(BikeControl)))).comY; pl.rigidbody.centerOfMass = com;
	((NetworkAdmin)(admin.GetComponent(typeof(NetworkAdmin)))).pause = false;
	timerStart = true;
	
    dropShip.animation.Play("dropShipDoorNew");
		foreach(GameObject enemy in enemies)
		enemy.active = true;

	}
		
 	}

	
	public virtual IEnumerator SkipMovie () {
		// Skipping jumps both the ship and camera animations to their last frame. It then waits
		// 0.1 seconds before ending the cutscene.
		animation["dropShipStart"].time = animation["dropShipStart"].length;
		cam.animation["dropShipCam"].time = cam.animation["dropShipCam"].length;
		
		yield return new WaitForSeconds(0.1f);
		EndCin();
	}
		
	public virtual void SpawnPlayer()
	{
	writingSound.Stop();
	// The bike is detached from the ship and stays kinematic until Update releases it.
	pl.transform.parent = null;
	pl.SetActive(true);
	pl.rigidbody.isKinematic = true;
		
	((BikeControl)(pl.GetComponent(typeof(BikeControl)))).UIBoolsLevel1[0] = true;
	
	showGUI = false;
	}
	public virtual void EndCin()
	{
		cam.active = false;
		SpawnPlayer();

	}
public virtual IEnumerator Idle(){
	
	// After a one-second wait, ends the cutscene.
	yield return new WaitForSeconds(1);
	
	EndCin();
}
	public virtual void StartingCin()
	{
	animation.Play("dropShipStart");
	cam.animation.Play();
	}
}
