/*
 * Once the player is in this trigger and no object tagged EnemyBike remains, plays this object's
 * animation and activates boss. The played flag limits this to one time. OnTriggerStay repeats the
 * check, so a player already standing inside when the last bike disappears still sets it off.
 * Start also switches the screen to 800 by 500 fullscreen.
 */
using UnityEngine;
using System;

[Serializable]
public class DoorTrigger: MonoBehaviour{
public bool played;
public GameObject boss;



GameObject bike;
	
	public DoorTrigger() {
		
	}
	
	public virtual void Start () {
		Screen.SetResolution(800,500,true);
		played = false;
	}
	
	public virtual void Update () {
	}
	
	public virtual void ActivateBoss()
	{
		
	}
	
	public virtual void OnTriggerEnter(Collider c)
	{
		if(c.gameObject.CompareTag("Player"))
		{
			if(GameObject.FindGameObjectWithTag("EnemyBike")==null)
			{
			if(!played)
			{
			bike = c.gameObject;
			animation.Play();
			played = true;
			boss.active = true;
			}
			}
			
		}
	}
		
		public virtual void OnTriggerStay(Collider c)
	{
		if(c.gameObject.CompareTag("Player"))
		{
			if(GameObject.FindGameObjectWithTag("EnemyBike")==null)
			{
			if(!played)
			{
			bike = c.gameObject;
			animation.Play();
			played = true;
			boss.active = true;
			}
			}
			
		}
	}
}
