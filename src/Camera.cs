/*
 * Every frame, rotates this object so it looks at target.
 */
using UnityEngine;
using System;

[Serializable]
public class Camera: MonoBehaviour{
	public Transform target;

	public Camera() {
	}
	
	public virtual void Start () {
	}
	
	public virtual void Update () {transform.LookAt(target);
	}
	
}
