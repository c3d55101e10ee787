/*
 * Fires the selected bullet prefab from this transform along its forward axis. In multiplayer,
 * only the owning peer spawns it over the network. Otherwise it spawns a local copy. The Bullet's
 * speed is applied as a force.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerAttack : MonoBehaviour{
	public int selBul;

	/// <summary>
	/// Indexed by selBul, which picks which prefab Fire spawns.
	/// </summary>
	public Rigidbody[] bullet; //What bullets you want to fire.
	public GameObject par;
	public float speed;
	NetworkAdmin admin; 

	public virtual void  Start (){
		admin = (NetworkAdmin) GameObject.Find("NetworkAdmin").GetComponent(typeof(NetworkAdmin));
	}

	public virtual void  Fire (){
		Rigidbody insObj;
		if (admin.matchType == "Multi"){
			// Ownership is checked on the current par before it is reassigned below.
			if (par.networkView.isMine){
						Rigidbody instantiatedObject = Network.Instantiate(bullet[selBul], transform.position, transform.rotation, 0) as Rigidbody;
						// After the spawn, par is set to this transform's grandparent, which
						// becomes the bullet's parent.
						par = transform.parent.parent.gameObject;
						(instantiatedObject.gameObject.GetComponent(typeof(Bullet)) as Bullet).parent = par; 
						speed = (instantiatedObject.gameObject.GetComponent(typeof(Bullet)) as Bullet).speed;
						instantiatedObject.AddForce(transform.forward * speed);
			}
		}
		else{
					insObj = Instantiate(bullet[selBul], transform.position, transform.rotation) as Rigidbody;
					(insObj.gameObject.GetComponent(typeof(Bullet))as Bullet).parent = par;
					speed = (insObj.gameObject.GetComponent(typeof(Bullet))as Bullet).speed;
					insObj.AddForce(transform.forward * speed);

		}
	}

	public virtual void  Update (){
	}

	public virtual void Main ()
	{
	}
}
