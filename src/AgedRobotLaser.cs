/*
 * Turns a gun toward the Player-tagged object every frame and fires a bullet along its forward
 * axis at bulletSpeed, setting the bullet's parent to this gun's parent object.
 */
using UnityEngine;

public class AgedRobotLaser : MonoBehaviour {
	public Rigidbody bullet;
	public float bulletSpeed;
	float coolTimer;
	public float curTimer;
	PlayerHealth playerHealth;
	EnemyHealth enemyHealth;
	Vector3 rot;
	Quaternion curRotation;
	GameObject target;
	// Use this for initialization
	void Start () {
		coolTimer=2;
		curTimer=0;
		playerHealth=(PlayerHealth)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerHealth));
		rot=transform.rotation.eulerAngles;
		curRotation = Quaternion.Euler (rot.x, +90, rot.z) * transform.rotation;
		target=GameObject.FindGameObjectWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(target.transform);
		// The timer must climb past coolTimer (2 seconds), so a shot fires on the first frame
		// after two seconds, then the count restarts at zero.
		if(curTimer<=coolTimer)
			curTimer+=Time.deltaTime;
		else if(curTimer>=coolTimer)
		{
			Rigidbody GO=(Rigidbody)Instantiate(bullet,transform.position,transform.rotation);
			((Bullet)GO.GetComponent(typeof(Bullet))).parent=transform.parent.gameObject;
			GO.velocity=transform.TransformDirection(Vector3.forward*bulletSpeed);
			curTimer=0;
		}
		
	}
}
