/*
 * Keeps its game object across scene loads by calling DontDestroyOnLoad in Awake.
 */
using UnityEngine;

[System.Serializable]
public class Spawn : MonoBehaviour
{
	public void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	public void Start()
	{
	}

	public void Update()
	{
	}
}
