/*
 * A component whose Start and Update do nothing.
 */
using UnityEngine;

[System.Serializable]
public class SelectLevel : MonoBehaviour
{
	public void Start()
	{
	}

	public void Update()
	{
	}
}
