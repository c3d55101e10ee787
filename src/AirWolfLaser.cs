/*
 * Runs a repeating laser cycle: the beam grows along local z at laserConst per second until
 * maxLine, then lies collapsed for timer seconds, then starts again.
 */
using UnityEngine;

public class AirWolfLaser : MonoBehaviour {
	public LineRenderer laser;
	float curTimer;
	public float timer;
	public float maxLine;
	public float deltaLine;
	public float laserConst;
	Vector3 tempTrans;
	BoxCollider col;
	GameObject target;
	public AudioSource laserSound;
	bool damage;
	// Use this for initialization
	void Start () {
		target=GameObject.FindGameObjectWithTag("Player");
	}
	
	void Update()
	{
		if(deltaLine<maxLine)
		{
		if (laserSound)
			{
				if(!laserSound.isPlaying)
					laserSound.Play();
			}
			deltaLine+=laserConst*Time.deltaTime;
			laser.SetPosition(0,new Vector3(0,0,0));
			laser.SetPosition(1,new Vector3(0,0,deltaLine));
			if(laser.bounds.Intersects(target.collider.bounds))
				damage=true;
		}
		else if(curTimer<timer)
		{
			// Damage of 2 is applied at most once per cycle, on the first collapsed frame, and
			// only if the growing beam's bounds met the player's collider bounds.
			if(damage)
				target.GetComponent<BikeControl>().ApplyDamage(2);
			damage=false;
			laser.SetPosition(1,new Vector3(0,0,0));
			curTimer+=Time.deltaTime;
		}
		else
		{
			curTimer=0;
			deltaLine=0;
		}
	}
}
