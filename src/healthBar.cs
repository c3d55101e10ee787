/*
 * Holds target and camera references, and Start and Update are empty.
 */
using UnityEngine;

[System.Serializable]
public class healthBar : MonoBehaviour
{
	public Transform target;
	public Camera cam;

	public void Start()
	{
	}

	public void Update()
	{
	}
}
